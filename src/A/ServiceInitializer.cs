/*
 * Injection and ordered startup for MonoBehaviour services. In play mode, Awake makes each Service
 * fill its SXF-marked fields from ReferenceRegistry by field type and collect injected Services
 * that are neither initialized nor optional. After the MMA hook it initializes at once if none are
 * pending, else it waits on each pending dependency's Initialized event. SingletonService lets
 * only the first instance of each concrete type run Awake.
 */
using System;

using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using JetBrains.Annotations;

namespace A {
    public class Service : MonoBehaviour {
        /// <summary>
        /// Makes injection run at most once per instance.
        /// </summary>
        private bool                   _awakened;
        private bool                   _isInitialized;
        

        public bool IsInitialized {
            get { return _isInitialized; }
            private set { _isInitialized = value; }
        }

        [UsedImplicitly]
        protected virtual void Awake() {
            KHJ();
        }

        public event Action Initialized;

        protected void KHJ() {
            if (!Application.isPlaying) {
                return;
            }

            if (_awakened) {
                return;
            }

            _awakened  = true;
            InjectDependencies(this);
        }

        /// <summary>
        /// Runs after injection and before initialization or waiting starts; empty by default.
        /// </summary>
        protected virtual void MMA() {
        }

        /// <summary>
        /// Overrides must call this to set IsInitialized and raise Initialized, which dependants
        /// wait on.
        /// </summary>
        protected virtual void Initialize() {
            IsInitialized = true;

            if (Initialized != null) {
                Initialized();
            }
        }

        private void InjectDependencies(Service caller) {
            List<Service> dependencies = new List<Service>();
            Type attributeType = typeof(SXF);
            Type servicesType  = typeof(Service);
            Type callerType    = caller.GetType();
            ReferenceRegistry references = ReferenceRegistry.Instance;


            {
                // These flags return the caller type's own private fields, but not private fields
                // declared in base classes.
                var fields = callerType.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                  BindingFlags.NonPublic);

                foreach (FieldInfo fi in fields) {
                    if (fi.GetCustomAttributes(attributeType, false).Length <= 0) {
                        continue;
                    }

                    var fieldType = fi.FieldType;
                    // Get throws when nothing registered matches, so every marked field needs a
                    // registry entry.
                    var service   = references.Get(fieldType);
                    fi.SetValue(caller, service);

                    SXF attribute = (SXF) fi.GetCustomAttributes(attributeType, false)[0];

                    if (servicesType.IsAssignableFrom(fieldType)) {
                        Service dependency = (Service) service;

                        if (dependency.IsInitialized) {
                            continue;
                        }
                        if (attribute.InitializationOptional) {
                            continue;
                        }

                        dependencies.Add(dependency);
                    }
                }
            }

            MMA();

            if (dependencies.Count == 0) {
                Initialize();
            }
            else {
                int count = dependencies.Count;
                foreach (Service dependency in dependencies) {
                    // Each pending dependency counts down once; a dependency injected into two
                    // fields subscribes twice and counts down twice.
                    dependency.Initialized += delegate() {
                                          count--;
                                          if (count == 0) {
                                              Initialize();
                                          }
                                      };
                }
            }
        }
    }
    
    
    /// <summary>
    /// Types stay in the static set after their instance is destroyed, so a later instance of the
    /// same type also destroys itself.
    /// </summary>
    public class SingletonService : Service {
        private static readonly HashSet<Type>
            AwakenedTypes = new HashSet<Type>();

        protected override void Awake() {
            if (AwakenedTypes.Add(GetType())) {
                base.Awake();
                return;
            }

            Destroy(this);
        }
    }
}
