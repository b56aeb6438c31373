using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Fetches the friendly tournaments; the fetch waits here for the server's answer.
	/// </summary>
	public sealed class SGV : MonoBehaviour
	{
		public Action<List<PBR>> Fetched { get; private set; }
		public Action FetchFailed { get; private set; }
		public bool Forced { get; private set; }

		public void FN(Action<List<PBR>> onFetched, Action onFailed, bool forced)
		{
			Fetched = onFetched;
			FetchFailed = onFailed;
			Forced = forced;
		}
	}
}
