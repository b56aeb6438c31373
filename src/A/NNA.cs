/*
 * A UI Graphic that clears its mesh, so it draws no vertices at all.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
    {
    public sealed class NNA : Graphic
        {
        protected override void OnPopulateMesh(VertexHelper vh)
            {
            vh.Clear();
            }
        }
    }
