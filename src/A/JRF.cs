/*
 * Holds the player's local settings as static fields mirrored in a serialized blob kept by an AXF
 * created with the name "user_settings". The static constructor loads the blob into the fields
 * through GF. Each property setter returns early on an unchanged value; otherwise it updates its
 * field and calls HF, which rebuilds the whole blob from all fields and writes it back. CF
 * replaces the blob with defaults and reloads the fields. The chat-room setter also raises UA
 * after saving.
 */
#region Using Directives

using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

#endregion

namespace A
{
  public sealed partial class JRF
  {
// ReSharper disable RedundantExtendsListEntry
    static JRF()
    {
      // Static field initializers run before this body, so storage already exists when GF reads
      // from it.
      GF();
    }

    /// <summary>
    /// CreateDefaultSettings runs here once, and its blob is passed to AXF together with the name.
    /// </summary>
    [NotNullAttribute]
    private static AXF storage = new AXF("user_settings", CreateDefaultSettings());

    // Preferences.
    private static float audioSfxVolume;
    private static float audioMusicVolume;
    private static bool notificationsPush;
    private static bool playAnonymous;

    // Local.
    private static long registrationTime;
    private static long lastNotificationsPopupTime;
    private static long lastLimitedOfferPopupTime;
    private static long lastFacebookPopupTime;
    private static HeroSortingType heroSorting;
    private static TroopSortingType troopSorting;
    private static bool relocateHintShown;
    [NotNullAttribute]
    private static string chatRoom;
    private static bool chatHintShown;
    private static long oldAllianceMessage1;
    private static long oldAllianceMessage2;
    [CanBeNullAttribute]
    public static event System.Action UA;

// ReSharper restore RedundantExtendsListEntry
    [NotNull]
    private static string SerializedSettings
    {
      // Reads and writes go straight to storage, and each HF call replaces the whole value.
      get { return storage.AA; }
      set { storage.AA = value; }
    }

    /* Preferences. */
    public static float LA
    {
      get { return audioSfxVolume; }
      set
      {
        // Mathf.Approximately treats near-equal floats as unchanged, so values that differ only by
        // rounding do not cause a save.
        if (Mathf.Approximately(audioSfxVolume, value))
          return;

        audioSfxVolume = value;

        // Each setter saves at once, so changing several settings in a row rewrites the full blob
        // once for each changed value.
        HF();
      }
    }

    public static float QA
    {
      get { return audioMusicVolume; }
      set
      {
        if (Mathf.Approximately(audioMusicVolume, value))
          return;

        audioMusicVolume = value;

        HF();
      }
    }

    public static bool DA
    {
      get { return notificationsPush; }
      set
      {
        if (notificationsPush == value)
          return;

        notificationsPush = value;

        HF();
      }
    }

    public static bool NA
    {
      get { return playAnonymous; }
      set
      {
        if (playAnonymous == value)
          return;

        playAnonymous = value;

        HF();
      }
    }

    /* Local. */
    public static long PA
    {
      get { return registrationTime; }
      set
      {
        if (registrationTime == value)
          return;

        registrationTime = value;

        HF();
      }
    }

    public static long ZA
    {
      get { return lastNotificationsPopupTime; }
      set
      {
        if (lastNotificationsPopupTime == value)
          return;

        lastNotificationsPopupTime = value;

        HF();
      }
    }

    public static long VA
    {
      get { return lastLimitedOfferPopupTime; }
      set
      {
        if (lastLimitedOfferPopupTime == value)
          return;

        lastLimitedOfferPopupTime = value;

        HF();
      }
    }

    public static long BA
    {
      get { return lastFacebookPopupTime; }
      set
      {
        if (lastFacebookPopupTime == value)
          return;

        lastFacebookPopupTime = value;

        HF();
      }
    }

    public static HeroSortingType MA
    {
      get { return heroSorting; }
      set
      {
        if (heroSorting == value)
          return;

        heroSorting = value;

        HF();
      }
    }

    public static TroopSortingType KF
    {
      get { return troopSorting; }
      set
      {
        if (troopSorting == value)
          return;

        troopSorting = value;

        HF();
      }
    }

    [NotNull]
    public static string AF
    {
      get { return chatRoom; }
      set
      {
        if (chatRoom == value)
          return;

        chatRoom = value;

        HF();

        // The event fires after HF, so listeners that read storage already see the new room.
        GVN.I(UA);
      }
    }

    public static bool FF
    {
      get { return relocateHintShown; }
      set
      {
        if (relocateHintShown == value)
          return;

        relocateHintShown = value;

        HF();
      }
    }

    public static bool IF
    {
      get { return chatHintShown; }
      set
      {
        if (chatHintShown == value)
          return;

        chatHintShown = value;

        HF();
      }
    }

    public static long JF
    {
      get { return oldAllianceMessage1; }
      set
      {
        if (oldAllianceMessage1 == value)
          return;

        oldAllianceMessage1 = value;

        HF();
      }
    }

    public static long EF
    {
      get { return oldAllianceMessage2; }
      set
      {
        if (oldAllianceMessage2 == value)
          return;

        oldAllianceMessage2 = value;

        HF();
      }
    }

    public static void CF()
    {
      // The order matters. Without the GF call the fields would keep their old values, and the
      // next setter's HF would write them back over the defaults.
      SerializedSettings = CreateDefaultSettings();

      GF();
    }

    /// <summary>
    /// The default blob has no troop_sorting key, so on first load GF sets troopSorting to the
    /// enum's zero value. Language and chat room both come from JQF.PA().
    /// </summary>
    private static string CreateDefaultSettings()
    {
      NXF SettingsLocal = new NXF();

      SettingsLocal.CF("audio_sfx", 1);
      SettingsLocal.CF("audio_music", 1);
      SettingsLocal.CF("notifications_push", true);
      SettingsLocal.CF("play_anonymous", false);
      SettingsLocal.CF("registration_time", 0);
      SettingsLocal.CF("last_notifications_popup_time", 0);
      SettingsLocal.CF("last_limited_offer_popup_time", 0);
      SettingsLocal.CF("last_facebook_popup_time", 0);
      SettingsLocal.CF("relocate_hint_shown", false);
      SettingsLocal.CF("chat_hint_shown", false);
      SettingsLocal.RF<LanguageType>("language", JQF.PA());
      SettingsLocal.RF("hero_sorting", HeroSortingType.ByPower);
      SettingsLocal.CF("chat_room", JQF.PA().ToString());
      // Both alliance message values default to -1, while the popup times default to 0.
      SettingsLocal.CF("old_alliance_message1", -1);
      SettingsLocal.CF("old_alliance_message2", -1);

      return SettingsLocal.BF(false);
    }

    public static void HF()
    {
      NXF settingsLocal = new NXF();

      settingsLocal.CF("audio_sfx", audioSfxVolume);
      settingsLocal.CF("audio_music", audioMusicVolume);
      settingsLocal.CF("notifications_push", notificationsPush);
      settingsLocal.CF("play_anonymous", playAnonymous);
      settingsLocal.CF("registration_time", registrationTime);
      settingsLocal.CF("last_notifications_popup_time", lastNotificationsPopupTime);
      settingsLocal.CF("last_limited_offer_popup_time", lastLimitedOfferPopupTime);
      settingsLocal.CF("last_facebook_popup_time", lastFacebookPopupTime);
      settingsLocal.CF("relocate_hint_shown", relocateHintShown);
      settingsLocal.CF("chat_hint_shown", chatHintShown);
      // An Undefined current language is never saved; JQF.PA() is stored in its place.
      settingsLocal.RF("language", JQF.VA != LanguageType.Undefined
          ? JQF.VA
          : JQF.PA());
      settingsLocal.RF("hero_sorting", heroSorting);
      settingsLocal.RF("troop_sorting", troopSorting);
      settingsLocal.CF("chat_room", chatRoom);
      settingsLocal.CF("old_alliance_message1", oldAllianceMessage1);
      settingsLocal.CF("old_alliance_message2", oldAllianceMessage2);

      // BF(false) is the same call CreateDefaultSettings makes, so both paths produce the same
      // blob format.
      SerializedSettings = settingsLocal.BF(false);
    }

    /// <summary>
    /// Reads the stored blob into the fields. A key the blob lacks keeps the field's default; a
    /// missing chat room is reset to the device language's room.
    /// </summary>
    private static void GF()
    {
      NXF settingsLocal = new NXF(SerializedSettings, -2, false, false);

      audioSfxVolume = settingsLocal.WF("audio_sfx").XA;
      audioMusicVolume = settingsLocal.WF("audio_music").XA;
      notificationsPush = settingsLocal.UF("notifications_push", true);
      playAnonymous = settingsLocal.UF("play_anonymous", false);
      registrationTime = settingsLocal.WF("registration_time").SA;
      lastNotificationsPopupTime = settingsLocal.WF("last_notifications_popup_time").SA;
      lastLimitedOfferPopupTime = settingsLocal.WF("last_limited_offer_popup_time").SA;
      lastFacebookPopupTime = settingsLocal.WF("last_facebook_popup_time").SA;
      relocateHintShown = settingsLocal.UF("relocate_hint_shown", false);
      chatHintShown = settingsLocal.UF("chat_hint_shown", false);
      LanguageType language;
      // JQF.VA changes only when the stored language parses to a defined value; otherwise it keeps
      // its current value.
      if (Enum.TryParse(settingsLocal.WF("language").HA, out language) && language != LanguageType.Undefined)
        JQF.VA = language;
      // When parsing fails, Enum.TryParse sets the out field to the enum's zero value, so a
      // missing or bad entry does not keep the previous sorting.
      Enum.TryParse(settingsLocal.WF("hero_sorting").HA, out heroSorting);
      Enum.TryParse(settingsLocal.WF("troop_sorting").HA, out troopSorting);
      chatRoom = settingsLocal.WF("chat_room").HA;
      // A null room is replaced with the string form of JQF.PA(), the same value the defaults use.
      if (chatRoom == null)
        ResetChatRoom("chat_room");
      oldAllianceMessage1 = settingsLocal.WF("old_alliance_message1").SA;
      oldAllianceMessage2 = settingsLocal.WF("old_alliance_message2").SA;
    }

    private static void ResetChatRoom([NotNull] string value)
    {
      chatRoom = JQF.PA().ToString();
    }
  }
}
