/*
 * Shows a boot progress bar while the main scene loads additively, then removes the boot scene.
 * Update lets a few frames render with the bar empty, then starts the load and shader warm-up. It
 * then fills the bar from load progress and, once the load is done, schedules the boot scene's
 * unload for the next frame.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
	public sealed class BootSceneHandler : MonoBehaviour
	{
		[SerializeField]
		[UsedImplicitly]
		private RectTransform Progress;

		[UsedImplicitly]
		[SerializeField]
		private ShaderVariantCollection Shaders;

		private int _framesRendered;

		private AsyncOperation _async;

		[UsedImplicitly]
		private void Awake()
		{
			GameDb.Load();
		}

		[UsedImplicitly]
		private void Update()
		{
			if (_async == null)
			{
				Progress.anchorMax = new Vector2(0f, 1f);
				_framesRendered++;
				// The load starts on the fourth Update, after frames counted 1 to 3 have drawn the
				// empty bar.
				if (_framesRendered > 3)
				{
					Application.backgroundLoadingPriority = ThreadPriority.High;
					_async = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
					Shaders.WarmUp();
				}
			}
			else
			{
				// Taking the maximum keeps the bar from ever moving backwards.
				var progress = Mathf.Max(_async.progress, Progress.anchorMax.x);
				Progress.anchorMax = new Vector2(progress, 1f);

				if (_async.isDone)
				{
					Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
					Coroutines.RunNextFrame(this, UnloadBootScene);
				}
			}
		}

		private static void UnloadBootScene()
		{
			SceneManager.UnloadScene("Boot");
		}
	}
}
