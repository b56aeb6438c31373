/*
 * Maps questline ids to client data holding an image, two title colors and the start and end story
 * step lists, alongside a list of Vector2 values. AssignStoryStepIds prepares those step lists in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogicSupport.Json;
using UnityEngine;


namespace A
{
	public sealed class JTA : ScriptableObject
	{
		[JXF("Id")]
		public QuestlineIdToClientData I;

		public List<Vector2> Z;

		public void KA(QuestConfig configurationData)
		{
		}

		/// <summary>
		/// Works in place on every entry whose id lacks "easter". An empty start or end list gets
		/// one blank step, or two when the id contains "element". Every step is then renamed
		/// "questline.&lt;id&gt;.start.&lt;i&gt;" or ".end.&lt;i&gt;"; only the first step fades
		/// in, only the last fades out, and skipping is turned off. Example: id "fire_element" with
		/// no end steps gets ".end.0" (FadeIn true, FadeOut false) and ".end.1" (FadeIn false,
		/// FadeOut true).
		/// </summary>
		private void AssignStoryStepIds()
		{
			foreach (var value in I.Values)
			{
				// string.Contains is ordinal and case-sensitive, so "Easter" would not match;
				// matching entries keep their steps exactly as authored.
				if (value.Id.Contains("easter"))
				{
					continue;
				}
				// StartStory and EndStory must be non-null here; a null list throws
				// NullReferenceException on Count.
				if (value.StartStory.Count == 0)
				{
					value.StartStory.Add(new TutorialStep());
					if (value.Id.Contains("element"))
					{
						value.StartStory.Add(new TutorialStep());
					}
				}
				if (value.EndStory.Count == 0)
				{
					value.EndStory.Add(new TutorialStep());
					if (value.Id.Contains("element"))
					{
						value.EndStory.Add(new TutorialStep());
					}
				}
				for (var i = 0; i < value.StartStory.Count; i++)
				{
					var tutorialStep = value.StartStory[i];
					tutorialStep.Id = "questline." + value.Id + ".start." + i;
					// With a single step, i is both first and last, so that step both fades in and
					// fades out.
					tutorialStep.FadeIn = (i == 0);
					tutorialStep.FadeOut = (i == value.StartStory.Count - 1);
					tutorialStep.DisableSkipButton = true;
				}
				for (var j = 0; j < value.EndStory.Count; j++)
				{
					TutorialStep tutorialStep = value.EndStory[j];
					tutorialStep.Id = "questline." + value.Id + ".end." + j;
					tutorialStep.FadeIn = (j == 0);
					tutorialStep.FadeOut = (j == value.EndStory.Count - 1);
					tutorialStep.DisableSkipButton = true;
				}
			}
		}

		[Serializable]
		public class QuestlineIdToClientData : RXF<string, QuestlineClientData>
		{
            public QuestlineIdToClientData() : base(new CWA())
			{
			}
		}

		[Serializable]
		public class QuestlineClientData
		{
			public string Id;

			public Sprite Image;

			public Color TitleGradientColor;

			public Color TitleOutlineColor;

			public List<TutorialStep> StartStory;

			public List<TutorialStep> EndStory;

            public QuestlineClientData(string id)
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
