/*
 * Flips an Image through a list of sprites at a fixed frame rate on unscaled time, either looping
 * or holding the last frame. _frameTime counts frames; Update advances it and ShowFrame wraps or
 * clamps it before choosing the sprite. A null frame shows a shared transparent 4x4 sprite.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SpriteFlipAnimation : AnimationElement
{
	[SerializeField, UsedImplicitly, Range(1, 60)] private int _framesPerSecond = 30;
	[SerializeField, UsedImplicitly] private List<Sprite> _frames = new List<Sprite>();
	[SerializeField, UsedImplicitly] private bool _looped;

	private Image _image;
	private float _frameTime;
	private bool _ready;
	private static Sprite Empty;

	public void SetFrames(IList<Sprite> frames)
	{
		_frames.Clear();
		_frames.AddRange(frames); 
	}

	private void EnsureImage()
	{
		if (Empty == null)
		{
			Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			// Default Color32 values are all zero, so the texture is fully transparent.
			texture.SetPixels32(new Color32[16]);
			texture.Apply();

			Empty = Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.zero, 100.0f, 0, SpriteMeshType.FullRect);
		}

		_image = GetComponent<Image>();
		_ready = true;
	}
	[UsedImplicitly]
	private void Update()
	{
		if (_frames.Count != 0)
		{
			_frameTime += Time.unscaledDeltaTime * _framesPerSecond;

			ShowFrame(ref _frameTime);
		}
	}

	private void ShowFrame(ref float frameTime)
	{
		if (!_ready)
		{
			EnsureImage();
		}

		var count = _frames.Count;

		if (_looped)
		{
			// Integer division wraps whole cycles: with 5 frames, 12.3 becomes 2.3, and -0.5 stays
			// -0.5 before the next step adds 5 to make 4.5.
			frameTime -= (Mathf.FloorToInt(frameTime) / count) * count;

			if (frameTime < 0f)
			{
				frameTime += count;
			}
		}
		else
		{
			// Holds on the last frame, index 4 for 5 frames.
			frameTime = Mathf.Clamp(frameTime, 0, count - 1);
		}

		var sprite = _frames[Mathf.FloorToInt(frameTime)];

		if (sprite != null)
		{
			_image.sprite = sprite;
		}
		else
		{
			_image.sprite = Empty;
		}
	}

	public override void Init(AnimationRoot.Properties properties, float timeOffset)
	{
		// Negative offsets count as zero; 0.5 seconds at 30 fps starts at frame 15.
		_frameTime = Mathf.Max(0, timeOffset) * _framesPerSecond;
		EnsureImage();
		// Stays transparent until the first Update picks a frame.
		_image.sprite = Empty;
	}
}
