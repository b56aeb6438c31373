using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// An invisible graphic: it draws nothing and only catches taps on its rect.
    /// </summary>
    public sealed class RQF : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
