using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace A
{
    [UsedImplicitly]
    public sealed class CHA : Image
    {
        /// <summary>
        /// When true, the mesh is built by populateRing instead of populate.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private bool I = false;
        /// <summary>
        /// In ring mode Z divides the subdivision step for the first chain, so a smaller Z gives
        /// more points, with a floor of 0.01. It also sets the radial fill, where 1 puts every
        /// vertex at half the width and height from the origin.
        /// </summary>
        [SerializeField, Range(0, 1), UsedImplicitly]
        private float Z = 0;
        /// <summary>
        /// Sets the swept angle to KA·2·π per unit of normalised height, so 0.5 gives a half turn
        /// and 1 gives a full turn. It also divides the slice size used for subdivision.
        /// </summary>
        [SerializeField, Range(0, 1), UsedImplicitly]
        private float KA = 0.5f;
        /// <summary>
        /// Number of rotated copies of the ring mesh, spaced evenly around the origin. A value of 1
        /// draws the ring once without rotation.
        /// </summary>
        [SerializeField, Range(1, 5), UsedImplicitly]
        private int AA = 1;

        private bool _meshOnlyRaycast = false;

        /// <summary>
        /// Triangles of the last built mesh in rectTransform local space, read by
        /// IsRaycastLocationValid. populateRing fills them on every build; populate fills them only
        /// while MeshOnlyRaycast is on.
        /// </summary>
        private List<Vector2> _raycastVertices = new List<Vector2>();
        private List<int> _raycastIndices = new List<int>();

        /// <summary>
        /// Static scratch lists shared by every instance. They hold data only during one
        /// populateRing call and are cleared before each use.
        /// </summary>
        private static List<Vector2> _thisPoints = new List<Vector2>();
        private static List<Vector2> _nextPoints = new List<Vector2>();

        /// <summary>
        /// A single vertex template reused for each AddVert. Its position and uv0 are changed in
        /// place with Set, which works because the struct is stored directly in a field. Its color
        /// is refreshed from the graphic on each build.
        /// </summary>
        private static UIVertex _vertex = new UIVertex()
        {
            normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), uv1 = Vector2.zero,
        };

        [UsedImplicitly]
        public bool MeshOnlyRaycast
        {
            get { return _meshOnlyRaycast; }
            // Marking the vertices dirty makes OnPopulateMesh run again, so the raycast triangles
            // are rebuilt for the new setting.
            set { _meshOnlyRaycast = value; SetVerticesDirty(); }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var sprite = base.sprite;
            // Without a sprite the mesh is left empty.
            if (sprite == null)
            {
                vh.Clear();
                return;
            }

            vh.Clear();

            var spectrum = NLF.AA(sprite);

            var rectTransform1 = rectTransform;
            var rect = rectTransform1.rect;

            var spriteRect = sprite.rect;
            // Scale converts sprite units (pixels divided by pixelsPerUnit) into rect units. With
            // a 200-wide rect, a 100-pixel sprite and 100 pixels per unit, scaleX is 200, so one
            // sprite unit spans the whole rect.
            var scaleX = (rect.width / spriteRect.width) * sprite.pixelsPerUnit;
            var scaleY = (rect.height / spriteRect.height) * sprite.pixelsPerUnit;
            if (preserveAspect)
            {
                // The smaller axis scale is used for both axes so the whole sprite fits. A 200x100
                // rect with that sprite gives 100 on both axes and a 100x100 mesh.
                var scale = Mathf.Min(scaleX, scaleY);
                scaleX = scaleY = scale;
            }

            // Mesh extent in rect units. It equals the rect size unless preserveAspect shrank one
            // axis.
            var width = spriteRect.width * scaleX / sprite.pixelsPerUnit;
            var height = spriteRect.height * scaleY / sprite.pixelsPerUnit;

            var spritePivot = rectTransform1.pivot;
            var offsetX = MathMx.Z(spritePivot.x, 0, 1, width / 2, -width / 2);
            var offsetY = MathMx.Z(spritePivot.y, 0, 1, height / 2, -height / 2);

            if (I)
                populateRing(vh, spectrum, scaleX, scaleY, offsetX, offsetY, width, height);
            else
                populate(vh, spectrum, scaleX, scaleY, offsetX, offsetY);
        }

        /// <summary>
        /// Subdivides two point chains from the data so that no step drops further in y than a
        /// limit. It then zips them into one triangle strip ordered by descending y. Last, it wraps
        /// every vertex around the origin, using x as the radius and y as the angle.
        /// </summary>
        private void populateRing(
            VertexHelper vh, 
            NLF.LLF s, 
            float scaleX, float scaleY,
            float offsetX, float offsetY, 
            float width, float height)
        {
            var verticesThis = s.RA;
            var verticesNext = s.HA;
            var verticesCount = verticesThis.Length;

            // Each chain needs at least two points, because stitching reads index 1 of each.
            if (verticesCount < 2 || verticesNext.Length < 2)
                return;

            var first = verticesThis[0];
            var last = verticesThis[verticesCount - 1];
            // Example: a chain falling from y 100 to 0 with KA 0.5 gives arcSlice 10, and Z 0.5
            // then gives maxDist 20.
            var arcHeight = (first.y - last.y);
            var arcSlice = arcHeight / 20 / KA;
            var maxDist = arcSlice / Mathf.Max(Z, 0.01f);

            var newThis = _thisPoints;
            newThis.Clear();

            newThis.Add(first);
            for (var i = 1; i < verticesCount; i++)
            {
                var vPrev = verticesThis[i - 1];
                var vNext = verticesThis[i];
                var yDist = vPrev.y - vNext.y;

                if (yDist < maxDist)
                {
                    newThis.Add(vNext);
                    continue;
                }

                // A step with a y drop of 45 and maxDist 20 is split into 3 equal parts. j runs up
                // to steps, so the end point itself is added last. Steps where y rises fall below
                // maxDist and are kept as they are.
                var steps = Mathf.CeilToInt(yDist / maxDist);
                for (var j = 1; j <= steps; j++)
                {
                    newThis.Add(Vector2.Lerp(vPrev, vNext, (float)j / steps));
                }
            }

            var newNext = _nextPoints;
            newNext.Clear();

            // The second chain is subdivided with arcSlice alone, so Z does not change its
            // density.
            newNext.Add(verticesNext[0]);
            for (var i = 1; i < verticesNext.Length; i++)
            {
                var vPrev = verticesNext[i - 1];
                var vNext = verticesNext[i];
                var yDist = vPrev.y - vNext.y;

                if (yDist < arcSlice)
                {
                    newNext.Add(vNext);
                    continue;
                }

                var steps = Mathf.CeilToInt(yDist / arcSlice);
                for (var j = 1; j <= steps; j++)
                {
                    newNext.Add(Vector2.Lerp(vPrev, vNext, (float)j / steps));
                }
            }

            var innerScale = s.JA;
            var innerOffset = s.IA;

            int triangleOffsetThis = 1, triangleOffsetNext = 1;
            int startThis = 0, startNext = 0;

            var verticesTemp = _raycastVertices;
            var trianglesTemp = _raycastIndices;
            verticesTemp.Clear();
            trianglesTemp.Clear();

            // Whichever chain has the higher second point starts the strip. verticesTemp[0] then
            // serves as the first vertex on both sides, because the other chain's start index
            // stays 0.
            if (newThis[1].y > newNext[1].y)
            {
                triangleOffsetThis = 2;
                startThis = 1;

                verticesTemp.Add(newThis[0]);
                verticesTemp.Add(newThis[1]);
            }
            else
            {
                triangleOffsetNext = 2;
                startNext = 1;

                verticesTemp.Add(newNext[0]);
                verticesTemp.Add(newNext[1]);
            }

            _vertex.color = color;

            // Merges both chains by descending y. Each new point forms a triangle with the latest
            // point of each side, then becomes the latest point on its own side. The loop ends as
            // soon as either chain runs out.
            while (triangleOffsetThis < newThis.Count && triangleOffsetNext < newNext.Count)
            {
                var vThis = newThis[triangleOffsetThis];
                var vNext = newNext[triangleOffsetNext];
                var i = verticesTemp.Count;

                if (vThis.y > vNext.y)
                {
                    verticesTemp.Add(vThis);

                    trianglesTemp.Add(i);
                    trianglesTemp.Add(startThis);
                    trianglesTemp.Add(startNext);

                    triangleOffsetThis++;
                    startThis = i;
                }
                else
                {
                    verticesTemp.Add(vNext);

                    trianglesTemp.Add(i);
                    trianglesTemp.Add(startThis);
                    trianglesTemp.Add(startNext);

                    triangleOffsetNext++;
                    startNext = i;
                }
            }

            // fillValue runs from 0.5 to 1 and blends the normalised x toward a fixed radius of
            // 0.5. With Z 0, a normalised x of 0 gives radius 0.25 and 1 gives 0.75; with Z 1,
            // every radius is 0.5.
            var fillValue = Z * 0.5f + 0.5f;
            var horizontalFillValue = KA * 2;

            if (AA == 1)
            {
                for (int i = 0; i < verticesTemp.Count; i++)
                {
                    var vertex = verticesTemp[i];
                    float radius = (vertex.x * scaleX + offsetX) / width * (1 - fillValue) + 0.5f * fillValue;
                    // The angle is the normalised y times π times KA·2, so with KA 0.5 a
                    // normalised y of 1 lands at π.
                    float radAngle = (vertex.y * scaleY + offsetY) / height * Mathf.PI * horizontalFillValue;

                    var sin = Mathf.Sin(radAngle);
                    var cos = Mathf.Cos(radAngle);

                    _vertex.position.Set(cos * radius * width, sin * radius * height, 0);
                    _vertex.uv0.Set(vertex.x * innerScale.x + innerOffset.x, vertex.y * innerScale.y + innerOffset.y);

                    vh.AddVert(_vertex);
                    // The raycast list is overwritten with the bent position so hit tests match
                    // the drawn mesh.
                    verticesTemp[i] = _vertex.position;
                }

                for (int i = 0; i < trianglesTemp.Count; i += 3)
                {
                    // Indices can be used unchanged because vh was cleared in OnPopulateMesh, so
                    // vertex i of verticesTemp is vertex i of vh.
                    vh.AddTriangle(trianglesTemp[i], trianglesTemp[i + 1], trianglesTemp[i + 2]);
                }
            }
            else
            {
                // The subdivided chains are already copied into verticesTemp, so these static
                // lists are reused to hold the bent positions and uvs of one copy.
                var tempVertices = _thisPoints;
                var tempUv0s = _nextPoints;

                tempVertices.Clear();
                tempUv0s.Clear();

                for (int i = 0; i < verticesTemp.Count; i++)
                {
                    var vertex = verticesTemp[i];
                    float radius = (vertex.x * scaleX + offsetX) / width * (1 - fillValue) + 0.5f * fillValue;
                    float radAngle = (vertex.y * scaleY + offsetY) / height * Mathf.PI * horizontalFillValue;

                    var sin = Mathf.Sin(radAngle);
                    var cos = Mathf.Cos(radAngle);

                    _vertex.position.Set(cos * radius * width, sin * radius * height, 0);
                    _vertex.uv0.Set(
                        vertex.x * innerScale.x + innerOffset.x,
                        vertex.y * innerScale.y + innerOffset.y);

                    tempVertices.Add(_vertex.position);
                    tempUv0s.Add(_vertex.uv0);
                    verticesTemp[i] = _vertex.position;
                }

                // Captured before the loop because copies after the first append to trianglesTemp,
                // and the loop must replay only the original triangles.
                var triangleCount = trianglesTemp.Count;
                for (int i = 0; i < AA; i++)
                {
                    // Copies are spaced 2π/AA apart, for example 0°, 120° and 240° for AA 3. The
                    // formula below rotates each point clockwise by that angle.
                    var angleOffset = i * Mathf.PI * 2 / AA;
                    var sin = Mathf.Sin(angleOffset);
                    var cos = Mathf.Cos(angleOffset);

                    // startIndex shifts this copy's triangles into vh. raycastStart does the same
                    // for the raycast lists, where copy 0 already fills the first slots.
                    var startIndex = vh.currentVertCount;
                    var raycastStart = verticesTemp.Count;

                    for (var j = 0; j < tempVertices.Count; j++)
                    {
                        var vertex = tempVertices[j];
                        var uv = tempUv0s[j];

                        _vertex.position.Set(
                            cos * vertex.x + sin * vertex.y,
                            cos * vertex.y - sin * vertex.x,
                            0);
                        _vertex.uv0.Set(uv.x, uv.y);

                        vh.AddVert(_vertex);
                        // Copy 0 has no rotation and its positions are already in verticesTemp, so
                        // only later copies are appended.
                        if (i > 0)
                            verticesTemp.Add(_vertex.position);
                    }

                    for (var j = 0; j < triangleCount; j += 3)
                    {
                        vh.AddTriangle(trianglesTemp[j] + startIndex, trianglesTemp[j + 1] + startIndex,
                            trianglesTemp[j + 2] + startIndex);
                        if (i > 0)
                        {
                            trianglesTemp.Add(trianglesTemp[j] + raycastStart);
                            trianglesTemp.Add(trianglesTemp[j + 1] + raycastStart);
                            trianglesTemp.Add(trianglesTemp[j + 2] + raycastStart);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flat mode places the data's vertices through the same scale and offset. It takes uvs
        /// from a parallel array indexed the same way, and adds its index list three at a time.
        /// </summary>
        private void populate(VertexHelper vh, NLF.LLF s, float scaleX, float scaleY, float offsetX, float offsetY)
        {
            var verticesThis = s.KA;
            var verticesNext = s.AA;

            _vertex.color = color;
            for (var i = 0; i < verticesThis.Length; i++)
            {
                var vertex0 = verticesThis[i];
                _vertex.position.Set(
                    vertex0.x * scaleX + offsetX,
                    vertex0.y * scaleY + offsetY,
                    0);

                _vertex.uv0 = verticesNext[i];

                vh.AddVert(_vertex);
            }

            var indices = s.FA;
            for (var i = 0; i < indices.Length; i += 3)
            {
                vh.AddTriangle(indices[i], indices[i + 1], indices[i + 2]);
            }

            // Raycast triangles are rebuilt only while MeshOnlyRaycast is on. Otherwise
            // IsRaycastLocationValid uses the base test and ignores the lists.
            if (MeshOnlyRaycast)
            {
                _raycastVertices.Clear();
                _raycastIndices.Clear();

                var scale = new Vector2(scaleX, scaleY);
                var offset = new Vector2(offsetX, offsetY);
                for (int i = 0; i < verticesThis.Length; i++)
                {
                    _raycastVertices.Add(Vector2.Scale(verticesThis[i], scale) + offset);
                }

                for (int i = 0; i < indices.Length; i++)
                {
                    _raycastIndices.Add(indices[i]);
                }
            }
        }

        /// <summary>
        /// With MeshOnlyRaycast on, the screen point is first converted into rectTransform local
        /// space, the space the recorded vertices use, and a failed conversion counts as a miss.
        /// The method returns true as soon as the XCF.OCF check passes for one recorded triangle.
        /// Empty lists give no hit.
        /// </summary>
        public override bool IsRaycastLocationValid(Vector2 screenPosition, Camera eventCamera)
        {
            if (!MeshOnlyRaycast)
                return base.IsRaycastLocationValid(screenPosition, eventCamera);

            Vector2 localPos;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, eventCamera,
                out localPos))
                return false;

            for (int i = 0; i < _raycastIndices.Count; i += 3)
            {
                if (new XCF.OCF(_raycastVertices[_raycastIndices[i]], _raycastVertices[_raycastIndices[i + 1]], _raycastVertices[_raycastIndices[i + 2]]).CA(localPos))
                    return true;
            }

            return false;
        }
    }
}
