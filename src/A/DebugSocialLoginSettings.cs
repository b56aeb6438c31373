/*
 * A ScriptableObject asset holding debug login credentials. It keeps one current Facebook entry
 * and one current platform entry, plus lists of alternatives. Each entry type's ToString joins its
 * fields with slashes.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class DebugSocialLoginSettings : ScriptableObject
	{
		[UsedImplicitly]
		public FacebookCredentials Facebook;

		[UsedImplicitly]
		public PlatformCredentials Platform;

		[UsedImplicitly]
		public List<FacebookCredentials> FacebookAccounts = new List<FacebookCredentials>();

		[UsedImplicitly]
		public List<PlatformCredentials> PlatformAccounts = new List<PlatformCredentials>();

		[Serializable]
		public class FacebookCredentials
		{
			public string Id = string.Empty;
			public string AccessToken = string.Empty;

			public override string ToString()
			{
				return Id + "/" + AccessToken;
			}
		}

		[Serializable]
		public class PlatformCredentials
		{
			public string Id = string.Empty;
			public string Name = string.Empty;
			public string CommaSeparatedFriendIds = string.Empty;

			/// <summary>
			/// Splits on commas without trimming or dropping empty entries: "a, b" yields "a" and "
			/// b", and an empty string yields one empty id.
			/// </summary>
			public IEnumerable<string> GetFriendIds()
			{
				return CommaSeparatedFriendIds.Split(',');
			}

			public override string ToString()
			{
				return Id + "/" + Name + "/" + CommaSeparatedFriendIds;
			}
		}
	}
}
