/*
 * Tracks the registration day and accumulated play seconds in PlayerPrefs. The current session is
 * measured from SessionStartTicks, which is set at class load and reset in StartSession and
 * SavePlaytime.
 */
namespace A
{
  using System;
  using UnityEngine;

  public static class OCD
  {
    private static string RegistrationDayKey = "registration_day";
    private static string TotalPlaytimeKey = "total_playtime";

    private static long SessionStartTicks = DateTime.UtcNow.Ticks;

    public static void SaveRegistrationDay()
    {
      PlayerPrefs.SetInt(RegistrationDayKey, CurrentDay());
    }

    public static void StartSession()
    {
      if (!PlayerPrefs.HasKey(RegistrationDayKey))
      {
        SaveRegistrationDay();
      }

      SessionStartTicks = DateTime.UtcNow.Ticks;
    }

    public static void SavePlaytime()
    {
      PlayerPrefs.SetInt(TotalPlaytimeKey, TotalPlaytime);
      // Resetting the session clock after saving keeps those seconds from being counted twice: 300
      // stored plus 45 elapsed saves 345, and counting restarts from zero.
      SessionStartTicks = DateTime.UtcNow.Ticks;
    }

    public static int TotalPlaytime
    {
      get
      {
        var delta = DateTime.UtcNow.Ticks - SessionStartTicks;
        var secondsOnCurrentSession = (int)TimeSpan.FromTicks(delta).TotalSeconds;
        var result = PlayerPrefs.GetInt(TotalPlaytimeKey, 0) + secondsOnCurrentSession;

        return result;
      }
    }

    public static int DaysSinceRegistration
    {
      // A missing key reads as 0, so this equals CurrentDay until a day is saved.
      get { return CurrentDay() - PlayerPrefs.GetInt(RegistrationDayKey); }
    }

    public static int CurrentDay()
    {
      return (int)USD.ZE.TotalDays;
    }

    public static void Reset()
    {
      PlayerPrefs.DeleteKey(RegistrationDayKey);
      PlayerPrefs.DeleteKey(TotalPlaytimeKey);
    }
  }
}
