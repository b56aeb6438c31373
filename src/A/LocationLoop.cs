using JetBrains.Annotations;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace A
{
	public sealed class LocationLoop : MonoBehaviour
	{
		private static float _smothDistanceToFarPlayLoop;

		private static float _farPlayLoopDistance;


		[SerializeField, UsedImplicitly, SoundGroup]
		private string _locationLoopingSound;

		[SerializeField, UsedImplicitly]
		private float _atCenterLoopVolume;

		[SerializeField, UsedImplicitly]
		private bool _useLoop;


		private RectTransform _centerTransform;
		
		private DCF _kingdomComponent;
		
		private bool _centerSoundShouldBePlayed;
		
		private PlaySoundResult _loopSoundHandler;
		
		private float _volume;
		
		private float _fadeToVolume;

		[UsedImplicitly]
		private void Awake()
		{
			_centerTransform = THA.NA(transform).GetComponent<RectTransform>();

			_kingdomComponent = gameObject.GetComponentInParent<DCF>();

			_volume = 0f;
			_fadeToVolume = _atCenterLoopVolume;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			_kingdomComponent.DA.onValueChanged.AddListener(OnDragChanged);
			_kingdomComponent.XA += OnRefresh;
			// Runs the distance check once on enable, so a loop near the centre starts without
			// waiting for a drag.
			OnDragChanged(Vector2.zero);
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			_kingdomComponent.DA.onValueChanged.RemoveListener(OnDragChanged);
			_kingdomComponent.XA -= OnRefresh;
			_centerSoundShouldBePlayed = false;

			StopSounds();
		}

		[UsedImplicitly]
		private void Update()
		{
			if (_useLoop)
			{
				OnDragChanged(Vector2.zero);
			}

			// if no sound or volume is already reached, nothing to fade
			if (_loopSoundHandler == null || Mathf.Approximately(_fadeToVolume, _volume))
			{
				return;
			}
			
			// The volume moves at most 0.01 per frame, so going from 0 to 1 takes at least 100
			// frames.
			_volume = Mathf.MoveTowards(_volume, _fadeToVolume, 0.01f);
			_loopSoundHandler.ActingVariation.AdjustVolume(_volume);
		}

		
		private void StopSounds()
		{
			// Nothing is stopped while the application is quitting, and a missing handler means
			// nothing is playing.
			if (_loopSoundHandler == null || QXA.Quitting)
			{
				return;
			}
			_loopSoundHandler.ActingVariation.Stop(false);
			_loopSoundHandler = null;
		}

		/// <summary>
		/// Start the sound when getting near the center, fade it out when getting far, and update the volume
		/// </summary>
		private void OnDragChanged(Vector2 vector2)
		{
			float distance = Vector2.Distance(_centerTransform.position, transform.position);
			// 700 is the distance to start, and also where the distance part of the volume reaches
			// zero.
			bool isNearPlayCenter = distance < 700f;
			
			// if near and not playing yet, play the sound
			if (isNearPlayCenter && !_centerSoundShouldBePlayed)
			{
				// play sound
				if (_loopSoundHandler == null)
				{
					_loopSoundHandler = MasterAudio.PlaySound(_locationLoopingSound);
				}
				
				// set volume and mark as played
				_volume = 0.001f;
				_loopSoundHandler.ActingVariation.FadeToVolume(_volume, 0f);
				_centerSoundShouldBePlayed = true;
			}
			
			// otherwise not close, then fade out and mark as not played
			if (_centerSoundShouldBePlayed && !isNearPlayCenter)
			{
				// The handler is kept; the loop fades to zero but is only stopped in OnDisable.
				_fadeToVolume = 0f;
				_centerSoundShouldBePlayed = false;
			}

			OnRefresh();
		}

		/// <summary>
		/// If no sound should be played, ignore, otherwise update the target volume
		/// </summary>
		private void OnRefresh()
		{
			if (!_centerSoundShouldBePlayed)
			{
				return;
			}
			
			// volume depends on the distance to the center and on the volume of the kingdom view
			float distanceToCenter = Vector2.Distance(_centerTransform.position, transform.position);
			// The distance part is 0 at 700, 1 at 200 and closer; for example 450 gives 0.5.
			float volumeAmount = MathMx.Z(distanceToCenter, 700f, 200f, 0f, 1f);
			float volume = _kingdomComponent.NA;
			// 30% depends on distance and 70% on the kingdom volume; with a 0.5 distance part and
			// a kingdom value of 1, the target is 0.85 times the centre volume.
			_fadeToVolume = _atCenterLoopVolume * (0.3f * volumeAmount + 0.7f * volume);
		}
	}
}
