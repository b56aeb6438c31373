/*
 * A service locator for Unity objects. A lazily found or created RegistryComponent keeps one
 * RegistryEntry per type, and each entry's Dependency objects hand published objects to receiver
 * callbacks. Registering resolves dependencies at once from already published types and subscribes
 * to the rest as a dependent. Publishing a type injects it into each waiting dependent, and a
 * required dependent whose required dependencies are then all met is published in turn. Propagate
 * drives this cascade from a pending set and is guarded against reentry, so callbacks may register
 * or publish further objects.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  /// <summary>
  /// Service locator.
  /// </summary>
  public static class Registry {
    /// <summary>
    /// Gets main registry instance.
    /// </summary>
    private static RegistryComponent Instance {
      get {
        // Unity's null check is also true for destroyed objects, so a destroyed registry is looked
        // up again or recreated.
        if (registry == null) {
          registry = UnityEngine.Object.FindObjectOfType<RegistryComponent>();

          if (registry == null) {
            var go = new GameObject("Registry");
            registry = go.AddComponent<RegistryComponent>();
          }
        }

        return registry;
      }
    }

    private static RegistryComponent registry;

    /// <summary>
    /// Grabs a reference to a published component with given type.
    /// Throws if no such component has been published yet.
    /// </summary>
    /// <returns>Reference to component of given type.</returns>
    public static T Get<T>()
        where T : UnityEngine.Object {
      T result = null;
      // The receiver stores the published object in the local. Add throws
      // UnsatisfiedDependencyException when T is not yet published, so a normal return means the
      // receiver has run.
      Add(Dependency.Required<T>(item => result = item));
      return result;
    }

    /// <summary>
    /// Resolves given dependencies immediately. Throws if a required one is not available.
    /// </summary>
    /// <seealso cref="Dependency"/>
    public static void Add(params Dependency[] dependencies) {
      // The temporary entry has no type and is never published; it only collects injected values.
      Instance.AddRange(required: true, dependencies: dependencies, completionCallback: null);
    }

    /// <summary>
    /// Same as Add, but does not fail if required dependencies are not available yet.
    /// </summary>
    /// <seealso cref="Dependency"/>
    /// <param name="completionCallback">If given, called when all required dependencies are resolved.</param>
    /// <param name="dependencies"></param>
    public static void AddOptional(
        [CanBeNull] Action completionCallback,
        params Dependency[] dependencies) {
      // Missing required dependencies don't throw here. The temporary entry stays a dependent of
      // each unpublished type, so later publications still call the receivers, and the callback
      // fires when the last required one arrives.
      Instance.AddRange(false, dependencies, completionCallback);
    }

    /// <summary>
    /// Marks given component instance as available to all registrars and components.
    ///
    /// Calling this method may be useful if there are circular dependendencies somewhere
    /// or a higher level service locator or a multi-scene persisted object is available.
    /// </summary>
    /// <param name="gameObject">Something somewhere in the initialization chain.</param>
    public static void Publish<T>(UnityEngine.Object gameObject) {
      Instance.Publish<T>(gameObject);
    }

    /// <summary>
    /// Registers given component instance, which gets published once its required dependencies are resolved.
    /// </summary>
    /// <seealso cref="Dependency"/>
    public static void Add<T>(
        [NotNull] UnityEngine.Object gameObject,
        params Dependency[] dependencies) {
      Instance.Add(typeof(T), gameObject, true, dependencies, null);
    }

    /// <summary>
    /// Registers given component instance, which gets published once its required dependencies are resolved.
    /// </summary>
    /// <seealso cref="Dependency"/>
    /// <param name="completionCallback">Called when all required dependencies are resolved.</param>
    public static void Add<T>(
        [NotNull] UnityEngine.Object gameObject,
        [NotNull] Action completionCallback,
        params Dependency[] dependencies) {
      Instance.Add(typeof(T), gameObject, true, dependencies, completionCallback);
    }

    /// <summary>
    /// Same as Add, but the component is not published when its dependencies are resolved.
    /// </summary>
    /// <seealso cref="Dependency"/>
    /// <param name="gameObject"></param>
    /// <param name="completionCallback">Called when all required dependencies are resolved.</param>
    /// <param name="dependencies"></param>
    public static void AddOptional<T>(
        [NotNull] UnityEngine.Object gameObject,
        [NotNull] Action completionCallback,
        params Dependency[] dependencies) {
      // Registered with required set to false, so IsReady never holds and the object is never
      // published; only its receivers and callback run.
      Instance.Add(typeof(T), gameObject, false, dependencies, completionCallback);
    }

    /// <summary>
    /// For testing purposes only.
    /// </summary>
    internal static void Reset() {
      // Only drops the cached reference, so the next access searches the scene again and may find
      // the same component.
      registry = null;
    }
  }

  /// <summary>
  /// A required or optional dependency of a component registered in the <see cref="Registry"/>.
  /// </summary>
  public abstract class Dependency {
    /// <summary>
    /// Type of the component this dependency receives.
    /// </summary>
    public Type DependencyType { protected set; get; }

    /// <summary>
    /// Returns value set by constructor.
    /// </summary>
    public bool IsRequired { get; protected set; }

    /// <summary>
    /// Return value set by <see cref="Dependency.Resolve"/>
    /// </summary>
    public bool IsSatisfied { get; protected set; }

    /// <summary>
    /// Creates a new required dependency.
    /// </summary>
    public static Dependency Required<T>([NotNull] Action<T> receiver) where T : UnityEngine.Object {
      // Required dependencies hold back readiness and the completion callback; optional ones never
      // do.
      return new MonoBehaviorDependency<T>(receiver, true);
    }

    /// <summary>
    /// Creates a new optional dependency.
    /// </summary>
    public static Dependency Optional<T>([NotNull] Action<T> receiver) where T : UnityEngine.Object {
      return new MonoBehaviorDependency<T>(receiver, false);
    }

    /// <summary>
    /// Implementations hand the component to their receiver and set IsSatisfied, which Inject
    /// checks to ignore repeat injections.
    /// </summary>
    public abstract void Resolve(UnityEngine.Object component);
  }

  /// <summary>
  /// Derives from RegistryException, so catching the base also catches unmet requirements.
  /// </summary>
  public sealed class UnsatisfiedDependencyException : RegistryException {
    public UnsatisfiedDependencyException(string message) : base(message) {
    }
  }

  public class RegistryException : Exception {
    public RegistryException(string message) : base(message) {
    }
  }

  internal sealed class RegistryComponent : MonoBehaviour, ISerializationCallbackReceiver {
    /// <summary>
    /// Published entries have nothing to resolve but must not have null dependencies, which marks a
    /// placeholder.
    /// </summary>
    public static readonly Dependency[] NoDependencies = new Dependency[0];

    /// <summary>
    /// True while Propagate drains the set; nested Add or Publish calls from callbacks only
    /// enqueue.
    /// </summary>
    private bool propagating;
    private RegistryEntry[] serializedEntries;
    /// <summary>
    /// Also holds placeholders for types that are depended on but not yet registered.
    /// </summary>
    private readonly Dictionary<Type, RegistryEntry> entries = new Dictionary<Type, RegistryEntry>();
    /// <summary>
    /// A set, so an entry queued twice is published once.
    /// </summary>
    private readonly HashSet<RegistryEntry> pending = new HashSet<RegistryEntry>();

    [UsedImplicitly]
    private void Awake() {
      // Keeps the registry, and the static reference to it, alive across scene loads.
      DontDestroyOnLoad(gameObject);
    }

    public void AddRange(bool required, [NotNull] Dependency[] dependencies, [CanBeNull] Action completionCallback) {
      var entry = new RegistryEntry(null, null, false, dependencies, completionCallback);
      // Resolve already fires the completion callback when nothing required is missing. The
      // exception comes afterwards, and the entry stays subscribed to every unpublished type.
      entry.Resolve(entries);

      if (required && !entry.RequirementsMet) {
        throw new UnsatisfiedDependencyException("Failed to immediately satisfy required dependecies for " + entry);
      }
    }

    public void Add(
        [NotNull] Type type,
        [NotNull] UnityEngine.Object component,
        bool required,
        [NotNull] Dependency[] dependencies,
        [CanBeNull] Action completionCallback) {
      RegistryEntry entry;

      // A placeholder means another entry already depends on this type. Initialize keeps its
      // dependents, so they receive this object on publication.
      if (!entries.TryGetValue(type, out entry)) {
        entry = new RegistryEntry(type, component, required, dependencies, completionCallback);
        entries.Add(type, entry);
      } else if (entry.IsPlaceholder) {
        entry.Initialize(component, required, dependencies, completionCallback);
      } else {
        throw new RegistryException("Component " + type + " is already registered: " + entry);
      }

      entry.Resolve(entries);

      // Only entries registered as required and with no missing required dependencies are queued.
      if (entry.IsReady) {
        pending.Add(entry);
      }

      Propagate();
    }

    public void Publish<T>(UnityEngine.Object component) {
      var type = typeof(T);
      RegistryEntry entry;

      if (!entries.TryGetValue(type, out entry)) {
        entry = new RegistryEntry(type, component, true, NoDependencies, null);
        entries.Add(type, entry);
      } else if (entry.IsPlaceholder) {
        entry.Initialize(component, true, NoDependencies, null);
      } else {
        // An entry already registered may be published early only with the same object, for
        // example to break a cycle; it then skips its own missing dependencies.
        if (entry.IsPublished) {
          throw new RegistryException("Component for type " + type.FullName + " was already published");
        }

        if (entry.Component != component) {
          throw new RegistryException(
              "Conflicting public values for type " + type.FullName + ": " + component + " vs. " + entry.Component);
        }
      }

      pending.Add(entry);
      Propagate();
    }

    private void Propagate() {
      if (propagating) {
        return;
      }

      propagating = true;

      // Publish returns the dependents that just became ready, and they are queued in turn until
      // the cascade settles. The HashSet gives no order, so publication order among ready entries
      // is unspecified.
      while (pending.Count > 0) {
        var enumerator = pending.GetEnumerator();
        enumerator.MoveNext();
        var entry = enumerator.Current;
        pending.Remove(entry);
        pending.UnionWith(entry.Publish());
      }

      propagating = false;
    }

    public void OnBeforeSerialize() {
      serializedEntries = new RegistryEntry[entries.Count];
      entries.Values.CopyTo(serializedEntries, 0);
    }

    public void OnAfterDeserialize() {
      if (serializedEntries == null) {
        return;
      }

      foreach (var entry in serializedEntries) {
        // Keys come from the component's runtime type, which differs from the registered type when
        // that was a base class or interface.
        entries[entry.ComponentType] = entry;
      }

      serializedEntries = null;
    }
  }

  [Serializable]
  [Renamable]
  internal sealed class RegistryEntry : ISerializationCallbackReceiver {
    /// <summary>
    /// This wiring state is excluded from serialization.
    /// </summary>
    [NonSerialized]
    private bool isRequired;

    [NonSerialized]
    private Dependency[] dependencies;

    /// <summary>
    /// Initialize adds one per dependency, and Resolve or Inject subtract one per delivery. A
    /// required count of zero means the requirements are met.
    /// </summary>
    [NonSerialized]
    private int missingRequired;

    [NonSerialized]
    private int missingOptional;

    [NonSerialized]
    private Action completionCallback;

    /// <summary>
    /// Entries waiting for this component; emptied by Publish.
    /// </summary>
    [NonSerialized]
    private List<RegistryEntry> dependents;

    private Type componentType;
    private UnityEngine.Object component;
    private bool isPublished;

    /// <summary>
    /// The null dependencies this constructor leaves mark a placeholder that no one has registered
    /// yet.
    /// </summary>
    public RegistryEntry(Type type) {
      ComponentType = type;
      Component = null;
      isRequired = false;
      IsPublished = false;
      dependencies = null;
      missingOptional = 0;
      missingRequired = 0;
      Dependents = new List<RegistryEntry>();
    }

    public RegistryEntry(
        Type type,
        UnityEngine.Object component,
        bool required,
        Dependency[] dependencies,
        Action completionCallback) : this(type) {
      Initialize(component, required, dependencies, completionCallback);
    }

    public Type ComponentType {
      get { return componentType; }
      private set { componentType = value; }
    }

    public UnityEngine.Object Component {
      get { return component; }
      private set { component = value; }
    }

    public bool IsPublished {
      get { return isPublished; }
      private set { isPublished = value; }
    }

    public bool IsReady {
      // For example, a required entry missing one required dependency becomes ready once that type
      // is injected, and stays ready until it is itself published.
      get { return !IsPlaceholder && !IsPublished && missingRequired == 0 && isRequired; }
    }

    public bool IsPlaceholder {
      get { return dependencies == null; }
    }

    public bool RequirementsMet {
      get { return missingRequired == 0; }
    }

    public List<RegistryEntry> Dependents {
      get { return dependents; }
      private set { dependents = value; }
    }

    public void Initialize(UnityEngine.Object component, bool required, Dependency[] dependencies, Action completionCallback) {
      Component = component;
      isRequired = required;
      this.dependencies = dependencies;

      // Counts add to the zeros set by the placeholder constructor, so Initialize runs once per
      // entry.
      foreach (var dependency in dependencies) {
        if (dependency.IsRequired) {
          missingRequired++;
        } else {
          missingOptional++;
        }
      }

      this.completionCallback = completionCallback;
    }

    public void Resolve(Dictionary<Type, RegistryEntry> entries) {
      foreach (var dependency in dependencies) {
        RegistryEntry other;

        // An unknown type gets a placeholder, so its later registration inherits this entry as a
        // dependent.
        if (!entries.TryGetValue(dependency.DependencyType, out other)) {
          other = new RegistryEntry(dependency.DependencyType);
          entries.Add(dependency.DependencyType, other);
        }

        if (other.IsPublished) {
          dependency.Resolve(other.Component);

          if (dependency.IsRequired) {
            missingRequired--;
          } else {
            missingOptional--;
          }
        } else {
          other.Dependents.Add(this);
        }
      }

      // Also fires at once for entries that have no required dependencies.
      if (missingRequired == 0) {
        NotifyCompleted();
      }
    }

    private void NotifyCompleted() {
      if (completionCallback != null) {
        completionCallback();
      }
    }

    public void Inject(Type type, UnityEngine.Object value) {
      var dependency = Array.Find(dependencies, d => d.DependencyType == type);

      if (dependency != null) {
        if (!dependency.IsSatisfied) {
          dependency.Resolve(value);

          if (dependency.IsRequired) {
            if (--missingRequired == 0) {
              NotifyCompleted();
            }
          } else {
            missingOptional--;
          }
        } else {
          Debug.LogWarning("Ignoring already injected dependcy to " + type + " in " + this);
        }
      } else {
        Debug.LogWarning("Ignoring unknown dependcy to " + type + " in " + this);
      }
    }

    public IEnumerable<RegistryEntry> Publish() {
      var ready = new List<RegistryEntry>();
      // The flag is set before notifying, so a callback fired by Inject that registers an entry
      // depending on this type gets the component directly in Resolve. It is not appended to the
      // list being iterated.
      IsPublished = true;

      foreach (var dependent in Dependents) {
        dependent.Inject(ComponentType, Component);

        if (dependent.IsReady) {
          ready.Add(dependent);
        }
      }

      Dependents.Clear();
      return ready;
    }

    public override string ToString() {
      // Gives, for example, [Foo,ready,[+Bar,-Baz?]]: + is satisfied, - is not yet, ? is optional.
      var sb = new System.Text.StringBuilder(64 + (missingRequired + missingOptional) * 64);
      sb.Append('[');
      sb.Append(ComponentType != null ? ComponentType.Name : "n/a");

      if (IsPlaceholder) {
        sb.Append(",placeholder");
      } else if (IsPublished) {
        sb.Append(",published");
      } else if (IsReady) {
        sb.Append(",ready");
      }

      sb.Append(",[");

      for (int i = 0; i < dependencies.Length; i++) {
        if (i > 0) {
          sb.Append(',');
        }

        var dependency = dependencies[i];
        sb.Append(dependency.IsSatisfied ? '+' : '-');
        sb.Append(dependency.DependencyType.Name);

        if (!dependency.IsRequired) {
          sb.Append('?');
        }
      }

      sb.Append("]]");
      return sb.ToString();
    }

    public void OnBeforeSerialize() {
    }

    public void OnAfterDeserialize() {
      // Unity does not serialize System.Type, so the type is taken from the component's runtime
      // type.
      ComponentType = Component.GetType();
    }
  }

  internal sealed class MonoBehaviorDependency<T> : Dependency where T : UnityEngine.Object {
    private readonly Action<T> receiver;

    public MonoBehaviorDependency(Action<T> receiver, bool isRequired) {
      DependencyType = typeof(T);
      IsRequired = isRequired;
      this.receiver = receiver;
    }

    public override void Resolve(UnityEngine.Object item) {
      // The cast throws if the object isn't a T; IsSatisfied is set only after the receiver
      // returns.
      receiver((T) item);
      IsSatisfied = true;
    }
  }
}
