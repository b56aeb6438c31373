/*
 * Places this transform between a source and a target by Phase and can turn it to face along that
 * line. Init prefers the serialized overrides, caches the transform and applies at once; until
 * Init runs, Update does nothing.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode]
public class SourceTargetPositionController : MonoBehaviour
{
	[SerializeField, UsedImplicitly] private RectTransform _sourceOverride;
	[SerializeField, UsedImplicitly] private RectTransform _targetOverride;
	[Range(-1f, 1f)] public float Phase;
	public bool MatchDirection;

	private RectTransform _source;
	private RectTransform _target;
	private Transform _transform;

	[UsedImplicitly]
	private void OnEnable()
	{
		if (_transform != null)
		{
			Update();
		}
	}

	[UsedImplicitly]
	private void Update()
	{
		if (_transform == null)
		{
			return;
		}

		// A missing end falls back to this object's own position.
		var source = _source != null ? _source.position : _transform.position;
		var target = _target != null ? _target.position : _transform.position;

		// Unclamped, so Phase -1 places it as far behind the source as the target lies ahead; 0.5
		// is the midpoint.
		_transform.position = Vector3.LerpUnclamped(source, target, Phase);

		if (MatchDirection)
		{
			// Angle measured from up and negated; a target directly right gives -90°, turning
			// local up to point right.
			_transform.eulerAngles = new Vector3(0f, 0f, -Mathf.Atan2(target.x - source.x, target.y - source.y) * Mathf.Rad2Deg);
		}
	}

	public void Init(RectTransform source, RectTransform target)
	{
		_source = _sourceOverride != null ? _sourceOverride : source;
		_target = _targetOverride != null ? _targetOverride : target;

		_transform = transform;
		
		Update();
	}
}
