/*
 * Alliance panel with two modes chosen by hasAlliance. The join/create mode has a symbol list,
 * type and trophy selectors, and a create action. The current-alliance mode has labels,
 * members/titans/browse tabs and a titan panel. II stores the services, and JI builds whichever
 * mode applies. TI re-reads alliances.QNF and switches mode when the data disagrees with the
 * current one. OnEnable and OnDisable hook the tab and timer events, and Update ticks both OQF
 * lists each frame. LI rebuilds the alliance list inside the scroll area of the active mode.
 */
namespace A {
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using GameLogic;
using GameLogic.Alliance;
using UnityEngine;
using UnityEngine.UI;

public sealed partial class IDA : MonoBehaviour
{
    public static int I;
    public static int Z;

    /// <summary>
    /// OnEnable dereferences account, KA and WF, so II must run before the component is enabled.
    /// Every other method also reads the services stored here.
    /// </summary>
    public void II(BLA alliances, TQA featureGate, OWA gameData, ServerConnection headerService, UFF uiService, ALA account, bool hasAlliance) { this.alliances = alliances; this.gameData = gameData; this.headerService = headerService; this.account = account; this.uiService = uiService; this.featureGate = featureGate; this.JI(hasAlliance); }
    public void JI(bool hasAlliance)
    {
        // Set before building, so ShowCurrentAlliance and TI see the new mode when JI calls them.
        this.hasAlliance = hasAlliance;
        if (hasAlliance)
            this.ShowCurrentAlliance();
        else
            this.ShowJoinOrCreate();

        this.AA.gameObject.SetActive(!hasAlliance);
        this.FA.gameObject.SetActive(hasAlliance);
    }

    public void EI(bool visible) { this.HA.SetActive(visible); }

    [UsedImplicitly]
    [SerializeField]
    LYF KA;
    [UsedImplicitly]
    [SerializeField]
    LRA AA;

    [SerializeField]
    [UsedImplicitly]
    LRA FA;

    [UsedImplicitly]
    [SerializeField]
    GameObject IA;
    [UsedImplicitly]
    [SerializeField]
    GameObject JA;

    [SerializeField]
    [Header("Create Alliance")]
    [UsedImplicitly]
    DFF EA;

    [UsedImplicitly]
    [SerializeField]
    DFF CA;

    [UsedImplicitly]
    [SerializeField]
    ZHA RA;

    [UsedImplicitly]
    [SerializeField]
    GameObject HA;

    [UsedImplicitly]
    [SerializeField]
    ScrollRect GA;

    [UsedImplicitly]
    [SerializeField]
    RectTransform YA;

    [SerializeField]
    [UsedImplicitly]
    RectTransform SA;

    [UsedImplicitly]
    [SerializeField]
    JYA TA;

    [SerializeField]
    [UsedImplicitly]
    JYA WA;

    OQF<SymbolConfigurationData.SymbolClientData, MQA> symbolList;

    [SerializeField]
    [UsedImplicitly]
    [Header("Join Alliance")]
    ScrollRect OA;

    [SerializeField]
    [UsedImplicitly]
    RectTransform XA;

    [UsedImplicitly]
    [SerializeField]
    RectTransform LA;

    [SerializeField]
    [UsedImplicitly]
    GameObject QA;

    [UsedImplicitly]
    [SerializeField]
    XHA DA;

    [SerializeField]
    [UsedImplicitly]
    DFF NA;

    [SerializeField]
    [UsedImplicitly]
    GameObject PA;

    [SerializeField]
    [UsedImplicitly]
    [Header("Current Alliance")]
    TZA ZA;

    [UsedImplicitly]
    [SerializeField]
    Image VA;

    [SerializeField]
    [UsedImplicitly]
    AYA BA;

    [UsedImplicitly]
    [SerializeField]
    AYA MA;

    [SerializeField]
    [UsedImplicitly]
    AYA KF;

    [UsedImplicitly]
    [SerializeField]
    AYA AF;

    [UsedImplicitly]
    [SerializeField]
    AYA FF;

    [SerializeField]
    [UsedImplicitly]
    AYA IF;

    [SerializeField]
    [UsedImplicitly]
    AYA JF;

    [UsedImplicitly]
    [SerializeField]
    ZHA EF;

    [UsedImplicitly]
    [SerializeField]
    ZHA CF;

    [SerializeField]
    [UsedImplicitly]
    ZHA RF;

    [UsedImplicitly]
    [SerializeField]
    QQA HF;

    [UsedImplicitly]
    [SerializeField]
    TDA GF;

    [SerializeField]
    [UsedImplicitly]
    GameObject YF;

    [SerializeField]
    [UsedImplicitly]
    GameObject SF;

    [UsedImplicitly]
    [SerializeField]
    LYF WF;

    [SerializeField]
    [UsedImplicitly]
    XHA TF;

    [SerializeField]
    [UsedImplicitly]
    GameObject UF;

    [SerializeField]
    [UsedImplicitly]
    ScrollRect OF;

    [SerializeField]
    [UsedImplicitly]
    RectTransform XF;

    [SerializeField]
    [UsedImplicitly]
    GameObject LF;

    [SerializeField]
    [UsedImplicitly]
    XHA QF;

    [UsedImplicitly]
    [SerializeField]
    DFF DF;

    OQF<VQA, BQA> allianceList;

    BLA alliances;
    OWA gameData;
    ServerConnection headerService;
    ALA account;
    UFF uiService;
    TQA featureGate;
    PlayerAllianceData currentAlliance;
    bool hasAlliance;

    void ShowJoinOrCreate()
    {
        this.KA.AA(new List<TabType>() { TabType.AllianceJoin, TabType.AllianceCreate });

        this.CreateSymbolList();
        // RI maps an index back to the enum with a plain cast. The list therefore lines up only
        // while AllianceType's values run 0, 1, 2 and so on in declaration order.
        var typeCount = Enum.GetNames(typeof(GameLogic.Alliance.AllianceType)).Length;

        // NFF gets the count, 0 and a per-index callback that hands WA.SRF text built from
        // RI(index).
        this.WA.NFF(typeCount, 0, index =>
        {
            this.WA.SRF(EQF.RA(JQF.NI(RI(index))));
        });

        // Fills 21 entries labelled by HI(index): 0, 200, 400, up to 20 × 200 = 4000.
        this.TA.NFF(21, 0, index =>
        {
            this.TA.YRF(HI(index).ToString("D"));
        });

        var cost = this.alliances.PNF.Alliance.CreateCostGems;

        // A positive cost adds the gem icon and the amount, in red when alliances.NNF.Gems is
        // below it. For example, a cost of 500 with 300 gems shows red. A cost of zero or less
        // shows only common.create.
        if (cost > 0)
            this.RA.IIF(new object[] { "common.create", HHA.IA(GameLogic.ResourceType.Gems),
                this.alliances.NNF.Gems >= cost ? TextColor.White : TextColor.Red, CQF.Z(cost.ToString("D")) });
        else
            this.RA.IIF(new object[] { "common.create" });

        // Reads the form when the action runs, not when it is wired. The name comes from EA.AF
        // through MyText.RJ, the description from CA.AF, and the symbol from symbolList.TA. TA.BY
        // and WA.BY go back through the same HI and RI mappings used to fill them.
        this.RA.LF = () =>
        {
            this.alliances.JPF(MyText.RJ(this.EA.AF), this.CA.AF, this.symbolList.TA.Id, HI(this.TA.BY), RI(this.WA.BY));
        };

        this.NA.YF();

        // DA's handler and NA.PA both hand a query to alliances.APF. DA first calls NA.TF and then
        // uses NA.AF.
        this.DA.LF = () =>
        {
            this.NA.TF();
            this.alliances.APF(this.NA.AF);
        };

        this.NA.PA = query =>
        {
            this.alliances.APF(query);
        };

        this.KA.FA(TabType.AllianceJoin);
        // Called directly as well, so IA, JA and the scroll position reach the join state whether
        // or not KA raises Z for this selection.
        this.OnJoinTabChanged(TabType.AllianceJoin);
    }

    public static GameLogic.Alliance.AllianceType RI(int index)
    {
        return (GameLogic.Alliance.AllianceType)index;
    }

    /// <summary>
    /// Converts an index to a value in steps of 200. For example, index 3 gives 600.
    /// </summary>
    public static int HI(int index)
    {
        return index * 200;
    }

    public void GI()
    {
        this.EA.YF();
        this.CA.YF();
    }

    /// <summary>
    /// Targets LF in alliance mode and QA otherwise. Each call also hides the object that SI
    /// controls.
    /// </summary>
    public void YI(bool visible)
    {
        var target = this.hasAlliance ? this.LF : this.QA;
        target.SetActive(visible);
        this.SI(false);
    }

    public void SI(bool visible)
    {
        var target = this.hasAlliance ? this.UF : this.PA;
        target.SetActive(visible);
    }

    void ShowCurrentAlliance()
    {
        // With no current alliance the method returns before building anything.
        if (this.alliances.QNF == null)
        {
            return;
        }

        this.ZA.GA(this.headerService, this.uiService, null);

        this.ZA.GetComponent<XHA>().LF = this.alliances.SPF;

        this.WF.AA(new List<TabType>() { TabType.AllianceMembers, TabType.AllianceTitans, TabType.AllianceBrowse });

        // JI sets hasAlliance before calling this method, and QNF was just checked as non-null, so
        // TI takes its label-filling path instead of calling JI again.
        this.TI();
        this.LoadFeatured();
        this.DF.YF();

        this.QF.LF = () =>
        {
            this.DF.TF();
            this.alliances.APF(this.DF.AF);
        };

        this.DF.PA = query =>
        {
            this.alliances.APF(query);
        };

        // Starts with an empty alliance list, which LI places in OF and XF because hasAlliance is
        // true.
        this.LI(new List<KeyValuePair<string, VQA>>());
        this.WF.FA(TabType.AllianceMembers);
        this.PI(TabType.AllianceMembers);
    }

    /// <summary>
    /// First case: a null QNF switches to join mode and then calls alliances.GPF. Second case: a
    /// non-null QNF while still in join mode calls JI(true), which builds the current view and
    /// calls TI again to fill it. Otherwise the labels and handlers are refreshed in place.
    /// </summary>
    public void TI()
    {
        this.currentAlliance = this.alliances.QNF;

        if (this.currentAlliance == null)
        {
            this.JI(false);
            this.alliances.GPF();
            return;
        }

        if (!this.hasAlliance)
        {
            this.JI(true);
            return;
        }

        this.VA.sprite = this.gameData.CF.Z(this.currentAlliance.SymbolId);
        this.BA.KI(this.currentAlliance.Name);
        this.MA.KI(this.currentAlliance.Description);
        this.KF.KI(this.currentAlliance.LeaderName);
        // Shows member count against the configured maximum, for example "12/30".
        this.AF.KI(this.currentAlliance.MembersCount + "/" + this.gameData.PA.Alliance.MaxMembers);
        this.FF.KI(JQF.WF(JQF.NI(this.currentAlliance.Type)));
        this.IF.KI(this.currentAlliance.TrophyRequirement.ToString());
        this.JF.KI(this.currentAlliance.Score.ToString());
        this.EF.LF = this.alliances.YPF;
        this.RF.LF = this.alliances.UPF;
        this.CF.LF = this.alliances.WPF;
        // CF stays visible only when WPF.FA accepts the current rank.
        this.CF.gameObject.SetActive(WPF.FA(this.currentAlliance.Rank));

        this.ZI(this.currentAlliance.TitanState);
    }

    void LoadFeatured(bool reset = true)
    {
        // With reset, HF.JVF runs before featureGate.UZF delivers data through ShowFeatured.
        if (reset)
            this.HF.JVF();

        this.featureGate.UZF(symbols => { this.ShowFeatured(symbols); });
    }

    /// <summary>
    /// Works like ShowFeatured but is public. Nothing reaches HF while featureGate.JZF is false.
    /// </summary>
    public void OI(List<AllianceMemberData> symbols)
    {
        if (!this.featureGate.JZF)
            return;

        this.HF.EVF(symbols, this.alliances.RPF);
    }

    void CreateSymbolList()
    {
        var symbols = this.gameData.CF.I;
        // Rebuilt each time join/create is shown, so symbolList is never null when the create
        // action reads symbolList.TA.
        this.symbolList = new OQF<SymbolConfigurationData.SymbolClientData, MQA>(symbols, this.SA, this.GA, this.YA, false, null);
    }

    public void LI(IEnumerable<KeyValuePair<string, VQA>> items)
    {
        // Chooses OF and XF in alliance mode, or OA and XA otherwise. LA is passed as the same
        // RectTransform argument in both cases.
        var scroll = this.hasAlliance ? this.OF : this.OA;
        var content = this.hasAlliance ? this.XF : this.XA;

        this.allianceList = new OQF<VQA, BQA>(items, this.LA, scroll, content, true, index =>
        {
            // Looks the entry up through the allianceList field, so the callback sees whichever
            // list that field holds when it runs.
            var entry = this.allianceList.UA[index];
            entry.FA.SVF = () =>
            {
                // Calls TF on both query holders before alliances.IPF runs with the entry's Z.Z.
                this.DF.TF();
                this.NA.TF();
                this.alliances.IPF(entry.Z.Z);
            };

            entry.FA.WVF.LF = () =>
            {
                this.alliances.VNF(entry.Z.Z, entry.FA.WVF.ZFF);
            };
        });

        this.allianceList.ZA(1f);
    }

    [UsedImplicitly]
    void Update()
    {
        // Both lists stay null until LI or CreateSymbolList first runs.
        this.allianceList?.KF();
        this.symbolList?.KF();
    }

    void OnTimerTick()
    {
        // Runs TDA.EA on each account.WL event, which advances the titan panel's visible
        // countdowns.
        this.GF.EA();
    }

    [UsedImplicitly]
    void OnEnable()
    {
        // OnDisable removes the same three handlers, so a disabled panel gets no timer ticks or
        // tab changes.
        this.account.WL += this.OnTimerTick;
        this.KA.Z += this.OnJoinTabChanged;
        this.WF.Z += this.PI;
    }

    [UsedImplicitly]
    void OnDisable()
    {
        this.account.WL -= this.OnTimerTick;
        this.KA.Z -= this.OnJoinTabChanged;
        this.WF.Z -= this.PI;
    }

    void OnJoinTabChanged(TabType tab)
    {
        switch (tab)
        {
            case TabType.AllianceJoin:
                this.IA.SetActive(false);
                this.JA.SetActive(true);
                // A verticalNormalizedPosition of 1 puts the ScrollRect at its top.
                this.OA.verticalNormalizedPosition = 1f;
                break;

            case TabType.AllianceCreate:
                this.IA.SetActive(true);
                this.JA.SetActive(false);
                break;
        }
    }

    void PI(TabType tab)
    {
        // alliances.LPF is told about every tab, including ones the switch below ignores.
        this.alliances.LPF(tab);

        switch (tab)
        {
            case TabType.AllianceMembers:
                this.YF.SetActive(true);
                this.SF.SetActive(false);
                this.HF.gameObject.SetActive(true);
                this.GF.gameObject.SetActive(false);
                break;

            case TabType.AllianceTitans:
                this.YF.SetActive(true);
                this.SF.SetActive(false);
                this.HF.gameObject.SetActive(false);
                this.GF.gameObject.SetActive(true);
                break;

            case TabType.AllianceBrowse:
                // Browse leaves HF and GF in their previous active states.
                this.YF.SetActive(false);
                this.SF.SetActive(true);
                this.OF.verticalNormalizedPosition = 1f;
                break;
        }
    }

    public void ZI(TitanBattle titanState)
    {
        // The icon and colour come from alliances.QPF and alliances.DPF for the same state,
        // matching TDA.IA's Sprite and Color parameters.
        this.GF.IA(titanState, this.alliances.QPF(titanState), this.alliances.DPF(titanState), this.gameData.VA, this.gameData.PA.Alliance, this.account.RXF, this.featureGate, this.alliances.XPF, this.alliances.TPF);
    }

    void ShowFeatured(List<AllianceMemberData> symbols)
    {
        if (!this.featureGate.JZF)
            return;

        this.HF.EVF(symbols, this.alliances.RPF);
    }

    void ApplyCurrentAlliance()
    {
        this.alliances.VNF(this.alliances.QNF, this.TF.ZFF);
    }
}
}
