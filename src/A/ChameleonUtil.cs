/*
 * Static helpers for Unity UI work. The fill helpers destroy a list's old cells, then instantiate
 * one prefab copy per data entry and bind the entry to it. TweenRoutine drives the tween helpers
 * (IA, TweenScale, YA), reporting progress from 0 to 1 in unscaled time, and IA will not start
 * while TaskManager.JA is set. The rest covers masking, alpha, recursive child search by tag or
 * name, random ordering and child removal. SetMaskable reuses one static list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace A
{
    public static class ChameleonUtil
    {
        /// <summary>
        /// Its contents only reflect the most recent SetMaskable call.
        /// </summary>
        private static readonly List<MaskableGraphic> s_MaskableTableA = new List<MaskableGraphic>();

        /// <summary>
        /// Set prefab for each item
        /// </summary>
        public static void FillContents<TData, TCell>(IEnumerable<KeyValuePair<string, TData>> data, RectTransform contentParent,
            RectTransform prefab, IList<TCell> contents) where TCell : Component, KDF<TData>
        {
            // Old cells are destroyed and the list emptied first, so contents ends with one cell
            // per pair, in enumeration order.
            ClearContents<TCell>(contents);
            foreach (KeyValuePair<string, TData> pair in data)
                AddContent<TData, TCell>(pair.Key, pair.Value, contentParent, prefab, contents);
        }

        public static void FillContents<TData, TCell>(IList<TData> items, RectTransform contentParent,
            RectTransform prefab, IList<TCell> contents) where TData : ADF where TCell : Component, KDF<TData>
        {
            ClearContents<TCell>(contents);
            for (int i = 0; i < items.Count; i++)
            {
                TData data = items[i];
                // Here the cell's object name comes from the data's own I() rather than from a
                // dictionary key.
                string name = data.I();
                AddContent<TData, TCell>(name, data, contentParent, prefab, contents);
            }
        }

        private static void ClearContents<TCell>(IList<TCell> contents) where TCell : Component
        {
            for (int i = 0; i < contents.Count; i++)
            {
                // Object.Destroy is deferred to the end of the frame, so the old cells stay in the
                // hierarchy next to the new ones until then, while the list itself is emptied at
                // once.
                UnityEngine.Object.Destroy(contents[i].gameObject);
            }

            contents.Clear();
        }

        private static void AddContent<TData, TCell>(string aName, TData data, RectTransform contentParent,
            RectTransform prefab, IList<TCell> contents) where TCell : Component, KDF<TData>
        {
            RectTransform content =
                UnityEngine.Object.Instantiate<RectTransform>(prefab);
            content.name = aName;
            // With worldPositionStays false the prefab's local position, scale and anchors are
            // kept under the new parent.
            content.SetParent(contentParent, false);

            // The prefab's root must carry a TCell, since the result is used without a null check.
            TCell item = content.GetComponent<TCell>();
            item.I(data);

            contents.Add(item);
        }

        public static void SetMaskable(Transform aTransform, bool value)
        {
            // Passing true includes inactive children; the shared list is filled by this call,
            // replacing whatever the previous call left in it.
            aTransform.GetComponentsInChildren(true, ChameleonUtil.s_MaskableTableA);
            for (int i = 0; i < s_MaskableTableA.Count; ++i)
                s_MaskableTableA[i].maskable = value;
        }

        public static Coroutine IA(this MonoBehaviour a, float b, Action<float> c)
        {
            // Tweens started here run as plain coroutines, so they are rejected while a task is
            // running, and the message names the current task's GA.
            if (TaskManager.JA)
            {
                throw new Exception("You should use Task.GenericTween instead. Running task: " +
                                    TaskObject.Current.GA);
            }

            return a.StartCoroutine(TweenRoutine(b, c));
        }

        public static void SetAlpha(this Graphic aGfx, float v)
        {
            Color color = aGfx.color;
            color.a = v;
            aGfx.color = color;
        }

        public static void JA(this Graphic aGfx, float v)
        {
            aGfx.SetAlpha(v);
        }

        /// <summary>
        /// Calls cb with 0 on the first frame, then with elapsed/length after each frame, and
        /// always ends with exactly 1. For example, length 0.5 at 0.1 s frames gives about 0, 0.2,
        /// 0.4, 0.6, 0.8, then 1. A length of zero or less skips the loop and only reports 1.
        /// </summary>
        private static System.Collections.IEnumerator TweenRoutine(float length, Action<float> cb)
        {
            float time = 0;
            while (time < length)
            {
                cb.Invoke(time / length);
                yield return null;
                // Unscaled time keeps the tween at normal speed when Time.timeScale is 0 or
                // changed.
                time += Time.unscaledDeltaTime;
            }

            cb.Invoke(1);
        }


        public static Coroutine TweenScale(this MonoBehaviour a, Transform transform,
            float length, Func<float, Vector3> func)
        {
            // Goes through IA, so the same running-task check applies.
            return a.IA(length, v => transform.localScale = func(v));
        }

        /// <summary>
        /// Searches the children of the GameObject recursively
        /// and returns the component of the first one with the given tag
        /// </summary>
        public static TComponent RA<TComponent>(this GameObject a, string b) where TComponent : Component
        {
            // Depth-first: each child is tested before its own descendants and before later
            // siblings, and the starting object itself is never tested.
            Transform aTransform = a.transform;
            for (int i = 0; i < aTransform.childCount; i++)
            {
                Transform components = aTransform.GetChild(i);
                if (components.tag == b)
                {
                    // The first tag match ends the search even if that object has no TComponent,
                    // in which case null is returned.
                    return components.GetComponent<TComponent>();
                }

                if (components.childCount > 0)
                {
                    TComponent component = components.gameObject.RA<TComponent>(b);
                    if (component != null)
                        return component;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the children of the GameObject recursively
        /// and returns the component of the first one with the given name
        /// </summary>
        public static TComponent FindDeep<TComponent>(GameObject a, string b) where TComponent : Component
        {
            Transform aTransform = a.transform;
            for (int i = 0; i < aTransform.childCount; i++)
            {
                Transform child = aTransform.GetChild(i);
                if (child.name == b)
                {
                    // As in RA, the first name match ends the search whether or not it has the
                    // component.
                    return child.GetComponent<TComponent>();
                }

                TComponent component = FindDeep<TComponent>(child.gameObject, b);
                if (component != null)
                    return component;
            }

            return null;
        }

        public static IEnumerable<TItem> HA<TItem>(this IEnumerable<TItem> items)
        {
            var rnd = new Random();
            // OrderBy is deferred, so each enumeration of the result draws new random keys from
            // the same rnd and gives a new order.
            return items.OrderBy(aX => rnd.Next());
        }

        public static void GA(Transform a)
        {
            // Runs from the last child down because DestroyImmediate removes each child at once,
            // which would shift the indices of a forward loop.
            for (int i = a.childCount - 1; i >= 0; --i)
            {
                UnityEngine.Object.DestroyImmediate(a.GetChild(i).gameObject);
            }
        }

        public static void YA(this MyText old, float length)
        {
            // Sets KJ to 1 minus progress, so it goes from 1 down to 0; unlike IA there is no
            // running-task check.
            old.StartCoroutine(TweenRoutine(length, v => old.KJ = 1 - v));
        }

        public static void SA(this XHA image, float v)
        {
            // Nothing is started for an object that is inactive in the hierarchy.
            if (!image.gameObject.activeInHierarchy)
                return;

            MXF.Z(image, DisableRoutine(image, v), new TaskTag[0]);
        }

        private static System.Collections.IEnumerator DisableRoutine(XHA image, float length)
        {
            // UMA(false) runs immediately, while UMA(true) is handed to the current task's XA
            // rather than being run after the wait here.
            image.UMA(false);
            TaskObject.Current.XA(() => image.UMA(true));
            yield return new WaitForSecondsRealtime(length);
        }
    }
}
