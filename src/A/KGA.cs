/*
 * Fills a hero information card from one hero instance and the battle configuration, then keeps
 * its stat panel, favorite toggle and tutorial arrows in step with that hero. MFF must run first:
 * it stores the hero, its key and the starting favorite state, colours the card by element, and
 * builds status-effect icons and any custom button rows. GMA and YMA then call RefreshStats, which
 * reads the stored hero again to fill in levels, experience, stats and upgrade-button states.
 * Favorite changes stay in isFavorite until OnDisable writes them to the player once, and OMA
 * places tutorial arrows on the first two entries of WA.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace A
{
	public sealed class KGA : ORA, ZWF
	{
		[UsedImplicitly, SerializeField]
		private LHA CF;

		[UsedImplicitly, SerializeField]
		private AYA IJ;

		[UsedImplicitly, SerializeField]
		private Image JJ;

		[UsedImplicitly, SerializeField]
		private Image EJ;

		[UsedImplicitly, SerializeField]
		private AYA CJ;

		[UsedImplicitly, SerializeField]
		private AYA RJ;

		[UsedImplicitly, SerializeField]
		private AYA HJ;

		[UsedImplicitly, SerializeField]
		private AYA GJ;

		[UsedImplicitly, SerializeField]
		private AYA YJ;

		[UsedImplicitly, SerializeField]
		private MyText SJ;

		[UsedImplicitly, SerializeField]
		private AYA WJ;

		[UsedImplicitly, SerializeField]
		private GameObject TJ;

		[UsedImplicitly, SerializeField]
		private GameObject UJ;

		[UsedImplicitly, SerializeField]
		private GameObject OJ;

		[UsedImplicitly, SerializeField]
		private GameObject XJ;

		[UsedImplicitly, SerializeField]
		private MyText LJ;

		[UsedImplicitly, SerializeField]
		private Slider QJ;

		[UsedImplicitly, SerializeField]
		private AYA DJ;

		[UsedImplicitly, SerializeField]
		private AYA NJ;

		[UsedImplicitly, SerializeField]
		private AYA PJ;

		[UsedImplicitly, SerializeField]
		private Image ZJ;

		[UsedImplicitly, SerializeField]
		private Image VJ;

		[UsedImplicitly, SerializeField]
		private Image BJ;

		[UsedImplicitly, SerializeField]
		private AYA MJ;

		[UsedImplicitly, SerializeField]
		private List<GameObject> KE;

		[UsedImplicitly, SerializeField]
		private AHA AE;

		[UsedImplicitly, SerializeField]
		private List<GameObject> FE;

		[UsedImplicitly, SerializeField]
		private Image IE;

		[UsedImplicitly, SerializeField]
		private Image JE;

		[UsedImplicitly, SerializeField]
		private Image EE;

		[UsedImplicitly, SerializeField]
		private Image CE;

		[UsedImplicitly, SerializeField]
		private Image RE;

		[UsedImplicitly, SerializeField]
		private Image HE;

		[UsedImplicitly, SerializeField]
		private Image GE;

		[UsedImplicitly, SerializeField]
		private Image YE;

		[UsedImplicitly, SerializeField]
		private Image SE;

		[UsedImplicitly, SerializeField]
		private Image WE;

		[UsedImplicitly, SerializeField]
		private Image TE;

		[UsedImplicitly, SerializeField]
		private Image UE;

		[UsedImplicitly, SerializeField]
		private Image OE;

		[UsedImplicitly, SerializeField]
		private Image XE;

		[UsedImplicitly, SerializeField]
		private Image LE;

		[UsedImplicitly, SerializeField]
		private MyText QE;

		[UsedImplicitly, SerializeField]
		private Transform DE;

		[UsedImplicitly, SerializeField]
		private ZHA NE;

		[UsedImplicitly, SerializeField]
		private XHA PE;

		[UsedImplicitly, SerializeField]
		private AYA ZE;

		[UsedImplicitly, SerializeField]
		private KYA VE;

		[UsedImplicitly, SerializeField]
		private RectTransform BE;

		[UsedImplicitly, SerializeField]
		private Material ME;

		[UsedImplicitly, SerializeField]
		private BGA AC;

		[UsedImplicitly, SerializeField]
		private Image FC;

		[UsedImplicitly, SerializeField]
		private AYA IC;

		[UsedImplicitly, SerializeField]
		private GameObject JC;

		[UsedImplicitly, SerializeField]
		private GameObject EC;

		[UsedImplicitly, SerializeField]
		private GameObject CC;

		[SXF]
		private OWA gameData;

		[SXF]
		private CTF tutorial;

		[SXF]
		private UXA ui;

		[SXF]
		private ALA player;

		/// <summary>
		/// Set by MFF and read by RefreshStats, so GMA, YMA and RefreshStats assume MFF has already
		/// run.
		/// </summary>
		private HeroDefinition hero;

		/// <summary>
		/// When this is null or empty, the favorite button is hidden, UJ stays off, and OnDisable
		/// saves nothing.
		/// </summary>
		private string heroKey;

		/// <summary>
		/// Unsaved favorite state. MFF seeds it from the player's stored flag, and ToggleFavorite
		/// flips it.
		/// </summary>
		private bool isFavorite;

		public override string TrackingId
		{
			get
			{
				return "HeroInformation";
			}
		}

		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}

		/// <summary>
		/// Prepares the card for one hero. heroData can be changed here: a trainer's ascension and
		/// level are overwritten with the maximum for its rarity, so later refreshes show trainers
		/// at full level. Each entry in customButtons becomes a row under DE.
		/// </summary>
		public void MFF(HeroDefinition heroData, bool isPreview, string key, params EHA[] customButtons)
		{
			this.KHJ();
			this.hero = heroData;
			this.heroKey = key;
			this.isFavorite = this.player.RXF.AF.HA(key);
			BattleConfiguration battle = this.gameData.PA.Battle;
			HeroConfig dbsencharacter = battle.Heroes[heroData.Id];
			bool isTrainer = dbsencharacter.IsTrainer;
			if (isTrainer)
			{
				// Z gives the ascension cap for the rarity, and KA(...).MaxLevel gives the level
				// cap at that ascension. Both are written back into heroData.
				heroData.AscensionLevel = this.gameData.PA.CharacterLevelUp.Z(dbsencharacter.Rarity);
				heroData.Level = this.gameData.PA.CharacterLevelUp.KA(dbsencharacter.Rarity, heroData.AscensionLevel).MaxLevel;
			}
			// The disclaimer row is hidden in preview mode. Trainers get their own text at the
			// default size; other heroes get the small size.
			this.ZE.transform.parent.gameObject.SetActive(!isPreview);
			this.ZE.VF(EQF.RA(isTrainer ? "herocard.trainerdisclaimer" : "herocard.disclaimer"));
			this.ZE.DF = isTrainer ? TextSize.Default : TextSize.Small;
			this.EC.gameObject.SetActive(isTrainer);
			this.IJ.VF(EQF.RA(JQF.JJ(heroData.Id)));
			this.CJ.VF(EQF.RA(JQF.CJ(dbsencharacter.SpecialId)));
			JMF dbsspecial = battle.CharacterSpecials[dbsencharacter.SpecialId];
			List<OAI> statusEffects = (!dbsspecial.I) ? null : battle.EA(dbsspecial.StatusEffects);
			int attack = dbsencharacter.IA(CharacterStat.Attack, heroData, this.gameData.PA.CharacterLevelUp);
			// Placeholders in the special's description are resolved by parameterHandler.QA, using
			// the special level and attack. Attack is computed after any trainer adjustment above.
			EMF parameterHandler = new EMF(dbsspecial, statusEffects, heroData.SpecialLevel, attack);
			string descriptionKey = JQF.RJ(dbsencharacter.SpecialId);
			this.YJ.MF(descriptionKey, new Func<string, string>(parameterHandler.QA));
			// The size is chosen from the resolved text after JQF.WF. For example, 161 characters
			// gives Small and 160 gives Default.
			this.YJ.DF = (JQF.WF(EQF.EA(descriptionKey, new Func<string, string>(parameterHandler.QA))).Length > 160) ? TextSize.Small : TextSize.Default;
			// Each tooltip handler goes on the XHA of the display's parent, so the parent is what
			// responds to clicks.
			this.VJ.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowAttackMultiplierInfo);
			this.BJ.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowDefenseMultiplierInfo);
			this.ZJ.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowHealthMultiplierInfo);
			this.LJ.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowTeamCostInfo);
			this.SJ.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowLevelInfo);
			this.AE.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowAscensionInfo);
			this.MJ.transform.parent.GetComponent<XHA>().LF = new Action(this.ShowHeroPowerInfo);
			if (statusEffects != null)
			{
				foreach (OAI dbsstatuseffect in statusEffects)
				{
					this.AddStatusEffectInfo(dbsstatuseffect);
				}
			}
			// Rarity stars: with rarity 3 and five entries in KE, indices 0 to 2 are shown and 3
			// to 4 are hidden.
			for (int i = 0; i < this.KE.Count; i++)
			{
				this.KE[i].SetActive(i + 1 <= dbsencharacter.Rarity);
			}
			this.IE.sprite = this.gameData.VA.ZA(dbsencharacter.Element, YVF.SpecialType.None);
			VWA dbscharacterportraitinfo = this.gameData.VA.AA.JA(dbsencharacter.Id);
			this.JE.sprite = dbscharacterportraitinfo.CA();
			this.JE.rectTransform.anchoredPosition = dbscharacterportraitinfo.KA;
			this.JE.rectTransform.localScale = Vector2.one * dbscharacterportraitinfo.AA;
			INF guild = this.player.RXF.TF;
			// Guild markers appear only outside preview, when the player has a guild and the
			// hero's Origin equals that guild's Id.
			bool isGuildUnit = !isPreview && guild != null && dbsencharacter.Origin == guild.Id;
			this.JC.SetActive(isGuildUnit);
			this.CC.SetActive(isGuildUnit);
			BSA dbselementconfig = this.gameData.VA.I[dbsencharacter.Element];
			Color dbselementconfigcolor = dbselementconfig.Z;
			Color dbselementconfigcolor2 = dbselementconfig.JA;
			Color dbselementconfigcolor3 = dbselementconfig.EA;
			Color dbselementconfigcolor4 = dbselementconfig.KA;
			Color dbselementconfigcolor5 = dbselementconfig.CA;
			// A portrait-specific background overrides the element default. When the portrait sets
			// FA, the Mask is enabled and no material is used; otherwise ME is applied and the
			// mask is disabled.
			this.EE.sprite = ((dbscharacterportraitinfo.IA != null) ? dbscharacterportraitinfo.IA : dbselementconfig.RA);
			this.EE.material = ((!dbscharacterportraitinfo.FA) ? this.ME : null);
			this.EE.GetComponent<Mask>().enabled = dbscharacterportraitinfo.FA;
			// The favorite button appears only when a key exists, matching OnDisable, which saves
			// nothing without one.
			this.AC.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(key));
			this.CE.color = dbselementconfigcolor2;
			this.RE.color = dbselementconfigcolor2;
			this.GE.color = dbselementconfigcolor2;
			this.HE.color = dbselementconfigcolor2;
			this.LE.color = dbselementconfigcolor2;
			this.UE.color = dbselementconfigcolor2;
			this.VJ.color = dbselementconfigcolor3;
			this.BJ.color = dbselementconfigcolor3;
			this.ZJ.color = dbselementconfigcolor3;
			this.QE.color = dbselementconfigcolor5;
			this.YE.color = dbselementconfig.IA;
			this.WE.sprite = this.gameData.VA.TA[dbsencharacter.SpecialId].I();
			this.TE.color = dbselementconfigcolor;
			this.SE.color = dbselementconfigcolor4;
			// A portrait colour of exactly (0,0,0,0) counts as unset and falls back to an element
			// colour. The same rule applies to EJ on the next line.
			this.JJ.color = ((dbscharacterportraitinfo.JA != new Color(0f, 0f, 0f, 0f)) ? dbscharacterportraitinfo.JA : dbselementconfigcolor4);
			this.EJ.color = ((dbscharacterportraitinfo.EA != new Color(0f, 0f, 0f, 0f)) ? dbscharacterportraitinfo.EA : dbselementconfig.AA);
			this.OE.color = dbselementconfigcolor5;
			this.XE.color = dbselementconfigcolor5;
			this.CC.GetComponent<AnimationSpawner>().Init(new AnimationRoot.Properties
			{
				MaskableTint = dbselementconfigcolor4
			}, 0f);
			// Element types other than these five leave the text colours of GJ, CJ and RJ as they
			// were.
			switch (dbselementconfig.I)
			{
			case ElementType.Blue:
				this.GJ.PF = TextColor.HeroCardBlue;
				this.CJ.PF = TextColor.HeroCardBlue;
				this.RJ.PF = TextColor.HeroCardBlue;
				break;
			case ElementType.Green:
				this.GJ.PF = TextColor.HeroCardGreen;
				this.CJ.PF = TextColor.HeroCardGreen;
				this.RJ.PF = TextColor.HeroCardGreen;
				break;
			case ElementType.Red:
				this.GJ.PF = TextColor.HeroCardRed;
				this.CJ.PF = TextColor.HeroCardRed;
				this.RJ.PF = TextColor.HeroCardRed;
				break;
			case ElementType.Purple:
				this.GJ.PF = TextColor.HeroCardPurple;
				this.CJ.PF = TextColor.HeroCardPurple;
				this.RJ.PF = TextColor.HeroCardPurple;
				break;
			case ElementType.Yellow:
				this.GJ.PF = TextColor.HeroCardYellow;
				this.CJ.PF = TextColor.HeroCardYellow;
				this.RJ.PF = TextColor.HeroCardYellow;
				break;
			}
			// Each custom button gets its own copy of NE. Without an OnClick the row closes the
			// dialog, and every row is given the same fixed HIF and GIF values before being passed
			// to JFF.
			foreach (EHA dbscustombuttoninfo in customButtons)
			{
				ZHA dbsherorowdata = Object.Instantiate<ZHA>(this.NE);
				dbsherorowdata.IIF(dbscustombuttoninfo.Contents);
				dbsherorowdata.LF = (dbscustombuttoninfo.OnClick ?? new Action(this.CloseDialog));
				// Passing false keeps the row's local position, rotation and scale relative to DE
				// instead of preserving its world placement.
				dbsherorowdata.transform.SetParent(this.DE, false);
				dbsherorowdata.HIF = 340;
				dbsherorowdata.GIF = 400;
				this.JFF(dbsherorowdata, false);
			}
		}

		/// <summary>
		/// Saves the favorite change once, when the card is disabled, and only if it differs from
		/// the player's current flag. Toggling twice writes nothing and skips OGF.
		/// </summary>
		[UsedImplicitly]
		private void OnDisable()
		{
			if (string.IsNullOrEmpty(this.heroKey))
			{
				return;
			}
			bool flag = this.player.RXF.AF.HA(this.heroKey);
			if (flag != this.isFavorite)
			{
				this.player.PIF(this.heroKey, this.isFavorite);
				this.ui.OGF();
			}
		}

		/// <summary>
		/// Refreshes the stats and shows PE only when the frame's OF is set, handing it the frame's
		/// WA action. It also hooks the favorite button to ToggleFavorite.
		/// </summary>
		public override void GMA()
		{
			this.RefreshStats();
			this.PE.gameObject.SetActive(this.CF.OF);
			this.PE.LF = this.CF.WA;
			this.AC.LF = new Action(this.ToggleFavorite);
		}

		/// <summary>
		/// Refreshes the stats without rewiring any handlers.
		/// </summary>
		public override void YMA()
		{
			this.RefreshStats();
		}

		/// <summary>
		/// Only MajorDebuff effects get an icon; every other buff type is skipped.
		/// </summary>
		private void AddStatusEffectInfo(OAI statusEffect)
		{
			if (statusEffect.Buff == BuffType.MajorDebuff)
			{
				this.AddStatusEffectIcon(statusEffect.Id, "statuseffect.info.majordebuff");
			}
		}

		/// <summary>
		/// Creates an icon under BE with the effect's sprite. The click lambda captures this icon,
		/// so each tooltip anchors at its own icon's ZFF and shows descriptionKey.
		/// </summary>
		private void AddStatusEffectIcon(string statusEffectId, string descriptionKey)
		{
			KYA icon = Object.Instantiate<KYA>(this.VE, this.BE);
			icon.BJF(this.gameData.VA.XA[statusEffectId].I(), () => this.ui.QHF(EQF.RA(string.Empty), EQF.RA(descriptionKey), icon.ZFF, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null));
		}

		/// <summary>
		/// When favorite, the icon is white with its shadow on; otherwise it is black with no
		/// shadow.
		/// </summary>
		private void UpdateFavoriteIcon()
		{
			this.FC.color = ((!this.isFavorite) ? Color.black : Color.white);
			this.FC.GetComponent<Shadow>().enabled = this.isFavorite;
		}

		/// <summary>
		/// Changes only local state and the icon; saving waits for OnDisable.
		/// </summary>
		private void ToggleFavorite()
		{
			this.isFavorite = !this.isFavorite;
			this.UpdateFavoriteIcon();
		}

		/// <summary>
		/// Recomputes every level-dependent value from hero, looking up the configuration again on
		/// each call.
		/// </summary>
		private void RefreshStats()
		{
			HeroConfig dbsencharacter = this.gameData.PA.Battle.Heroes[this.hero.Id];
			AMF dbscharacterlevelupconfig = this.gameData.PA.CharacterLevelUp;
			IMF dbscharacterleveluprarityconfig = dbscharacterlevelupconfig.KA(dbsencharacter.Rarity, this.hero.AscensionLevel);
			JMF dbsspecial = this.gameData.PA.Battle.CharacterSpecials[dbsencharacter.SpecialId];
			this.RJ.KI(string.Format("{0}/{1}", this.hero.SpecialLevel, dbsspecial.MaxLevel));
			this.HJ.KI(this.hero.SpecialLevel.ToString());
			switch (dbsencharacter.ManaSpeed)
			{
			case ManaSpeedType.Slow:
				this.GJ.VF(new EQF("herocard.slow"));
				break;
			case ManaSpeedType.Average:
				this.GJ.VF(new EQF("herocard.medium"));
				break;
			case ManaSpeedType.Fast:
				this.GJ.VF(new EQF("herocard.fast"));
				break;
			}
			this.SJ.YI(this.hero.Level.ToString());
			this.LJ.YI(dbscharacterleveluprarityconfig.TeamCost.ToString());
			int xpToNextLevel = dbscharacterleveluprarityconfig.I(this.hero.Level);
			int xp = this.hero.Xp;
			// This flag needs both KA and Z to hold. It hides the slider's fill and OJ, and shows
			// TJ and XJ instead.
			bool canSpecialLevelUp = this.hero.KA(dbsencharacter, dbscharacterlevelupconfig) && this.hero.Z(dbsencharacter, dbscharacterlevelupconfig);
			// An xpToNextLevel of zero or less counts as no further level: the text uses
			// "herocard.maxlevel" when the flag holds and "common.max" otherwise. Otherwise 120 xp
			// with 300 needed shows "120 / 300".
			this.WJ.KI((xpToNextLevel <= 0) ? JQF.WF(new EQF((!canSpecialLevelUp) ? "common.max" : "herocard.maxlevel")) : string.Format("{0} / {1}", xp, xpToNextLevel));
			this.QJ.fillRect.gameObject.SetActive(!canSpecialLevelUp);
			this.TJ.SetActive(canSpecialLevelUp);
			// UJ also needs a non-empty key and a special level different from the special's
			// MaxLevel.
			this.UJ.SetActive(canSpecialLevelUp && !string.IsNullOrEmpty(this.heroKey) && this.hero.SpecialLevel != dbsspecial.MaxLevel);
			this.OJ.SetActive(!canSpecialLevelUp);
			this.XJ.SetActive(canSpecialLevelUp);
			this.QJ.maxValue = xpToNextLevel;
			this.QJ.value = xp;
			int health = dbsencharacter.IA(CharacterStat.Health, this.hero, dbscharacterlevelupconfig);
			int attack = dbsencharacter.IA(CharacterStat.Attack, this.hero, dbscharacterlevelupconfig);
			int defense = dbsencharacter.IA(CharacterStat.Defense, this.hero, dbscharacterlevelupconfig);
			this.DJ.KI(health.ToString("D"));
			this.NJ.KI(attack.ToString("D"));
			this.PJ.KI(defense.ToString("D"));
			this.MJ.KI(this.gameData.PA.Battle.CA(this.hero).ToString("D"));
			// AE receives the ascension cap for the rarity. FE markers light one per ascension
			// level reached, so ascension 2 shows indices 0 and 1.
			int maxAscensionLevel = dbscharacterlevelupconfig.Z(dbsencharacter.Rarity);
			this.AE.WA = maxAscensionLevel;
			for (int i = 0; i < this.FE.Count; i++)
			{
				this.FE[i].SetActive(i + 1 <= this.hero.AscensionLevel);
			}
			// Button states are set only when WA holds at least two entries. Index 0 gets true
			// when KA fails, or when Z holds and the special level is below its maximum; index 1
			// gets true when Z fails.
			if (this.WA.Count > 1)
			{
				bool canSpecialLevelUpWithDisabledButton = this.hero.KA(dbsencharacter, dbscharacterlevelupconfig);
				bool canUpgrade = this.hero.Z(dbsencharacter, dbscharacterlevelupconfig);
				XHA dbsheoviewspecialupgradebutton = this.WA[0];
				dbsheoviewspecialupgradebutton.UMA(!canSpecialLevelUpWithDisabledButton || (canUpgrade && this.hero.SpecialLevel < dbsspecial.MaxLevel));
				XHA dbsheoviewperkupgradebutton = this.WA[1];
				dbsheoviewperkupgradebutton.UMA(!canUpgrade);
			}
			// The icon is redrawn last, so each refresh leaves it matching isFavorite.
			this.UpdateFavoriteIcon();
		}

		/// <summary>
		/// With no current tutorial step, calls AWF and returns. For three known step ids it points
		/// an arrow at WA[0] or WA[1], routed to OnTutorialTargetClicked, and any other step does
		/// nothing. The indices are not range-checked here.
		/// </summary>
		public void OMA()
		{
			if (this.tutorial.PFJ == null)
			{
				this.ui.AWF();
				return;
			}
			string stepId = this.tutorial.PFJ.Id;
			switch (stepId)
			{
			case "training_collect_finalize":
			{
				XHA dbsherodetailcontentbutton = this.WA[0];
				// Clears the button's own click action for this step. Only this step passes a text
				// to BSF, built from the step id.
				dbsherodetailcontentbutton.LF = null;
				this.ui.BSF(dbsherodetailcontentbutton.ZFF, new Action(this.OnTutorialTargetClicked), ArrowPosition.Up, EQF.RA(JQF.PJ(stepId)), TextAnchor.MiddleCenter, true, false);
				break;
			}
			case "open_levelup":
				this.ui.BSF(this.WA[0].ZFF, new Action(this.OnTutorialTargetClicked), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
				break;
			case "open_upgrade":
				this.ui.BSF(this.WA[1].ZFF, new Action(this.OnTutorialTargetClicked), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
				break;
			}
		}

		/// <summary>
		/// Calls KWF on the UI, then EIJ(false) on the tutorial, in that order.
		/// </summary>
		private void OnTutorialTargetClicked()
		{
			this.ui.KWF();
			this.tutorial.EIJ(false);
		}

		/// <summary>
		/// Each Show*Info handler, wired in MFF, opens QHF with a fixed title and description key.
		/// The tooltip is anchored at the related display's rect; team cost, level, ascension and
		/// hero power anchor at the parent instead.
		/// </summary>
		private void ShowAttackMultiplierInfo()
		{
			this.ui.QHF(new EQF("stats.title.attackmultiplier"), new EQF("stats.description.attackmultiplier"), this.VJ.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		private void ShowDefenseMultiplierInfo()
		{
			this.ui.QHF(new EQF("stats.title.defensemultiplier"), new EQF("stats.description.defensemultiplier"), this.BJ.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		private void ShowHealthMultiplierInfo()
		{
			this.ui.QHF(new EQF("stats.title.healthmultiplier"), new EQF("stats.description.healthmultiplier"), this.ZJ.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		private void ShowTeamCostInfo()
		{
			this.ui.QHF(new EQF("teamedit.cost"), new EQF("teamcost.description"), this.LJ.transform.parent.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		private void ShowLevelInfo()
		{
			this.ui.QHF(new EQF("stats.title.level"), new EQF("stats.description.level"), this.SJ.transform.parent.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		private void ShowAscensionInfo()
		{
			this.ui.QHF(new EQF("heroascension.ascension"), new EQF("stats.description.ascension"), this.AE.transform.parent.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		private void ShowHeroPowerInfo()
		{
			this.ui.QHF(new EQF("stats.title.heropower"), new EQF("stats.description.heropower"), this.MJ.transform.parent.GetComponent<RectTransform>(), 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		/// <summary>
		/// Default click action for custom buttons that have no OnClick; passes null to YWF.
		/// </summary>
		private void CloseDialog()
		{
			this.ui.YWF(null);
		}
	}
}
