/*
 * Screen for the account's blocked players, tracked as "BlockedPlayers". PFF reads the blocked map
 * (key as id, value as name) and shows a count against the profile limit. It then shows either the
 * empty-state object DZ or the scroll OP, and for a non-empty map builds one CDA per entry. Those
 * entries feed a new OQF<CDA, EDA>, which Update advances each frame through KF. Confirming the
 * "UnblockPlayer" dialog calls account.PXF and then re-runs PFF, so the counter and list are
 * rebuilt from the updated map.
 */
namespace A {
using System.Collections.Generic;
using JetBrains.Annotations;
using GameLogic.Alliance;
using UnityEngine;
using UnityEngine.UI;

public sealed class GDA : ORA
{
    public override string TrackingId { get { return "BlockedPlayers"; } }
    public override LHA Frame { get { return this.VP; } }

    public sealed class CDA
    {
        public string I;
        public string Z;
        public System.Action<string> KA;
        public System.Action<string> AA;
    }

    public void PFF()
    {
        this.KHJ();

        var blocked = this.account.RXF.QA.BlockedPlayers;
        // Counter text is count, then the limit. For example, 3 entries with MaxBlockedPlayers 50
        // gives "3 / 50".
        this.NZ.KI(string.Format("{0} / {1}", blocked.Count, this.gameData.PA.Profile.MaxBlockedPlayers));

        var hasBlocked = blocked.Count > 0;
        this.DZ.SetActive(!hasBlocked);
        this.OP.gameObject.SetActive(hasBlocked);

        // An empty map stops after showing DZ, and no new list is built.
        if (!hasBlocked)
        {
            return;
        }

        var items = new List<KeyValuePair<string, CDA>>();

        foreach (var entry in blocked)
        {
            // Held in a local so the KA closure below can put this entry's name in the dialog
            // message.
            var name = entry.Value;
            var data = new CDA()
            {
                I = entry.Key,
                Z = name,
                KA = id => 
                {
                    // Offers two choices: common.no with no action, and common.yes, which runs the
                    // block below.
                    this.dialogs.WWF("UnblockPlayer", EQF.RA("unblockplayer.title"), new EQF("unblockplayer.message", name), DialogType.Normal, new EHA[] { new EHA("common.no"), new EHA("common.yes", () =>
                    {
                        this.account.PXF(id);
                        // Re-running PFF after PXF rebuilds the counter and the list from the
                        // account's current map, before uiService.ZUI and dialogs.YWF(null) run.
                        this.PFF();
                        this.uiService.ZUI();
                        this.dialogs.YWF(null);

                    }, ZHA.ButtonStyle.Normal, false) });
                },

                AA = id => 
                {
                    // Passes the id and false to dialogs.PGF.
                    this.dialogs.PGF(id, false);
                },
            };

            items.Add(new KeyValuePair<string, CDA>(entry.Key, data));
        }

        // A new OQF replaces any earlier list, and Update always ticks the instance currently held
        // here.
        this.blockedList = new OQF<CDA, EDA>(items, this.XP, this.OP, this.OI, false, null);
    }

    [UsedImplicitly]
    void Update()
    {
        // Uses the null-conditional call because blockedList stays null until PFF has built a list
        // from at least one entry.
        this.blockedList?.KF();
    }

    [SerializeField]
    [UsedImplicitly]
    LHA VP;

    [UsedImplicitly]
    [SerializeField]
    GameObject DZ;

    [UsedImplicitly]
    [SerializeField]
    AYA NZ;

    [SerializeField]
    [UsedImplicitly]
    ScrollRect OP;

    OQF<CDA, EDA> blockedList;

    [UsedImplicitly]
    [SerializeField]
    RectTransform OI;

    [SerializeField]
    [UsedImplicitly]
    RectTransform XP;

    [SXF]
    UXA dialogs;

    [SXF]
    ALA account;

    [SXF]
    OWA gameData;

    [SXF]
    UFF uiService;
}
}
