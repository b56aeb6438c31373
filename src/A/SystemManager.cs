using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace A
{
    /// <summary>
    /// Finds the scene's systems: those added by AddSystem first, else the first of the type in
    /// the scene.
    /// </summary>
    public static class SystemManager
    {
        private static readonly Dictionary<Type, Object> Systems = new Dictionary<Type, Object>();

        public static void AddSystem(Object system)
        {
            Systems[system.GetType()] = system;
        }

        public static T GetSystem<T>() where T : Object
        {
            Object system;
            return Systems.TryGetValue(typeof(T), out system) ? (T)system : Object.FindObjectOfType<T>();
        }
    }
}
