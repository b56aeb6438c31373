using UnityEngine;

namespace A
{
	/// <summary>
	/// System toasts. Android shows its short toast for up to 2000 ms and its long one above; on
	/// other platforms the text goes to the log.
	/// </summary>
	public static class PCA
	{
		public static void KA(string text, int duration)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				Debug.Log(text);
				return;
			}

			using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var toasts = new AndroidJavaClass("android.widget.Toast"))
			{
				AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject toast = toasts.CallStatic<AndroidJavaObject>("makeText", activity, text, duration > 2000 ? 1 : 0);
				toast.Call("show");
			}
		}
	}
}
