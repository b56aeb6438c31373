/*
 * Copies component state by reflection. CopyFrom copies writable properties and all instance
 * fields, public and non-public, between two components of the same runtime type. CopyComponent
 * finds or adds a component of the original's type on a GameObject, then copies the original's
 * state into it.
 */
using System;
using UnityEngine;

namespace A
{
    public static class ComponentExtensions
    {
        public static TComponent CopyFrom<TComponent>(this TComponent @this, TComponent original) where TComponent : Component
		{
			Type type = @this.GetType();
			// Runtime types must match exactly; a subclass or base-class instance returns null and
			// nothing is copied.
			if (type != original.GetType())
			{
				return null;
			}

			var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			foreach (System.Reflection.PropertyInfo p in type.GetProperties(flags))
			{
				if (p.CanWrite)
				{
					// Properties whose getter or setter throws are skipped silently. Field copies
					// have no such guard, so a failure there propagates.
					try
					{
						p.SetValue(@this, p.GetValue(original, null), null);
					}
					catch
					{
					}
				}
			}
			foreach (System.Reflection.FieldInfo f in type.GetFields(flags))
			{
				f.SetValue(@this, f.GetValue(original));
			}

			return @this;
		}

		public static TComponent CopyComponent<TComponent>(this GameObject gameObject, TComponent original) where TComponent : Component
		{
			var getComponent = gameObject.GetComponent(original.GetType());
			if (getComponent == null)
			{
				getComponent = gameObject.AddComponent(original.GetType());
			}
			return getComponent.CopyFrom<Component>(original) as TComponent;
		}
	}
}
