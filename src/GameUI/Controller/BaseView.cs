using A;
using UnityEngine;

namespace GameUI.Controller
{
	/// <summary>
	/// Screen base with readable members; the screen stack (UXA) drives it through XTA.
	/// </summary>
	public abstract class BaseView : XTA
	{
		public abstract string Name { get; }

		public abstract GameObject GameObject { get; }

		public virtual bool IsFullScreen {
			get { return false; }
		}

		public virtual bool AllowsUserInput {
			get { return false; }
		}

		public virtual PlaylistType MusicMood {
			get { return base.NMA; }
		}

		/// <summary>
		/// Runs each time the screen is switched or pushed to.
		/// </summary>
		public virtual void Created()
		{
		}

		public virtual void BringToFront(bool show)
		{
			base.BMA(show);
		}

		/// <summary>
		/// Runs when the screen leaves the stack.
		/// </summary>
		public virtual void Hide()
		{
		}

		/// <summary>
		/// Returns true when the screen handled the back button itself.
		/// </summary>
		public virtual bool OnBackButton()
		{
			return false;
		}

		public override string LA {
			get { return Name; }
		}

		public override GameObject XMA {
			get { return GameObject; }
		}

		public override bool LMA {
			get { return IsFullScreen; }
		}

		public override bool PMA {
			get { return AllowsUserInput; }
		}

		public override PlaylistType NMA {
			get { return MusicMood; }
		}

		public override void GMA()
		{
			Created();
		}

		public override void BMA(bool active)
		{
			BringToFront(active);
		}

		public override void QMA()
		{
			Hide();
		}

		public override bool DMA()
		{
			return OnBackButton();
		}
	}
}
