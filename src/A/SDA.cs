/*
 * Read-only view of another alliance, tracked as "InspectAlliance". PFF fills the labels from
 * PlayerAllianceData, sets the two join actions and then applies UVF. UVF's layout depends on
 * featureGate.JZF. While the component is enabled, featureGate.MN re-applies that layout whenever
 * the handler receives true. TVF forwards a member list and a selection callback to VZ.
 */
namespace A {
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public sealed class SDA : ORA
{
    public override string TrackingId { get { return "InspectAlliance"; } }
    public override LHA Frame { get { return this.VP; } }

    [UsedImplicitly]
    public void OnEnable()
    {
        this.featureGate.MN += this.OnFeatureStateChanged;
    }

    [UsedImplicitly]
    void OnDisable()
    {
        this.featureGate.MN -= this.OnFeatureStateChanged;
    }

    void OnFeatureStateChanged(bool changed)
    {
        // A false argument leaves the layout as it is.
        if (changed)
        {
            this.UVF();
        }
    }

    /// <summary>
    /// Shows the alliance. The join button appears only with an action to join an open alliance,
    /// the request button only with an action to ask an invite-only one.
    /// </summary>
    public void PFF(PlayerAllianceData alliance, Action join, Action requestJoin)
    {
        this.CZ.sprite = this.gameData.CF.Z(alliance.SymbolId);
        this.ZP.KI(alliance.Name);
        this.PZ.KI(alliance.Description);
        // Passes the leader name as an argument to the "alliance.leader" text.
        this.RZ.VF("alliance.leader", alliance.LeaderName);
        // Shows members against the configured limit with "D" formatting, for example "8/30".
        this.NP.KI(alliance.MembersCount.ToString("D") + "/" + this.gameData.PA.Alliance.MaxMembers.ToString("D"));
        this.SP.KI(alliance.Trophies.ToString("D"));
        this.ZZ.KI(alliance.TrophyRequirement.ToString("D"));
        this.UZ.VF(EQF.RA(JQF.NI(alliance.Type)));
        this.BZ.LF = join;
        // Passing null for both actions hides both.
        this.BZ.gameObject.SetActive(join != null);
        this.OZ.LF = requestJoin;
        this.OZ.gameObject.SetActive(requestJoin != null);
        // Also called here because the MN subscription only reacts to later changes.
        this.UVF();
    }

    public void TVF(List<AllianceMemberData> symbols, Action<string> onSelected)
    {
        this.VZ.EVF(symbols, onSelected);
    }

    void UVF()
    {
        // Shows KV only while JZF is false. With JZF true, the group gets 10 padding at top and
        // bottom, and 0 otherwise.
        this.KV.SetActive(!this.featureGate.JZF);

        this.AV.padding.bottom = this.featureGate.JZF ? 10 : 0;
        this.AV.padding.top = this.featureGate.JZF ? 10 : 0;
    }

    [UsedImplicitly]
    [SerializeField]
    LHA VP;

    [UsedImplicitly]
    [SerializeField]
    Image CZ;

    [UsedImplicitly]
    [SerializeField]
    AYA ZP;

    [SerializeField]
    [UsedImplicitly]
    AYA PZ;

    [UsedImplicitly]
    [SerializeField]
    AYA RZ;

    [UsedImplicitly]
    [SerializeField]
    AYA NP;

    [UsedImplicitly]
    [SerializeField]
    AYA SP;

    [UsedImplicitly]
    [SerializeField]
    AYA ZZ;

    [SerializeField]
    [UsedImplicitly]
    AYA UZ;

    [UsedImplicitly]
    [SerializeField]
    QQA VZ;

    [UsedImplicitly]
    [SerializeField]
    XHA BZ;

    [UsedImplicitly]
    [SerializeField]
    XHA OZ;

    [SerializeField]
    [UsedImplicitly]
    XHA MZ;

    [SXF]
    OWA gameData;

    [SXF]
    UXA dialogs;

    [UsedImplicitly]
    [SerializeField]
    GameObject KV;

    [SXF]
    TQA featureGate;

    [UsedImplicitly]
    [SerializeField]
    VerticalLayoutGroup AV;
}
}
