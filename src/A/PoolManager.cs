/*
 * Pools GameObject instances in stacks keyed by each prefab's instance ID, inside one PoolManager
 * that is found or created under the object tagged MainCanvas. AA must prewarm a prefab before FA
 * or IA use it: Get logs and returns null for unknown prefabs, and Return indexes the dictionary
 * directly, which throws KeyNotFoundException for a missing key. Created and returned instances
 * are parented to the pool object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    public sealed class PoolManager : MonoBehaviour
	{
		private static PoolManager _instance;

		private readonly Dictionary<int, Stack<GameObject>> _pools = new Dictionary<int, Stack<GameObject>>();

		private static PoolManager Instance
		{
			get
			{
				if (_instance == null)
				{
					// Requires an object tagged MainCanvas in the scene.
					GameObject canvas = GameObject.FindWithTag("MainCanvas");
					_instance = canvas.GetComponentInChildren<PoolManager>(true);
					if (_instance == null)
					{
						GameObject poolObject = new GameObject("PoolManager")
						{
							hideFlags = HideFlags.DontSave
						};
						// A newly created pool object is inactive, so its children are hidden. It
						// is parked far to the left, and DontSave keeps it out of saved scenes.
						poolObject.SetActive(false);
						poolObject.transform.SetParent(canvas.transform, false);
						poolObject.transform.localPosition = Vector3.left * 5000f;
						_instance = poolObject.AddComponent<PoolManager>();
					}
					else
					{
						ChameleonUtil.GA(_instance.transform);
					}
				}
				return _instance;
			}
		}

		public static void AA<T>(T prefab, int count) where T : MonoBehaviour
		{
			Instance.Prewarm(prefab.gameObject, count);
		}

		public static T FA<T>(T prefab) where T : MonoBehaviour
		{
			return Instance.Get(prefab.gameObject).GetComponent<T>();
		}

		public static void IA<T>(T instance, T prefab) where T : MonoBehaviour
		{
			// A null instance is ignored.
			if (!(instance == null))
			{
				Instance.Return(instance.gameObject, prefab.gameObject);
			}
		}

		private void Prewarm(GameObject prefab, int count)
		{
			int instanceID = prefab.GetInstanceID();
			if (!_pools.ContainsKey(instanceID))
			{
				_pools.Add(instanceID, new Stack<GameObject>(32));
			}
			Stack<GameObject> stack = _pools[instanceID];
			// Tops the stack up to count. For example, with 3 stored and a count of 5, two are
			// created; a count at or below the current size creates none.
			for (int i = stack.Count; i < count; i++)
			{
				stack.Push(CreateInstance(prefab));
			}
		}

		private GameObject Get(GameObject prefab)
		{
			int instanceID = prefab.GetInstanceID();
			Stack<GameObject> value;
			if (_pools.TryGetValue(instanceID, out value))
			{
				// Destroyed entries, which compare equal to null in Unity, are skipped. When the
				// stack runs out, a fresh instance is created.
				while (value.Count > 0)
				{
					GameObject gameObject = value.Pop();
					if (gameObject != null)
					{
						return gameObject;
					}
				}
				return CreateInstance(prefab);
			}
			JLA.YDF("This prefab is not pooled: " + prefab.name);
			return null;
		}

		private void Return(GameObject instance, GameObject prefab)
		{
			Stack<GameObject> stack = _pools[prefab.GetInstanceID()];
			// Returned objects are only reparented, not deactivated here.
			instance.transform.SetParent(base.transform);
			stack.Push(instance);
		}

		private GameObject CreateInstance(GameObject prefab)
		{
			GameObject gameObject = Object.Instantiate(prefab, base.transform);
			gameObject.transform.localScale = Vector3.one;
			return gameObject;
		}
	}
}
