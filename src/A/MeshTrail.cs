/*
 * Builds a flat ribbon mesh every frame along a 2D polyline: the head point comes first, then the
 * stored points from last to first. Callers add, remove or reset points and move the head, and
 * Update turns each segment into a textured quad of the given Width. The texture coordinate along
 * the trail grows continuously from segment to segment, so the texture tiles by length rather than
 * stretching per segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    public sealed class MeshTrail : MonoBehaviour
    {
        public Mesh TrailMesh;
        public MeshRenderer TargetRenderer;
        public float Width = 1;

        /// <summary>
        /// Points in world space, oldest first; the head is the moving end and is kept apart from
        /// this list.
        /// </summary>
        List<Vector2> points = new List<Vector2>();
        Vector2 head;
        Transform cachedTransform;
        float uvPerUnit;
        /// <summary>
        /// Scratch geometry shared by all trails; every Update clears and refills them and hands
        /// them to its own mesh within the same call.
        /// </summary>
        static readonly List<Vector3> vertices = new List<Vector3>(20);
        static readonly List<Vector2> uvs = new List<Vector2>(20);
        static readonly List<int> triangles = new List<int>(30);

        public void AddPoint(Vector2 a)
        {
            points.Add(a);
        }

        public void RemoveLastPoint()
        {
            if (points.Count > 0)
                points.RemoveAt(points.Count - 1);
        }

        public void ClearPoints()
        {
            points.Clear();
        }

        public void SetHead(Vector2 a)
        {
            head = a;
        }

        /// <summary>
        /// b becomes the only stored point and a the head, so the next Update draws one segment
        /// from a to b.
        /// </summary>
        public void ResetTo(Vector2 a, Vector2 b)
        {
            ClearPoints();
            AddPoint(b);
            head = a;
        }

        [JetBrains.Annotations.UsedImplicitly]
        void Awake()
        {
            // Assigning a copy of the material makes sharedMaterial refer to this per-trail copy,
            // so _Alpha and the later Destroy affect only this trail.
            TargetRenderer.material = Instantiate(TargetRenderer.sharedMaterial);
            TargetRenderer.sharedMaterial.SetFloat("_Alpha", 1);
            TrailMesh = new Mesh();
            GetComponent<MeshFilter>().sharedMesh = TrailMesh;
            cachedTransform = transform;
            var texture = TargetRenderer.sharedMaterial.mainTexture;
            // Texture repeats per world unit along the trail: a 256×64 texture with Width 1 gives
            // 4.
            uvPerUnit = (float)texture.width / texture.height / Width;
        }

        [JetBrains.Annotations.UsedImplicitly]
        void OnDestroy()
        {
            if (TrailMesh != null)
                Destroy(TrailMesh);
            if (TargetRenderer != null && TargetRenderer.sharedMaterial != null)
                Destroy(TargetRenderer.sharedMaterial);
        }

        [JetBrains.Annotations.UsedImplicitly]
        void Update()
        {
            vertices.Clear();
            uvs.Clear();
            triangles.Clear();

            var startingUVx = 0f;

            // With no points nothing is drawn and the mesh is cleared to empty; one point draws
            // just the head segment.
            switch (points.Count)
            {
                case 0:
                    break;
                case 1:
                    EmitLine(head, points[0], ref startingUVx);
                    break;
                default:
                    EmitManyLines(ref startingUVx);
                    break;
            }

            TrailMesh.Clear();

            TrailMesh.SetVertices(vertices);
            TrailMesh.SetUVs(0, uvs);
            TrailMesh.SetTriangles(triangles, 0);
            TrailMesh.RecalculateBounds();
        }

        void EmitManyLines(ref float startingUVx)
        {
            // Emitted from the head backwards through the stored points.
            var lastSegment = points.Count - 1;
            EmitLine(head, points[lastSegment], ref startingUVx);
            for (var i = lastSegment; i > 0; --i)
            {
                EmitLine(points[i], points[i - 1], ref startingUVx);
            }
        }

        /// <summary>
        /// Appends one quad for the segment, offset by half the Width on each side along its
        /// normal, converted from world into this object's local space; zero-length segments add
        /// nothing, which also avoids dividing by zero.
        /// </summary>
        void EmitLine(Vector2 from, Vector2 to, ref float startingUVx)
        {
            var indexOffset = vertices.Count;
            var delta = to - from;
            var line = delta.magnitude;
            if (line == 0f)
                return;
            var dir = delta / line;
            var normal = new Vector2(-dir.y, dir.x);

            var endingUVx = startingUVx + line * uvPerUnit;
            var expansion = normal * Width * 0.5f;

            vertices.Add(cachedTransform.InverseTransformPoint(from + expansion));
            vertices.Add(cachedTransform.InverseTransformPoint(from - expansion));
            vertices.Add(cachedTransform.InverseTransformPoint(to - expansion));
            vertices.Add(cachedTransform.InverseTransformPoint(to + expansion));

            // U spans 0..1 across the width, while V runs along the trail and carries on from
            // where the previous segment ended.
            uvs.Add(new Vector2(0, startingUVx));
            uvs.Add(new Vector2(1, startingUVx));
            uvs.Add(new Vector2(1, endingUVx));
            uvs.Add(new Vector2(0, endingUVx));

            // Two triangles (0,1,2) and (2,3,0) cover the quad, indexed from this segment's first
            // vertex.
            triangles.Add(indexOffset);
            triangles.Add(indexOffset + 1);
            triangles.Add(indexOffset + 2);
            triangles.Add(indexOffset + 2);
            triangles.Add(indexOffset + 3);
            triangles.Add(indexOffset);

            startingUVx = endingUVx;
        }
    }
}
