using System;
using System.Collections.Generic;
using System.Linq;
using GameLogicSupport.Json;
using UnityEngine;

namespace A
{
	public sealed class ITA : ScriptableObject
	{
		[JXF("Id")]
		public AvatarIdToClientData I;

		/// <summary>
		/// First() throws InvalidOperationException on an empty map, so the asset needs at least
		/// one avatar entry.
		/// </summary>
		public Sprite Z
		{
			get
			{
				return I.Values.First().I();
			}
		}

		public Sprite KA(string avatarId)
		{
			if (I.TryGetValue(avatarId, out var value))
			{
				return value.I();
			}
			// An unknown id does not throw: after logging, the caller still gets a sprite, taken
			// from whichever entry the map enumerates first.
			JLA.YDF("Avatar id not recognized: " + avatarId);
			return I.Values.First().I();
		}

		[Serializable]
		public class AvatarIdToClientData : RXF<string, AvatarClientData>
		{
            public AvatarIdToClientData() : base((IEqualityComparer<string>)new CWA())
			{
			}
		}


        [Serializable]
        public class AvatarClientData
        {
            public string Id;

            public Sprite Image;

            public AvatarClientData(string id)
            {
                Id = id;
            }

            public Sprite I()
            {
                Sprite result;
                if ((UnityEngine.Object)Image == (UnityEngine.Object)null)
                {
                    result = HHA.AA();
                }
                else
                {
                    result = Image;
                }
                return result;
            }
        }
    }
}
