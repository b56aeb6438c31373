/*
 * Builds an extruded 2D path mesh from the UD points in local space. Each segment gets a band of
 * three quads: a face at -ND/2 and two side walls. Open paths get end caps, and an optional fill
 * becomes a second submesh. Each segment also gets one PolygonCollider2D child, plus optional
 * bouncer triggers and quad renderers on either side. HD does everything in one pass: it bakes
 * scale into the points and computes a miter offset per point. Per segment it then builds
 * vertices, UVs, colliders and bouncers, followed by caps, fill, triangles, the mesh upload, and
 * finally the bouncer renderers. Children are matched by name and index, so their names must stay
 * as created.
 */
using System.Collections.Generic;

using UnityEngine;

namespace A {
  [ExecuteInEditMode]
  [RequireComponent (typeof(MeshFilter))]
  [RequireComponent (typeof(MeshRenderer))]
  public sealed class CJD : MonoBehaviour {
    [Header ("Shape")]
    public float       DD    = 1f;
    /// <summary>
    /// Total depth along z: the face and walls span ±ND/2, and the fill is shifted by 0.33 * ND.
    /// </summary>
    public float       ND    = 1f;
    /// <summary>
    /// Keeps the border when fill is on; with no fill the border is built regardless.
    /// </summary>
    public bool        BD    = true;
    /// <summary>
    /// World units per fill texture repeat; overwritten with 12 when FD is Z.
    /// </summary>
    public float       YD    = 1f;
    /// <summary>
    /// Copied into each bouncer's PJD.I on every rebuild.
    /// </summary>
    public float       MD    = 30f;
    /// <summary>
    /// Half-width of each bouncer. Bouncers are centred DD + OD from the path, so their inner edge
    /// meets the border edge on straight runs.
    /// </summary>
    public float       OD    = 0.25f;
    public ElementType FD;

    [Header ("Points")]
    public List<Vector2> UD = new List<Vector2> { Vector2.left * 5f, Vector2.right * 5f };
    /// <summary>
    /// Closes the loop only with more than two points. A shape without a border is treated as
    /// closed whatever this says.
    /// </summary>
    public bool          VD;

    [Header ("Fill")]
    public bool ED;
    public FillMode WD;
    /// <summary>
    /// Added to every fill UV after scaling; reset to zero when FD is Z.
    /// </summary>
    public Vector2  AD;

    [Header ("Bouncer")]
    public bool TD;
    public bool XD;
    public Material ZD;
    [HideInInspector] public bool RD;

    /// <summary>
    /// A texel position, turned into UV by dividing by the border texture's size; every cap vertex
    /// gets this UV.
    /// </summary>
    private static readonly Vector2 CapUvPixel = new Vector2 (0f, 3f);

    /// <summary>
    /// Can run repeatedly. It needs at least two points, and a first shared material with a main
    /// texture, since that texture's size is read.
    /// </summary>
    public void HD () {
      var root  = transform;
      var scale = root.localScale;
      // Bakes a non-unit scale into the points and resets it, so geometry and children are built
      // at unit scale. Example: scale (2, -1) turns (5, 0) into (10, 0) and (0, 3) into (0, -3),
      // then reverses the list.
      if (scale != Vector3.one) {
        for (var i = 0; i < UD.Count; i++)
          UD[i] = (Vector2) Vector3.Scale (UD[i], scale);
        
        // Mirroring on exactly one axis flips the winding of the points. Reversing the list restores
        // the original order of travel.
        if (scale.x * scale.y < 0f)
          UD.Reverse ();
        
        root.localScale = Vector3.one;
      }

      var meshRenderer = GetComponent<MeshRenderer> ();

      // Fan fill needs three points; strip fills work with two.
      var hasFill           = (UD.Count > 2 || WD != FillMode.I) && ED;
      var hasBorder         = !hasFill || BD;
      var closed            = !hasBorder || UD.Count > 2 && VD;
      var openOffset        = (closed ? 0 : 1);
      var capQuads          = (closed ? 0 : 2);
      var segmentCount      = UD.Count - openOffset;
      // Example: four points with fill off and VD off give three segments, 3 * 3 + 2 = 11 quads
      // and 44 border vertices. With VD on they give four segments, 12 quads and 48 vertices.
      var borderQuads       = (segmentCount * 3 + capQuads) * (hasBorder ? 1 : 0);
      // Fan mode uses n - 2 triangles over n vertices. Strip modes use two triangles per gap
      // between points, over n inner and n outer vertices.
      var fillTriangleCount = (WD == FillMode.I ? UD.Count - 2 : (UD.Count - 1) * 2) * (hasFill ? 1 : 0);

      var borderVertexCount = borderQuads * 4;
      var vertexCount       = borderVertexCount + (WD == FillMode.I ? UD.Count : UD.Count * 2) * (hasFill ? 1 : 0);

      var vertices        = new Vector3[vertexCount];
      var uvs             = new Vector2[vertexCount];
      var borderTriangles = new int[borderQuads * 6];
      var fillTriangles   = new int[fillTriangleCount * 3];

      var offsets = new Vector3[UD.Count];

      var reuse              = true;
      // Children are reused only when the count matches exactly and each enabled bouncer side is
      // present: one collider per segment, plus a pad and a renderer per segment for each bouncer
      // side. On any mismatch, every child is destroyed, including children not created here.
      var childCountMismatch = root.childCount != segmentCount + (TD ? 2 * segmentCount : 0) + (XD ? 2 * segmentCount : 0)
                               || (TD && segmentCount > 0 && root.Find ("BottomBouncer0") == null)
                               || (XD && segmentCount > 0 && root.Find ("TopBouncer0") == null);
      if (childCountMismatch || !reuse) {
        reuse = false;
        for (var i = root.childCount - 1; i >= 0; i--)
          DestroyImmediate (root.GetChild (i).gameObject);
      }
      
      // Each offset is a miter vector: the left normal of the averaged direction, lengthened by 1
      // / dot(bisector, prevDir) so both adjoining edges stay a unit away. Straight (1, 0) gives
      // (0, 1); a left turn from (1, 0) to (0, 1) gives (-1, 1), length √2. Open ends use their
      // single adjacent segment's direction.
      for (var i = 0; i < UD.Count; i++) {
        var prevDir  = (i > 0 ? UD[i] - UD[i - 1] : (closed ? UD[0] - UD[UD.Count - 1] : UD[1] - UD[0])).normalized;
        var nextDir  = (i < UD.Count - 1 ? UD[i + 1] - UD[i] : (closed ? UD[0] - UD[UD.Count - 1] : UD[UD.Count - 1] - UD[UD.Count - 2])).normalized;
        var bisector = (prevDir + nextDir).normalized * 0.5f;
        // Opposite directions cancel the sum. Falling back to prevDir avoids normalizing zero and
        // yields a plain unit normal at a full reversal.
        if (bisector.sqrMagnitude < 1e-3f)
          bisector = prevDir * 0.5f;

        offsets[i] = new Vector2 (-bisector.y, bisector.x) / Vector2.Dot (bisector, prevDir);
      }

      var materials     = meshRenderer.sharedMaterials;
      var borderTexture = materials[0].mainTexture;
      var fillTexture   = (materials.Length > 1 ? materials[1].mainTexture : borderTexture);
      // When the fill texture is missing, or both parts are built with only one material, the
      // array becomes materials[0] plus ZJD.MD.Z.
      if (fillTexture == null || (hasBorder && hasFill && materials.Length < 2)) {
        meshRenderer.sharedMaterials = new[] { materials[0], ZJD.MD.Z };
        fillTexture = ZJD.MD.Z.mainTexture;
      }

      // U advance per world unit. Example: a 256 × 64 texture with DD 1 gives 0.5 * 64 / 256 / 1 =
      // 0.125, one repeat every 8 units.
      var uvPerUnit    = 0.5f * borderTexture.height / borderTexture.width / DD;
      var fillAspect   = fillTexture.height / (float) fillTexture.width;
      var uvDistance   = 0f;
      // Half a texel in V, so the side walls sample the centre of the first or last texel row.
      var edgeUvOffset = (Vector2.up / borderTexture.height * 0.5f);
      
      // Segment i owns 12 vertices from i * 12: the face quad (0–3), the wall along the +offset
      // edge (4–7) and the wall along the -offset edge (8–11).
      for (var i = 0; i < segmentCount; i++) {
        var baseIndex = i * 12;
        var start     = (Vector3) UD[i];

        // Wraps to point 0 for the closing segment of a closed loop.
        var nextIndex = (i + 1) % UD.Count;
        var end       = (Vector3) UD[nextIndex];
        var direction = (end - start).normalized;

        // How far each miter end leans along the segment. Shifting U by it keeps the texture
        // aligned with the slanted ends.
        var startSkew  = Vector2.Dot (offsets[i] * DD, direction);
        var endSkew    = Vector2.Dot (offsets[nextIndex] * DD, direction);

        var halfDepth  = Vector3.forward * ND * 0.5f;

        // The left and right corners lie at opposite depths. Only their x and y matter to the
        // collider, and each pair's midpoint is the path point at z = 0.
        var leftStart  = start + offsets[i] * DD - halfDepth;
        var rightStart = start - offsets[i] * DD + halfDepth;
        
        var leftEnd    = end + offsets[nextIndex] * DD - halfDepth;
        var rightEnd   = end - offsets[nextIndex] * DD + halfDepth;

        if (hasBorder) {
          vertices[baseIndex]      = leftStart;
          vertices[baseIndex + 1]  = start - offsets[i] * DD - halfDepth;

          vertices[baseIndex + 2]  = end + offsets[nextIndex] * DD - halfDepth;
          vertices[baseIndex + 3]  = end - offsets[nextIndex] * DD - halfDepth;

          vertices[baseIndex + 4]  = vertices[baseIndex] + 2.0f * halfDepth;
          vertices[baseIndex + 5]  = vertices[baseIndex];
          vertices[baseIndex + 6]  = vertices[baseIndex + 2] + 2.0f * halfDepth;
          vertices[baseIndex + 7]  = leftEnd;
          vertices[baseIndex + 8]  = vertices[baseIndex + 1];
          vertices[baseIndex + 9]  = rightStart;
          vertices[baseIndex + 10] = vertices[baseIndex + 3];
          vertices[baseIndex + 11] = rightEnd;

          // V is 0 along the +offset edge and 1 along the -offset edge. U carries on across
          // segments, so the texture runs continuously.
          uvs[baseIndex]       = new Vector2 (uvDistance + startSkew * uvPerUnit, 0f);
          uvs[baseIndex + 1]   = new Vector2 (uvDistance - startSkew * uvPerUnit, 1f);

          uvDistance += Vector2.Distance (start, end) * uvPerUnit;

          uvs[baseIndex + 2]   = new Vector2 (uvDistance + endSkew * uvPerUnit, 0f);
          uvs[baseIndex + 3]   = new Vector2 (uvDistance - endSkew * uvPerUnit, 1f);

          // Wall UVs copy the matching face edge's UVs nudged half a texel inward, so each wall
          // repeats that edge row across its depth.
          uvs[baseIndex + 4]   = uvs[baseIndex] + edgeUvOffset;
          uvs[baseIndex + 5]   = uvs[baseIndex] + edgeUvOffset;
          uvs[baseIndex + 6]   = uvs[baseIndex + 2] + edgeUvOffset;
          uvs[baseIndex + 7]   = uvs[baseIndex + 2] + edgeUvOffset;

          uvs[baseIndex + 8]   = uvs[baseIndex + 1] - edgeUvOffset;
          uvs[baseIndex + 9]   = uvs[baseIndex + 1] - edgeUvOffset;
          uvs[baseIndex + 10]  = uvs[baseIndex + 3] - edgeUvOffset;
          uvs[baseIndex + 11]  = uvs[baseIndex + 3] - edgeUvOffset;
        }
        
        // When reused, children are found by name; otherwise they are created with their
        // components once. Layer, position and path are refreshed either way.
        var colliderTransform = reuse ? root.Find ("Collider" + i) : new GameObject ("Collider" + i).transform;
        var polygonCollider   = reuse ? colliderTransform.GetComponent<PolygonCollider2D> () : colliderTransform.gameObject.AddComponent<PolygonCollider2D> ();

        colliderTransform.gameObject.layer = gameObject.layer;
        colliderTransform.localPosition    = Vector3.zero;

        if (!reuse) {
          polygonCollider.sharedMaterial = ZJD.MD.I;
          colliderTransform.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
          colliderTransform.gameObject.AddComponent<TJD>();
          colliderTransform.SetParent (root, false);
        }
        
        // The path is the band at z = 0, with its far +offset corner moved 0.1 along SFN.VD of
        // that edge's direction.
        var pathNudge = (Vector3) (SFN.VD ((Vector2) (leftEnd - leftStart).normalized) * 0.1f);
        polygonCollider.SetPath (0, new Vector2[] { leftStart, leftEnd + pathNudge, rightEnd, rightStart });

        var angle = Mathf.Atan2 (end.y - start.y, end.x - start.x);

        if (TD) {
          // (1 + 2 * OD / DD) * skew is the miter lean at distance DD + 2 * OD, the bouncer's
          // outer edge. Bottom bouncers lie on the -offset side, so the lean is subtracted there
          // and added for top ones.
          var bouncerStart = (leftStart + rightStart) * 0.5f - direction * (1f + 2 * OD / DD) * startSkew;
          var bouncerEnd   = (leftEnd + rightEnd) * 0.5f - direction * (1f + 2 * OD / DD) * endSkew;
          CreateBouncer (root, i, direction, bouncerStart, bouncerEnd, angle, reuse, true);
        }

        if (XD) {
          var bouncerStart = (leftStart + rightStart) * 0.5f + direction * (1f + 2 * OD / DD) * startSkew;
          var bouncerEnd   = (leftEnd + rightEnd) * 0.5f + direction * (1f + 2 * OD / DD) * endSkew;
          CreateBouncer (root, i, direction, bouncerStart, bouncerEnd, angle, reuse, false);
        }
      }

      // Open shapes close each end with one quad spanning the band's width and depth. The start
      // cap uses segment 0's vertices; the end cap uses the last segment's base + 2, + 3, + 6 and
      // + 11.
      if (!closed && hasBorder) {
        var capStart = segmentCount * 12;
        
        vertices[capStart]     = vertices[0];
        vertices[capStart + 1] = vertices[4];
        vertices[capStart + 2] = vertices[1];
        vertices[capStart + 3] = vertices[9];
        vertices[capStart + 4] = vertices[capStart - 10];
        vertices[capStart + 5] = vertices[capStart - 9];
        vertices[capStart + 6] = vertices[capStart - 6];
        vertices[capStart + 7] = vertices[capStart - 1];

        var capUv = Vector2.Scale (CapUvPixel, new Vector2 (1f / borderTexture.width, 1f / borderTexture.height));
        for (var i = 0; i < 8; i++)
          uvs[capStart + i] = capUv;
      }

      // Outer strip vertices follow the n inner fill vertices; fan mode leaves this range empty.
      var fillOuterStart = borderVertexCount + UD.Count;
      if (hasFill) {
        var bounds = new Bounds (UD[0], Vector3.zero);

        for (var i = 0; i < UD.Count; i++) {
          var point     = (Vector3) UD[i];
          // ElementType.I moves the fill 0.33 * ND toward -z; Z moves it the same distance toward
          // +z.
          var fillPoint = point + Vector3.back * ND * (FD == ElementType.I ? 0.33f : -0.33f);
          vertices[borderVertexCount + i] = fillPoint;

          switch (WD) {
            case FillMode.FD:
              vertices[fillOuterStart + i] = fillPoint + Vector3.down * 200f;
              break;
            case FillMode.Z:
              vertices[fillOuterStart + i] = fillPoint + Vector3.up * 200f;
              break;
          }

          // Bounds cover the path points only, not the extended strip vertices.
          bounds.Encapsulate (UD[i]);
        }

        if (FD == ElementType.Z) {
          // These assignments overwrite the component's own fields, not just local values.
          YD   = 12f;
          AD   = Vector2.zero;
        }

        // Fill UV = (vertex - top-left of bounds) scaled by (-aspect / YD, -1 / YD), plus AD.
        // Example: YD 2 and a square texture put a vertex 4 right of and 2 below that corner at
        // (-2, 1) + AD.
        var fillUvScale = new Vector2 (-fillAspect / YD, -1f / YD);
        var fillOrigin  = new Vector3 (bounds.min.x, bounds.max.y);

        for (var i = borderVertexCount; i < vertices.Length; i++)
          uvs[i] = Vector2.Scale (vertices[i] - fillOrigin, fillUvScale) + AD;
      }

      // Each quad's four vertices form triangles (0, 2, 3) and (0, 3, 1). For a band travelling +x
      // these wind clockwise, the side Unity renders.
      for (var i = 0; i < borderQuads; i++) {
        borderTriangles[i * 6]     = i * 4;
        borderTriangles[i * 6 + 1] = i * 4 + 2;
        borderTriangles[i * 6 + 2] = i * 4 + 3;
        borderTriangles[i * 6 + 3] = i * 4;
        borderTriangles[i * 6 + 4] = i * 4 + 3;
        borderTriangles[i * 6 + 5] = i * 4 + 1;
      }

      if (hasFill) {
        var quadCount = fillTriangleCount / 2;

        switch (WD) {
          // Fans from the first fill vertex in reversed order (0, i + 2, i + 1), which is
          // clockwise when the points run counterclockwise.
          case FillMode.I:
            for (var i = 0; i < fillTriangleCount; i++) {
              fillTriangles[i * 3]     = borderVertexCount;
              fillTriangles[i * 3 + 1] = borderVertexCount + i + 2;
              fillTriangles[i * 3 + 2] = borderVertexCount + i + 1;
            }
            break;
          // The up and down strips swap vertex order, so both wind clockwise when the points run
          // toward +x.
          case FillMode.Z:
            for (var i = 0; i < quadCount; i++) {
              fillTriangles[i * 6]     = borderVertexCount + i;
              fillTriangles[i * 6 + 1] = fillOuterStart + i;
              fillTriangles[i * 6 + 2] = fillOuterStart + i + 1;
              fillTriangles[i * 6 + 3] = fillOuterStart + i + 1;
              fillTriangles[i * 6 + 4] = borderVertexCount + i + 1;
              fillTriangles[i * 6 + 5] = borderVertexCount + i;
            }
            break;
          case FillMode.FD:
            for (var i = 0; i < quadCount; i++) {
              fillTriangles[i * 6]     = borderVertexCount + i;
              fillTriangles[i * 6 + 1] = borderVertexCount + i + 1;
              fillTriangles[i * 6 + 2] = fillOuterStart + i + 1;
              fillTriangles[i * 6 + 3] = fillOuterStart + i + 1;
              fillTriangles[i * 6 + 4] = fillOuterStart + i;
              fillTriangles[i * 6 + 5] = borderVertexCount + i;
            }
            break;
        }
      }

      var meshFilter = GetComponent<MeshFilter>();
      var mesh       = new Mesh ();
      meshFilter.sharedMesh    = mesh;
      // The border, when present, is submesh 0 and uses material 0, with fill on material 1. A
      // fill-only mesh draws with material 0.
      mesh.subMeshCount        = hasBorder && hasFill ? 2 : 1;
      mesh.vertices            = vertices;
      mesh.uv                  = uvs;

      if (hasBorder) {
        mesh.SetTriangles (borderTriangles, 0);
        if (hasFill)
          mesh.SetTriangles (fillTriangles, 1);
      } else {
        mesh.SetTriangles (fillTriangles, 0);
      }

      mesh.RecalculateBounds ();
      
      // Renderers come last because, on creation, each is linked by name to the bouncer child made
      // in the segment loop.
      if (TD)
        CreateBouncerRenderers (root, segmentCount, offsets, reuse, true);
      
      if (XD)
        CreateBouncerRenderers (root, segmentCount, offsets, reuse, false);
    }

    /// <summary>
    /// Centres a trigger between the leaned ends, pushed DD + OD right of travel for bottom and
    /// left for top. Rotation is the segment angle ∓ 90°, which lines local Y up with the segment
    /// (reversed for top). Scale Y is therefore the segment length and scale X the width 2 * OD.
    /// </summary>
    private void CreateBouncer (Transform parent, int index, Vector3 direction, Vector3 start, Vector3 end, float angle, bool reuse, bool bottom) {
      var bouncerName = (bottom ? "BottomBouncer" : "TopBouncer") + index;
      var bouncer     = reuse ? parent.Find (bouncerName) : new GameObject (bouncerName).transform;
      var pad         = reuse ? bouncer.GetComponent<PJD>() : bouncer.gameObject.AddComponent<PJD>();

      // The BoxCollider2D is added only on creation; PJD.I is refreshed either way.
      if (!reuse) {
        var trigger = bouncer.gameObject.AddComponent<BoxCollider2D>();
        pad.I       = MD;
        trigger.isTrigger = true;
      } else {
        pad.I       = MD;
      }
      
      var shift = (bottom ? 1f : -1f) * new Vector3 (-direction.y, direction.x, 0f) * 2 * (DD + OD);
      bouncer.localPosition = (start + end) * 0.5f - shift * 0.5f;
      bouncer.localEulerAngles = Vector3.forward * (angle + (bottom ? -90f * Mathf.Deg2Rad : 90f * Mathf.Deg2Rad)) * Mathf.Rad2Deg;
      bouncer.localScale = new Vector3 (OD * 2f, Vector2.Distance (start, end), 1f);
      bouncer.SetParent (parent, false);
    }

    /// <summary>
    /// Builds one quad per segment along the bouncer's line. That line is the path moved DD + OD
    /// along the left normal (negated for bottom) plus the miter lean at that distance, widened ±OD
    /// along each miter offset. UVs span the whole texture: U along the segment, V across it.
    /// </summary>
    private void CreateBouncerRenderers (Transform parent, int count, Vector3[] offsets, bool reuse, bool bottom) {
      for (var i = 0; i < count; i++) {
        var quadVertices  = new Vector3[4];
        var quadUvs       = new Vector2[4];
        var quadTriangles = new int[6];

        var start     = (Vector3) UD[i];
        var nextIndex = (i + 1) % UD.Count;
        var end       = (Vector3) UD[nextIndex];

        var direction = (end - start).normalized;
        var normal    = new Vector3 (-direction.y, direction.x, 0f) * (DD + OD);

        var startShift = (bottom ? -1f : 1f) * (normal + Vector3.Dot (direction, offsets[i] * (DD + OD)) * direction);
        var endShift   = (bottom ? -1f : 1f) * (normal + Vector3.Dot (direction, offsets[nextIndex] * (DD + OD)) * direction);

        quadVertices[0] = start + offsets[i] * OD + startShift;
        quadVertices[1] = start - offsets[i] * OD + startShift;
        quadVertices[2] = end + offsets[nextIndex] * OD + endShift;
        quadVertices[3] = end - offsets[nextIndex] * OD + endShift;

        quadUvs[0] = new Vector2 (0f, 0f);
        quadUvs[1] = new Vector2 (0f, 1f);
        quadUvs[2] = new Vector2 (1f, 0f);
        quadUvs[3] = new Vector2 (1f, 1f);

        quadTriangles[0] = 0;
        quadTriangles[1] = 2;
        quadTriangles[2] = 3;

        quadTriangles[3] = 0;
        quadTriangles[4] = 3;
        quadTriangles[5] = 1;

        // A fresh mesh is made for every segment on every call; reuse only swaps it into the
        // existing renderer.
        var quadMesh = new Mesh {
          vertices    = quadVertices,
          uv          = quadUvs,
          triangles   = quadTriangles
        };
        
        quadMesh.RecalculateBounds();

        var rendererName = (bottom ? "BottomBouncerRenderer" : "TopBouncerRenderer") + i;
        // When reused, the PJD.Z link set at creation is left unchanged.
        if (reuse) {
          var existing = parent.Find (rendererName);
          existing.GetComponent<MeshFilter>().sharedMesh = quadMesh;
          existing.GetComponent<MeshRenderer>().material = ZD;
        } else {
          var created = new GameObject (rendererName);
          created.AddComponent<MeshFilter>().sharedMesh = quadMesh;
          created.AddComponent<MeshRenderer>().material = ZD;
          var createdTransform = created.transform;
          createdTransform.SetParent (parent, false);
          var bouncerName = (bottom ? "BottomBouncer" : "TopBouncer") + i;
          parent.Find (bouncerName).GetComponent<PJD>().Z = createdTransform;
        }
      }
    }

    public enum ElementType {
      I,
      Z
    }
    public enum FillMode {
      I,
      Z,
      FD
    }
  }
}
