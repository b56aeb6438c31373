using System;
using System.Collections.Generic;
using System.Globalization;
using GameLogic;
using GameLogic.Alliance;
using GameLogic.Characters.StatusEffects;
using GameLogic.Tutorials;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Texts of the current language: the text of each key, the keys of the game's things, and
	/// the number and time formats. A key with no text gives the key itself, so a missing text
	/// shows up on screen. "$" is always "{0}", the plain text of its argument.
	/// </summary>
	public static class JQF
	{
		private static readonly Dictionary<SystemLanguage, LanguageType> systemLanguages = new Dictionary<SystemLanguage, LanguageType>
		{
			{ SystemLanguage.English, LanguageType.English },
			{ SystemLanguage.German, LanguageType.German },
			{ SystemLanguage.Spanish, LanguageType.Spanish },
			{ SystemLanguage.French, LanguageType.French },
			{ SystemLanguage.Italian, LanguageType.Italian },
			{ SystemLanguage.Dutch, LanguageType.Dutch },
			{ SystemLanguage.Portuguese, LanguageType.Portuguese },
			{ SystemLanguage.Russian, LanguageType.Russian },
			{ SystemLanguage.Polish, LanguageType.Polish },
			{ SystemLanguage.Indonesian, LanguageType.Indonesian }
		};

		private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		private static readonly List<MyText> shownTexts = new List<MyText>();

		private static readonly NumberFormatInfo numberFormat;

		static JQF()
		{
			// Invariant format with a space between digit groups: 1234567 gives "1 234 567".
			numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			numberFormat.NumberGroupSeparator = " ";

			language = PA();
			texts["$"] = "{0}";
		}

		private static LanguageType language;

		private static Dictionary<string, NDF> serverTexts;

		/// <summary>
		/// The language the texts are in. Setting it takes the texts of the new language and shows
		/// them at once.
		/// </summary>
		public static LanguageType VA
		{
			get { return language; }
			set
			{
				language = value;
				texts.Clear();
				texts["$"] = "{0}";
				ApplyServerTexts();
				CF(false);
			}
		}

		/// <summary>
		/// The device's language. Languages the game has no texts for give English.
		/// </summary>
		public static LanguageType PA()
		{
			LanguageType result;
			return systemLanguages.TryGetValue(Application.systemLanguage, out result) ? result : LanguageType.English;
		}

		public static bool OF(string key)
		{
			return key != null && texts.ContainsKey(key);
		}

		/// <summary>
		/// Takes the texts the server's configuration sets per language (keyed by the language's
		/// name) over the texts of the current language, and shows them at once.
		/// </summary>
		public static void JF(Dictionary<string, NDF> overrides)
		{
			serverTexts = overrides;
			ApplyServerTexts();
			CF(false);
		}

		private static void ApplyServerTexts()
		{
			NDF entries;
			if (serverTexts == null || !serverTexts.TryGetValue(language.ToString(), out entries) || entries.OverrideEntries == null)
				return;

			foreach (PDF entry in entries.OverrideEntries)
			{
				if (!string.IsNullOrEmpty(entry.Key))
					texts[entry.Key] = entry.Text;
			}
		}

		/// <summary>
		/// Texts on screen register while they are enabled, so they can be rebuilt when the texts
		/// or the font change.
		/// </summary>
		public static void BA(MyText text)
		{
			if (!shownTexts.Contains(text))
				shownTexts.Add(text);
		}

		public static void MA(MyText text)
		{
			shownTexts.Remove(text);
		}

		/// <summary>
		/// Rebuilds every registered text: with meshOnly only its mesh (after the font's glyphs
		/// moved), otherwise its string as well (after the texts changed).
		/// </summary>
		public static void CF(bool meshOnly)
		{
			foreach (MyText text in shownTexts.ToArray())
			{
				if (text == null)
					continue;

				if (meshOnly)
					text.SetVerticesDirty();
				else
					text.Refresh();
			}
		}

		#region Text of a key

		public static string WF(EQF text)
		{
			if (text == null)
				return string.Empty;

			string result;
			if (text.FA != null)
				result = WF(text.I, text.FA);
			else if (text.AA != null)
				result = WF(text.I, text.AA.Value);
			else if (text.Z != null)
				result = WF(text.I, WF(text.Z));
			else
				result = WF(text.I, text.KA);

			if (text.IA != null)
				result = FillParameters(result, text.IA);

			return result;
		}

		public static string WF(string key, string argument = null)
		{
			string format;
			if (key != null && texts.TryGetValue(key, out format))
				return string.Format(format, argument);

			// The key itself is shown, so a missing text can be seen.
			return key;
		}

		/// <summary>
		/// A number picks the plural form of the key (key#1 for one, key#2 for others) where the
		/// texts have one, otherwise the key's single text.
		/// </summary>
		public static string WF(string key, int number)
		{
			string format;
			if (texts.TryGetValue(key + "#" + (number == 1 ? 1 : 2), out format))
				return string.Format(format, number);

			return WF(key, number.ToString());
		}

		private static string WF(string key, object[] args)
		{
			string format;
			if (key == null || !texts.TryGetValue(key, out format))
				return key;

			object[] shown = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				EQF nested = args[i] as EQF;
				shown[i] = nested != null ? WF(nested) : args[i];
			}

			return string.Format(format, shown);
		}

		/// <summary>
		/// Named parameters are written {name} in the text; the handler gives the value of each.
		/// </summary>
		private static string FillParameters(string text, Func<string, string> parameters)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			var builder = new System.Text.StringBuilder(text.Length);
			int index = 0;
			while (index < text.Length)
			{
				int open = text.IndexOf('{', index);
				int close = open < 0 ? -1 : text.IndexOf('}', open + 1);
				if (close < 0)
				{
					builder.Append(text, index, text.Length - index);
					break;
				}

				builder.Append(text, index, open - index);
				builder.Append(parameters(text.Substring(open + 1, close - open - 1)));
				index = close + 1;
			}

			return builder.ToString();
		}

		/// <summary>
		/// A plain text that is shown as it is.
		/// </summary>
		public static EQF ZA(string text)
		{
			return new EQF("$", text);
		}

		public static string IE(string error)
		{
			return "error." + error;
		}

		/// <summary>
		/// An error with no text of its own is shown with the unknown error text and its code.
		/// </summary>
		public static EQF DI(string error)
		{
			string key = IE(error);
			return OF(key) ? new EQF(key) : new EQF("error.unknown", error);
		}

		#endregion

		#region Keys

		public static string KJ(string itemId)
		{
			return "items.name." + itemId;
		}

		public static string AJ(string itemId)
		{
			return "items.description." + itemId;
		}

		public static string ZI(string buildingId)
		{
			return "buildings.name." + buildingId;
		}

		public static string BI(string buildingId)
		{
			return "buildings.description." + buildingId;
		}

		public static string VI(string buildingId)
		{
			return "buildings.info." + buildingId;
		}

		public static string MI(string buildingId)
		{
			return "buildings.special." + buildingId;
		}

		public static string JJ(string heroId)
		{
			return "heroes.name." + heroId;
		}

		public static string CJ(string specialId)
		{
			return "specials.name." + specialId;
		}

		public static string RJ(string specialId)
		{
			return "specials.description." + specialId;
		}

		public static string EE(StatusEffectType trait)
		{
			return "traits.description." + trait.ToString().ToLowerInvariant();
		}

		public static string EJ(string enemyId)
		{
			return "enemies.name." + enemyId;
		}

		public static string WJ(string troopId)
		{
			return "troops.name." + troopId;
		}

		public static string GJ(string recipeId)
		{
			return "training.name." + recipeId;
		}

		public static string HJ(string recipeId)
		{
			return "training.locked." + recipeId;
		}

		public static string LJ(string missionId)
		{
			return "missions.name." + missionId;
		}

		public static string FE(string questLineId)
		{
			return "questline." + questLineId + ".name";
		}

		public static string YJ(string productId)
		{
			return "shop.product." + productId;
		}

		public static string TJ(string offerId)
		{
			return "offers.title." + offerId;
		}

		public static string UJ(string offerId)
		{
			return "offers.description." + offerId;
		}

		public static string PI(string provinceId)
		{
			return "provinces.name." + provinceId;
		}

		public static string PJ(string stepId)
		{
			return "tutorial." + stepId;
		}

		/// <summary>
		/// Province stories have a text per province for each step.
		/// </summary>
		public static string ZJ(string provinceId, string stepId)
		{
			return "tutorial." + provinceId + "." + stepId;
		}

		public static string NJ(StoryCharacter character)
		{
			return "characters.name." + character.ToString().ToLowerInvariant();
		}

		public static string FJ(ResourceType type)
		{
			return "resource.name." + type.ToString().ToLowerInvariant();
		}

		public static string IJ(ResourceType type)
		{
			return "resource.description." + type.ToString().ToLowerInvariant();
		}

		public static string NI(AllianceType type)
		{
			return "alliance.type." + type.ToString().ToLowerInvariant();
		}

		public static string VJ(AllianceRank rank)
		{
			return "alliance.rank." + rank.ToString().ToLowerInvariant();
		}

		public static string BJ(AllianceInfoType type)
		{
			return "alliance.info." + type.ToString().ToLowerInvariant();
		}

		public static string MJ(AllianceInfoType type, AllianceRank rank)
		{
			return BJ(type) + "." + rank.ToString().ToLowerInvariant();
		}

		public static string UI(int tier)
		{
			return WF("titan.loottier." + tier);
		}

		#endregion

		#region Formats

		/// <summary>
		/// Digits grouped by threes: 1234567 gives "1 234 567".
		/// </summary>
		public static string HI(int amount)
		{
			return EI(amount);
		}

		public static string EI(long amount)
		{
			// "#,#" turns zero into an empty string, hence the explicit "0".
			return amount != 0 ? amount.ToString("#,#", numberFormat) : "0";
		}

		public static string XI(int value)
		{
			return HI(value);
		}

		public static string OI(int value)
		{
			return HI(value) + "%";
		}

		/// <summary>
		/// A gain with its sign: 25 gives "+25", and with percent "+25%".
		/// </summary>
		public static string LI(int value, bool percent)
		{
			string text = (value >= 0 ? "+" : "-") + HI(Math.Abs(value));
			return percent ? text + "%" : text;
		}

		/// <summary>
		/// Large amounts in thousands: below 9999 the amount in full, from 9999 on 12345 gives
		/// "12K".
		/// </summary>
		public static string QI(int amount)
		{
			if (amount < 9999)
				return amount.ToString();

			return amount / 1000 + "K";
		}

		public static string GI(string text, Color color)
		{
			return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text + "</color>";
		}

		public static string KI(string text)
		{
			return text.ToUpper(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// How long ago a server time in seconds was, in the largest unit of at least 3.
		/// </summary>
		public static EQF AI(long serverTime)
		{
			TimeSpan elapsed = TimeSpan.FromSeconds(OTF.JA - serverTime);

			if (elapsed.Ticks < 0)
				return new EQF("time.secondsago", 0);

			if (elapsed.Days >= 3)
				return new EQF("time.daysago", elapsed.Days);

			if (elapsed.Hours >= 3)
				return new EQF("time.hoursago", elapsed.Hours);

			if (elapsed.Minutes >= 3)
				return new EQF("time.minutesago", elapsed.Minutes);

			return new EQF("time.secondsago", elapsed.Seconds);
		}

		#endregion
	}
}
