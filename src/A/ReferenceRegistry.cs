/*
 * Looks up Unity objects by type from a list of registered references. The first registry found
 * becomes the shared instance and copies its serialized References into _registered. A registry
 * deserialized while another is shared hands its References over and destroys itself on Awake. Get
 * returns the first registered object of the requested type and caches it per type, so later
 * registrations never change a resolved type.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace A {
    public sealed class ReferenceRegistry : MonoBehaviour, ISerializationCallbackReceiver {
        private bool                     _collected;
        private bool                     _duplicate;
        private static ReferenceRegistry _instance;

        public List<Object> References = new List<Object>();

        private readonly Dictionary<Type, Object> _resolved   = new Dictionary<Type, Object>();
        private          List<Object>             _registered = new List<Object>();

        /// <summary>
        /// A registry must exist in the scene when this first runs; _collected stops References
        /// from being added twice.
        /// </summary>
        private static ReferenceRegistry Current {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<ReferenceRegistry>();
                    if (!_instance._collected) {
                        _instance._registered.AddRange(_instance.References);
                        _instance._collected = true;
                    }
                }

                return _instance;
            }
        }

        public static ReferenceRegistry Instance {
            get { return Current; }
        }

        public void Register(Object reference) {
            _registered.Add(reference);
        }

        public T Get<T>() where T : Object {
            Type type = typeof(T);
            return (T) Get(type);
        }

        public Object Get(Type type) {
            Object resolved;
            if (_resolved.TryGetValue(type, out resolved)) {
                return resolved;
            }

            for (var i = 0; i < _registered.Count; i++) {
                Object candidate = _registered[i];
                if (!type.IsInstanceOfType(candidate)) {
                    continue;
                }

                // ScriptableObjects are cloned so callers never change the asset, and the cached
                // clone is shared by every later request.
                Object instance = candidate is ScriptableObject ? Instantiate(candidate) : candidate;
                // The key is the requested type, so asking by a base type and by a derived type
                // resolves, and clones, separately.
                _resolved[type] = instance;
                return instance;
            }

            throw new Exception("Asked for unregistered object of type " + type);
        }

        public static T Find<T>() where T : Object {
            return Current.Get<T>();
        }

        [UsedImplicitly]
        private void Awake() {
            // Only this component is destroyed, not its GameObject.
            if (_duplicate) {
                Destroy(this);
            }
            else {
                DontDestroyOnLoad(gameObject);
                // Sets the shared instance and collects References if none is set yet.
                var registry = Current;
            }
        }

        public void OnBeforeSerialize() {
        }

        /// <summary>
        /// This runs before Awake, so a second registry passes its references here and is marked
        /// for removal.
        /// </summary>
        public void OnAfterDeserialize() {
            if (_instance != null && _instance != this) {
                _instance._registered.AddRange(References);
                _duplicate = true;
            }
        }
    }
}
