using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class QOY : Graphic
    {
        private static readonly UIVertex[] Vertices = {
            UIVertex.simpleVert,
            UIVertex.simpleVert,
            UIVertex.simpleVert,
            UIVertex.simpleVert
        };
        public float CO;
        [Range(min: 0, max: 5)]
        public int ZO;
        public Color PO;
        public Color NO;

        public int I = 10;
        [Range(min: 0, max: .9f)]
        public float OO = .2f;
        [Range(min: 0, max: 1)]
        public float YO = .5f;

        protected override void Awake()
        {
            useLegacyMeshGeneration = false;
            base.Awake();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var rect = GetPixelAdjustedRect();
            vh.Clear();
            // Bars start at xMin and repeat every width / I, so a width of 200 with I 10 gives a
            // step of 20.
            var step = rect.width / I;
            // Each bar fills (1 - OO) of its step and leaves OO as a gap; CO moves the bottom
            // corners left and the top corners right, which slants the bar.
            var offset = (1 - OO) * step;
            var height = rect.yMax - rect.yMin;

            for (var i = 0; i < I; i++)
            {
                var pos = new Vector3(x: rect.xMin + step * i, y: rect.yMin);
                Vertices[0].position = new Vector3(x: pos.x - CO, y: pos.y);
                Vertices[1].position = new Vector3(x: pos.x + CO, y: pos.y + height);
                Vertices[2].position = new Vector3(x: pos.x + offset + CO, y: pos.y + height);
                Vertices[3].position = new Vector3(x: pos.x + offset - CO, y: pos.y);
                // With I 10, YO .5 and ZO 2, bars 0–4 take PO, bars 5–6 take NO and bars 7–9 take
                // color.
                var fullValue = Mathf.RoundToInt(f: YO * I);
                var full = i < fullValue;
                var mix = i < fullValue + ZO;
                var c = mix ? full ? PO : NO : color;
                Vertices[0].color = c;
                Vertices[1].color = c;
                Vertices[2].color = c;
                Vertices[3].color = c;
                vh.AddUIVertexQuad(verts: Vertices);
            }
        }
    }
}
