/*
 * Provides UI helpers: building and replacing batches of prefab instances, toggling maskable on a
 * hierarchy, frame-driven animation coroutines, and child search and removal. CreateItems always
 * destroys the old instances in the grids list and then clears it. Each new instance is named,
 * parented to root, given its config through AO, and added to grids in input order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// 主要用于批量创建卡牌等带有简单逻辑、刷新的组件
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// 缓存，用于减少GC
        /// </summary>
        private static readonly List<MaskableGraphic> Heaps = new List<MaskableGraphic>();

        /// <summary>
        /// 实例化预设（使用前要先给预设赋值)
        /// </summary>
        /// <param name="list">数据</param>
        /// <param name="root">移动到该节点下</param>
        /// <param name="prefab">预设</param>
        /// <param name="grids"></param>
        public static void CreateItems<T0, T1>(IEnumerable<KeyValuePair<string, T0>> list, RectTransform root, RectTransform prefab, IList<T1> grids) where T1 : Component, HPY<T0>
        {
            // The list passed in owns the instances; the old ones are destroyed before new ones
            // are built.
            Clear(grids); //清除旧数据
            foreach (KeyValuePair<string, T0> item in list)
            {
                Create(item.Key, item.Value, root, prefab, grids);
            }
        }

        public static void CreateItems<T0, T1>(IList<T0> list, RectTransform root, RectTransform prefab, IList<T1> grids) where T0 : WPY
            where T1 : Component, HPY<T0>
        {
            Clear(grids);
            for (int i = 0; i < list.Count; i++)
            {
                T0 item = list[i];
                // The instance name comes from each item's JY result and not from a dictionary
                // key.
                string name = item.JY();
                Create(name, item, root, prefab, grids);
            }
        }

        private static void Clear<T1>(IList<T1> grids) where T1 : Component
        {
            for (int i = 0; i < grids.Count; i++)
            {
                // Destroy is deferred to the end of the frame, so the old objects stay briefly in
                // the hierarchy beside the new ones.
                UnityEngine.Object.Destroy(grids[i].gameObject);
            }

            grids.Clear();
        }

        private static void Create<T0, T1>(string name, T0 config, RectTransform root, RectTransform prefab, IList<T1> grids) where T1 : Component, HPY<T0>
        {
            var rect = UnityEngine.Object.Instantiate(prefab);
            rect.name = name;
            // worldPositionStays false keeps the prefab's local layout under the new parent.
            rect.SetParent(root, false);
            var comp = rect.GetComponent<T1>();

            comp.AO(config);
            grids.Add(comp);
        }

        /// <summary>
        /// 设置子物体中所有MaskableGraphic的maskable
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="maskable"></param>
		public static void SetMaskable(Transform tran, bool maskable)
		{
			// Includes inactive children and refills Heaps, replacing what the last call left
			// there.
			tran.GetComponentsInChildren(true, Heaps);
			for (int i = 0; i < Heaps.Count; i++)
			{
				Heaps[i].maskable = maskable;
			}
		}

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="self"></param>
        /// <param name="duration">动画时长</param>
        /// <param name="action">每帧回调，参数由0变到1</param>
        /// <returns></returns>
        public static Coroutine Animate(this MonoBehaviour self, float duration, Action<float> action)
        {
            return self.StartCoroutine(AnimateRoutine(duration, action));
        }

        /// <summary>
        /// 动画播放协程
        /// </summary>
        /// <param name="duration"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private static IEnumerator AnimateRoutine(float duration, Action<float> action)
        {
            var time  = 0f;
            while (time < duration)
            {
                // Progress starts at 0 and is reported before each wait; time then grows by
                // CPY.AO.DO per frame.
                action(time / duration);
                yield return null;
                time += (float)CPY.AO.DO;
            }

            // The last call always passes exactly 1; when duration is zero or negative, it is the
            // only call.
            action(1);
        }

        /// <summary>
        /// 缩放动画
        /// </summary>
        /// <param name="self"></param>
        /// <param name="root"></param>
        /// <param name="duration"></param>
        /// <param name="getPos"></param>
        /// <returns></returns>
        public static Coroutine AnimateScale(this MonoBehaviour self, Transform root, float duration, Func<float, Vector3> getPos)
        {
            // Each frame writes getPos(progress) to the local scale.
            return self.Animate(duration, a => root.localScale = getPos(a));
        }


        /// <summary>
        /// 通过标记寻找子物体
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="tag"></param>
        /// <typeparam name="T"></typeparam>
        public static T FindChildByTag<T>(this GameObject gameObject, string tag) where T : Component
        {
            // Searches depth first, checking each child before its descendants, and stops at the
            // first tagged child even if it lacks a T component, returning null in that case.
            var tran = gameObject.transform;
            for (var i = 0; i < tran.childCount; i++)
            {
                var child = tran.GetChild(i);
                if (child.tag == tag)
                {
                    return child.GetComponent<T>();
                }

                if (child.childCount > 0)
                {
                    var obj = child.gameObject.FindChildByTag<T>(tag);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 移除子物体
        /// </summary>
        /// <param name="container"></param>
		public static void DestroyChildren(Transform container)
		{
			// Runs backward because DestroyImmediate removes each child at once, which would shift
			// the indexes of a forward loop.
			for (int i = container.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.DestroyImmediate(container.GetChild(i).gameObject);
			}
		}
    }
}
