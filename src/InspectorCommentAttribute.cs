using UnityEngine;

/// <summary>
/// A note shown with a field in the inspector.
/// </summary>
public class InspectorCommentAttribute : PropertyAttribute
{
	public readonly string Comment;

	public InspectorCommentAttribute(string comment)
	{
		Comment = comment;
	}
}
