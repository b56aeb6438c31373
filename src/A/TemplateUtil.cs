/*
 * Instantiates a template Transform under a parent as its first child named TemplateContents,
 * taken either directly or from a ResourceTemplate that loads it lazily; also wraps immediate
 * destruction.
 */
using UnityEngine;

namespace A
{
    public static class TemplateUtil
    {
        public static int Index;
        public static string Name;

        /// <summary>
        /// Destroy object immediately
        /// </summary>
        public static void DestroyImmediately(UnityEngine.Object aObject)
        {
            UnityEngine.Object.DestroyImmediate(aObject);
        }

        public static UnityEngine.Transform AddTemplate(UnityEngine.Transform a, ResourceTemplate b)
        {
            return AddTemplate(a, b.Template);
        }

        public static UnityEngine.Transform AddTemplate(UnityEngine.Transform a, UnityEngine.Transform b)
        {
            UnityEngine.Transform aChild =
                UnityEngine.Object.Instantiate<UnityEngine.Transform>(b, a, false);
            // Being the first sibling puts it before the parent's existing children in draw and
            // layout order.
            aChild.SetAsFirstSibling();
            aChild.name = "TemplateContents";
            return aChild;
        }
    }
}
