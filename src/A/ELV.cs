using System.Collections.Generic;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Opens one screen at a time: the main menu (RN), the friendly tournament creation (QN) and
	/// room (ON) screens. Back reopens the screen opened before. MV is the tournament selection
	/// screen.
	/// </summary>
	public sealed class ELV : MonoBehaviour
	{
		public XLV MV;
		public LLV CreationScreen;
		public ALV MenuScreen;
		public ALV RoomScreen;

		private readonly Stack<ALV> previous = new Stack<ALV>();

		public ALV Current { get; private set; }

		public void RN()
		{
			Open(MenuScreen);
		}

		public void QN()
		{
			Open(CreationScreen);
		}

		public void ON()
		{
			Open(RoomScreen);
		}

		public void Back()
		{
			if (previous.Count > 0)
			{
				Close();
				Show(previous.Pop());
			}
		}

		private void Open(ALV screen)
		{
			if (Current != null)
			{
				previous.Push(Current);
				Close();
			}
			Show(screen);
		}

		private void Close()
		{
			Current.Status = ILV.I;
			Current.ZA();
		}

		private void Show(ALV screen)
		{
			Current = screen;
			screen.Status = ILV.BV;
			screen.XA();
		}
	}
}
