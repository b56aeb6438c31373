namespace GameUI.Controller
{
	/// <summary>
	/// A view that names the routines it queues for playback.
	/// </summary>
	public interface IDelegateHolder
	{
		void AssignDelegates();
	}
}
