// Stand-in of the UniRate asset (rate-this-app prompt): members the game calls. It keeps the
// plugin's plain rule: the prompt is due once the app has been in use for DaysUntilPrompt days and
// has been started UsesUntilPrompt times (or has logged EventsUntilPrompt events), unless the
// player has rated or declined, or asked to be reminded less than RemindPeriod days ago. The
// settings are the asset's own (the scene that sets them is not in the tree: these are plain
// values); the first use, the counts and the answers are kept in PlayerPrefs. The prompt itself
// is written to the console and raises OnPromptedForRating, and the player's answers are written
// to the console; it never opens a store page.
using System;
using System.Globalization;
using UnityEngine;

public partial class UniRate : MonoBehaviour
{
    private const string FirstUseKey = "UniRateFirstUseDays";
    private const string UsesKey = "UniRateUsesCount";
    private const string EventsKey = "UniRateEventsCount";
    private const string RemindKey = "UniRateRemindDays";
    private const string DeclinedKey = "UniRateDeclined";
    private const string RatedKey = "UniRateRated";

    public int UsesUntilPrompt = 10;
    public int EventsUntilPrompt = 10;
    public float DaysUntilPrompt = 3f;
    public float RemindPeriod = 1f;

    private static UniRate _instance;

    public static UniRate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UniRate").AddComponent<UniRate>();
            }
            return _instance;
        }
    }

    // The asset is made once per start of the app: a use; the first one starts the count of days.
    private void Awake()
    {
        if (!PlayerPrefs.HasKey(FirstUseKey))
        {
            PlayerPrefs.SetString(FirstUseKey, Today().ToString(CultureInfo.InvariantCulture));
        }
        PlayerPrefs.SetInt(UsesKey, PlayerPrefs.GetInt(UsesKey, 0) + 1);
        PlayerPrefs.Save();
    }

    // Days since 1970, as the dates are kept.
    private static double Today()
    {
        return (DateTime.UtcNow - DateTime.UnixEpoch).TotalDays;
    }

    private static double DaysSince(string key)
    {
        return Today() - double.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture);
    }

    private static void Keep(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    private void UniRateUserWantRemind()
    {
        Console.WriteLine("[UniRate] remind later");
        Keep(RemindKey, Today().ToString(CultureInfo.InvariantCulture));
    }

    private void UniRateUserDeclinedPrompt()
    {
        Console.WriteLine("[UniRate] declined");
        Keep(DeclinedKey, "1");
    }

    private void UniRateUserWantToRate()
    {
        Console.WriteLine("[UniRate] wants to rate");
        Keep(RatedKey, "1");
    }

    public event Action OnPromptedForRating;

    public bool ShouldPromptForRating()
    {
        if (PlayerPrefs.HasKey(DeclinedKey) || PlayerPrefs.HasKey(RatedKey))
        {
            return false;
        }
        if (PlayerPrefs.HasKey(RemindKey) && DaysSince(RemindKey) < RemindPeriod)
        {
            return false;
        }
        return DaysSince(FirstUseKey) >= DaysUntilPrompt &&
               (PlayerPrefs.GetInt(UsesKey, 0) >= UsesUntilPrompt || PlayerPrefs.GetInt(EventsKey, 0) >= EventsUntilPrompt);
    }

    public void PromptIfNetworkAvailable()
    {
        Console.WriteLine("[UniRate] prompt");
        OnPromptedForRating?.Invoke();
    }
}
