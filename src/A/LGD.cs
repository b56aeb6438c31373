/*
 * Drives a panel of buttons and labels. Awake registers setters through QFN.VD to receive eight
 * collaborators. OnEnable and OnDisable wire and unwire the click handlers and the player's LD
 * event, and Update refreshes the lottery, stay-offer, promo and mission countdowns once
 * player.get_UE() is true. LN, called from outside, sets which buttons are visible, can hand
 * ShowNextHint to KFN.I, and recounts missions. ShowNextHint walks a fixed priority chain of
 * one-time hints, each checked with LB and recorded with QB, and shows at most one per call.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class LGD : MonoBehaviour
    {
        public Button I;
        public Image Z;
        public Button FD;
        public Button DD;
        public MNN ND;
        public MNN VD;
        public Button BD;
        public MNN ED;
        public Image WD;
        public Button YD;
        public MNN AD;
        public Button TD;
        public MNN XD;
        /// <summary>
        /// Set once the stay offer has been opened, by the YD button or by TryShowOffers, so
        /// TryShowOffers won't open it again; QN clears it.
        /// </summary>
        private bool stayOfferShown;
        private string pendingCharacterName;
        /// <summary>
        /// True after TryShowOffers found the store's YD empty; Update then retries TryShowOffers
        /// every frame until the store has entries.
        /// </summary>
        private bool offersPending;
        private FZD activities;
        private QZD sounds;
        private USD player;
        private GUD gameData;
        private GPD characterPromo;
        private LPD stayOffer;
        private AUD store;
        private HPD boost;
        /// <summary>
        /// Handed in from outside through PreviousPosition and consumed by ShowNextHint, which
        /// reads it and then clears it.
        /// </summary>
        private int? previousPosition;
        /// <summary>
        /// Last values drawn by each countdown, starting at -1 so the first check redraws; equal
        /// values skip the update.
        /// </summary>
        private int lastLotterySeconds = -1;
        private int lastMissionSeconds = -1;
        private int lastPromoSeconds = -1;
        private int lastStayOfferSeconds = -1;

        /// <summary>
        /// Setter is public but getter private, so outside code can only hand a value in.
        /// </summary>
        public int? PreviousPosition
        {
            private get { return this.previousPosition; }
            set { this.previousPosition = value; }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Each FDN entry pairs a dependency type with its setter. The fields stay null until
            // those setters run, which is why RN and LN check gameData and player for null.
            QFN.VD<LGD>(this, new FDN[]
            {
                FDN.VD<FZD>(new Action<FZD>(this.SetActivities)),
                FDN.VD<QZD>(new Action<QZD>(this.SetSounds)),
                FDN.VD<USD>(new Action<USD>(this.SetPlayer)),
                FDN.VD<GUD>(new Action<GUD>(this.SetGameData)),
                FDN.VD<GPD>(new Action<GPD>(this.SetCharacterPromo)),
                FDN.VD<LPD>(new Action<LPD>(this.SetStayOffer)),
                FDN.VD<AUD>(new Action<AUD>(this.SetStore)),
                FDN.VD<HPD>(new Action<HPD>(this.SetBoost))
            });
        }

        [UsedImplicitly]
        private void Update()
        {
            // Nothing refreshes until player.get_UE() is true. After that the three countdowns run
            // every frame, and the missions label only while missions are enabled and DD is
            // active.
            if (!this.player.get_UE())
            {
                return;
            }

            this.UpdateLotteryButton();
            this.UpdateStayOffer();
            this.UpdateCharacterPromo();
            if (this.gameData.FD.MD.I && this.DD.IsActive())
            {
                this.UpdateMissionsLabel();
            }

            if (this.offersPending)
            {
                this.TryShowOffers();
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            FGD.FD(this.I);
            this.pendingCharacterName = null;
            this.lastLotterySeconds = -1;
            // Draws the selected character right away, then subscribes so each later LD
            // notification redraws it with the new name.
            this.UpdateCharacterImage(this.activities.WD.SelectedCharacterName);
            this.player.add_LD(new Action<string>(this.UpdateCharacterImage));
            this.AddListeners();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            this.player.remove_LD(new Action<string>(this.UpdateCharacterImage));
            this.RemoveListeners();
        }

        private void AddListeners()
        {
            // MN runs first; if an upgrade or evolve hint left a name behind, it is then passed to
            // activities.WD.ND.UN.
            this.I.onClick.AddListener(() =>
            {
                this.sounds.RD(SoundType.FN);
                this.activities.MN();
                if (!string.IsNullOrEmpty(this.pendingCharacterName))
                {
                    this.activities.WD.ND.UN(this.pendingCharacterName);
                }
            });
            this.FD.onClick.AddListener(() =>
            {
                FGD.FD(this.FD);
                this.sounds.RD(SoundType.FN);
                this.activities.HN();
            });
            // The missions handler is attached only when missions are enabled at enable time, and
            // it captures that ERD instance. RemoveListeners clears DD either way.
            ERD missions = this.gameData.FD.MD;
            if (missions.I)
            {
                this.DD.onClick.AddListener(() =>
                {
                    this.sounds.RD(SoundType.FN);
                    this.activities.DV(missions, new Action(this.RN));
                    FGD.FD(this.DD);
                });
            }

            this.TD.onClick.AddListener(() =>
            {
                this.sounds.RD(SoundType.FN);
                FGD.FD(this.TD);
                // MV(false) returns a reward; only a positive value reaches activities.KN, so zero
                // or less just plays the sound.
                int reward = this.player.MV(false);
                if (reward > 0)
                {
                    this.activities.KN(reward);
                }
            });
            this.BD.onClick.AddListener(() =>
            {
                this.sounds.RD(SoundType.FN);
                this.activities.NV(this.characterPromo, this.gameData);
                this.characterPromo.FN();
            });
            this.YD.onClick.AddListener(() =>
            {
                this.sounds.RD(SoundType.FN);
                this.activities.VV(this.gameData, this.stayOffer);
                this.stayOfferShown = true;
            });
        }

        private void RemoveListeners()
        {
            // RemoveAllListeners drops the listeners added from script, which covers everything
            // AddListeners attaches.
            this.I.onClick.RemoveAllListeners();
            this.FD.onClick.RemoveAllListeners();
            this.DD.onClick.RemoveAllListeners();
            this.TD.onClick.RemoveAllListeners();
            this.BD.onClick.RemoveAllListeners();
            this.YD.onClick.RemoveAllListeners();
        }

        private void ShowNextHint()
        {
            // Returns before touching PreviousPosition, so the stored value survives for a later
            // call.
            if (this.activities.AutomaticallySwitchingActivities)
            {
                return;
            }

            // Read once and cleared, so a later call without a new value sees null. A position of
            // 6 or more turns on the boost highlight: 7 gives true, while 5 or null gives false.
            int? position = this.PreviousPosition;
            this.PreviousPosition = new int?();
            this.UpdateHighlights(position.HasValue && position.Value >= 6);
            // Hints run in a fixed priority order, and the first one shown ends the call.
            // Reordering these checks changes which hint a player sees first.
            if (this.TryShowFriendlyTournamentsIntro())
            {
                return;
            }

            if (this.TryShowTierUnlocked())
            {
                return;
            }

            if (this.TryShowCharacterPurchaseHint())
            {
                return;
            }

            if (this.TryShowUpgradeHint())
            {
                return;
            }

            if (this.TryShowEvolveHint())
            {
                return;
            }

            if (this.TryShowMissionsIntro())
            {
                return;
            }

            if (this.TryShowOffers())
            {
                return;
            }

            if (this.TryShowBoostIntro())
            {
                return;
            }

            // The rating prompt is reached only when no hint showed and the position was exactly
            // 1. A null position compares unequal to 1, so it returns here.
            if (position != 1 || !UniRate.Instance.ShouldPromptForRating())
            {
                return;
            }

            UniRate.Instance.PromptIfNetworkAvailable();
        }

        private void UpdateHighlights(bool highlightBoost)
        {
            // When JE() holds and FirstCharacter is recorded, FD gets FGD.DD only if get_MN() is
            // below 300, get_RN() is at most 4 and TD.TD(player) is false. For example, MN 250, RN
            // 3 and not owned gives DD, while MN 300 gives ND.
            if (this.player.JE() && this.player.LB("FirstCharacter"))
            {
                bool characterOwned = this.gameData.FD.TD.TD(this.player);
                if (this.player.get_MN() < 300 && this.player.get_RN() <= 4 && !characterOwned)
                {
                    FGD.DD(this.FD);
                }
                else
                {
                    FGD.ND(this.FD);
                }
            }
            else
            {
                FGD.FD(this.FD);
            }

            // Applies only once the Boost intro is recorded, activity ED is current and
            // boost.get_YD() holds. Then highlightBoost together with !get_AD() and get_TD()
            // chooses FGD.DD for the boost button; any other combination gets FGD.FD.
            if (this.player.LB("Boost") && this.activities.get_FN() == this.activities.ED &&
                this.boost.get_YD())
            {
                if (highlightBoost && !this.boost.get_AD() && this.boost.get_TD())
                {
                    FGD.DD(this.activities.ED.ND.DD);
                }
                else
                {
                    FGD.FD(this.activities.ED.ND.DD);
                }
            }
        }

        private bool TryShowFriendlyTournamentsIntro()
        {
            // Skipped if already recorded, if below level UD.I, or outside activity RD. The flag
            // is written by the close callback, not here.
            int requiredLevel = this.gameData.FD.UD.I;
            if (this.player.LB("FriendlyTournaments") ||
                this.player.get_ON() < requiredLevel ||
                this.activities.get_FN() != this.activities.RD)
            {
                return false;
            }

            this.activities.SN(new IHD("speech.friendlytournaments"), true, true, new Action(this.OnFriendlyTournamentsIntroClosed));
            return true;
        }

        private bool TryShowBoostIntro()
        {
            if (this.player.LB("Boost") || this.activities.get_FN() != this.activities.ED || !this.boost.get_YD())
            {
                return false;
            }

            this.activities.SN(new IHD("speech.boostintro"), true, true, new Action(this.OnBoostIntroClosed));
            return true;
        }

        private bool TryShowTierUnlocked()
        {
            if (this.player.LB("FirstTier") || this.activities.get_FN() != this.activities.ED)
            {
                return false;
            }

            // Picks the tier with the smallest AN above 1 and ignores AN of 1 or less. For
            // example, AN values 1, 5 and 3 select the tier with AN 3.
            ORD firstTier = null;
            foreach (ORD tier in this.gameData.FD.ED.Values)
            {
                if (tier.AN > 1)
                {
                    if (firstTier == null || firstTier.AN > tier.AN)
                    {
                        firstTier = tier;
                    }
                }
            }

            // Below that level, nothing happens yet and no flag is set.
            if (firstTier == null || this.player.get_ON() < firstTier.AN)
            {
                return false;
            }

            // Above it the moment has passed, so the flag is set silently. At exactly that level
            // the bubble names the tier, and on close it calls PD and sets the flag.
            if (this.player.get_ON() > firstTier.AN)
            {
                this.player.QB("FirstTier");
                return false;
            }

            IHD message = new IHD("speechbubble.tierunlocked", new IHD(OHD.NV(firstTier.NN)));
            this.activities.SN(message, true, true, () =>
            {
                this.activities.ED.ND.PD(firstTier);
                this.player.QB("FirstTier");
            });
            return true;
        }

        private bool TryShowCharacterPurchaseHint()
        {
            if (this.player.LB("FirstCharacter") || this.activities.get_FN() != this.activities.ED)
            {
                return false;
            }

            int price = this.gameData.FD.TD.I[0];
            // Integer division: price 1000 with FD 300 gives 1 + 3 = 4, so at level 5 the flag is
            // set without showing anything.
            int maxLevel = 1 + price / this.gameData.FD.FD;
            if (this.player.get_ON() > maxLevel)
            {
                this.player.QB("FirstCharacter");
                return false;
            }

            // At or below maxLevel, the hint waits until get_MN() reaches the price, then shows
            // and applies FGD.DD to FD.
            if (this.player.get_MN() < price)
            {
                return false;
            }

            this.activities.SN(new IHD("speech.canbuycharacter"), true, true, new Action(this.OnCharacterHintClosed));
            FGD.DD(this.FD);
            return true;
        }

        private bool TryShowUpgradeHint()
        {
            if (this.player.LB("FirstUpgrade") || this.activities.get_FN() != this.activities.ED)
            {
                return false;
            }

            IUD selected = this.activities.WD.get_WB();
            IUD baseCharacter = this.activities.WD.AB("Base");
            // Uses the selected character only when its DD is 1, otherwise the one named "Base".
            // Its cost comes from XD.VD for that DD and the character's current level.
            IUD character = selected.DD == 1 ? selected : baseCharacter;
            int level = this.player.NB(character.FD).I;
            int? cost = this.gameData.FD.XD.VD(character.DD, level);
            // A null cost skips the hint. Otherwise get_XN() must be at least 1.5 times the cost:
            // cost 200 needs 300, so 299 stays silent.
            if (!cost.HasValue || this.player.get_XN() < cost.Value * 1.5f)
            {
                return false;
            }

            this.activities.SN(new IHD("speech.canupgradecharacter"), true, true, () =>
            {
                this.player.QB("FirstUpgrade");
                FGD.DD(this.I);
                if (character.get_ON())
                {
                    this.pendingCharacterName = character.FD;
                }
            });
            return true;
        }

        private bool TryShowEvolveHint()
        {
            if (this.player.LB("Evolve") || this.activities.get_FN() != this.activities.ED)
            {
                return false;
            }

            IUD selected = this.activities.WD.get_WB();
            string[] ownedCharacters = this.player.get_UN();
            PPD selectedProgress = this.player.NB(selected.FD);
            IUD character;
            PPD progress;
            // Prefers the selected character when its progress reports get_VD(). Otherwise it
            // takes the first owned one from get_UN() whose progress does, and gives up if none
            // does.
            if (selectedProgress.get_VD())
            {
                character = selected;
                progress = selectedProgress;
            }
            else if (!this.FindEvolvableCharacter(ownedCharacters, out character, out progress))
            {
                return false;
            }

            // Same 1.5× threshold as the upgrade hint, using the chosen character's progress level
            // I.
            int? cost = this.gameData.FD.XD.VD(character.DD, progress.I);
            if (!cost.HasValue || this.player.get_XN() < cost.Value * 1.5f)
            {
                return false;
            }

            this.activities.SN(new IHD("speech.canevolvecharacter"), true, true, () =>
            {
                this.player.QB("Evolve");
                FGD.DD(this.I);
                this.pendingCharacterName = character.FD;
            });
            return true;
        }

        private bool TryShowMissionsIntro()
        {
            // Needs missions enabled, no Missions record, level 3 or more, and activity ED.
            if (!this.gameData.FD.MD.I || this.player.LB("Missions") || this.player.get_ON() < 3 ||
                this.activities.get_FN() != this.activities.ED)
            {
                return false;
            }

            this.activities.SN(new IHD("speech.missionsintro"), true, true, new Action(this.OnMissionsIntroClosed));
            return true;
        }

        private void UpdateMissionsLabel()
        {
            int seconds = this.player.YE();
            if (seconds == this.lastMissionSeconds)
            {
                return;
            }

            this.lastMissionSeconds = seconds;
            // A positive YE() shows the countdown. Zero or less shows the available text and
            // applies FGD.ND to DD when FGD.Z reports false.
            if (seconds > 0)
            {
                this.ND.EN("missions.newin.label", OHD.PN(seconds));
            }
            else
            {
                if (!FGD.Z(this.DD))
                {
                    FGD.ND(this.DD);
                }

                this.ND.EN("missions.newavailable.label");
            }
        }

        private bool TryShowOffers()
        {
            // Returns without changing offersPending, so a pending retry stays pending.
            if (this.activities.AutomaticallySwitchingActivities)
            {
                return false;
            }

            // Empty store entries mean offers aren't ready yet, and Update keeps retrying.
            if (this.store.YD.Count == 0)
            {
                this.offersPending = true;
                return false;
            }

            this.offersPending = false;
            // An available stay offer wins if it hasn't been shown since the last QN.
            if (this.stayOffer.get_YD() && !this.stayOfferShown)
            {
                this.activities.VV(this.gameData, this.stayOffer);
                this.stayOfferShown = true;
                return true;
            }

            // Otherwise the character promo opens only when get_XD and get_OD hold and no stay
            // offer is available.
            if (!this.characterPromo.get_XD() || this.stayOffer.get_YD() || !this.characterPromo.get_OD())
            {
                return false;
            }

            this.activities.NV(this.characterPromo, this.gameData);
            this.characterPromo.FN();
            return true;
        }

        public void RN()
        {
            // Guards against being called through LN before the dependencies arrive, or while
            // missions are disabled.
            if (this.gameData == null || this.player == null || !this.gameData.FD.MD.I)
            {
                return;
            }

            bool allDone = true;
            bool highlighted = false;
            int completed = 0;
            for (int index = 0; index < this.player.get_JN().Count; ++index)
            {
                PHD state = this.player.get_JN()[index].ED;
                // Missions in state FD or DD count as completed, and only the first FD mission
                // applies FGD.ND to DD. For example, states FD, DD and other give completed 2 and
                // allDone false, and DD is marked once.
                if (state == PHD.FD || state == PHD.DD)
                {
                    ++completed;
                }
                else
                {
                    allDone = false;
                }

                if (!highlighted && state == PHD.FD)
                {
                    highlighted = true;
                    FGD.ND(this.DD);
                }
            }

            this.VD.set_YN(string.Format("{0} / 3", completed));
            // DD gets FGD.DD only when every mission is FD or DD and YE() is 0 or less.
            if (!allDone || this.player.YE() > 0)
            {
                return;
            }

            FGD.DD(this.DD);
        }

        private void UpdateLotteryButton()
        {
            int seconds = this.player.WE();
            if (seconds == this.lastLotterySeconds)
            {
                return;
            }

            // WE() at 0 or below means free: colour DD, interactable, free text and FGD.ND. A
            // positive value such as 45 means colour VD, disabled, the countdown text, and FGD.FD
            // only if FGD.Z reports true.
            bool isFree = seconds <= 0;
            ButtonColor color;
            if (isFree)
            {
                color = ButtonColor.DD;
            }
            else
            {
                color = ButtonColor.VD;
            }

            this.TD.GetComponent<AQD>().AD(color);
            this.TD.interactable = isFree;
            if (isFree)
            {
                this.XD.EN("lottery.free.button");
                FGD.ND(this.TD);
            }
            else
            {
                this.XD.WN(OHD.PN(seconds));
                if (FGD.Z(this.TD))
                {
                    FGD.FD(this.TD);
                }
            }

            // Stored last, so later frames with the same value skip all of the above.
            this.lastLotterySeconds = seconds;
        }

        private void UpdateCharacterPromo()
        {
            int seconds = this.characterPromo.GD();
            if (seconds == this.lastPromoSeconds)
            {
                return;
            }

            // The stay offer takes precedence over the promo button. When visible, the image,
            // countdown and colour come from the character named by characterPromo.WD.FD.
            bool visible = this.characterPromo.get_XD() && this.characterPromo.get_ZD() && !this.stayOffer.get_YD();
            this.BD.gameObject.SetActive(visible);
            if (!visible)
            {
                return;
            }

            IUD character = this.gameData.FD.WD.get_ND(this.characterPromo.WD.FD);
            this.WD.sprite = character.RN(false);
            this.ED.EN("offer.characterpromo.countdown.label", OHD.PN(seconds));
            this.ApplyPromoColor(character.WD);
        }

        private void UpdateStayOffer()
        {
            int seconds = this.player.TE();
            if (seconds == this.lastStayOfferSeconds)
            {
                return;
            }

            // Seconds are stored only while the offer is visible. A hidden offer is therefore
            // rechecked every frame, and a visible one redraws once per change.
            bool visible = this.stayOffer.get_YD();
            this.YD.gameObject.SetActive(visible);
            if (!visible)
            {
                return;
            }

            this.lastStayOfferSeconds = seconds;
            this.AD.EN("offer.stayinthegame.countdown.label", OHD.PN(seconds));
        }

        private void ApplyPromoColor(CharacterPromoColorScheme scheme)
        {
            AQD component = this.BD.GetComponent<AQD>();
            switch (scheme)
            {
                case CharacterPromoColorScheme.FD:
                    component.AD(ButtonColor.BD);
                    break;
                case CharacterPromoColorScheme.I:
                    component.AD(ButtonColor.FD);
                    break;
                case CharacterPromoColorScheme.Z:
                    component.AD(ButtonColor.ED);
                    break;
            }
        }

        private void UpdateCharacterImage(string characterName)
        {
            IUD character = this.activities.WD.AB(characterName);
            // player.VB(characterName) decides which sprite variant RN returns.
            this.Z.sprite = character.RN(this.player.VB(characterName));
        }

        private bool FindEvolvableCharacter(IEnumerable<string> characterNames, out IUD character, out PPD progress)
        {
            // Returns the first name, in enumeration order, whose progress reports get_VD(). When
            // none does, both outputs are null.
            foreach (string characterName in characterNames)
            {
                PPD candidate = this.player.NB(characterName);
                if (candidate.get_VD())
                {
                    character = this.activities.WD.AB(characterName);
                    progress = candidate;
                    return true;
                }
            }

            character = null;
            progress = null;
            return false;
        }

        public void LN(bool showMissions, bool showCharacterButton, bool showHints)
        {
            // Null dependencies count as disabled. The missions button needs both flags plus the
            // caller's request.
            bool missionsEnabled = this.gameData != null && this.gameData.FD.MD.I;
            bool missionsUnlocked = this.player != null && this.player.get_UE() && this.player.LB("Missions");
            this.DD.gameObject.SetActive(missionsEnabled && missionsUnlocked && showMissions);
            this.I.gameObject.SetActive(showCharacterButton);
            if (showHints)
            {
                // The hint chain is handed to KFN.I with this behaviour rather than called
                // directly, while RN always runs now.
                KFN.I(this, new Action(this.ShowNextHint));
            }

            this.RN();
        }

        public void QN()
        {
            this.stayOfferShown = false;
        }

        private void SetActivities(FZD value)
        {
            this.activities = value;
        }

        private void SetSounds(QZD value)
        {
            this.sounds = value;
        }

        private void SetPlayer(USD value)
        {
            this.player = value;
        }

        private void SetGameData(GUD value)
        {
            this.gameData = value;
        }

        private void SetCharacterPromo(GPD value)
        {
            this.characterPromo = value;
        }

        private void SetStayOffer(LPD value)
        {
            this.stayOffer = value;
        }

        private void SetStore(AUD value)
        {
            this.store = value;
        }

        private void SetBoost(HPD value)
        {
            this.boost = value;
        }

        private void OnFriendlyTournamentsIntroClosed()
        {
            this.player.QB("FriendlyTournaments");
        }

        private void OnBoostIntroClosed()
        {
            this.player.QB("Boost");
            this.activities.ED.ND.KD();
            FGD.DD(this.activities.ED.ND.DD);
        }

        private void OnCharacterHintClosed()
        {
            this.player.QB("FirstCharacter");
        }

        private void OnMissionsIntroClosed()
        {
            // Shown directly, because LN shows DD only once the Missions flag exists, and that
            // flag is set on the next line.
            this.DD.gameObject.SetActive(true);
            this.player.QB("Missions");
            this.player.HB();
            FGD.DD(this.DD);
        }
    }
}
