/*
 * Builds a level piece from the polyline KO, in edit mode as well as at runtime. FO bakes the
 * scale into the points and derives a miter offset per point. It then writes one mesh holding an
 * extruded edge strip and an optional fill, each in its own submesh when both exist. Unless OO is
 * CO, it also keeps a collider child per segment and, per SO and LO, bouncers and bouncer quads on
 * the bottom and top sides; CO pieces get a trigger polygon with an effector on the object itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace A {

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public sealed class OUO : MonoBehaviour {
	public enum ElementType { Z, I, CO }
	public enum FillMode { Z, I, CO }

	public ElementType OO = ElementType.Z;
	public bool PO;
	[Header("Fill")]
	public bool AO;
	public FillMode VO = FillMode.Z;
	public Vector2 GO = Vector2.zero;
	[Header("Bouncer")]
	public bool SO;
	public bool LO;
	public Material WO;
	[HideInInspector]
	public bool JO;
	[Header("Shape")]
	public float YO = 1f;
	public float ZO = 1f;
	public bool NO = true;
	public float DO = 1f;
	public float RO = 30f;
	public float HO = 0.25f;
	[Header("Points")]
	public List<Vector2> KO = new List<Vector2>() { Vector2.left * 5f, Vector2.right * 5f };

	private static readonly Vector2 CapUvPixel = new Vector2(0f, 3f);

	public void FO() {
		var root = transform;
		var scale = root.localScale;
		// Bakes a non-unit scale into the points and resets the scale to one, so later rebuilds do
		// not scale twice. A scale with exactly one negative axis of x and y mirrors the points, so
		// their order is reversed to keep the winding.
		if (scale != Vector3.one) {
			for (var index = 0; index < KO.Count; index++) KO[index] = Vector3.Scale(KO[index], scale);
			if (scale.x * scale.y < 0f) KO.Reverse();
			root.localScale = Vector3.one;
		}
		var meshRenderer = GetComponent<MeshRenderer>();
		// Worked case: four points with AO and PO off give no fill, an edge, an open outline, 3
		// segments and 3 * 3 + 2 = 11 quads, which is 44 vertices: 12 per segment plus 8 for the
		// end caps. Without an edge the outline counts as closed.
		var hasFill = (KO.Count > 2 || VO != FillMode.Z) && AO;
		var hasEdge = !hasFill || NO;
		var closed = !hasEdge || KO.Count > 2 && PO;
		var segmentCount = KO.Count - (closed ? 0 : 1);
		var edgeQuadCount = hasEdge ? segmentCount * 3 + (closed ? 0 : 2) : 0;
		// A fan over N points needs N - 2 triangles; strip modes add an extruded copy per point
		// and two triangles per neighbouring pair, (N - 1) * 2.
		var fillTriangleCount = hasFill ? (VO == FillMode.Z ? KO.Count - 2 : (KO.Count - 1) * 2) : 0;
		var edgeVertexCount = edgeQuadCount * 4;
		var vertexCount = edgeVertexCount + (hasFill ? (VO == FillMode.Z ? KO.Count : KO.Count * 2) : 0);
		var vertices = new Vector3[vertexCount];
		var uvs = new Vector2[vertexCount];
		var edgeTriangles = new int[edgeQuadCount * 6];
		var fillTriangles = new int[fillTriangleCount * 3];
		var offsets = new Vector3[KO.Count];
		var reuseChildren = true;
		{
			// Per segment: one Collider child, plus a bouncer and a bouncer renderer for each
			// enabled side. A count mismatch or a missing first bouncer destroys every child, back
			// to front, and they are recreated below.
			var expectedChildCount = OO == ElementType.CO ? 0 : segmentCount + (SO ? 2 * segmentCount : 0) + (LO ? 2 * segmentCount : 0);
			if (root.childCount != expectedChildCount || !reuseChildren || SO && root.Find("BottomBouncer0") == null || LO && root.Find("TopBouncer0") == null) {
				reuseChildren = false;
				for (var childIndex = root.childCount - 1; childIndex >= 0; childIndex--) DestroyImmediate(root.GetChild(childIndex).gameObject);
			}
		}
		// Miter offsets: the half-length bisector's left perpendicular is divided by its
		// projection on the incoming direction, giving length 1 / cos(half the turn). A straight
		// run, prev = next = (1, 0), gives offset (0, 1); a right angle gives about 1.41. On a
		// reversal the bisector vanishes and the incoming direction is used.
		for (var pointIndex = 0; pointIndex < KO.Count; pointIndex++) {
			var previous = pointIndex > 0 ? KO[pointIndex] - KO[pointIndex - 1] : (closed ? KO[0] - KO[KO.Count - 1] : KO[1] - KO[0]);
			var next = pointIndex < KO.Count - 1 ? KO[pointIndex + 1] - KO[pointIndex] : (closed ? KO[0] - KO[KO.Count - 1] : KO[KO.Count - 1] - KO[KO.Count - 2]);
			var tangent = (previous.normalized + next.normalized).normalized * .5f;
			if (tangent.sqrMagnitude < .001f) tangent = previous.normalized * .5f;
			offsets[pointIndex] = new Vector2(-tangent.y, tangent.x) / Vector2.Dot(tangent, previous.normalized);
		}
		var materials = meshRenderer.sharedMaterials;
		var edgeTexture = materials[0].mainTexture;
		var fillTexture = materials.Length > 1 ? materials[1].mainTexture : edgeTexture;
		// If no fill texture is found, or edge and fill need two materials but only one is set, a
		// second material from TFO.LO is appended.
		if (fillTexture == null || hasEdge && hasFill && materials.Length < 2) {
			var fillMaterial = OO == ElementType.CO ? TFO.LO.CO : TFO.LO.I;
			meshRenderer.sharedMaterials = new[] { materials[0], fillMaterial };
			fillTexture = fillMaterial.mainTexture;
		}
		// Keeps the edge texture's aspect across the 2 * YO strip width: a 256 x 64 texture with
		// YO = 1 gives 0.125, one repeat per 8 units.
		var uvScale = .5f * edgeTexture.height / edgeTexture.width / YO;
		var fillAspect = (float)fillTexture.height / fillTexture.width;
		var uvDistance = 0f;
		// Half a texel in V, so the side quads sample the centres of the texture's outermost rows.
		var uvPadding = Vector2.up / edgeTexture.height * .5f;
		for (var segment = 0; segment < segmentCount; segment++) {
			// Three quads per segment: vertices 0-3 are the face at -ZO/2, 4-7 the side along
			// +offset, and 8-11 the side along -offset. The triangulation below needs each quad's
			// corner order.
			var baseIndex = segment * 12;
			Vector3 start = KO[segment];
			var nextIndex = (segment + 1) % KO.Count;
			Vector3 end = KO[nextIndex];
			var direction = (end - start).normalized;
			var startSkew = Vector2.Dot(offsets[segment] * YO, direction);
			var endSkew = Vector2.Dot(offsets[nextIndex] * YO, direction);
			var halfDepth = Vector3.forward * ZO * .5f;
			var startOuter = start + offsets[segment] * YO - halfDepth;
			var startInner = start - offsets[segment] * YO + halfDepth;
			var endOuter = end + offsets[nextIndex] * YO - halfDepth;
			var endInner = end - offsets[nextIndex] * YO + halfDepth;
			if (hasEdge) {
				vertices[baseIndex + 0] = startOuter;
				vertices[baseIndex + 1] = start - offsets[segment] * YO - halfDepth;
				vertices[baseIndex + 2] = end + offsets[nextIndex] * YO - halfDepth;
				vertices[baseIndex + 3] = end - offsets[nextIndex] * YO - halfDepth;
				vertices[baseIndex + 4] = vertices[baseIndex + 0] + 2f * halfDepth;
				vertices[baseIndex + 5] = vertices[baseIndex + 0];
				vertices[baseIndex + 6] = vertices[baseIndex + 2] + 2f * halfDepth;
				vertices[baseIndex + 7] = endOuter;
				vertices[baseIndex + 8] = vertices[baseIndex + 1];
				vertices[baseIndex + 9] = startInner;
				vertices[baseIndex + 10] = vertices[baseIndex + 3];
				vertices[baseIndex + 11] = endInner;
				// Skew shears U by the miter's component along the segment, so the texture follows
				// a mitred corner.
				uvs[baseIndex + 0] = new Vector2(uvDistance + startSkew * uvScale, 0);
				uvs[baseIndex + 1] = new Vector2(uvDistance - startSkew * uvScale, 1);
				uvDistance += Vector2.Distance(start, end) * uvScale;
				uvs[baseIndex + 2] = new Vector2(uvDistance + endSkew * uvScale, 0);
				uvs[baseIndex + 3] = new Vector2(uvDistance - endSkew * uvScale, 1);
				uvs[baseIndex + 4] = uvs[baseIndex + 0] + (uvPadding);
				uvs[baseIndex + 5] = uvs[baseIndex + 0] + (uvPadding);
				uvs[baseIndex + 6] = uvs[baseIndex + 2] + (uvPadding);
				uvs[baseIndex + 7] = uvs[baseIndex + 2] + (uvPadding);
				uvs[baseIndex + 8] = uvs[baseIndex + 1] - (uvPadding);
				uvs[baseIndex + 9] = uvs[baseIndex + 1] - (uvPadding);
				uvs[baseIndex + 10] = uvs[baseIndex + 3] - (uvPadding);
				uvs[baseIndex + 11] = uvs[baseIndex + 3] - (uvPadding);
			}
			if (OO == ElementType.CO) continue;
			Transform colliderTransform;
			PolygonCollider2D segmentCollider;
			var colliderName = "Collider" + segment;
			if (reuseChildren) {
				colliderTransform = root.Find(colliderName);
				segmentCollider = colliderTransform.GetComponent<PolygonCollider2D>();
			} else {
				var colliderObject = new GameObject(colliderName);
				colliderTransform = colliderObject.transform;
				colliderTransform.SetParent(root, false);
				segmentCollider = colliderObject.AddComponent<PolygonCollider2D>();
				segmentCollider.sharedMaterial = TFO.LO.Z;
				colliderObject.AddComponent<Rigidbody2D>().isKinematic = true;
				colliderObject.AddComponent<WFO>();
			}
			colliderTransform.gameObject.layer = gameObject.layer;
			colliderTransform.localPosition = Vector3.zero;
			var normalOffset = (Vector3)(LZY.ZO((Vector2)(endOuter - startOuter).normalized) * .1f);
			// Once depth is dropped in 2D, the path is the strip's four corners at ±offset * YO
			// around start and end.
			segmentCollider.SetPath(0, new Vector2[] { startOuter, endOuter + normalOffset, endInner, startInner });
			var angle = Mathf.Atan2(end.y - start.y, end.x - start.x);
			if (SO) {
				// The midpoint of each outer and inner pair is the point itself. Scaling skew by
				// (1 + 2 * HO / YO) moves the along-segment slide from YO out to YO + 2 * HO, so
				// neighbouring bouncers follow the corner; the bottom side slides the opposite
				// way.
				var bottomStart = (startOuter + startInner) / 2f - direction * (1f + 2f * HO / YO) * startSkew;
				var bottomEnd = (endOuter + endInner) / 2f - direction * (1f + 2f * HO / YO) * endSkew;
				CreateBouncer(root, segment, direction, bottomStart, bottomEnd, angle, reuseChildren, true);
			}
			if (LO) {
				var topStart = (startOuter + startInner) / 2f + direction * (1f + 2f * HO / YO) * startSkew;
				var topEnd = (endOuter + endInner) / 2f + direction * (1f + 2f * HO / YO) * endSkew;
				CreateBouncer(root, segment, direction, topStart, topEnd, angle, reuseChildren, false);
			}
		}
		// Components are added only when absent, so rebuilds do not stack them.
		if (OO == ElementType.CO) {
			var trigger = GetComponent<PolygonCollider2D>();
			if (trigger == null) trigger = gameObject.AddComponent<PolygonCollider2D>();
			var repulsion = GetComponent<RFO>();
			if (repulsion == null) repulsion = gameObject.AddComponent<RFO>();
			var areaEffector = GetComponent<AreaEffector2D>();
			if (areaEffector == null) areaEffector = gameObject.AddComponent<AreaEffector2D>();
			trigger.isTrigger = true;
			trigger.usedByEffector = true;
			trigger.SetPath(0, KO.ToArray());
		} else {
			RemoveComponent<PolygonCollider2D>();
			RemoveComponent<RFO>();
			// Effector2D is the base type, so this also removes an AreaEffector2D left over from a
			// CO setup.
			RemoveComponent<Effector2D>();
		}
		// The first cap quad closes the start using segment 0's corners at both depths, and the
		// second reuses slots 2, 3, 6 and 11 of the last segment. All eight vertices sample the
		// texel at CapUvPixel.
		if (!closed && hasEdge) {
			var capIndex = segmentCount * 12;
			vertices[capIndex + 0] = vertices[0];
			vertices[capIndex + 1] = vertices[4];
			vertices[capIndex + 2] = vertices[1];
			vertices[capIndex + 3] = vertices[9];
			vertices[capIndex + 4] = vertices[capIndex - 10];
			vertices[capIndex + 5] = vertices[capIndex - 9];
			vertices[capIndex + 6] = vertices[capIndex - 6];
			vertices[capIndex + 7] = vertices[capIndex - 1];
			var capUv = Vector2.Scale(CapUvPixel, new Vector2(1f / edgeTexture.width, 1f / edgeTexture.height));
			for (var capVertex = 0; capVertex < 8; capVertex++) uvs[capIndex + capVertex] = capUv;
		}
		var extrudedIndex = edgeVertexCount + KO.Count;
		if (hasFill) {
			var bounds = new UnityEngine.Bounds(KO[0], Vector3.zero);
			for (var fillIndex = 0; fillIndex < KO.Count; fillIndex++) {
				// Fill sits 0.33 * ZO toward -z for Z pieces and toward +z otherwise, inside the
				// edge's ±ZO/2 depth. Strip modes add a copy 200 units above or below each point.
				var fillVertex = (Vector3)KO[fillIndex] + Vector3.back * ZO * (OO == ElementType.Z ? .33f : -.33f);
				vertices[edgeVertexCount + fillIndex] = fillVertex;
				switch (VO) {
				case FillMode.Z: break;
				case FillMode.I:
					vertices[extrudedIndex + fillIndex] = fillVertex + (Vector3.up * 200f);
					break;
				case FillMode.CO:
					vertices[extrudedIndex + fillIndex] = fillVertex + (Vector3.down * 200f);
					break;
				}
				bounds.Encapsulate(KO[fillIndex]);
			}
			switch (OO) {
			case ElementType.I:
				DO = 12f;
				GO = Vector2.zero;
				break;
			case ElementType.CO:
				DO = 25f;
				GO = Vector2.zero;
				break;
			}
			// Planar UVs from the bounds' top-left corner. With DO = 12 and a square texture, a
			// point 6 right and 12 below it gets (-0.5, 1) before GO is added; the loop also
			// covers the extruded copies.
			var fillUvScale = new Vector2(-fillAspect / DO, -1f / DO);
			var fillOrigin = new Vector3(bounds.min.x, bounds.max.y);
			for (var uvIndex = edgeVertexCount; uvIndex < vertices.Length; uvIndex++) uvs[uvIndex] = Vector2.Scale(vertices[uvIndex] - fillOrigin, fillUvScale) + GO;
		}
		for (var quad = 0; quad < edgeQuadCount; quad++) {
			edgeTriangles[quad * 6 + 0] = quad * 4 + 0;
			edgeTriangles[quad * 6 + 1] = quad * 4 + 2;
			edgeTriangles[quad * 6 + 2] = quad * 4 + 3;
			edgeTriangles[quad * 6 + 3] = quad * 4 + 0;
			edgeTriangles[quad * 6 + 4] = quad * 4 + 3;
			edgeTriangles[quad * 6 + 5] = quad * 4 + 1;
		}
		if (hasFill) {
			// Each neighbouring pair and its extruded copies forms one quad; the two modes wind in
			// opposite orders because their copies lie on opposite sides.
			var stripCount = fillTriangleCount / 2;
			switch (VO) {
			case FillMode.Z:
				// A fan from the first point covers the outline only when every point is visible
				// from it.
				for (var triangle = 0; triangle < fillTriangleCount; triangle++) {
					fillTriangles[triangle * 3 + 0] = edgeVertexCount;
					fillTriangles[triangle * 3 + 1] = edgeVertexCount + triangle + 2;
					fillTriangles[triangle * 3 + 2] = edgeVertexCount + triangle + 1;
				}
				break;
			case FillMode.I:
				for (var strip = 0; strip < stripCount; strip++) {
					fillTriangles[strip * 6 + 0] = edgeVertexCount + strip;
					fillTriangles[strip * 6 + 1] = extrudedIndex + strip;
					fillTriangles[strip * 6 + 2] = extrudedIndex + strip + 1;
					fillTriangles[strip * 6 + 3] = extrudedIndex + strip + 1;
					fillTriangles[strip * 6 + 4] = edgeVertexCount + strip + 1;
					fillTriangles[strip * 6 + 5] = edgeVertexCount + strip;
				}
				break;
			case FillMode.CO:
				for (var strip = 0; strip < stripCount; strip++) {
					fillTriangles[strip * 6 + 0] = edgeVertexCount + strip;
					fillTriangles[strip * 6 + 1] = edgeVertexCount + strip + 1;
					fillTriangles[strip * 6 + 2] = extrudedIndex + strip + 1;
					fillTriangles[strip * 6 + 3] = extrudedIndex + strip + 1;
					fillTriangles[strip * 6 + 4] = extrudedIndex + strip;
					fillTriangles[strip * 6 + 5] = edgeVertexCount + strip;
				}
				break;
			}
		}
		var meshFilter = GetComponent<MeshFilter>();
		// A new mesh is made on each rebuild. The submesh order matches the materials: edge then
		// fill, or the fill alone in submesh 0.
		var mesh = new Mesh();
		meshFilter.sharedMesh = mesh;
		mesh.subMeshCount = hasEdge && hasFill ? 2 : 1;
		mesh.vertices = vertices;
		mesh.uv = uvs;
		if (hasEdge) {
			mesh.SetTriangles(edgeTriangles, 0);
			if (hasFill) mesh.SetTriangles(fillTriangles, 1);
		} else {
			mesh.SetTriangles(fillTriangles, 0);
		}
		mesh.RecalculateBounds();
		// Runs after the bouncers exist, because new renderers are linked to their bouncer sibling
		// of the same index.
		if (SO && OO != ElementType.CO) CreateBouncerRenderers(root, segmentCount, offsets, reuseChildren, true);
		if (LO && OO != ElementType.CO) CreateBouncerRenderers(root, segmentCount, offsets, reuseChildren, false);
	}

	private void RemoveComponent<T>() where T : Component {
		var component = GetComponent<T>();
		if (component != null) DestroyImmediate(component);
	}

	/// <summary>
	/// Scales a unit trigger box to 2 * HO by the segment length and rotates it so its local y runs
	/// along the segment. It moves the box YO + HO to the right (bottom) or left (top) of the
	/// segment direction. Local values are set before SetParent with worldPositionStays false, so
	/// they stay local.
	/// </summary>
	private void CreateBouncer(Transform parent, int segment, Vector3 direction, Vector3 start, Vector3 end, float angle, bool reuse, bool bottom) {
		var bouncerName = (bottom ? "BottomBouncer" : "TopBouncer") + segment;
		Transform bouncer;
		if (reuse) {
			bouncer = parent.Find(bouncerName);
			bouncer.GetComponent<IFO>().Z = RO;
		} else {
			var bouncerObject = new GameObject(bouncerName);
			bouncer = bouncerObject.transform;
			bouncerObject.AddComponent<BoxCollider2D>().isTrigger = true;
			bouncerObject.AddComponent<IFO>().Z = RO;
		}
		var offset = (bottom ? 1f : -1f) * new Vector3(-direction.y, direction.x, 0f) * 2f * (YO + HO);
		bouncer.localPosition = (start + end) * .5f - offset * .5f;
		bouncer.localEulerAngles = Vector3.forward * (angle + (bottom ? -Mathf.PI : Mathf.PI) / 2f) * Mathf.Rad2Deg;
		bouncer.localScale = new Vector3(HO * 2f, Vector2.Distance(start, end), 1f);
		bouncer.SetParent(parent, false);
	}

	/// <summary>
	/// Per segment, builds a quad of half-width HO centred YO + HO right (bottom) or left (top) of
	/// the line. It is slid by the miter's along-segment part at that distance, with UVs spanning
	/// the texture once.
	/// </summary>
	private void CreateBouncerRenderers(Transform parent, int segmentCount, Vector3[] offsets, bool reuse, bool bottom) {
		for (var segment = 0; segment < segmentCount; segment++) {
			var quadVertices = new Vector3[4];
			var quadUvs = new Vector2[4];
			var quadTriangles = new int[6];
			Vector3 start = KO[segment];
			var nextIndex = (segment + 1) % KO.Count;
			Vector3 end = KO[nextIndex];
			var direction = (end - start).normalized;
			var normal = new Vector3(-direction.y, direction.x, 0f) * (YO + HO);
			var startOffset = (bottom ? -1f : 1f) * (normal + Vector2.Dot(direction, offsets[segment] * (YO + HO)) * direction);
			var endOffset = (bottom ? -1f : 1f) * (normal + Vector2.Dot(direction, offsets[nextIndex] * (YO + HO)) * direction);
			quadVertices[0] = start + offsets[segment] * HO + startOffset;
			quadVertices[1] = start - offsets[segment] * HO + startOffset;
			quadVertices[2] = end + offsets[nextIndex] * HO + endOffset;
			quadVertices[3] = end - offsets[nextIndex] * HO + endOffset;
			quadUvs[0] = new Vector2(0f, 0f);
			quadUvs[1] = new Vector2(0f, 1f);
			quadUvs[2] = new Vector2(1f, 0f);
			quadUvs[3] = new Vector2(1f, 1f);
			quadTriangles[0] = 0;
			quadTriangles[1] = 2;
			quadTriangles[2] = 3;
			quadTriangles[3] = 0;
			quadTriangles[4] = 3;
			quadTriangles[5] = 1;
			var mesh = new Mesh {
				vertices = quadVertices,
				uv = quadUvs,
				triangles = quadTriangles
			};
			mesh.RecalculateBounds();
			var rendererName = (bottom ? "BottomBouncerRenderer" : "TopBouncerRenderer") + segment;
			if (reuse) {
				var existing = parent.Find(rendererName);
				existing.GetComponent<MeshFilter>().sharedMesh = mesh;
				existing.GetComponent<MeshRenderer>().material = WO;
			} else {
				var rendererObject = new GameObject(rendererName);
				rendererObject.AddComponent<MeshFilter>().sharedMesh = mesh;
				rendererObject.AddComponent<MeshRenderer>().material = WO;
				var rendererTransform = rendererObject.transform;
				rendererTransform.SetParent(parent, false);
				var bouncerName = (bottom ? "BottomBouncer" : "TopBouncer") + segment;
				// Only newly created renderers get linked; reused ones keep their existing link.
				parent.Find(bouncerName).GetComponent<IFO>().I = rendererTransform;
			}
		}
	}
}
}
