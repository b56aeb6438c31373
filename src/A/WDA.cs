/*
 * Information popup with several entry points. Each one calls KHJ first, then sets the icon, the
 * tracking id and FV's text. The alliance variants take text from JQF by type and report
 * "AllianceInfo" plus the type name. The PvP and event variants swap TH's sprite and take the
 * caller's id. The energy variants hide TH and show JV with an energy icon instead.
 */
namespace A {
using JetBrains.Annotations;
using GameLogic.Alliance;
using UnityEngine;
using UnityEngine.UI;

public sealed class WDA : ORA
{
    /// <summary>
    /// Stays null until one of the entry methods sets it.
    /// </summary>
    public override string TrackingId { get { return this.trackingId; } }
    public override LHA Frame { get { return this.CF; } }

    [UsedImplicitly]
    [SerializeField]
    LHA CF;

    [UsedImplicitly]
    [SerializeField]
    AYA FV;

    [UsedImplicitly]
    [SerializeField]
    Image TH;

    [UsedImplicitly]
    [SerializeField]
    Image JV;

    [SXF]
    OWA gameData;

    string trackingId;

    public void OVF(AllianceInfoType type, params object[] args)
    {
        this.KHJ();

        // Appends the enum name. For example, AllianceInfoType.Generic gives
        // "AllianceInfoGeneric".
        this.trackingId = "AllianceInfo" + type;
        this.TH.sprite = HHA.FA(IconType.ButtonAlliances);

        var text = JQF.BJ(type);

        this.FV.BF(text, args);
    }

    public void XVF(AllianceInfoType type, AllianceRank rank, params object[] args)
    {
        this.KHJ();

        this.trackingId = "AllianceInfo" + type;
        this.TH.sprite = HHA.FA(IconType.ButtonAlliances);

        // Only ConfirmDemote and ConfirmPromote use the rank-dependent text from JQF.MJ. Every
        // other type ignores rank and uses JQF.BJ.
        var text = type == AllianceInfoType.ConfirmDemote || type == AllianceInfoType.ConfirmPromote ? JQF.MJ(type, rank) : JQF.BJ(type);

        this.FV.BF(text, args);
    }

    public void OVF(EQF message)
    {
        this.KHJ();

        this.TH.sprite = HHA.FA(IconType.ButtonAlliances);
        // A plain message always reports the Generic tracking id, whatever the text.
        this.trackingId = "AllianceInfo" + AllianceInfoType.Generic;
        this.FV.VF(message);
    }

    public void LVF(string id, EQF message)
    {
        this.KHJ();

        this.TH.sprite = HHA.FA(IconType.ButtonPvp);
        this.trackingId = id;
        this.FV.VF(message);
    }

    public void QVF(string id, EQF message)
    {
        this.KHJ();

        this.TH.sprite = HHA.FA(IconType.ButtonEvents);
        this.trackingId = id;
        this.FV.VF(message);
    }

    public void DVF(string id, EQF message)
    {
        this.KHJ();

        // The energy variants use JV rather than TH for the icon, hiding TH first.
        this.TH.gameObject.SetActive(false);
        this.JV.gameObject.SetActive(true);

        this.JV.sprite = HHA.FA(IconType.PveEnergy);
        this.trackingId = id;
        this.FV.VF(message);
    }

    public void NVF(string id, EQF message)
    {
        this.KHJ();

        this.TH.gameObject.SetActive(false);
        this.JV.gameObject.SetActive(true);

        this.JV.sprite = HHA.FA(IconType.PvpEnergy);
        this.trackingId = id;
        this.FV.VF(message);
    }

    public void PVF(string id, EQF message)
    {
        this.KHJ();

        this.TH.gameObject.SetActive(false);
        this.JV.gameObject.SetActive(true);

        this.JV.sprite = HHA.FA(IconType.AllianceEnergy);
        this.trackingId = id;
        this.FV.VF(message);
    }
}
}
