/*
 * Holds what a client sends so the server can check a social query for a player: a social id and a
 * display name, plus either a Play Services token or a Game Center signature. The three-argument
 * constructors chain to the two-argument one, which asserts the id and fills the name, and then
 * each adds its one platform proof. The parameterless constructors leave every field unset.
 */
using System;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{

	/// <summary>
	/// Defines the credentials the server needs to validate to accept a social query for
	/// a certain player.
	/// </summary>
	public sealed class SocialCredentials
	{
	    [Json]
		public string SocialId;
        [Json]
        public string PlayerName;
		[Json(Optional = true)]
		public string PlayServicesToken;
		[Json(Optional = true)]
		public readonly GameCenterSignature Signature;

		[UsedImplicitlyAttribute]
		public SocialCredentials()
		{
		}

        /// <summary>
        /// The id must not be null, while the name may be missing.
        /// </summary>
        public SocialCredentials(string socialId, string playerName)
		{
            Utils.AssertNotNull(socialId, "SocialCredentials.cs:19");
            SocialId = socialId;
            // A null or empty name falls back to the id, so ("abc", "") gives PlayerName "abc" and
            // ToString "abc/abc".
            PlayerName = String.IsNullOrEmpty(playerName) ? socialId : playerName;

		}

		public SocialCredentials(string socialId, string playerName, string playServicesToken) : this(socialId, playerName)
		{
			PlayServicesToken = playServicesToken;
		}

		public SocialCredentials(string socialId, string playerName, GameCenterSignature signature): this(socialId, playerName)
		{
			Signature = signature;
		}

        public override string ToString()
        {
            return SocialId + '/' + PlayerName;
        }
    }

	public sealed class GameCenterSignature {
	    [Json]
		public string CertificateUrl;
        [Json]
        public string Signature;
        [Json]
        public string Salt;
		[Json]
		public string Timestamp;
	    [Json]
	    public string BundleId;
        [UsedImplicitlyAttribute]
        public GameCenterSignature()
        {
        }

		public GameCenterSignature(string certificateUrl, string signature, string salt, string timestamp, string bundleId) {
			CertificateUrl = certificateUrl;
			Signature = signature;
			Salt = salt;
			Timestamp = timestamp;
			BundleId = bundleId;
		}

		public override string ToString() {
			return $"({CertificateUrl},{Signature},{Salt},{Timestamp},{BundleId})";
		}
	}




}
