/*
 * Unity asset holding tutorial and story configuration: level ids and tutorial step lists grouped
 * under inspector headers, story steps per province id, a serialized six-slot string array exposed
 * by KR, and many static strings. AR and IR load story character (HTA) and background (RTA) assets
 * from Resources on first request. They keep these in per-instance caches, which JR empties.
 */
using System;
using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class OTA : ScriptableObject
	{
		/// <summary>
		/// Static fields are not serialized by Unity, so none of these strings is stored in the
		/// asset; each starts as null.
		/// </summary>
		public static string I;

		public static string Z;

		public static string KA;

		public static string AA;

		public static string FA;

		public static string IA;

		public static string JA;

		public static string EA;

		public static string CA;

		public static string RA;

		public static string HA;

		public static string GA;

		public static string YA;

		public static string SA;

		public static string WA;

		public static string TA;

		public static string UA;

		public static string OA;

		public static string XA;

		public static string LA;

		public static string QA;

		public static string DA;

		public static string NA;

		public static string PA;

		public static string ZA;

		public static string VA;

		public static string BA;

		public static string MA;

		public static string KF;

		public static string AF;

		public static string FF;

		public static string IF;

		public static string JF;

		public static string EF;

		public static string CF;

		public static string RF;

		public static string HF;

		public static string GF;

		public static string YF;

		public static string SF;

		public static string WF;

		public static string TF;

		public static string UF;

		public static string OF;

		public static string XF;

		public static string LF;

		public static string QF;

		public static string DF;

		public static string NF;

		public static string PF;

		public static string ZF;

		public static string VF;

		public static string BF;

		public static string MF;

		public static string KI;

		public static string AI;

		public static string FI;

		public static string II;

		public static string JI;

		public static string EI;

		public static string CI;

		public static string RI;

		public static string HI;

		public static string GI;

		public static string YI;

		public static string SI;

		public static string WI;

		public static string TI;

		public static string UI;

		public static string OI;

		public static string XI;

		public static string LI;

		public static string QI;

		public static string DI;

		public static string NI;

		public static string PI;

		public static string ZI;

		public static string VI;

		public static string BI;

		public static string MI;

		public static string KJ;

		public static string AJ;

		public static string FJ;

		public static string IJ;

		public static string JJ;

		public static string EJ;

		public static string CJ;

		public static string RJ;

		public static string HJ;

		public static string GJ;

		public static string YJ;

		public static string SJ;

		public static string WJ;

		public static string TJ;

		public static string UJ;

		public static string OJ;

		public static string XJ;

		public static string LJ;

		public static string QJ;

		public static string DJ;

		public static string NJ;

		public static string PJ;

		public static string ZJ;

		public static string VJ;

		public static string BJ;

		public static string MJ;

		public static string KE;

		public static string AE;

		public static string FE;

		public static string IE;

		public static string JE;

		public static string EE;

		public static string CE;

		public static string RE;

		public static string HE;

		public static string GE;

		public static string YE;

		public static string SE;

		public static string WE;

		public static string TE;

		public static string UE;

		public static string OE;

		public static string XE;

		public static string LE;

		public static string QE;

		public static string DE;

		public static string NE;

		public static string PE;

		public static string ZE;

		public static string VE;

		public static string BE;

		public bool AC;

		public LevelId EC;

		/// <summary>
		/// Header attributes only group fields in the Unity inspector and do not change the data.
		/// </summary>
		[Header("Onboarding")]
		public List<TutorialStep> FC;

		public List<TutorialStep> CC;

		public TutorialStep IC;

		public List<TutorialStep> RC;

		public TutorialStep JC;

		public List<TutorialStep> HC;

		[Header("Battle items")]
		public LevelId GC;

		public List<TutorialStep> YC;

		[Header("Troops")]
		public LevelId SC;

		public List<TutorialStep> WC;

		[Header("Simple Tutorials")]
		public LevelId TC;

		public LevelId UC;

		public LevelId OC;

		public LevelId XC;

		public LevelId LC;

		public TutorialStep QC;

		public TutorialStep NC;

		public TutorialStep PC;

		[JXF("ProvinceId")]
		public ProvinceIdToStorySteps ZC;

		/// <summary>
		/// SerializeField makes Unity save this private array, and UsedImplicitly stops JetBrains
		/// analysis from flagging it as unused. The six-slot initializer is only a default and is
		/// replaced by whatever array the asset stores.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private string[] ME = new string[6];

		/// <summary>
		/// Unity does not serialize dictionaries, so both caches start empty whenever the asset is
		/// loaded and live only in memory.
		/// </summary>
		private readonly Dictionary<StoryCharacter, HTA> characterCache = new Dictionary<StoryCharacter, HTA>();

		private readonly Dictionary<StoryBackground, RTA> backgroundCache = new Dictionary<StoryBackground, RTA>();

		/// <summary>
		/// Hands out the ME array itself, so a caller writing into it changes the stored values.
		/// </summary>
		public string[] KR
		{
			get
			{
				return ME;
			}
		}

		/// <summary>
		/// The path uses the enum member name, so a member named Hero loads
		/// "Configuration/StoryCharacters/Hero". Resources.Load returns null when no asset matches,
		/// and that null is cached as well, so later calls return null without retrying the load.
		/// </summary>
		public HTA AR(StoryCharacter character)
		{
			if (characterCache.TryGetValue(character, out var value))
			{
				return value;
			}
			value = Resources.Load<HTA>("Configuration/StoryCharacters/" + character);
			characterCache[character] = value;
			return value;
		}

		/// <summary>
		/// Uses the same load-and-cache path for backgrounds under
		/// "Configuration/StoryBackgrounds/" but returns the asset's RectTransform. If no asset is
		/// found, the cached null makes reading .I throw NullReferenceException on this call and on
		/// every later one.
		/// </summary>
		public RectTransform IR(StoryBackground background)
		{
			if (backgroundCache.TryGetValue(background, out var value))
			{
				return value.I;
			}
			value = Resources.Load<RTA>("Configuration/StoryBackgrounds/" + background);
			backgroundCache[background] = value;
			return value.I;
		}

		/// <summary>
		/// Both caches are cleared only when the background cache has entries; after AR calls
		/// alone, with no IR call, JR leaves the character cache untouched.
		/// </summary>
		public void JR()
		{
			if (backgroundCache.Count != 0)
			{
				characterCache.Clear();
				backgroundCache.Clear();
			}
		}

		/// <summary>
		/// Hands a CWA comparer to the RXF base for the province id keys.
		/// </summary>
		[Serializable]
		public class ProvinceIdToStorySteps : RXF<string, ProvinceStorySteps>
		{
            public ProvinceIdToStorySteps() : base(new CWA())
			{
			}
		}
	}
}
