/*
 * Holds the game's localized texts in one static key-to-text table and turns keys into display
 * strings. SetLanguage picks the per-language plural, ordinal and distance delegates, then loads
 * that language's CSV table from Resources. Any server rows stored earlier by SetServerOverrides
 * are appended to the file before parsing. It then refreshes registered components and raises
 * Refreshed. The Localize overloads look keys up and fill string.Format slots, plural variants
 * stored as key#form, or named {word} placeholders through a callback. LocalizedText carries a
 * deferred lookup that Localize resolves later, and the remaining helpers build keys or format
 * numbers, times and colors through one shared StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using GameLogic.Alliance;
using GameLogic.Characters.StatusEffects;
using StoryTeller;
using Debug = UnityEngine.Debug;

/// <summary>
/// General manager for the localization. Loads and parses the language files and provides methods to localize the game.
/// </summary>
public sealed class Loc
{
    public static string Text1;
    public static string Text2;
    public static string Text3;
    public static string Text4;

    // Registered components that are refreshed when the language changes.
    private static readonly HashSet<Localization> Components = new HashSet<Localization>();

    // Dictionaries with localized texts.
    private static readonly Dictionary<string, string> LoadedTexts = new Dictionary<string, string>();
    /// <summary>
    /// Texts and LoadedTexts point at the same dictionary, and every lookup below reads through
    /// Texts.
    /// </summary>
    private static Dictionary<string, string> Texts = LoadedTexts;

    // Stores current language according to enumeration.
    private static LanguageType currentLanguage = LanguageType.Undefined;

    // Pluralization rule based on quantity number.
    private static PluralSelector pluralSelector;

    // Ordinal suffixes.
    private static OrdinalFormatter ordinalFormatter;
    /// <summary>
    /// These three delegates stay null until SetLanguage has run, so Ordinal, Distance and
    /// Localize(key, int) need a language to be set first.
    /// </summary>
    private static DistanceFormatter distanceFormatter;

    // Matches {placeholder} tokens.
    private static readonly Regex PlaceholderRegex = new Regex("{[a-zA-Z]*}");
    /// <summary>
    /// Shared scratch buffer: each formatter clears it first and copies the result out with
    /// ToString before another call reuses it.
    /// </summary>
    private static readonly StringBuilder Builder = new StringBuilder();
    /// <summary>
    /// Digit scratch list for AppendNumber, filled least significant digit first.
    /// </summary>
    private static readonly List<char> Digits = new List<char>();

    /// <summary>
    /// Only these ten languages count for IsValidLanguage and DefaultLanguage; values such as
    /// Turkish, Arabic or ChineseSimplified get formatters in SetLanguage but are not in this
    /// table.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, LanguageType> SystemLanguages =
            new Dictionary<SystemLanguage, LanguageType>
            {
                {SystemLanguage.English, LanguageType.English},
                {SystemLanguage.German, LanguageType.German},
                {SystemLanguage.Spanish, LanguageType.Spanish},
                {SystemLanguage.Russian, LanguageType.Russian},
                {SystemLanguage.French, LanguageType.French},
                {SystemLanguage.Italian, LanguageType.Italian},
                {SystemLanguage.Dutch, LanguageType.Dutch},
                {SystemLanguage.Polish, LanguageType.Polish},
                {SystemLanguage.Portuguese, LanguageType.Portuguese},
                {SystemLanguage.Indonesian, LanguageType.Indonesian}
            };

    private static readonly NumberFormatInfo NumberFormat;
    /// <summary>
    /// Turkish casing maps i to dotted capital İ, which the invariant culture does not.
    /// </summary>
    private static readonly CultureInfo TurkishCulture = new CultureInfo("tr-TR");
    /// <summary>
    /// Per language, UTF-8 CSV rows built by SetServerOverrides, which LoadTextAsset appends after
    /// the language file's bytes.
    /// </summary>
    private static readonly Dictionary<LanguageType, byte[]> ServerReplacements = new Dictionary<LanguageType, byte[]>();

    /// <summary>
    /// Same shape as a FormatTimer result, so it can stand in where no time is known.
    /// </summary>
    public static string EmptyTimer = "--:--.--";

    /// <summary>
    /// Its key is empty, so Localize yields an empty string without a missing-key warning, unless
    /// the table defines an empty key.
    /// </summary>
    public static readonly LocalizedText EmptyText = new LocalizedText(string.Empty);

    static Loc()
    {
        // The invariant culture's NumberFormatInfo is read-only, so a clone is needed before the
        // group separator can be changed to a space.
        NumberFormat = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
        NumberFormat.NumberGroupSeparator = " ";
    }

    // Raised after the localization has been refreshed.
    public static event Action Refreshed;

    private delegate string OrdinalFormatter(int rank);

    private delegate string DistanceFormatter(int distanceInMeters);

    private delegate int PluralSelector(int quantity);

    public static Dictionary<string, ServerLocalization> ServerOverrides { get; private set; }

    public static bool IsValidLanguage(LanguageType lt)
    {
        // Checks the mapped values, not the system-language keys, so only the ten languages in
        // SystemLanguages pass.
        return SystemLanguages.ContainsValue(lt);
    }

    public static LanguageType DefaultLanguage()
    {
        LanguageType languageType;
        // Unity's detected OS language is mapped when it is listed; any other system language
        // falls back to English.
        return SystemLanguages.TryGetValue(Application.systemLanguage, out languageType) ? languageType : LanguageType.English;
    }

    // Returns a text that is shown as it is, through the "$" key.
    public static LocalizedText Raw(string text)
    {
        // The "$" key is seeded as "{0}" by ParseLanguageData, so the text comes back unchanged
        // unless a language file redefines "$".
        return new LocalizedText("$", text);
    }

    // The current language.
    public static LanguageType CurrentLanguage
    {
        get => currentLanguage;
        private set => currentLanguage = value;
    }

    // Registers components to be refreshed when the localized texts change.
    public static void Register(Localization component)
    {
        lock (Components)
        {
            Components.Add(component);
        }
    }

    // Unregisters components from the localization list.
    public static void Unregister(Localization component)
    {
        lock (Components)
        {
            Components.Remove(component);
        }
    }

    /// <summary>
    /// Form 1 is used only for exactly one; 0 and every other number take form 2.
    /// </summary>
    private static int PluralDefault(int quantity)
    {
        return quantity == 1 ? 1 : 2;
    }

    /// <summary>
    /// Form 1 for endings in 1, form 2 for endings in 2-4, form 3 otherwise, with 11-19 always form
    /// 3: 21 gives m=21, m/10=2, m%10=1, so form 1; 112 gives m=12, so form 3; 23 gives form 2; 25
    /// gives form 3.
    /// </summary>
    private static int PluralRussian(int quantity)
    {
        var m = quantity % 100;
        if (m / 10 == 1)
        {
            return 3;
        }

        switch (m % 10)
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
    /// Unlike the Russian rule, only exactly 1 takes form 1: 21 falls to the default and gives form
    /// 3, 22 gives form 2, and 12 gives form 3 through the teens check.
    /// </summary>
    private static int PluralPolish(int quantity)
    {
        if (quantity == 1)
        {
            return 1;
        }

        var m = quantity % 100;
        if (m / 10 == 1)
        {
            return 3;
        }

        switch (m % 10)
        {
            case 2:
            case 3:
            case 4:
                return 2;
            default:
                return 3;
        }
    }

    public static LanguageType ParseLanguageType(string languageString, LanguageType fallback)
    {
        var languageType = fallback;
        try
        {
            // Enum.Parse is case-sensitive here and also accepts numeric strings; null, empty or
            // unknown names throw and leave the fallback.
            languageType = (LanguageType) Enum.Parse(typeof(LanguageType), languageString);
        }
        catch
        {
        }

        return languageType;
    }

    // Update replacements to match current language. Do not overwrite existing.
    public static void SetServerOverrides(Dictionary<string, ServerLocalization> serverLanguages)
    {
        // Old rows are dropped first, so languages missing from the new set lose their overrides.
        ServerReplacements.Clear();
        if (serverLanguages == null || serverLanguages.Count == 0)
        {
            // With nothing to apply, the current language is reloaded right away so earlier server
            // text disappears; the non-empty path only stores bytes, which take effect at the next
            // SetLanguage.
            ServerOverrides = null;
            SetLanguage(CurrentLanguage);
            return;
        }

        ServerOverrides = serverLanguages;
        foreach (var languageStringData in serverLanguages)
        {
            // Keys that are not LanguageType names, or languages with no entries, are skipped.
            LanguageType languageType = ParseLanguageType(languageStringData.Key, LanguageType.Undefined);
            if (languageType == LanguageType.Undefined || languageStringData.Value.OverrideEntries.Count <= 0)
            {
                continue;
            }

            var textOverrideBytes = new List<byte>();
            foreach (ServerTextEntry textEntry in languageStringData.Value.OverrideEntries)
            {
                // Each entry becomes one "key","text" CSV row, and a newline is inserted between
                // rows.
                if (textOverrideBytes.Count > 0 && textOverrideBytes.Last() != '\n')
                {
                    textOverrideBytes.Add((byte) '\n');
                }

                textOverrideBytes.AddRange(Encoding.UTF8.GetBytes($"\"{textEntry.Key}\",\"{textEntry.Text}\""));
            }

            // The array replaces any earlier one for the same language, so a repeated language key
            // keeps only its last entry list.
            ServerReplacements[languageType] = textOverrideBytes.ToArray();
        }
    }

    // Loads a language by filename from the Resources folder.
    public static void SetLanguage(LanguageType lang)
    {
        // True when some language was loaded before, so this call is a switch rather than the
        // first load.
        bool initialed = CurrentLanguage != LanguageType.Undefined;

        // Plural rule functions
        CurrentLanguage = lang;
        switch (lang)
        {
            case LanguageType.Russian:
                pluralSelector = PluralRussian;
                break;
            case LanguageType.Polish:
                pluralSelector = PluralPolish;
                break;
            default:
                pluralSelector = PluralDefault;
                break;
        }

        // Ordinal formats
        switch (lang)
        {
            case LanguageType.Russian:
                ordinalFormatter = OrdinalRussian;
                break;
            case LanguageType.English:
                ordinalFormatter = OrdinalEnglish;
                break;
            case LanguageType.Spanish:
            case LanguageType.Italian:
                ordinalFormatter = OrdinalMasculine;
                break;
            case LanguageType.Portuguese:
                ordinalFormatter = OrdinalPortuguese;
                break;
            case LanguageType.French:
                ordinalFormatter = OrdinalFrench;
                break;
            case LanguageType.Dutch:
                ordinalFormatter = OrdinalDutch;
                break;
            case LanguageType.ChineseSimplified:
                ordinalFormatter = OrdinalChinese;
                break;
            case LanguageType.Arabic:
                ordinalFormatter = OrdinalArabic;
                break;
            default:
                ordinalFormatter = OrdinalDefault;
                break;
        }

        // Distance in meters
        switch (lang)
        {
            case LanguageType.Arabic:
                distanceFormatter = DistanceArabic;
                break;
            case LanguageType.Russian:
                distanceFormatter = DistanceRussian;
                break;
            default:
                distanceFormatter = DistanceMeters;
                break;
        }

        try
        {
            // The asset is named after the enum value, e.g. Languages/French. Resources.Load
            // yields null for a missing asset, and LoadTextAsset then throws on asset.bytes.
            LoadTextAsset(Resources.Load<TextAsset>("Languages/" + lang));
        }
        catch
        {
            // On failure the delegates and CurrentLanguage have already changed, but the old texts
            // stay and no refresh or notification happens.
            return;
        }

        Texts = LoadedTexts;

        // Replace spaces as non-breakable characters in French language 
        if (lang == LanguageType.French)
        {
            var keys = new List<string>(Texts.Keys);
            foreach (var k in keys)
            {
                // Puts a non-breaking space before !, : and ; so these marks never wrap onto a new
                // line apart from the word before them.
                Texts[k] = Texts[k].Replace(" !", "\xA0!").Replace(" :", "\xA0:").Replace(" ;", "\xA0;");
            }
        }

        // Notify the game when the language changes after the first initialization.
        if (Application.isPlaying && initialed)
        {
            // Skipped in edit mode and on the first load, so only a real language switch is
            // reported here.
            Controls.OnLocalizationChanged();
        }

        // Force a refresh on all registered Localization scripts.
        RefreshLocalization();
    }

    /// <summary>
    /// Components with AutoRefresh off are skipped unless force is true; Refreshed is raised after
    /// the components, so listeners see updated texts.
    /// </summary>
    public static void RefreshLocalization(bool force = false)
    {
        // Update all registered components.
        foreach (Localization component in Components.Where(component => component.AutoRefresh || force))
        {
            component.Refresh();
        }

        // Dispatch the delegate.
        CommonUtils.Invoke(Refreshed);
    }

    // Parses the locale text file.
    private static void LoadTextAsset(TextAsset asset)
    {
        // Server bytes are appended after the file's rows; because ParseLanguageData assigns by
        // key, a row parsed later replaces an earlier row with the same key.
        byte[] blockCopy = asset.bytes;

        // Server Side Localization replacement
        ServerReplacements.TryGetValue(CurrentLanguage, out var serverReplacement);
        if (serverReplacement != null && serverReplacement.Length > 0)
        {
            var bytes = new byte[blockCopy.Length + serverReplacement.Length];
            Array.Copy(blockCopy, bytes, blockCopy.Length);
            Array.Copy(serverReplacement, 0, bytes, blockCopy.Length, serverReplacement.Length);

            // Parse the combined data.
            ParseLanguageData(bytes, asset.name);
        }
        else
        {
            // Parse the original data.
            ParseLanguageData(blockCopy, asset.name);
        }
    }

    private static void ParseLanguageData(byte[] bytes, string nameForLogging)
    {
        // Parse the language file
        var parser = new CsvParser(bytes);

        // Get the list of separated values on the first line
        var split = parser.ReadCsvLine();

        // The first value should be "KEY"
        if (split.Count < 1 || split[0] != "KEY")
        {
            // An invalid header returns before LoadedTexts is cleared, so the previously loaded
            // language stays in place.
            Debug.LogError("Invalid language description " + nameForLogging);
            return;
        }

        // Clear the current set
        LoadedTexts.Clear();

        // Populate the language dictionary
        LoadedTexts["$"] = "{0}";
        // Built-in join templates: "$$" puts two values on separate lines, "$$$" adds a blank line
        // between them, and "$$$$" joins them with a space; file rows with these keys replace
        // them.
        LoadedTexts["$$"] = "{0}\n{1}";
        LoadedTexts["$$$"] = "{0}\n\n{1}";
        LoadedTexts["$$$$"] = "{0} {1}";

        // Read the entire file, line by line
        for (; split != null; split = parser.ReadCsvLine())
        {
            // Every line has two or more comma-separated values
            if (split == null || split.Count < 2)
            {
                continue;
            }

            // Only the first two columns are used, and a repeated key keeps the last value read.
            LoadedTexts[split[0]] = split[1];
        }
    }

    // Localize the specified value, or return an empty string if the key is missing.
    public static string FormatOrEmpty(string key, params object[] objects)
    {
        string val;
        // Unlike Localize, a missing key gives an empty string and no warning; the table text
        // still goes through string.Format, so literal braces must be doubled.
        return Texts.TryGetValue(key, out val) ? string.Format(val, objects) : string.Empty;
    }

    public static string ReplacePlaceholders(string phrase, Func<string, string> quantityForKey)
    {
        MatchEvaluator evaluator = delegate(Match match)
        {
            // The pattern matches only letters, so numeric slots like {0} pass through; an empty
            // {} also matches and calls the callback with an empty name.
            var matchKey = match.Value.Trim('{', '}');
            // The name is lowercased before the callback. Its result is itself localized when it
            // is a table key and inserted as-is otherwise, e.g. {Gold} passes "gold", and a
            // returned "120" is inserted verbatim.
            return LocalizeIfExists(quantityForKey(matchKey.ToLowerInvariant()));
        };

        return PlaceholderRegex.Replace(phrase, evaluator);
    }

    private static string LocalizeIfExists(string key)
    {
        // Lets callback results be either table keys or literal text.
        return HasKey(key) ? Localize(key) : key;
    }

    public static string Localize(string key, LocalizedText text)
    {
        string val;
        if (Texts.TryGetValue(key, out val))
        {
            // The inner LocalizedText is resolved first and fills slot {0} of this key's text.
            return string.Format(val, Localize(text));
        }

        // A missing key returns the key itself, which makes the gap visible in the UI; the warning
        // is logged only while the overlay is enabled.
        if (LocalizationOverlayHUD.IsEnabled)
        {
            Debug.LogWarning("Missing text key: " + key);
        }
        return key;
    }

    public static string Localize(string key, string text)
    {
        string val;
        if (Texts.TryGetValue(key, out val))
        {
            return string.Format(val, text);
        }

        if (!string.IsNullOrEmpty(key) && LocalizationOverlayHUD.IsEnabled)
        {
            Debug.LogWarning("Missing text key: " + key);
        }

        return key;
    }

    public static string Localize(string key)
    {
        // The null argument turns {0} into an empty string; any other slot number throws
        // FormatException.
        return Localize(key, (string) null);
    }

    /// <summary>
    /// Localizes LocalizedText parameters in a copy of the caller's array. A format mismatch logs and
    /// returns the unformatted text.
    /// </summary>
    public static string LocalizeFormat(string key, params object[] objects)
    {
        string val;
        if (Texts.TryGetValue(key, out val))
        {
            // 1. Localize potential loc object used in the parameters.
            objects = (object[]) objects.Clone();
            // Nested LocalizedText parameters are resolved recursively in the current language,
            // while other objects go to string.Format as they are.
            for (int i = 0; i < objects.Length; i++)
            {
                var param = objects[i];
                if (param is LocalizedText locValue)
                {
                    objects[i] = Localize(locValue);
                }
            }

            // 2. Applies parameters to localized text body
            try
            {
                return string.Format(val, objects);
            }
            catch (FormatException)
            {
                Debug.LogError("Failed to localize message " + key + ", invalid number of paremeters");
                // A template that asks for more slots than were supplied comes back unformatted,
                // with its {n} markers still showing.
                return val;
            }
        }

        if (!string.IsNullOrEmpty(key) && LocalizationOverlayHUD.IsEnabled)
        {
            Debug.LogWarning("Missing text key: " + key);
        }

        return key;
    }

    public static string LocalizeQuantities(string key, Func<string, string> qForKey)
    {
        string val;
        if (Texts.TryGetValue(key, out val))
        {
            // Goes through ReplacePlaceholders rather than string.Format, so this text's numeric
            // slots stay as written.
            return ReplacePlaceholders(val, qForKey);
        }

        if (!string.IsNullOrEmpty(key) && LocalizationOverlayHUD.IsEnabled)
        {
            Debug.LogWarning("Missing text key: " + key);
        }

        return key;
    }

    public static string Localize(string key, int quantity)
    {
        // Find the most suitable plural form.
        string val;
        // Looks up the plural variant first, e.g. key "days" with 5 in Russian tries "days#3".
        // Without a variant it falls back to the base key with the number as text.
        return Texts.TryGetValue(key + "#" + pluralSelector(quantity), out val)
                ? string.Format(val, quantity)
                : Localize(key, quantity.ToString());
    }

    /// <summary>
    /// Only the first field set, in this order, is used: Quantity, Inner, Parameters,
    /// QuantityForKey, then Text; the rest are ignored.
    /// </summary>
    public static string Localize(LocalizedText text)
    {
        if (text.Quantity != null)
        {
            return Localize(text.Key, (int) text.Quantity);
        }

        if (text.Inner != null)
        {
            return Localize(text.Key, text.Inner);
        }

        if (text.Parameters != null)
        {
            return LocalizeFormat(text.Key, text.Parameters);
        }

        if (text.QuantityForKey != null)
        {
            return LocalizeQuantities(text.Key, text.QuantityForKey);
        }

        return Localize(text.Key, text.Text);
    }

    public static bool HasKey(string key)
    {
        return Texts.ContainsKey(key);
    }

    public static string Ordinal(int rank)
    {
        return ordinalFormatter(rank);
    }

    public static string OrdinalEnglish(int rank)
    {
        // Teens take "th" through the tens-digit check: 11 gives "11th" and 112 gives "112th",
        // while 21 gives "21st" and 102 gives "102nd".
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        if (rank / 10%10 == 1)
        {
            Builder.Append("th");
        }
        else
        {
            switch (rank % 10)
            {
                case 1:
                    Builder.Append("st");
                    break;
                case 2:
                    Builder.Append("nd");
                    break;
                case 3:
                    Builder.Append("rd");
                    break;
                default:
                    Builder.Append("th");
                    break;
            }
        }

        return Builder.ToString();
    }

    public static string OrdinalMasculine(int rank)
    {
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        Builder.Append("º");
        return Builder.ToString();
    }

    public static string OrdinalPortuguese(int rank)
    {
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        Builder.Append(".º");
        return Builder.ToString();
    }

    public static string OrdinalFrench(int rank)
    {
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        // Only rank 1 takes "er", giving "1er" but "2e" and "21e".
        Builder.Append(rank == 1 ? "er" : "e");
        return Builder.ToString();
    }

    public static string OrdinalDutch(int rank)
    {
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        Builder.Append("e");
        return Builder.ToString();
    }

    public static string OrdinalRussian(int rank)
    {
        Builder.Length = 0;
        // The sign comes before the number, e.g. "#3".
        Builder.Append('#');
        AppendNumber(Builder, rank);
        return Builder.ToString();
    }

    public static string OrdinalChinese(int rank)
    {
        Builder.Length = 0;
        Builder.Append('第');
        AppendNumber(Builder, rank);
        Builder.Append('名');
        return Builder.ToString();
    }

    public static string OrdinalDefault(int rank)
    {
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        Builder.Append(".");
        return Builder.ToString();
    }

    public static string OrdinalArabic(int rank)
    {
        Builder.Length = 0;
        AppendNumber(Builder, rank);
        return Builder.ToString();
    }

    public static string ToUpper(string text)
    {
        // Uses the Turkish culture only when Turkish is current, and the invariant culture for
        // every other language.
        return text.ToUpper(CurrentLanguage == LanguageType.Turkish ? TurkishCulture : CultureInfo.InvariantCulture);
    }

    public static LocalizedText TimeAgo(long timestamp)
    {
        //Actual day calculation. Deltatime wolud be inaccurate because game might be paused for multiple days.
        var diffInSeconds = ServerTime.Timestamp - timestamp;
        // Picks the largest whole unit: a 90000-second gap gives 1 day, 5400 gives 1 hour, and
        // anything under 60 seconds, including a negative gap, gives time.now.
        DateTime compareDate = DateTime.Now.AddSeconds(-diffInSeconds);
        var diff = (DateTime.Now - compareDate);
        if (diff.Days >= 1)
        {
            return new LocalizedText("time.daysago", diff.Days);
        }

        if (diff.Hours >= 1)
        {
            return new LocalizedText("time.hoursago", diff.Hours);
        }

        if (diff.Minutes >= 1)
        {
            return new LocalizedText("time.minutesago", diff.Minutes);
        }

        return new LocalizedText("time.now");
    }

    private static void AppendNumber(StringBuilder builder, int value, int extraDigits = 0)
    {
        Digits.Clear();
        // Loops while digits remain or until extraDigits are written, so AppendNumber(b, 7, 2)
        // collects '7','0' and prints "07". A zero value with no padding collects nothing and is
        // handled below.
        for (int count = 0; count < extraDigits || value != 0; value /= 10, count++)
        {
            Digits.Add((char) (value % 10 + '0'));
        }

        if (Digits.Count == 0)
        {
            builder.Append('0');
            return;
        }

        for (int i = Digits.Count - 1; i >= 0; i--)
        {
            builder.Append(Digits[i]);
        }
    }

    public static string FormatTime(float val, bool includeHundredths = true, bool includeHour = false)
    {
        // Works in hundredths of a second: 75.456 rounds to 7546, giving 01 minutes, 75 % 60 = 15
        // seconds and 46 hundredths, so "01:15.46".
        var valInSeconds = Mathf.RoundToInt(val * 100);
        Builder.Length = 0;
        if (includeHour)
        {
            // Hours are not wrapped: 3725 seconds with hours gives "01:02:05".
            AppendNumber(Builder, valInSeconds / 360000, 2);
            Builder.Append(':');
        }

        // Minutes wrap at 60 even when hours are hidden, so 3700 seconds without hours prints
        // "01:40".
        AppendNumber(Builder, (valInSeconds / 6000) % 60, 2);
        Builder.Append(':');
        AppendNumber(Builder, (valInSeconds / 100) % 60, 2);
        if (includeHundredths)
        {
            Builder.Append('.');
            AppendNumber(Builder, valInSeconds % 100, 2);
        }

        return Builder.ToString();
    }

    // Format a value in seconds as a 00:00.00 string.
    public static string FormatTimer(float val)
    {
        return FormatTime(val);
    }

    // Format a value in seconds as a 00:00:00 string.
    public static string FormatClock(int val)
    {
        return FormatTime(val, false, true);
    }

    // Format a value in seconds as a 00:00 string.
    public static string FormatMinutesSeconds(int val)
    {
        return FormatTime(val, false);
    }

    // Format a number with space-separated thousands.
    public static string FormatGrouped(long value)
    {
        // The "#,#" pattern prints nothing for zero, hence the special case; 1234567 becomes "1
        // 234 567".
        return value == 0 ? "0" : value.ToString("#,#", NumberFormat);
    }


    public static string FormatShort(long value)
    {
        // Values below 99999 are printed in full; larger ones are divided by 1000 with truncation,
        // so 123456 gives "123K".
        if (value < 99999)
        {
            return value.ToString("D");
        }

        var val = value / 1000;
        return val + "K";
    }

    // Color text with Color object.
    public static string Colorize(string text, Color color)
    {
        var hexadecimalColor = ColorUtility.ToHtmlStringRGB(color);
        // ToHtmlStringRGB gives six hex digits with no '#' and no alpha, wrapped here in the
        // [#RRGGBB]...[#] color markup.
        return "[#" + hexadecimalColor + "]" + text + "[#]";
    }

    // Color text with hex value of RRGGBB (as a string).
    public static string Colorize(string text, string color)
    {
        return "[#" + color + "]" + text + "[#]";
    }

    public static string Distance(int distance)
    {
        return distanceFormatter(distance);
    }

    private static string DistanceMeters(int distance)
    {
        Builder.Length = 0;
        AppendNumber(Builder, distance);
        Builder.Append(" m");
        return Builder.ToString();
    }

    private static string DistanceRussian(int distance)
    {
        Builder.Length = 0;
        AppendNumber(Builder, distance);
        Builder.Append(" м");
        return Builder.ToString();
    }

    private static string DistanceArabic(int distance)
    {
        Builder.Length = 0;
        // The unit comes before the number here, unlike the other distance formats.
        Builder.Append("م ");
        AppendNumber(Builder, distance);
        return Builder.ToString();
    }

    public static string ToRoman(int maxDungeonDifficulty)
    {
        switch (maxDungeonDifficulty)
        {
            case 1:
                return "I";
            case 2:
                return "II";
            case 3:
                return "III";
            case 4:
                return "IV";
            case 5:
                return "V";
            case 6:
                return "VI";
            case 7:
                return "VII";
            case 8:
                return "VIII";
            case 9:
                return "IX";
            case 10:
                return "X";
            case 11:
                return "XI";
            case 12:
                return "XII";
            case 13:
                return "XIII";
            case 14:
                return "XIV";
            case 15:
                return "XV";
            default:
                // Only 1 to 15 have numerals; any other value gives an empty string.
                return string.Empty;
        }
    }

    public static string FormatMultiplier(int value)
    {
        // The argument is in thousandths with 1000 as neutral: 1250 becomes FormatPercent(250),
        // which gives "+25%".
        return FormatPercent(value - 1000);
    }

    public static string FormatPercent(int val)
    {
        var percentage = val / 1000F;
        // The "0%" format multiplies by 100; a plus sign is added only for positive values, so 0
        // gives "0%" and -100 gives "-10%".
        return percentage > 0 ? "+" + (percentage).ToString("0%") : (percentage).ToString("0%");
    }

    public static string FormatBonus(int val, bool isPercent = false)
    {
        // E.g. (5, true) gives "(+5%)".
        return string.Format("(+{0}{1})", val, isPercent ? "%" : string.Empty);
    }

    public static string ToGrade(int val)
    {
        string valStr;
        if (val == 0)
        {
            // Zero is the grade above A; otherwise 1 gives "A", 2 gives "B", and so on through the
            // alphabet.
            valStr = "A+";
        }
        else
        {
            char index = 'A';
            index += (char) (val - 1);
            valStr = index.ToString();
        }

        return valStr;
    }

    public static LocalizedText AllianceError(string key)
    {
        var val = "alliance.error." + key;
        // Prefers alliance.error.<key> as given, then common.error.<lowercased key>, then
        // common.error.generic.
        return LocalizedText.FromKey(HasKey(val) ? val : CommonErrorKey(key));
    }

    public static string AllianceTypeKey(AllianceType type)
    {
        return AllianceTypeKey(type.ToString());
    }

    public static string AllianceTypeKey(string type)
    {
        return "alliance.type." + type.ToLower();
    }

    public static string ProvinceNameKey(string key)
    {
        return "provinces.name." + key;
    }

    public static string BuildingNameKey(string key)
    {
        return "buildings.name." + key.ToLower();
    }

    public static string BuildingDescriptionKey(string key)
    {
        return "buildings.description." + key.ToLower();
    }

    public static string BuildingUpgradeInfoKey(string key)
    {
        return "buildings.upgradeinfo." + key.ToLower();
    }

    public static string BuildingFullDescriptionKey(string key)
    {
        return "buildings.fulldescription." + key.ToLower();
    }

    public static string ItemNameKey(string key)
    {
        return "items.name." + key;
    }

    public static string ItemDescriptionKey(string key)
    {
        return "items.description." + key;
    }

    public static string ResourceNameKey(GameLogic.ResourceType resourceType)
    {
        return "resources.name." + resourceType.ToString().ToLower();
    }

    public static string ResourceDescriptionKey(GameLogic.ResourceType resourceType)
    {
        return "resources.description." + resourceType.ToString().ToLower();
    }

    public static string HeroNameKey(string key)
    {
        // Every key containing "trainer" shares one name entry.
        return key.Contains("trainer") ? "heroes.name.trainer" : "heroes.name." + key;
    }

    public static string EnemyNameKey(string key)
    {
        return "enemies.name." + key;
    }

    public static string SpecialNameKey(string key)
    {
        return "specials.name." + key;
    }

    public static string SpecialDescriptionKey(string key)
    {
        return "specials.description." + key;
    }

    public static string RecipeDescriptionKey(string key)
    {
        return "recipe.description." + key;
    }

    public static string RecipeNameKey(string key)
    {
        return "recipe.name." + key;
    }

    public static string ShopItemKey(string key)
    {
        // Any key containing "starterpack" resolves to one fixed shop key, so all such packs show
        // the same name.
        return key.Contains("starterpack") ? "shop.item.com.ixlavex.empires.starterpack1" : "shop.item." + key;
    }

    public static string ShopItemDescriptionKey(string key)
    {
        return "shop.item.description." + key;
    }

    public static string TroopNameKey(string key)
    {
        return "troop.name." + key;
    }

    public static string PromoDescriptionKey(string key)
    {
        return "promo.description." + key;
    }

    public static string PromoTitle1Key(string key)
    {
        return "promo.title1." + key;
    }

    public static string PromoTitle2Key(string key)
    {
        return "promo.title2." + key;
    }

    public static string MissionTrackKey(string key)
    {
        return "missions.track." + key;
    }

    public static string MissionNameKey(string key)
    {
        return "missions.name." + key;
    }

    public static string MissionDescriptionKey(MissionData mission)
    {
        return "missions.description." + MissionGoalSuffix(mission);
    }

    public static string MissionGoalKey(MissionData mission)
    {
        return "missions.goal." + MissionGoalSuffix(mission);
    }

    public static string StoryCharacterKey(StoryCharacter character)
    {
        return "story." + "character." + character.ToString().ToLower();
    }

    public static string TutorialKey(string key)
    {
        return "tutorial." + key;
    }

    public static string StoryKey(string position, string key)
    {
        return $"story.{position}.{key}";
    }

    public static string AllianceRankKey(AllianceRank rank)
    {
        return "alliance." + "rank." + rank.ToString().ToLower();
    }

    public static string AllianceInfoKey(AllianceInfoType key)
    {
        return "alliance.info." + key.ToString().ToLower();
    }

    public static string AllianceInfoRankKey(AllianceInfoType key, AllianceRank rank)
    {
        return AllianceInfoKey(key) + "." + rank.ToString().ToLower();
    }

    public static string AllianceEventKey(string key)
    {
        return "alliance.event." + key.ToLower();
    }

    public static string AllianceEventTypeKey(string type, string key)
    {
        return $"alliance.event.{type.ToLower()}.{key.ToLower()}";
    }

    public static string QuestNameKey(string key)
    {
        // Difficulty suffixes are stripped so all variants share a name: "bandits_hard" gives
        // "quests.name.bandits".
        var val = key.Replace("_easy", string.Empty);
        val = val.Replace("_medium", string.Empty);
        val = val.Replace("_hard", string.Empty);
        return "quests.name." + val;
    }

    public static string CommonErrorKey(string key)
    {
        var val = "common.error." + key.ToLower();
        // Falls back to the generic error text when no specific entry exists.
        return HasKey(val) ? val : "common.error.generic";
    }

    // Helper to skip goal subject if it's not defined.
    private static string MissionGoalSuffix(MissionData mission)
    {
        // A goal with subject gives "<goal>.<subject>", e.g. "kill.goblin"; without a subject only
        // the lowercased goal is used.
        return mission.Goal.ToString().ToLower() + (string.IsNullOrEmpty(mission.GoalSubject) ? string.Empty : "." + mission.GoalSubject.ToLower());
    }

    public static string StatusEffectDescriptionKey(StatusEffectType key)
    {
        return "statuseffects.description." + key.ToString().ToLower();
    }
}

/// <summary>
/// Text that is resolved through the localization tables.
/// </summary>
public sealed class LocalizedText
{
    /// <summary>
    /// Callers normally set one of the optional fields below; Loc.Localize(LocalizedText) checks
    /// them in a fixed order and uses the first non-null one.
    /// </summary>
    public string Key;
    public LocalizedText Inner;
    public string Text;
    public int? Quantity;
    public object[] Parameters;
    public Func<string, string> QuantityForKey;

    public LocalizedText(string text)
    {
        this.Key = text;
    }

    public LocalizedText(string prefix, LocalizedText text)
    {
        this.Key = prefix;
        this.Inner = text;
    }

    public LocalizedText(string prefix, string text)
    {
        this.Key = prefix;
        this.Text = text;
    }

    public LocalizedText(string prefix, int quantity)
    {
        this.Key = prefix;
        this.Quantity = quantity;
    }

    public static LocalizedText WithParameters(string prefix, params object[] paramz)
    {
        return new LocalizedText(prefix) {Parameters = paramz};
    }

    public static LocalizedText WithQuantities(string prefix, Func<string, string> forQuantity)
    {
        return new LocalizedText(prefix) {QuantityForKey = forQuantity};
    }

    // Duplicate the LocalizedText with modified prefix.
    public LocalizedText Duplicate(string prefix)
    {
        // Copies only Quantity, Text or Inner, in that order; Parameters and QuantityForKey are
        // not carried over to the copy.
        if (this.Quantity != null)
        {
            return new LocalizedText(prefix, (int) this.Quantity);
        }

        if (this.Text != null)
        {
            return new LocalizedText(prefix, this.Text);
        }

        return new LocalizedText(prefix, this.Inner);
    }

    public static LocalizedText FromKey(string text) => new LocalizedText(text);
}

/// <summary>
/// Text class that represents a player's names, that has to be kept consistent no matter the language.
/// </summary>
public sealed class PlayerText
{
    public readonly string Text;

    /// <summary>
    /// The private constructor leaves FromText as the only way to create one, and the text is never
    /// looked up in the tables.
    /// </summary>
    private PlayerText(string text)
    {
        this.Text = text;
    }

    public static PlayerText FromText(string text) => new PlayerText(text);
}
