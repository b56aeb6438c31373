/*
 * Loads translated strings for the current language and formats text, numbers, ordinals, times and
 * distances for display. SetLanguage is the central step: it picks the per-language plural,
 * ordinal and distance strategies, loads the bundled CSV from Resources plus any server override
 * bytes for that language, and then asks active YNY labels in the scene to refresh.
 * ApplyServerOverrides rebuilds the per-language override bytes and then calls SetLanguage again
 * so the new rows take effect. The lookups (Get, Format, Contains) read the shared dictionary that
 * LoadTexts fills. The number formatters share one static StringBuilder, so a call must finish
 * before another starts.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class Localization
    {
        public static string ExtraText1, ExtraText2;

        /// <summary>
        /// Only these Unity system languages are recognised; any other system language falls back
        /// to English in GetSystemLanguage.
        /// </summary>
        static readonly Dictionary<SystemLanguage, LanguageType> systemLanguages = new Dictionary<SystemLanguage, LanguageType>
        {
            { SystemLanguage.English, LanguageType.English },
            { SystemLanguage.German, LanguageType.German },
            { SystemLanguage.Spanish, LanguageType.Spanish },
            { SystemLanguage.Russian, LanguageType.Russian },
            { SystemLanguage.French, LanguageType.French },
            { SystemLanguage.Italian, LanguageType.Italian },
            { SystemLanguage.Dutch, LanguageType.Dutch },
            { SystemLanguage.Portuguese, LanguageType.Portuguese },
            { SystemLanguage.Turkish, LanguageType.Turkish }
        };

        /// <summary>
        /// Maps the device language through systemLanguages and returns English when the device
        /// language has no entry.
        /// </summary>
        public static LanguageType GetSystemLanguage()
        {
            LanguageType result;
            return systemLanguages.TryGetValue(Application.systemLanguage, out result) ? result : LanguageType.English;
        }

        static readonly CultureInfo turkishCulture = new CultureInfo("tr-TR");
        /// <summary>
        /// Invariant number format with a space as the group separator, set up in the static
        /// constructor and used by FormatThousands.
        /// </summary>
        static readonly NumberFormatInfo numberFormat;

        /// <summary>
        /// Scratch buffers shared by every formatting method; each method clears builder first and
        /// returns builder.ToString() before anything else can reuse it.
        /// </summary>
        static readonly StringBuilder builder = new StringBuilder();
        static readonly List<char> digits = new List<char>();
        static readonly Dictionary<LanguageType, byte[]> serverTexts = new Dictionary<LanguageType, byte[]>();  // language -> cached server translations

        public static readonly LocalizedText Empty = new LocalizedText(string.Empty);

        /// <summary>
        /// Key to format string for the current language; texts is pointed at this same dictionary
        /// in SetLanguage, so LoadTexts clearing it also clears what lookups see.
        /// </summary>
        static readonly Dictionary<string, string> loadedTexts = new Dictionary<string, string>();
        static Dictionary<string, string> texts = loadedTexts;
        /// <summary>
        /// Strategies picked per language in SetLanguage; they are only assigned there, so
        /// SetLanguage must run before Get with an int, Ordinal or FormatDistance.
        /// </summary>
        static PluralFormSelector pluralForm;
        static OrdinalFormatter ordinalFormatter;
        static DistanceFormatter distanceFormatter;

        public static DZY ServerOverrides
        {
            get;
            private set;
        }

        public static LanguageType CurrentLanguage
        {
            get;
            private set;
        }

        public static event System.Action LanguageChanged;

        /// <summary>
        /// Clones the invariant format so that changing the group separator leaves
        /// CultureInfo.InvariantCulture itself untouched.
        /// </summary>
        static Localization()
        {
            numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            numberFormat.NumberGroupSeparator = " ";
        }

        /// <summary>
        /// Uses the "$" key, which LoadTexts always maps to "{0}", so the text is shown verbatim;
        /// because it is passed as a format argument, braces inside it are not read as
        /// placeholders.
        /// </summary>
        public static LocalizedText Literal(string text)
        {
            return new LocalizedText("$", text);
        }

        /// <summary>
        /// Two forms: 1 gives form 1 (singular), every other quantity including 0 gives form 2.
        /// </summary>
        static int DefaultPluralForm(int quantity)
        {
            return quantity == 1 ? 1 : 2;
        }

        /// <summary>
        /// Three forms from the last two digits: 11 to 19 give form 3; otherwise a last digit of 1
        /// gives form 1 (21, 101), 2 to 4 give form 2 (22, 104), anything else form 3 (5, 20, 100).
        /// </summary>
        static int RussianPluralForm(int quantity)
        {
            int lastTwoDigits = quantity % 100;

            if (lastTwoDigits / 10 == 1)
                return 3;

            switch (lastTwoDigits % 10)
            {
                case 1:
                    return 1;
                case 2:
                case 3:
                case 4:
                    return 2;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Like the Russian rule, except that only exactly 1 is form 1: 21 and 101 fall to the
        /// default and give form 3, while 22 gives form 2 and 12 gives form 3.
        /// </summary>
        static int PolishPluralForm(int quantity)
        {
            if (quantity == 1)
                return 1;

            int lastTwoDigits = quantity % 100;

            if (lastTwoDigits / 10 == 1)
                return 3;

            switch (lastTwoDigits % 10)
            {
                case 2:
                case 3:
                case 4:
                    return 2;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws on null or unknown names; every exception is
        /// swallowed and the fallback returned, so "German" parses while "german" yields the
        /// fallback.
        /// </summary>
        public static LanguageType ParseLanguage(string name, LanguageType fallback)
        {
            var result = fallback;

            try
            {
                result = (LanguageType)System.Enum.Parse(typeof(LanguageType), name);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Turns each usable language entry of overrides into one UTF-8 byte block of
        /// newline-separated lines that LoadTexts later appends after the bundled CSV for that
        /// language, then reloads the current language.
        /// </summary>
        public static void ApplyServerOverrides(DZY overrides)
        {
            // Cleared first so overrides from an earlier call never survive, including when the
            // new overrides are rejected below.
            serverTexts.Clear();

            // When overrides.AY is false or GO is null or empty, all server text is dropped and
            // the current language is reloaded from bundled data only.
            if (!overrides.AY || overrides.GO == null || overrides.GO.Count == 0)
            {
                ServerOverrides = null;
                SetLanguage(CurrentLanguage);
                return;
            }

            var language = CurrentLanguage;

            ServerOverrides = overrides;

            foreach (KeyValuePair<string, DZY> entry in overrides)
            {
                LanguageType entryLanguage = ParseLanguage(entry.Key, LanguageType.Undefined);

                // Entries whose key is not a LanguageType name, or whose value has NY false,
                // contribute nothing.
                if (entryLanguage == LanguageType.Undefined || !entry.Value.NY)
                    continue;

                var bytes = new List<byte>();

                foreach (DZY item in entry.Value.GO)
                {
                    var text = item.LO;

                    if (string.IsNullOrEmpty(text))
                        continue;

                    // Inserts a line break only when the previous text did not already end with
                    // one, so each item starts a new CSV row without creating empty rows.
                    if (bytes.Count > 0 && System.Linq.Enumerable.Last(bytes) != '\n')
                        bytes.Add((byte)'\n');

                    bytes.AddRange(Encoding.UTF8.GetBytes(text));
                }

                // One block per language; a later entry parsing to the same language replaces the
                // earlier block.
                serverTexts[entryLanguage] = bytes.ToArray();
            }

            SetLanguage(language);
        }

        /// <summary>
        /// Switches every per-language strategy and the loaded strings, then refreshes visible
        /// labels; calling it with the current language simply reloads.
        /// </summary>
        public static void SetLanguage(LanguageType language)
        {
            // Must be set before LoadTexts, which picks the server override bytes by
            // CurrentLanguage.
            CurrentLanguage = language;

            switch (language)
            {
                case LanguageType.Polish:
                    pluralForm = PolishPluralForm;
                    break;
                case LanguageType.Russian:
                    pluralForm = RussianPluralForm;
                    break;
                default:
                    pluralForm = DefaultPluralForm;
                    break;
            }

            switch (language)
            {
                case LanguageType.English:
                    ordinalFormatter = EnglishOrdinal;
                    break;
                case LanguageType.Russian:
                    ordinalFormatter = RussianOrdinal;
                    break;
                case LanguageType.Spanish:
                case LanguageType.Italian:
                    ordinalFormatter = SpanishOrdinal;
                    break;
                case LanguageType.Portuguese:
                    ordinalFormatter = PortugueseOrdinal;
                    break;
                case LanguageType.French:
                    ordinalFormatter = FrenchOrdinal;
                    break;
                case LanguageType.Dutch:
                    ordinalFormatter = DutchOrdinal;
                    break;
                case LanguageType.ChineseSimplified:
                    ordinalFormatter = ChineseOrdinal;
                    break;
                case LanguageType.Arabic:
                    ordinalFormatter = ArabicOrdinal;
                    break;
                default:
                    ordinalFormatter = DefaultOrdinal;
                    break;
            }

            switch (language)
            {
                case LanguageType.Arabic:
                    distanceFormatter = ArabicDistance;
                    break;
                case LanguageType.Russian:
                    distanceFormatter = RussianDistance;
                    break;
                default:
                    distanceFormatter = DefaultDistance;
                    break;
            }

            // The asset name is the enum name, so LanguageType.German loads "Languages/German".
            LoadTexts(Resources.Load<TextAsset>("Languages/" + language));

            texts = loadedTexts;

            // French typography puts a space before !, : and ;; replacing it with a no-break space
            // keeps the mark from wrapping onto its own line.
            if (language == LanguageType.French)
            {
                // The keys are copied first so the dictionary is not changed while its key
                // collection is being enumerated.
                var keys = new List<string>(texts.Keys);

                foreach (var k in keys)
                {
                    texts[k] = texts[k]
                        .Replace(" !", "\u00A0!")
                        .Replace(" :", "\u00A0:")
                        .Replace(" ;", "\u00A0;");
                }
            }

            RefreshTexts();
        }

        /// <summary>
        /// Calls KY on every YNY in the scene that is active in the hierarchy; inactive ones are
        /// skipped, then LanguageChanged is passed to JYY.Z.
        /// </summary>
        private static void RefreshTexts()
        {
            var labels = Object.FindObjectsOfType<YNY>();

            foreach (var label in labels)
            {
                if (label.gameObject.activeInHierarchy)
                    label.KY();
            }

            JYY.Z(LanguageChanged);
        }

        /// <summary>
        /// Parses the bundled CSV, with the server bytes for CurrentLanguage appended as extra
        /// rows, into loadedTexts; since the header comes only from the bundled asset, override
        /// rows must use the same column layout.
        /// </summary>
        private static void LoadTexts(TextAsset asset)
        {
            var assetBytes = asset.bytes;

            byte[] overrideBytes;
            serverTexts.TryGetValue(CurrentLanguage, out overrideBytes);

            var reader = new CsvReader(assetBytes);

            if (overrideBytes != null && overrideBytes.Length > 0)
            {
                // Overrides follow the bundled bytes, with a line break added in between if the bundled bytes lack one.
                int gap = assetBytes.Length > 0 && assetBytes[assetBytes.Length - 1] != '\n' ? 1 : 0;
                byte[] combined = new byte[assetBytes.Length + gap + overrideBytes.Length];
                System.Array.Copy(assetBytes, combined, assetBytes.Length);
                if (gap == 1)
                    combined[assetBytes.Length] = (byte)'\n';
                System.Array.Copy(overrideBytes, 0, combined, assetBytes.Length + gap, overrideBytes.Length);

                reader = new CsvReader(combined);
            }

            var tokens = reader.ReadCsv();
            // The first row is the header and its first cell must be exactly "KEY"; otherwise an
            // error is reported and loadedTexts keeps its previous contents.
            if (tokens.Size < 1 || tokens[0] != "KEY")
            {
                TXO.XY("Invalid language description " + asset.name);
                return;
            }

            // A "COMMENTS" second header cell means every row carries one comment column after the
            // key, which is skipped when reading values.
            bool hasComments = tokens[1] == "COMMENTS"; // temporary backwards compatibility
            int commentColumns = System.Convert.ToInt32(hasComments); // convert bool to int

            int minTokens = 2 + commentColumns;
            loadedTexts.Clear();
            // Re-added after each clear so Literal keeps working whatever the CSV contains.
            loadedTexts["$"] = "{0}";

            tokens = reader.ReadCsv();

            // Later rows overwrite earlier ones with the same key, which is how appended server
            // rows replace bundled strings.
            while (tokens != null)
            {
                if (tokens == null || tokens.Size < minTokens)
                {
                    tokens = reader.ReadCsv();
                    continue;
                }

                // A row with exactly one value column is a plain string stored under its key; rows
                // with fewer columns were skipped above.
                if (tokens.Size == minTokens)
                {
                    loadedTexts[tokens[0]] = tokens[1 + commentColumns];
                }
                else
                {
                    // Several value columns become plural forms numbered from 1: with a comments
                    // column, "coins,note,{0} coin,{0} coins" stores coins#1 = "{0} coin" and
                    // coins#2 = "{0} coins".
                    for (int i = 1; i < tokens.Size - commentColumns; i++)
                    {
                        loadedTexts[tokens[0] + "#" + i] = tokens[i + commentColumns];
                    }
                }
                tokens = reader.ReadCsv();
            }
        }

        /// <summary>
        /// Unlike Get, a missing key yields an empty string and logs nothing.
        /// </summary>
        public static string Format(string key, params object[] args)
        {
            string format;
            return texts.TryGetValue(key, out format) ?
                string.Format(format, args) :
                string.Empty;
        }

        /// <summary>
        /// The nested text is resolved first, recursively, and its result becomes the single {0}
        /// argument of this key's format.
        /// </summary>
        public static string Get(string key, LocalizedText argument)
        {
            string format;
            if (texts.TryGetValue(key, out format))
                return string.Format(format, Get(argument));

            if (TXO.ZY)
                Debug.LogWarning("Missing text key: " + key);

            return key;
        }

        /// <summary>
        /// A missing key returns the key itself, so untranslated keys show up on screen; a warning
        /// is logged only when TXO.ZY is true and the key is not empty.
        /// </summary>
        public static string Get(string key, string strArgument = null)
        {
            string format;
            if (texts.TryGetValue(key, out format))
                return string.Format(format, strArgument);

            // empty key = not an error
            if (!string.IsNullOrEmpty(key) && TXO.ZY)
                Debug.LogWarning("Missing text key: " + key);

            return key;
        }

        /// <summary>
        /// Looks up the plural form key first, such as "coins#2" for 5 in the default rule; if that
        /// is missing it falls back to the plain key with the number passed as a string.
        /// </summary>
        public static string Get(string key, int intArgument)
        {
            string format;
            return texts.TryGetValue(key + "#" + pluralForm(intArgument), out format) ?
                string.Format(format, intArgument) :
                Get(key, intArgument.ToString());
        }

        /// <summary>
        /// An int argument takes priority over a nested text, which takes priority over the string
        /// argument.
        /// </summary>
        public static string Get(LocalizedText text)
        {
            if (text.IntArgument != null)
                return Get(text.Text, text.IntArgument.Value);
            else if (text.NestedText != null)
                return Get(text.Text, text.NestedText);
            else
                return Get(text.Text, text.StringArgument);
        }

        public static bool Contains(string key)
        {
            return texts.ContainsKey(key);
        }

        /// <summary>
        /// Uses the formatter chosen in SetLanguage.
        /// </summary>
        public static string Ordinal(int rank)
        {
            return ordinalFormatter(rank);
        }

        /// <summary>
        /// The tens digit is checked first so 11, 12, 13 and 111 get "th"; otherwise the last digit
        /// picks the suffix, giving 1st, 22nd, 103rd and 24th.
        /// </summary>
        public static string EnglishOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);

            if (rank / 10 % 10 == 1)
            {
                builder.Append("th");
            }
            else
            {
                switch (rank % 10)
                {
                    case 1:
                        builder.Append("st");
                        break;
                    case 2:
                        builder.Append("nd");
                        break;
                    case 3:
                        builder.Append("rd");
                        break;
                    default:
                        builder.Append("th");
                        break;
                }
            }

            return builder.ToString();
        }

        public static string SpanishOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);
            builder.Append("º");
            return builder.ToString();
        }

        public static string PortugueseOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);
            builder.Append(".º");
            return builder.ToString();
        }

        /// <summary>
        /// Only rank 1 gets "er" (1er); every other rank gets "e" (2e, 21e).
        /// </summary>
        public static string FrenchOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);
            builder.Append(rank == 1 ? "er" : "e");
            return builder.ToString();
        }

        public static string DutchOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);
            builder.Append("e");
            return builder.ToString();
        }

        /// <summary>
        /// No suffix; the rank is prefixed with '#', giving "#3".
        /// </summary>
        public static string RussianOrdinal(int rank)
        {
            builder.Length = 0;
            builder.Append('#');
            AppendNumber(builder, rank, 0);
            return builder.ToString();
        }

        /// <summary>
        /// Wraps the number in 第 and 名, giving 第3名 for rank 3.
        /// </summary>
        public static string ChineseOrdinal(int rank)
        {
            builder.Length = 0;
            builder.Append('第');
            AppendNumber(builder, rank, 0);
            builder.Append('名');
            return builder.ToString();
        }

        public static string DefaultOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);
            builder.Append(".");
            return builder.ToString();
        }

        public static string ArabicOrdinal(int rank)
        {
            builder.Length = 0;
            AppendNumber(builder, rank, 0);
            return builder.ToString();
        }

        /// <summary>
        /// The Turkish culture handles the dotted and dotless i, so "i" becomes "İ" rather than
        /// "I"; every other language uses invariant rules.
        /// </summary>
        public static string ToUpper(string text)
        {
            return text.ToUpper(
                CurrentLanguage == LanguageType.Turkish ?
                turkishCulture :
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Compares TimeSpan components, not totals, and picks the first of days, hours and minutes
        /// that is at least 3: 4 hours 10 minutes gives "time.hoursago" with 4. Negative spans
        /// count as 0 seconds.
        /// </summary>
        public static LocalizedText TimeAgo(System.TimeSpan elapsed)
        {
            if (elapsed.Ticks < 0)
                return new LocalizedText("time.secondsago", 0);

            if (elapsed.Days >= 3)
                return new LocalizedText("time.daysago", elapsed.Days);

            if (elapsed.Hours >= 3)
                return new LocalizedText("time.hoursago", elapsed.Hours);

            if (elapsed.Minutes >= 3)
                return new LocalizedText("time.minutesago", elapsed.Minutes);

            return new LocalizedText("time.secondsago", elapsed.Seconds);
        }

        /// <summary>
        /// Collects digits least significant first and then appends them reversed; minDigits pads
        /// with leading zeros, so 5 with 2 gives "05", and 0 with 0 gives "0" through the
        /// empty-digits branch.
        /// </summary>
        static void AppendNumber(StringBuilder target, int value, int minDigits)
        {
            digits.Clear();

            for (; minDigits > 0 || value != 0; value /= 10, minDigits--)
                digits.Add((char)('0' + value % 10));

            if (digits.Count == 0)
            {
                target.Append('0');
                return;
            }

            for (int i = digits.Count - 1; i >= 0; i--)
                target.Append(digits[i]);
        }

        /// <summary>
        /// Rounds to whole milliseconds first: 3725.5 s is 3725500 ms, which gives "02:05.500"
        /// without hours (minutes wrap at 60) and "01:02:05.500" with them.
        /// </summary>
        public static string FormatTime(float seconds, bool withMilliseconds = true, bool withHours = false)
        {
            int milliseconds = Mathf.RoundToInt(seconds * 1000);

            builder.Length = 0;

            if (withHours)
            {
                AppendNumber(builder, milliseconds / 3600000, 2);
                builder.Append(':');
            }

            AppendNumber(builder, milliseconds / 60000 % 60, 2);
            builder.Append(':');
            AppendNumber(builder, milliseconds / 1000 % 60, 2);

            if (withMilliseconds)
            {
                builder.Append('.');
                AppendNumber(builder, milliseconds % 1000, 3);
            }

            return builder.ToString();
        }

        public static string FormatPreciseTime(float seconds)
        {
            return FormatTime(seconds, true, false);
        }

        /// <summary>
        /// Whole seconds as hh:mm:ss with no milliseconds; 3725 gives "01:02:05".
        /// </summary>
        public static string FormatLongDuration(int seconds)
        {
            return FormatTime(seconds, false, true);
        }

        public static string FormatDuration(int seconds)
        {
            return FormatTime(seconds, false, false);
        }

        /// <summary>
        /// The "#,#" pattern prints nothing for zero, so zero is handled separately; 1234567 gives
        /// "1 234 567" with the space separator.
        /// </summary>
        public static string FormatThousands(long value)
        {
            return value != 0 ? value.ToString("#,#", numberFormat) : "0";
        }

        /// <summary>
        /// Values below 9999 are printed as they are; larger ones are truncated to whole thousands,
        /// so 12500 gives "12K".
        /// </summary>
        public static string FormatShort(long value)
        {
            if (value < 9999L)
                return value.ToString();

            long thousands = value / 1000;
            return thousands + "K";
        }

        /// <summary>
        /// Uses the formatter chosen in SetLanguage.
        /// </summary>
        public static string FormatDistance(int distanceInMeters)
        {
            return distanceFormatter(distanceInMeters);
        }

        static string DefaultDistance(int distanceInMeters)
        {
            builder.Length = 0;
            AppendNumber(builder, distanceInMeters, 0);
            builder.Append(" m");
            return builder.ToString();
        }

        static string RussianDistance(int distanceInMeters)
        {
            builder.Length = 0;
            AppendNumber(builder, distanceInMeters, 0);
            builder.Append(" м");
            return builder.ToString();
        }

        static string ArabicDistance(int distanceInMeters)
        {
            builder.Length = 0;
            // The unit comes before the number here, where the other formatters append it after.
            builder.Append("م ");
            AppendNumber(builder, distanceInMeters, 0);
            return builder.ToString();
        }

        public static string TierNameKey(string text)
        {
            return "tiername." + text;
        }

        public static string LocationNameKey(string text)
        {
            return "locationname." + text;
        }

        public static string ArenaNameKey(string text)
        {
            return "arenaname." + text;
        }

        public static string CharacterNameKey(string text)
        {
            return "charactername." + text;
        }

        public static string TrailNameKey(string text)
        {
            return "trailname." + text;
        }

        /// <summary>
        /// Only text that contains at least one Arabic-block character is passed to the
        /// ArabicSupport fixer; all other text is returned unchanged.
        /// </summary>
        public static string FixArabic(string text)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(text, "\\p{IsArabic}") ? ArabicSupport.ArabicFixer.Fix(
                     text
                   , true
                   , false
               ) : text;
        }

        /// <summary>
        /// The weight is clamped to 2..8 before building the key, so 10 gives
        /// "characters.weight.8".
        /// </summary>
        public static string WeightKey(int weight)
        {
            return "characters.weight." + Mathf.Clamp(weight, 2, 8);
        }

        /// <summary>
        /// Strategy signatures for the per-language fields set in SetLanguage.
        /// </summary>
        private delegate string DistanceFormatter(int distanceInMeters);
        private delegate int PluralFormSelector(int quantity);
        private delegate string OrdinalFormatter(int rank);
    }
}
