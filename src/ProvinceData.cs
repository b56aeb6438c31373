/*
 * Holds serialized province data whose outline is a list of indices into a shared point list.
 * GetBounds turns those indices into an axis-aligned box.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using System;

[Serializable]
public class ProvinceData
{
	#region Fields
	public string Id;

	public Color Color;

	public Color TitleGradientColor;

	public Color TitleOutlineColor;

	public List<int> Points;

	public Vector2 FlagPosition;

	/// <summary>
	/// Data saved under the old name LevelPositions loads here; that name now belongs to a separate
	/// runtime property.
	/// </summary>
	[FormerlySerializedAs("LevelPositions")]
	public List<Vector2> LevelPath;

	#endregion 

	/// <summary>
	/// Unity does not serialize auto-properties, so these exist only at runtime.
	/// </summary>
	public List<Vector2> LevelPositions { get; set; }

	public List<Vector2> DotPositions { get; set; }

	#region Public--Methods
	/// <summary>
	/// For example, points [(0,0),(4,2),(1,5)] and Points [2,0] start at (1,5) and take in (0,0),
	/// giving min (0,0) and max (1,5). An empty Points gives default Bounds, and an index outside
	/// points throws.
	/// </summary>
	public Bounds GetBounds(List<Vector2> points)
	{
		if (this.Points.Count == 0)
		{
			return default(Bounds);
		}

		var bounds = new Bounds(points[this.Points[0]],
			Vector3.zero);

		for (int index = 1; index < this.Points.Count; index++)
		{
			bounds.Encapsulate(points[this.Points[index]]);
		}

		return bounds;
	}
	#endregion

	#region Constructors
	public ProvinceData(string id)
	{
		this.Id = id;
		// Random colour with any hue, saturation 0.5 to 1, value 0.65 to 1 and full alpha.
		this.Color = UnityEngine.Random.ColorHSV(0f, 1f, 0.5f, 1f, 0.65f, 1f, 1f, 1f);
		this.Points = new List<int>();
		this.LevelPath = new List<Vector2>();
	}
	#endregion
}
