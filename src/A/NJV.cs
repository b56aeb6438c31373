using System.Collections.Generic;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Panel of the friendly tournament selection screen: the tournaments it lists and whether it
	/// shows the loading indicator.
	/// </summary>
	public sealed class NJV : MonoBehaviour
	{
		public XLV Screen { get; private set; }
		public AudioSubsystem Sounds { get; private set; }
		public List<PBR> Tournaments { get; private set; } = new List<PBR>();
		public bool Loading { get; private set; }

		public void QV(XLV screen, AudioSubsystem sounds)
		{
			Screen = screen;
			Sounds = sounds;
		}

		public void OV(List<PBR> tournaments)
		{
			Tournaments = tournaments;
		}

		public void MV(bool loading)
		{
			Loading = loading;
		}
	}
}
