/*
 * Places text origins for an anchor and appends one textured quad per glyph to a vertex list.
 * AlignOrigin moves a pivot by a share of the free width and height chosen from the anchor.
 * AddCharacterQuad writes four vertices and then advances the origin, so repeated calls lay glyphs
 * out left to right.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public static class MyTextUtils
	{
		/// <summary>
		/// Upper anchors leave sy at 0, so h is ignored and the full offset applies. Lower anchors
		/// subtract all of h and no offset. For example, MiddleCenter with w=100 and h=40 gives x
		/// += 50 and y -= 20.
		/// </summary>
		public static void AlignOrigin(TextAnchor anchor, ref Vector3 pivot, float w, float h, float offset)
		{
			float sy = 0;
			switch (anchor)
			{
				case TextAnchor.MiddleLeft:
				case TextAnchor.MiddleCenter:
				case TextAnchor.MiddleRight:
					sy = 0.5f;
					break;

				case TextAnchor.LowerLeft:
				case TextAnchor.LowerCenter:
				case TextAnchor.LowerRight:
					sy = 1f;
					break;
			}

			float sx = 0;
			switch (anchor)
			{
				case TextAnchor.UpperCenter:
				case TextAnchor.MiddleCenter:
				case TextAnchor.LowerCenter:
					sx = 0.5f;
					break;

				case TextAnchor.UpperRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.LowerRight:
					sx = 1f;
					break;
			}

			pivot.x += w * sx;
			pivot.y += offset * (1 - sy) - h * sy;
		}

		public static void AddCharacterQuad(Atlas.GlyphInfo characterData, int fontSize, float scaleFactor, float uvRatio, Color color0, Color color1, float outline, float softness, bool hasThickness, List<UIVertex> vertices, ref Vector3 charOrigin)
		{
			// With outline 0 the quad is inset by the whole padding; with outline 1 it is not
			// inset. k turns that inset from bounds units into UV units.
			float thickness = characterData.Padding * (1f - outline);
			float k = characterData.Uv.width * thickness / characterData.Bounds.width;

			float drawLeft = characterData.Bounds.xMin + thickness;
			float drawRight = characterData.Bounds.xMax - thickness;
			float drawBottom = characterData.Bounds.yMin + thickness;
			float drawTop = characterData.Bounds.yMax - thickness;

			float left = characterData.Uv.xMin + k;
			float right = characterData.Uv.xMax - k;
			float bottom = characterData.Uv.yMin + k * uvRatio;
			float top = characterData.Uv.yMax - k * uvRatio;

			// Only quads with thickness carry a height ratio in uv1.y. MyText passes false for
			// shadow quads, so theirs stays 0.
			float offsetY = hasThickness ? drawBottom / fontSize * 1.5f : 0;
			float topOffsetY = hasThickness ? drawTop / fontSize * 1.5f : 0;

			// Dividing by 5 maps the 0–5 softness range into 0–1.
			Vector3 normal = new Vector3(0, 0, softness / 5);

			// The order bottom-left, bottom-right, top-right, top-left, four vertices per glyph,
			// is what MyText's triangles (0,1,2) and (2,3,0) rely on.
			vertices.Add(new UIVertex {
				position = new Vector3(drawLeft, drawBottom) / scaleFactor + charOrigin,
				uv0 = new Vector2(left, top),
				uv1 = new Vector2(outline, offsetY),
				color = color0,
				tangent = color1,
				normal = normal,
			});

			vertices.Add(new UIVertex {
				position = new Vector3(drawRight, drawBottom) / scaleFactor + charOrigin,
				uv0 = new Vector2(right, top),
				uv1 = new Vector2(outline, offsetY),
				color = color0,
				tangent = color1,
				normal = normal,
			});

			vertices.Add(new UIVertex {
				position = new Vector3(drawRight, drawTop) / scaleFactor + charOrigin,
				uv0 = new Vector2(right, bottom),
				uv1 = new Vector2(outline, topOffsetY),
				color = color0,
				tangent = color1,
				normal = normal,
			});

			vertices.Add(new UIVertex {
				position = new Vector3(drawLeft, drawTop) / scaleFactor + charOrigin,
				uv0 = new Vector2(left, bottom),
				uv1 = new Vector2(outline, topOffsetY),
				color = color0,
				tangent = color1,
				normal = normal,
			});

			charOrigin.x += characterData.Advance / scaleFactor;
		}
	}
}
