/*
 * Drives a menu screen's buttons and shows one hint at a time. Awake hands EDZ a setter for each
 * of eight services. Once player.ZC holds, every Update polls the player and offer countdowns and
 * redraws the lottery, stay-offer and missions widgets when a countdown differs from its cached
 * value. PZ sets which buttons are visible and can hand ShowNextHint to PZZ.Z; ShowNextHint walks
 * a fixed priority list of hints and offers, shows the first whose conditions hold, and otherwise
 * may fall back to a rating prompt. Each hint tests its key with player.NG and passes that key to
 * player.FG when it closes or becomes moot.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class XVE : UnityEngine.MonoBehaviour
    {
        public UnityEngine.UI.Button Z;
        public UnityEngine.UI.Image I;
        public UnityEngine.UI.Button HE;
        public UnityEngine.UI.Button EE;
        public UnityEngine.UI.Button ZE;
        public WKZ DE;
        public WKZ KE;
        public UnityEngine.UI.Button GE;
        public WKZ CE;
        public UnityEngine.UI.Image UE;
        public UnityEngine.UI.Button BE;
        public WKZ LE;
        public UnityEngine.UI.Button NE;
        public WKZ FE;
        /// <summary>
        /// Set when the stay offer is opened, by TryShowOffer or the BE button. Only HD clears it,
        /// so TryShowOffer opens the stay offer on its own at most once between HD calls.
        /// </summary>
        private bool stayOfferShown;
        /// <summary>
        /// Character name left by the OZ or WZ close callback when the method was called with
        /// false. The Z button passes it to ui.CE.DE.TZ, and OnEnable is the only place that clears
        /// it.
        /// </summary>
        private string pendingCharacterName;
        /// <summary>
        /// Set when TryShowOffer finds the offer queue empty, so Update calls TryShowOffer again
        /// each frame until the queue has entries.
        /// </summary>
        private bool offerCheckPending;
        private OIE ui;
        private TJE sound;
        private VSE player;
        private XXE config;
        private HSE characterPromo;
        private ZSE stayOffer;
        private ZXE offerQueue;
        private YAE boost;
        /// <summary>
        /// One-shot value that ShowNextHint reads and clears. A value of 6 or more allows the boost
        /// highlight, and exactly 1 allows the rating prompt.
        /// </summary>
        private System.Nullable<int> previousPosition;
        /// <summary>
        /// These caches start at -1, so the first comparison differs unless the source itself
        /// returns -1.
        /// </summary>
        private int lastLotteryCooldown = -1;
        private int lastMissionCount = -1;
        private int lastPromoCountdown = -1;
        private int lastStayOfferCountdown = -1;
        /// <summary>
        /// Outside code can only write this property; it stores a value for the next ShowNextHint
        /// call.
        /// </summary>
        public System.Nullable<int> PreviousPosition 
        {
            private get
            {
                return this.previousPosition;
            }
            set
            {
                this.previousPosition = value;
            }
        }
        [UsedImplicitly]
        private void Awake()
        {
            // Pairs each service type with the setter that stores it. Update and OnEnable
            // dereference these fields, so both rely on the setters having run.
            EDZ.DE<XVE>(this, new ZDZ[]
            {
                ZDZ.DE<OIE>(this.SetUi),
                ZDZ.DE<TJE>(this.SetSound),
                ZDZ.DE<VSE>(this.SetPlayer),
                ZDZ.DE<XXE>(this.SetConfig),
                ZDZ.DE<HSE>(this.SetCharacterPromo),
                ZDZ.DE<ZSE>(this.SetStayOffer),
                ZDZ.DE<ZXE>(this.SetOfferQueue),
                ZDZ.DE<YAE>(this.SetBoost)
            });
        }
        [UsedImplicitly]
        private void Update()
        {
            if (!this.player.ZC)
            {
                return;
            }
            this.UpdateLotteryButton();
            this.UpdateStayOffer();
            this.UpdateCharacterPromo();
            // The missions label is refreshed only while missions are enabled in config and
            // ZE.IsActive() is true.
            if (this.config.HE.IE.Z)
            {
                if (this.ZE.IsActive())
                {
                    this.UpdateMissionsLabel();
                }
            }
            // Retries an offer that TryShowOffer deferred because the queue was empty.
            if (this.offerCheckPending)
            {
                this.TryShowOffer();
            }
        }
        [UsedImplicitly]
        private void OnEnable()
        {
            WRE.HE(this.Z);
            // Drops any character left by an earlier hint, so Z no longer acts on it after the
            // screen is re-enabled.
            this.pendingCharacterName = null;
            // Forces UpdateLotteryButton to redraw on the next Update even if the cooldown has not
            // changed. The missions and stay-offer caches are not reset here.
            this.lastLotteryCooldown = -1;
            this.UpdateSelectedCharacter(this.ui.CE.SelectedCharacterName);
            this.player.ZZ += new Action<string>(this.UpdateSelectedCharacter);
            this.AddListeners();
        }
        [UsedImplicitly]
        private void OnDisable()
        {
            this.RemoveListeners();
            this.player.ZZ -= new Action<string>(this.UpdateSelectedCharacter);
        }
        private void AddListeners()
        {
            // Z acts on the character left by the upgrade or evolve hint, if there is one, before
            // it calls ui.XZ.
            this.Z.onClick.AddListener(() =>
            {
                this.sound.XE(SoundType.Tap, null);
                if (!string.IsNullOrEmpty(this.pendingCharacterName))
                {
                    this.ui.CE.DE.TZ(this.pendingCharacterName, false);
                }
                this.ui.XZ();
            });
            this.HE.onClick.AddListener(() =>
            {
                WRE.HE(this.HE);
                this.sound.XE(SoundType.Tap, null);
                this.ui.VZ();
            });
            // The missions config is read once here and captured by the listener. If missions are
            // disabled, ZE gets no listener.
            EQE missions = this.config.HE.IE;
            if (missions.Z)
            {
                this.ZE.onClick.AddListener(() =>
                {
                    this.sound.XE(SoundType.Tap, null);
                    this.ui.UD(missions, new Action(this.QZ));
                    WRE.HE(this.ZE);
                });
            }
            this.EE.onClick.AddListener(() =>
            {
                this.sound.XE(SoundType.Tap, null);
                this.ui.IZ();
            });
            this.NE.onClick.AddListener(() =>
            {
                this.sound.XE(SoundType.Tap, null);
                WRE.HE(this.NE);
                // A positive cooldown from TD(false) is handed to ui.ZD; zero or less goes no
                // further here.
                int cooldown = this.player.TD(false);
                if (cooldown > 0)
                {
                    this.ui.ZD(cooldown);
                }
            });
            this.GE.onClick.AddListener(() =>
            {
                this.sound.XE(SoundType.Tap, null);
                this.ui.BD(this.characterPromo, this.config);
                this.characterPromo.DZ();
            });
            this.BE.onClick.AddListener(() =>
            {
                this.sound.XE(SoundType.Tap, null);
                this.ui.LD(this.config, this.stayOffer);
                // Marks the stay offer as shown, so TryShowOffer does not open it again on its
                // own.
                this.stayOfferShown = true;
            });
        }
        /// <summary>
        /// RemoveAllListeners also drops any other runtime listeners on these buttons, but it
        /// leaves listeners set in the Inspector.
        /// </summary>
        private void RemoveListeners()
        {
            this.Z.onClick.RemoveAllListeners();
            this.HE.onClick.RemoveAllListeners();
            this.ZE.onClick.RemoveAllListeners();
            this.EE.onClick.RemoveAllListeners();
            this.NE.onClick.RemoveAllListeners();
            this.GE.onClick.RemoveAllListeners();
            this.BE.onClick.RemoveAllListeners();
        }
        private void ShowNextHint()
        {
            // While activities switch automatically, neither hints nor highlights change, and
            // PreviousPosition is kept for a later call.
            if (this.ui.AutomaticallySwitchingActivities)
            {
                return;
            }
            // Reading and clearing the value here means it affects only this one pass.
            System.Nullable<int> position = PreviousPosition;
            PreviousPosition = null;
            // Example: position 7 passes true and allows the boost highlight; a null position or 5
            // passes false.
            this.UpdateButtonHighlights(position.HasValue && position.Value >= 6);
            // The first method that shows something returns, so each call shows at most one hint,
            // one offer or the rating prompt.
            if (this.TryShowFriendlyTournamentsHint())
            {
                return;
            }
            if (this.TryShowGlobalTournamentsHint())
            {
                return;
            }
            if (this.TryShowTierUnlockedHint())
            {
                return;
            }
            if (this.TryShowBuyCharacterHint())
            {
                return;
            }
            // OZ and WZ are called with false here, so they require the GE screen and, on close,
            // leave a pending character for Z.
            if (this.OZ(false))
            {
                return;
            }
            if (this.WZ(false))
            {
                return;
            }
            if (this.TryShowMissionsHint())
            {
                return;
            }
            // If the queue is empty, TryShowOffer sets offerCheckPending and returns false, so the
            // boost hint below can still show in this pass.
            if (this.TryShowOffer())
            {
                return;
            }
            if (this.TryShowBoostHint())
            {
                return;
            }
            // This equals position == 1: a null position gives GetValueOrDefault 0 and fails.
            // UniRate then decides whether to prompt.
            if (position.GetValueOrDefault() == 1 && position.HasValue && UniRate.Instance.ShouldPromptForRating())
            {
                UniRate.Instance.PromptIfNetworkAvailable();
            }
        }
        /// <summary>
        /// While player.CC(0) holds and NG reports FirstCharacter, picks one of three WRE calls for
        /// HE; otherwise it calls WRE.HE. It then sets the boost button while ui.GE is the current
        /// screen.
        /// </summary>
        private void UpdateButtonHighlights(bool a)
        {
            if (this.player.CC(0) && this.player.NG("FirstCharacter"))
            {
                bool canBuy = this.config.HE.OE.UE(this.player);
                // Example: JZ 250, RZ 3 and canBuy false take WRE.EE. JZ 250, RZ 5 and canBuy
                // false fall through to WRE.ZE. canBuy true always takes WRE.DE.
                if (this.player.JZ < 300 && this.player.RZ <= 4 && !canBuy)
                {
                    WRE.EE(this.HE);
                }
                else if (canBuy)
                {
                    WRE.DE(this.HE);
                }
                else
                {
                    WRE.ZE(this.HE);
                }
            }
            else
            {
                WRE.HE(this.HE);
            }
            if (this.player.NG("Boost") && this.ui.EZ == this.ui.GE && this.boost.UE)
            {
                if (a && !this.boost.BE && this.boost.LE)
                {
                    WRE.EE(this.ui.GE.DE.EE);
                }
                else
                {
                    WRE.HE(this.ui.GE.DE.EE);
                }
            }
        }
        /// <summary>
        /// Shows only on the ui.JE screen, once player.XZ reaches config.HE.QE.Z, and only while NG
        /// does not report its key.
        /// </summary>
        private bool TryShowFriendlyTournamentsHint()
        {
            int requiredLevel = this.config.HE.QE.Z;
            if (this.player.NG("FriendlyTournaments") || this.player.XZ < requiredLevel || this.ui.EZ != this.ui.JE)
            {
                return false;
            }
            this.ui.HD("FriendlyTournaments", new WTE("speech.friendlytournaments"), false, true, new Action(this.OnFriendlyTournamentsHintClosed));
            return true;
        }
        /// <summary>
        /// Follows the same rule as the friendly hint, using config.HE.ME.Z. Closing it also calls
        /// OZ on the SEZ instance from EDZ.
        /// </summary>
        private bool TryShowGlobalTournamentsHint()
        {
            int requiredLevel = this.config.HE.ME.Z;
            if (this.player.NG("GlobalTournaments") || this.player.XZ < requiredLevel || this.ui.EZ != this.ui.JE)
            {
                return false;
            }
            this.ui.HD("GlobalTournaments", new WTE("speech.globaltournaments"), false, true, new Action(this.OnGlobalTournamentsHintClosed));
            return true;
        }
        /// <summary>
        /// Needs the ui.GE screen and boost.UE. Closing it also calls ui.GE.DE.YE and WRE.EE on the
        /// boost button.
        /// </summary>
        private bool TryShowBoostHint()
        {
            if (this.player.NG("Boost") || this.ui.EZ != this.ui.GE || !this.boost.UE)
            {
                return false;
            }
            this.ui.HD("Boost", new WTE("speech.boostintro"), true, true, new Action(this.OnBoostHintClosed));
            return true;
        }
        /// <summary>
        /// Shows only when player.XZ equals the lowest tier BZ above 1. Below that value it waits;
        /// above it, the key goes to FG without the hint being shown.
        /// </summary>
        private bool TryShowTierUnlockedHint()
        {
            if (this.player.NG("FirstTier") || this.ui.EZ != this.ui.GE)
            {
                return false;
            }
            BQE firstTier = null;
            // Keeps the tier with the smallest BZ greater than 1. Example: BZ values 1, 3 and 5
            // pick 3. On equal BZ, the first tier met in Values order is kept.
            foreach (BQE tier in this.config.HE.BE.Values)
            {
                if (tier.BZ > 1)
                {
                    if (firstTier == null || firstTier.BZ > tier.BZ)
                    {
                        firstTier = tier;
                    }
                }
            }
            // If no tier has a BZ above 1, this hint never shows.
            if (firstTier == null || this.player.XZ < firstTier.BZ)
            {
                return false;
            }
            // Example: with a lowest tier of 3, XZ 4 marks the key done silently, and XZ 2 returns
            // false and leaves the hint for later.
            if (this.player.XZ > firstTier.BZ)
            {
                this.player.FG("FirstTier");
                return false;
            }
            this.ui.HD("TierUnlocked", new WTE("speechbubble.tierunlocked", new WTE(OTE.ED(firstTier.DZ))), true, true, () =>
            {
                this.ui.GE.DE.ME(firstTier);
                this.player.FG("FirstTier");
            });
            return true;
        }
        private bool TryShowBuyCharacterHint()
        {
            if (this.player.NG("FirstCharacter") || this.ui.EZ != this.ui.GE)
            {
                return false;
            }
            // Example: a price of 500 and config.HE.EE of 200 give maxLevel 1 + 2 = 3 by integer
            // division, so XZ 4 marks the key done without showing. config.HE.EE must be non-zero.
            int price = this.config.HE.OE.Z[0];
            int maxLevel = 1 + price / this.config.HE.EE;
            if (this.player.XZ > maxLevel)
            {
                this.player.FG("FirstCharacter");
                return false;
            }
            // Within the level bound, the hint waits until JZ reaches the price.
            if (this.player.JZ < price)
            {
                return false;
            }
            this.ui.HD("BuyCharacter", new WTE("speech.canbuycharacter"), true, true, new Action(this.OnBuyCharacterHintClosed));
            WRE.EE(this.HE);
            return true;
        }
        /// <summary>
        /// Offers the upgrade hint for the Base character. With a true, the GE screen check is
        /// skipped and closing calls ui.CE.DE.ZZ("Base"). With a false, closing calls WRE.EE on Z
        /// and stores the name in pendingCharacterName.
        /// </summary>
        public bool OZ(bool a)
        {
            if (this.player.NG("FirstUpgrade") || (!a && this.ui.EZ != this.ui.GE))
            {
                return false;
            }
            UXE character = this.config.HE.LE["Base"];
            RAE level = this.player.LK(character.HE);
            int currentLevel = level.Z;
            System.Nullable<int> cost = this.config.HE.WE.UE(character.EE, currentLevel);
            // Needs a cost, level.OE accepting the config, and IZ of at least 1.5 times the cost,
            // compared as a float. Example: a cost of 200 needs IZ 300; a cost of 201 needs 301.5,
            // so 301 fails.
            if (!cost.HasValue || this.player.IZ < cost.Value * 1.5f || !level.OE(this.config.HE.WE))
            {
                return false;
            }
            this.ui.HD("Upgrade", new WTE("speech.canupgradecharacter"), true, true, () =>
            {
                this.player.FG("FirstUpgrade");
                if (a)
                {
                    this.ui.CE.DE.ZZ("Base");
                }
                else
                {
                    WRE.EE(this.Z);
                    this.pendingCharacterName = character.HE;
                }
            });
            return true;
        }
        /// <summary>
        /// Follows the same flow and close behaviour as OZ, for the evolve hint.
        /// </summary>
        public bool WZ(bool a)
        {
            if (this.player.NG("Evolve") || (!a && this.ui.EZ != this.ui.GE))
            {
                return false;
            }
            UXE selected = this.ui.CE.DG;
            string[] owned = this.player.SZ;
            RAE selectedLevel = this.player.LK(selected.HE);
            UXE character;
            RAE level;
            // The selected character is preferred when its level has GE set and OE accepts the
            // config. Otherwise the first character in player.SZ order that meets the same test is
            // used.
            if (selectedLevel.GE && selectedLevel.OE(this.config.HE.WE))
            {
                character = selected;
                level = selectedLevel;
            }
            else if (!this.TryFindEvolvableCharacter(owned, out character, out level))
            {
                return false;
            }
            System.Nullable<int> cost = this.config.HE.WE.UE(character.EE, level.Z);
            // Uses the same 1.5 times cost rule as OZ.
            if (!cost.HasValue || this.player.IZ < cost.Value * 1.5f)
            {
                return false;
            }
            this.ui.HD("Evolve", new WTE("speech.canevolvecharacter"), true, true, () =>
            {
                this.player.FG("Evolve");
                if (a)
                {
                    this.ui.CE.DE.ZZ(character.HE);
                }
                else
                {
                    WRE.EE(this.Z);
                    this.pendingCharacterName = character.HE;
                }
            });
            return true;
        }
        private bool TryShowMissionsHint()
        {
            // Needs missions enabled in config, player.XZ of at least 3, and the GE screen.
            if (!this.config.HE.IE.Z || this.player.NG("Missions") || this.player.XZ < 3 || this.ui.EZ != this.ui.GE)
            {
                return false;
            }
            this.ui.HD("Missions", new WTE("speech.missionsintro"), true, true, new Action(this.OnMissionsHintClosed));
            return true;
        }
        /// <summary>
        /// Redraws only when player.AG changes. A positive countdown shows a timer. Zero or less
        /// shows the new-missions label and calls WRE.ZE on ZE unless WRE.I already reports it.
        /// </summary>
        private void UpdateMissionsLabel()
        {
            int countdown = this.player.AG();
            if (countdown == this.lastMissionCount)
            {
                return;
            }
            this.lastMissionCount = countdown;
            if (countdown > 0)
            {
                this.DE.KZ("missions.newin.label", OTE.MZ(countdown));
                return;
            }
            if (!WRE.I(this.ZE))
            {
                WRE.ZE(this.ZE);
            }
            this.DE.KZ("missions.newavailable.label");
        }
        /// <summary>
        /// Returns false without marking a retry while activities switch automatically.
        /// </summary>
        private bool TryShowOffer()
        {
            if (this.ui.AutomaticallySwitchingActivities)
            {
                return false;
            }
            if (this.offerQueue.BE.Count == 0)
            {
                this.offerCheckPending = true;
                return false;
            }
            this.offerCheckPending = false;
            this.stayOffer.WE();
            // The stay offer takes precedence. The promo is offered only while stayOffer.BE is
            // false, and the stay offer opens on its own only once until HD is called.
            if (this.stayOffer.BE && !this.stayOfferShown)
            {
                this.ui.LD(this.config, this.stayOffer);
                this.stayOfferShown = true;
                return true;
            }
            if (this.characterPromo.IE && !this.stayOffer.BE && this.characterPromo.XE)
            {
                this.ui.BD(this.characterPromo, this.config);
                this.characterPromo.DZ();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Counts the missions in player.VZ whose state is TTE.HE or TTE.EE and writes that count
        /// over a fixed 3. Example: states HE, EE and another give "2 / 3", one WRE.ZE call for the
        /// first HE, and no WRE.EE. An empty list gives "0 / 3" and counts as all done.
        /// </summary>
        public void QZ()
        {
            if (!this.config.HE.IE.Z)
            {
                return;
            }
            bool allDone = true;
            bool highlighted = false;
            int doneCount = 0;
            for (int i = 0; i < this.player.VZ.Count; i++)
            {
                TTE state = this.player.VZ[i].GE;
                if (state == TTE.HE || state == TTE.EE)
                {
                    doneCount++;
                }
                else
                {
                    allDone = false;
                }
                if (!highlighted && state == TTE.HE)
                {
                    highlighted = true;
                    WRE.ZE(this.ZE);
                }
            }
            this.KE.CZ = string.Format("{0} / 3", doneCount);
            // WRE.EE on ZE needs every mission to be done and player.AG to be zero or less.
            if (allDone && this.player.AG() <= 0)
            {
                WRE.EE(this.ZE);
            }
        }
        /// <summary>
        /// Redraws only when player.TG changes. Zero or less makes the button interactable with
        /// color EE, shows the free label and calls WRE.ZE. A positive value disables the button,
        /// shows the timer, and calls WRE.HE if WRE.I reports it.
        /// </summary>
        private void UpdateLotteryButton()
        {
            int cooldown = this.player.TG();
            if (cooldown == this.lastLotteryCooldown)
            {
                return;
            }
            bool isFree = cooldown <= 0;
            IEZ colorToggle = this.NE.GetComponent<IEZ>();
            colorToggle.BE(isFree ? ButtonColor.EE : ButtonColor.DE);
            this.NE.interactable = isFree;
            if (isFree)
            {
                this.FE.KZ("lottery.free.button");
                WRE.ZE(this.NE);
            }
            else
            {
                this.FE.GZ(OTE.MZ(cooldown));
                if (WRE.I(this.NE))
                {
                    WRE.HE(this.NE);
                }
            }
            this.lastLotteryCooldown = cooldown;
        }
        private void UpdateCharacterPromo()
        {
            int countdown = this.characterPromo.PE();
            if (countdown == this.lastPromoCountdown)
            {
                return;
            }
            // The promo button shows while the promo's IE and QE hold and stayOffer.BE is false.
            // Its sprite, label and color come from the promoted character's config entry.
            bool visible = this.characterPromo.IE && this.characterPromo.QE && !this.stayOffer.BE;
            this.GE.gameObject.SetActive(visible);
            if (visible)
            {
                UXE character = this.config.HE.LE[this.characterPromo.UE.HE];
                this.UE.sprite = character.QZ(false);
                this.CE.KZ("offer.characterpromo.countdown.label", OTE.MZ(countdown));
                this.ApplyPromoColor(character.FE);
            }
        }
        /// <summary>
        /// lastStayOfferCountdown is updated only while the stay offer is visible, so while it is
        /// hidden this method runs on every frame where YG differs from the last visible value.
        /// </summary>
        private void UpdateStayOffer()
        {
            int countdown = this.player.YG();
            if (countdown == this.lastStayOfferCountdown)
            {
                return;
            }
            bool visible = this.stayOffer.BE;
            this.BE.gameObject.SetActive(visible);
            if (visible)
            {
                this.lastStayOfferCountdown = countdown;
                this.LE.KZ("offer.stayinthegame.countdown.label", OTE.MZ(countdown));
            }
        }
        /// <summary>
        /// A scheme with no case here leaves the button color unchanged.
        /// </summary>
        private void ApplyPromoColor(CharacterPromoColorScheme a)
        {
            IEZ colorToggle = this.GE.GetComponent<IEZ>();
            switch (a)
            {
                case CharacterPromoColorScheme.HE:
                    colorToggle.BE(ButtonColor.KE);
                    break;
                case CharacterPromoColorScheme.Z:
                    colorToggle.BE(ButtonColor.HE);
                    break;
                case CharacterPromoColorScheme.I:
                    colorToggle.BE(ButtonColor.GE);
                    break;
                case CharacterPromoColorScheme.EE:
                    colorToggle.BE(ButtonColor.ZE);
                    break;
                case CharacterPromoColorScheme.ZE:
                    colorToggle.BE(ButtonColor.I);
                    break;
                case CharacterPromoColorScheme.DE:
                    colorToggle.BE(ButtonColor.CE);
                    break;
                case CharacterPromoColorScheme.KE:
                    colorToggle.BE(ButtonColor.UE);
                    break;
                case CharacterPromoColorScheme.GE:
                    colorToggle.BE(ButtonColor.BE);
                    break;
                case CharacterPromoColorScheme.CE:
                    colorToggle.BE(ButtonColor.LE);
                    break;
            }
        }
        /// <summary>
        /// Handles player.ZZ and the call in OnEnable, passing the flag from player.NK to QZ for
        /// the sprite.
        /// </summary>
        private void UpdateSelectedCharacter(string a)
        {
            UXE character = this.ui.CE.GG(a);
            this.I.sprite = character.QZ(this.player.NK(a));
        }
        /// <summary>
        /// Returns the first name in a whose level has GE set and OE accepts the config. If none
        /// matches, both out values are null.
        /// </summary>
        private bool TryFindEvolvableCharacter(System.Collections.Generic.IEnumerable<string> a, out UXE b, out RAE c)
        {
            foreach (string name in a)
            {
                RAE level = this.player.LK(name);
                if (level.GE && level.OE(this.config.HE.WE))
                {
                    b = this.ui.CE.GG(name);
                    c = level;
                    return true;
                }
            }
            b = null;
            c = null;
            return false;
        }
        public void PZ(TopLeftButtonMode a, bool b, bool c)
        {
            bool missionsEnabled = this.config != null && this.config.HE.IE.Z;
            bool missionsUnlocked = this.player != null && this.player.ZC && this.player.NG("Missions");
            this.ZE.gameObject.SetActive(missionsEnabled && missionsUnlocked && a == TopLeftButtonMode.I);
            this.EE.gameObject.SetActive(a == TopLeftButtonMode.HE);
            this.Z.gameObject.SetActive(b);
            if (c)
            {
                PZZ.Z(this, new Action(this.ShowNextHint));
            }
            this.QZ();
        }
        /// <summary>
        /// Lets TryShowOffer open the stay offer on its own again.
        /// </summary>
        public void HD()
        {
            this.stayOfferShown = false;
        }
        /// <summary>
        /// These setters are the ones handed to EDZ in Awake, and each one only stores its
        /// argument.
        /// </summary>
        private void SetUi(OIE a)
        {
            this.ui = a;
        }
        private void SetSound(TJE a)
        {
            this.sound = a;
        }
        private void SetPlayer(VSE a)
        {
            this.player = a;
        }
        private void SetConfig(XXE a)
        {
            this.config = a;
        }
        private void SetCharacterPromo(HSE a)
        {
            this.characterPromo = a;
        }
        private void SetStayOffer(ZSE a)
        {
            this.stayOffer = a;
        }
        private void SetOfferQueue(ZXE a)
        {
            this.offerQueue = a;
        }
        private void SetBoost(YAE a)
        {
            this.boost = a;
        }
        /// <summary>
        /// Each close callback passes FG the same key that its TryShow method tests with NG.
        /// </summary>
        private void OnFriendlyTournamentsHintClosed()
        {
            this.player.FG("FriendlyTournaments");
        }
        private void OnGlobalTournamentsHintClosed()
        {
            this.player.FG("GlobalTournaments");
            EDZ.HE<SEZ>().OZ();
        }
        private void OnBoostHintClosed()
        {
            this.player.FG("Boost");
            this.ui.GE.DE.YE();
            WRE.EE(this.ui.GE.DE.EE);
        }
        private void OnBuyCharacterHintClosed()
        {
            this.player.FG("FirstCharacter");
        }
        /// <summary>
        /// Activates ZE right away instead of waiting for the next PZ call, then calls FG and EG
        /// and applies WRE.EE to ZE.
        /// </summary>
        private void OnMissionsHintClosed()
        {
            this.ZE.gameObject.SetActive(true);
            this.player.FG("Missions");
            this.player.EG();
            WRE.EE(this.ZE);
        }
    }
}
