using System;
using System.Collections.Generic;

using GameLogic;
using GameLogicSupport.Json;
using UnityEngine;

namespace A
{
	public sealed class STA : ScriptableObject
	{
		[JXF("Id")]
		public RecipeIdToClientData I;

		public void Z(TrainingCampConfiguration configurationData)
		{
		}

		[Serializable]
		public class RecipeIdToClientData : RXF<string, RecipeClientData>
		{
            public RecipeIdToClientData() : base((IEqualityComparer<string>)new CWA())
			{
			}
		}

		[Serializable]
		public class RecipeClientData
		{
			public string Id;

			public Sprite Image;

            public RecipeClientData(string id)
            {
                Id = id;
            }

            public Sprite I()
            {
                Sprite result;
                // Casting to UnityEngine.Object applies Unity's null check, which also treats a
                // destroyed sprite as missing.
                if ((UnityEngine.Object)Image == (UnityEngine.Object)null)
                {
                    result = HHA.FA((IconType.MissingGraphics));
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
