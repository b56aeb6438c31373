/*
 * Draws one province as a UI graphic that takes clicks only inside its shape. TA must run first:
 * it stores the map, view and province id, and BuildGeometry turns the province's point indices
 * into an outline, a fill triangulation and two offset border rings. OnPopulateMesh draws the
 * inner ring, while LA, QA and DA return the fill and both rings as new Mesh objects.
 * IsRaycastLocationValid tests pointers against the fill triangles, so that OnPointerClick tells
 * the view and plays a sound.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public sealed class XCF : MaskableGraphic, IPointerClickHandler, ICanvasRaycastFilter
    {
        private MapClientConfiguration map;
        private TCF mapView;
        /// <summary>
        /// BuildGeometry fills these lists, and drawing, mesh export and hit testing all share
        /// them. The border lists hold two vertices per outline point, at even and odd indices.
        /// </summary>
        private readonly List<Vector2> outlinePoints = new List<Vector2>();
        private readonly List<int> fillTriangles = new List<int>();
        private readonly List<Vector2> borderVertices = new List<Vector2>();
        private readonly List<int> borderTriangles = new List<int>();
        private readonly List<Vector2> outerBorderVertices = new List<Vector2>();
        private Bounds bounds;
        public UCF KA;
        private bool interactable;
        public string ProvinceId { get; private set; }

        public Bounds WA => bounds;

        public void TA(MapClientConfiguration newMap, string provinceId, bool isInteractable, TCF view)
        {
            map = newMap;
            ProvinceId = provinceId;
            interactable = isInteractable;
            mapView = view;
            // Stretching to the parent with a zero pivot puts the local origin at the rect's
            // bottom-left corner, and the province points are used there unchanged.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = Vector2.zero;
            BuildGeometry(map.FA[ProvinceId]);
            SetAllDirty();
        }

        public void UA(bool isInteractable)
        {
            interactable = isInteractable;
        }

        protected override void Awake()
        {
            base.Awake();
            // With legacy generation off, Graphic builds the mesh through the VertexHelper
            // overload of OnPopulateMesh below.
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (map == null || !map.FA.TryGetValue(ProvinceId, out var province))
            {
                return;
            }
            if (outlinePoints.Count == 0)
            {
                BuildGeometry(province);
            }
            FillVertexHelper(vh);
        }

        private void BuildGeometry(ProvinceData province)
        {
            var mapPoints = map.I;
            var pointIndices = province.Points;
            for (var index = 0; index < pointIndices.Count; index++)
            {
                var point = mapPoints[pointIndices[index]];
                if (index == 0)
                {
                    bounds = new Bounds(point, Vector3.zero);
                }
                else
                {
                    bounds.Encapsulate(point);
                }
                outlinePoints.Add(point);
            }

            // If the outline cannot be split into triangles, setup stops with an exception that
            // names the GameObject.
            if (!MathMx.WA(outlinePoints, fillTriangles))
            {
                throw new System.Exception("Couldn't triangulate province " + name + "!");
            }

            var count = outlinePoints.Count;
            var borderWidth = mapView.DA;
            var outerWidth = mapView.PA;
            for (var index = 0; index < count; index++)
            {
                // Neighbours wrap around, so the last point joins the first and the ring closes.
                var next = index == (count - 1) ? 0 : index + 1;
                var previousPoint = outlinePoints[index == 0 ? count - 1 : index - 1];
                var currentPoint = outlinePoints[index];
                var nextPoint = outlinePoints[next];
                var previousEdge = (previousPoint - currentPoint).normalized;
                var nextEdge = (currentPoint - nextPoint).normalized;
                var averageEdge = (previousEdge + nextEdge).normalized;
                var previousNormal = new Vector2(-previousEdge.y, previousEdge.x);
                var nextNormal = new Vector2(-nextEdge.y, nextEdge.x);
                var miter = (previousNormal + nextNormal).normalized;
                // Dividing by the dot product lengthens the offset at corners, so both adjoining
                // edges stay borderWidth away. For current (0,0), previous (0,1) and next (1,0),
                // the miter is (-0.707,-0.707) and the dot is 0.707, so the offset is (-w,-w).
                var offset = miter*borderWidth/Vector2.Dot(averageEdge, previousEdge);
                // The outer ring uses the same direction, scaled by the ratio of the two widths.
                var outerOffset = offset*outerWidth/borderWidth;
                borderVertices.Add(currentPoint + offset);
                borderVertices.Add(currentPoint - offset);
                // Each edge becomes two triangles between this point's vertex pair and the next
                // point's pair. DA reuses this index list because the outer ring has the same
                // layout.
                borderTriangles.Add(index*2);
                borderTriangles.Add(index*2 + 1);
                borderTriangles.Add(next*2 + 1);
                borderTriangles.Add(next*2 + 1);
                borderTriangles.Add(next*2);
                borderTriangles.Add(index*2);
                outerBorderVertices.Add(currentPoint + outerOffset);
                outerBorderVertices.Add(currentPoint - outerOffset);
            }
        }

        private void FillVertexHelper(VertexHelper helper)
        {
            // Only the border strip goes into the UI mesh, in the graphic's color with zero UVs.
            helper.Clear();
            for (var index = 0; index < borderVertices.Count; index++)
            {
                helper.AddVert(borderVertices[index], color, Vector2.zero);
            }
            for (var index = 0; index < borderTriangles.Count; index += 3)
            {
                helper.AddTriangle(borderTriangles[index], borderTriangles[index + 1], borderTriangles[index + 2]);
            }
        }

        public Mesh LA()
        {
            var mesh = new Mesh();
            mesh.SetVertices(outlinePoints.ConvertAll(FillPointToVector3));
            mesh.SetTriangles(fillTriangles, 0);
            mesh.RecalculateBounds();
            return mesh;
        }

        public Mesh QA()
        {
            var mesh = new Mesh();
            mesh.SetVertices(borderVertices.ConvertAll(BorderPointToVector3));
            mesh.SetTriangles(borderTriangles, 0);
            mesh.RecalculateBounds();
            return mesh;
        }

        public Mesh DA()
        {
            var mesh = new Mesh();
            mesh.SetVertices(outerBorderVertices.ConvertAll(OuterBorderPointToVector3));
            mesh.SetTriangles(borderTriangles, 0);
            mesh.RecalculateBounds();
            return mesh;
        }

        public bool IsRaycastLocationValid(Vector2 screenPosition, Camera eventCamera)
        {
            if (!mapView.ShowingWorld)
            {
                return true;
            }
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, eventCamera,
                out var localPoint))
            {
                return false;
            }
            // A cheap bounding-box reject runs first, then an exact test against each fill
            // triangle.
            if (!bounds.Contains(localPoint))
            {
                return false;
            }
            if (outlinePoints.Count == 0)
            {
                return false;
            }
            for (var index = 0; index < fillTriangles.Count; index += 3)
            {
                if (new OCF(outlinePoints[fillTriangles[index]], outlinePoints[fillTriangles[index + 1]],
                    outlinePoints[fillTriangles[index + 2]]).CA(localPoint))
                {
                    return true;
                }
            }
            return false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable)
            {
                return;
            }
            mapView.UI(this);
            MasterAudio.PlaySoundAndForget("tap");
        }

        /// <summary>
        /// A Vector2 widens to a Vector3 with z set to zero, giving the list type that SetVertices
        /// takes.
        /// </summary>
        private static Vector3 FillPointToVector3(Vector2 point)
        {
            return point;
        }

        private static Vector3 BorderPointToVector3(Vector2 point)
        {
            return point;
        }

        private static Vector3 OuterBorderPointToVector3(Vector2 point)
        {
            return point;
        }

        public struct OCF
        {
            private readonly Vector2 vertexA;
            private readonly Vector2 vertexB;
            private readonly Vector2 vertexC;
            private readonly Vector2 normalA;
            private readonly Vector2 normalB;
            private readonly Vector2 normalC;
            private readonly bool negativeWinding;

            public OCF(Vector2 first, Vector2 second, Vector2 third)
            {
                vertexA = first;
                vertexB = second;
                vertexC = third;
                var edgeA = vertexB - vertexA;
                var edgeB = vertexC - vertexB;
                var edgeC = vertexA - vertexC;
                normalA = new Vector2(-edgeA.y, edgeA.x);
                normalB = new Vector2(-edgeB.y, edgeB.x);
                normalC = new Vector2(-edgeC.y, edgeC.x);
                // EA reports this flag, which is true for clockwise order such as
                // (0,0),(0,1),(1,0).
                negativeWinding = Vector2.Dot(normalA, edgeB) < 0;
            }

            public bool EA => negativeWinding;

            /// <summary>
            /// A point counts as inside when it lies on the non-positive side of all three edge
            /// normals, with edges included. That holds for interior points of clockwise triangles:
            /// (0.2,0.2) in the example above gives -0.2, -0.6 and -0.2.
            /// </summary>
            public bool CA(Vector2 point)
            {
                return Vector2.Dot(normalA, point - vertexA) <= 0 && Vector2.Dot(normalB, point - vertexB) <= 0 &&
                       Vector2.Dot(normalC, point - vertexC) <= 0;
            }
        }
    }
}
