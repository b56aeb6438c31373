/*
 * Drives one team slot with a hero portrait, a troop portrait, their info panels and an empty-slot
 * button. Properties pass highlight flags, buttons and click handlers on to the portrait
 * components. FillHeroData and FillTroopData write cost, name and stat rows. SetPortrait and
 * SetHeroSlotEmpty set flags that UpdateUi turns into which parts are active, and it then marks
 * both portraits for a layout rebuild.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using GameLogic.Characters;
using UnityEngine;
using UnityEngine.UI;
using A;

[Serializable]
public class TeamMemberUi : MonoBehaviour
{
    [UsedImplicitly]
    [SerializeField]
    private AGA _heroPortrait;
    [SerializeField]
    [UsedImplicitly]
    private GYA _troopPortrait;

    [UsedImplicitly]
    [SerializeField]
    private RectTransform _heroInfo;
    [SerializeField]
    [UsedImplicitly]
    private RectTransform _troopInfo;

    [SerializeField]
    [UsedImplicitly]
    private XHA _emptyHero;
    [SerializeField]
    [UsedImplicitly]
    private GameObject _emptyHighlight;

    [SerializeField]
    [UsedImplicitly]
    private AYA _heroTeamCost;
    [UsedImplicitly]
    [SerializeField]
    private JHA _heroAttack;
    [SerializeField]
    [UsedImplicitly]
    private JHA _heroDefense;
    [UsedImplicitly]
    [SerializeField]
    private JHA _heroHealth;
    [SerializeField]
    [UsedImplicitly]
    private List<JHA> _troopStats;
    [UsedImplicitly]
    [SerializeField]
    private AYA _troopName;

    private bool _isHighlighted;
    private bool _isEmpty = false;
    private bool _heroInfoShown = false;
    private bool _troopInfoShown = false;

    /// <summary>
    /// The setter writes all three highlights. The getter returns the stored flag, which can differ
    /// from HeroHighlighted or TroopHighlighted if those are set later.
    /// </summary>
    public bool IsHighlighted
    {
        get { return _isHighlighted; }
        set
        {
            _isHighlighted = value;
            _emptyHighlight.gameObject.SetActive(_isHighlighted);
            _heroPortrait.RJF = _isHighlighted;
            _troopPortrait.RJF = _isHighlighted;
        }
    }

    public bool HeroHighlighted
    {
        get { return _heroPortrait.RJF; }
        set { _heroPortrait.RJF = value; }
    }

    public bool TroopHighlighted
    {
        get { return _troopPortrait.RJF; }
        set { _troopPortrait.RJF = value; }
    }

    public bool ShowInfoButton
    {
        set { _heroPortrait.TJF = value; }
    }

    public bool ShowCloseButton
    {
        set { _heroPortrait.UJF = value; }
    }

    public string CurrentHeroId
    {
        get { return _heroPortrait.CJF.Id; }
    }

    public Action OnClickHeroInfo
    {
        set { _heroPortrait.TC = value; }
    }

    public Action OnClickHeroClose
    {
        set { _heroPortrait.UC = value; }
    }

    /// <summary>
    /// The hero portrait and the empty-slot button share one handler, so clicking an empty slot
    /// acts like clicking the hero.
    /// </summary>
    public Action OnClickHero
    {
        set
        {
            _heroPortrait.LF = value;
            _emptyHero.LF = value;
        }
    }

    public Action OnClickTroop
    {
        set { _troopPortrait.LF = value; }
    }

    public RectTransform HeroRectTransform
    {
        get { return _heroPortrait.GetComponent<RectTransform>(); }
    }

    public RectTransform TroopRectTransform
    {
        get { return _troopPortrait.GetComponent<RectTransform>(); }
    }

    public RectTransform EmptySlot
    {
        get { return _emptyHero.GetComponent<RectTransform>(); }
    }

    public Action<TroopStat, RectTransform> OnClickTroopStat;

    public void FillHeroData(HeroConfig heroConfig, HeroDefinition hero, AMF ascensionConfig)
    {
        _heroPortrait.CJF = hero;
        // Cost comes from the ascension entry for this rarity and ascension level. D formats it as
        // a plain integer.
        int heroCost = ascensionConfig.KA(heroConfig.Rarity, hero.AscensionLevel).TeamCost;
        _heroTeamCost.KI(heroCost.ToString("D"));
        _heroAttack.NFF(CharacterStat.Attack, heroConfig.IA(CharacterStat.Attack, hero, ascensionConfig));
        _heroDefense.NFF(CharacterStat.Defense, heroConfig.IA(CharacterStat.Defense, hero, ascensionConfig));
        _heroHealth.NFF(CharacterStat.Health, heroConfig.IA(CharacterStat.Health, hero, ascensionConfig));
    }

    public void FillTroopData(TroopConfiguration troopConfig, TroopState troop, TroopLevelConfiguration langConfig)
    {
        _troopPortrait.CJF = troop;
        _troopName.VF(EQF.RA(JQF.WJ(troopConfig.Id)));

        TroopStatsSet stats = troopConfig.KA(troop.Level, langConfig, false);
        // Expects _troopStats to hold at least four rows, one for each stat index.
        for (int index = 0; index < 4; index++)
        {
            var roopStat = stats.Z(index);
            
            SetTroopStat(_troopStats[index], roopStat.Key, roopStat.Value);

            // Only visible rows get a click handler; rows hidden for TroopStat.None keep whatever
            // handler they had.
            if (_troopStats[index].gameObject.activeSelf)
            {
                var trait = _troopStats[index].GetComponent<XHA>();
                trait.LF = () =>
                    {
                        // roopStat is declared inside the loop, so each handler reports its own
                        // row's stat.
                        GVN.I(OnClickTroopStat, roopStat.Key, trait.ZFF);
                    };
            }
        }
    }

    private void SetTroopStat(JHA troopStatUi, TroopStat stat, int value)
    {
        bool isVisible = stat != TroopStat.None;
        troopStatUi.gameObject.SetActive(isVisible);
        if (!isVisible)
            return;

        // Stats that AA flags are formatted with OI, and the rest with XI.
        bool isPerc = TroopConfiguration.AA(stat);
        string formattedValue = isPerc
                ? JQF.OI(value)
                : JQF.XI(value);
        troopStatUi.NFF(stat, formattedValue);
    }

    public void SetPortrait(bool isHeroInfoShown, bool isTroopInfoShow)
    {
        // Hero info needs both flags; troop info needs the first flag without the second. Example:
        // (true, false) shows troop info and the troop portrait and hides the hero portrait.
        // (false, any) shows both portraits and no info panels.
        _heroInfoShown = isHeroInfoShown && isTroopInfoShow;
        _troopInfoShown = isHeroInfoShown && !isTroopInfoShow;
        UpdateUi();
    }

    public void SetHeroSlotEmpty(bool isEmpty)
    {
        // Stores the negation of the argument. Passing false sets _isEmpty, shows only the empty
        // button and sends an empty list to OJF; passing true shows the portraits.
        _isEmpty = !isEmpty;
        UpdateUi();
        if (!isEmpty)
            _heroPortrait.OJF(new List<int>());
    }

    private void UpdateUi()
    {
        _emptyHero.gameObject.SetActive(_isEmpty);
        _heroInfo.gameObject.SetActive(_heroInfoShown && !_isEmpty);
        _troopInfo.gameObject.SetActive(_troopInfoShown && !_isEmpty);
        _troopPortrait.gameObject.SetActive(!_heroInfoShown && !_isEmpty);
        _heroPortrait.gameObject.SetActive(!_troopInfoShown && !_isEmpty);

        // Marks both portraits for layout rebuild so the visibility changes above are laid out
        // again.
        LayoutRebuilder.MarkLayoutForRebuild(HeroRectTransform);
        LayoutRebuilder.MarkLayoutForRebuild(TroopRectTransform);
    }
}
