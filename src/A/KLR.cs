/*
 * Drives a tournament screen. It shows a header with the player's name, avatar, time and rank, a
 * list of participant slots, and buttons whose visibility follows the claim state. Inject must run
 * before the object is first enabled, since OnEnable reads the injected state. Each Inject or
 * Refresh rebuilds the header and slots from the session. Update compares calcState, the span left
 * until _claimTimeUTC, with the last value seen and refreshes the hint text when it changes. When
 * that span reaches 0, Update also refreshes the buttons.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
    {
    public sealed class KLR : MonoBehaviour
        {
        public Button claimButton;
        public Button closeButton;

        public Button receiveRewardsButton;
        public ACA pendingRewardsCountT;

        // Header
        public ACA nameT;
        public Image avatarImage;
        public ACA timerT;
        public ACA rankT;

        // Top participants slots
        public ACA topParticipantsHintText;
        public Color topParticipantsHintColor;

        public TornadoTournamentItemView topParticipantViewPrefab;

        public GameObject participantsContent;
        public GameObject pendingRewardsRoot;
        public GameObject topParticipantsRoot;
        public HorizontalLayoutGroup topParticipantsHorizontalGroup;

        public Button chooseHeroesButton;
        public Image defaultHeroAvatar;
        public Button chooseTrailsButton;

        public TornadoTournamentDropItemController dropController;

        private MainScreen _mainScreen;
        private AudioSubsystem _soundController;
        private TournamentState _tournamentState;
        private ResourcesProvider _resourcesProvider;
        private PlayerProgress _playerProgress;
        private FacebookLoginHelper _facebookLoginHelper;
        /// <summary>
        /// Copied from the session in FillHeader; calcState counts down toward this value.
        /// </summary>
        private long _claimTimeUTC;
        /// <summary>
        /// Dependencies are stored only on the first Inject; later calls keep them and only refill
        /// the header.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// -1 never equals calcState, which is clamped at 0, so the next Update always refreshes.
        /// </summary>
        private int _prevState = -1;
        /// <summary>
        /// Holds the slots made by AddTopSlot; FillTopSlots destroys and clears them on each
        /// rebuild.
        /// </summary>
        private readonly List<GameObject> _topParticipantSlots = new List<GameObject>();

        [UsedImplicitly]
        private void OnEnable()
            {
            claimButton.onClick.AddListener(OnReceiveClicked);
            receiveRewardsButton.onClick.AddListener(OnReceiveRewardsClicked);
            closeButton.onClick.AddListener(OnCloseButtonClicked);
            chooseHeroesButton.onClick.AddListener(OnChooseHeroesClicked);
            chooseTrailsButton.onClick.AddListener(OnChooseTrailsClicked);

            // Refreshes button visibility on every open, since the claim state and pending rewards
            // may have changed while the screen was hidden.
            UpdateClaim();

            SetHeroAvatar(_tournamentState.heroes.SelectedCharacterName);
            SetTrailAvatar(_tournamentState.trails.SelectedTrailName);

            // Reset so the first Update after enabling refreshes the hint text, even if the
            // remaining span has not changed.
            _prevState = -1;
            // The screen aspect ratio, the 4:3 and 16:9 ratios, 30 and 150 go through MathMx.Z,
            // and the result is rounded to a whole spacing.
            topParticipantsHorizontalGroup.spacing =
                (float)Mathf.RoundToInt(MathMx.Z((float)Screen.width / Screen.height, 4f / 3f, 16f / 9f, 30f, 150f));
            }

        private void SetHeroAvatar(string code)
            {
            CharacterDescriptionItem character = _tournamentState.heroes.getCharacter(code);
            defaultHeroAvatar.sprite = character.GetCharacterSprite(_playerProgress.IsCharacterUnlocked(code));
            }

        private void SetTrailAvatar(string code)
            {
            dropController.Trail = _resourcesProvider.resourcesState.trailsCatalog.GetTrail(code);
            }


        private void UpdateClaim()
            {
            bool waitingClaim = _tournamentState.Session.IsWaitingClaim;
            int pendingRewards = _mainScreen.PendingRewardsCount;
            pendingRewardsCountT.GA = pendingRewards.ToString();

            // While a claim is pending, all four buttons are hidden. Otherwise exactly one of
            // close and receive rewards shows, picked by whether pendingRewards is 0. The trails
            // button also needs the Trails feature open.
            closeButton.gameObject.SetActive(!waitingClaim && pendingRewards == 0);
            receiveRewardsButton.gameObject.SetActive(!waitingClaim && pendingRewards > 0);
            chooseHeroesButton.gameObject.SetActive(!waitingClaim);
            chooseTrailsButton.gameObject.SetActive(!waitingClaim && _playerProgress.IsFeatureOpen("Trails"));
            }

        [UsedImplicitlyAttribute]
        private void OnDisable()
            {
            // RemoveAllListeners drops only listeners added in code. The ones added in OnEnable
            // therefore never stack across enable cycles, while listeners set in the inspector
            // remain.
            claimButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
            receiveRewardsButton.onClick.RemoveAllListeners();
            chooseHeroesButton.onClick.RemoveAllListeners();
            chooseTrailsButton.onClick.RemoveAllListeners();
            }

        [UsedImplicitlyAttribute]
        private void Update()
            {
            // OnSecondUpdate runs only when the remaining span changes, not every frame.
            if (calcState() != _prevState)
                {
                OnSecondUpdate();
                }
            }

        private void OnSecondUpdate()
            {
            _prevState = calcState();

            // 0 means the claim time has passed, since calcState clamps negative spans to 0.
            bool isFinishedState = _prevState == 0;
            topParticipantsHintText.color = isFinishedState ? topParticipantsHintColor : Color.white;

            var endedText = _tournamentState.Session.GetState().IsEnded ? new LocalizedText("friendlytournaments.ended") : new LocalizedText("tournaments.processing");
            // In the finished state the hint shows the ended or processing text; otherwise the
            // remaining span goes through ZXR.ZA and ZXR.BR.
            topParticipantsHintText.JA(isFinishedState ? endedText : ZXR.BR(ZXR.ZA(_prevState)));

            if (isFinishedState)
                {
                // When the countdown finishes, the buttons are refreshed to follow the new session
                // state.
                UpdateClaim();
                }
            }

        public void Inject(
            MainScreen mainScreen,
            AudioSubsystem soundController,
            TournamentState tournamentState,
            ResourcesProvider resourcesProvider,
            PlayerProgress playerProgress,
            FacebookLoginHelper facebookLoginHelper)
            {
            if (!_isInited)
                {
                _mainScreen = mainScreen;
                _soundController = soundController;
                _tournamentState = tournamentState;
                _resourcesProvider = resourcesProvider;
                _playerProgress = playerProgress;
                _facebookLoginHelper = facebookLoginHelper;

                _isInited = true;
                }

            FillHeader();
            }

        public void Refresh()
            {
            FillHeader();
            OnSecondUpdate();
            }

        private void FillHeader()
            {
            SessionState tournamentMO = _tournamentState.Session.GetState();
            // For a non-participant nothing is refilled, so whatever an earlier fill set stays on
            // screen.
            if (!tournamentMO.IsParticipant) return;

            nameT.JA(ZXR.BR(tournamentMO.Owner.Name));
            avatarImage.sprite = _resourcesProvider.resourcesState.Avatars[tournamentMO.OwnAvatar].Sprite;

            TournamentResult ownRound = tournamentMO.ParticipantRounds.Find(round => round.IsOwned);
            // With no owned round, or a zero time, the timer shows the placeholder instead of a
            // formatted time.
            timerT.GA = ownRound == null || Mathf.Approximately(ownRound.Time, 0) ? "--:--.---" 
                : ZXR.XA(ownRound.Time);
            _claimTimeUTC = tournamentMO.ClaimTimeUTC;
            rankT.GA = ZXR.CA(tournamentMO.OwnPosition);

            FillTopSlots(tournamentMO.ParticipantRounds, tournamentMO.IsEnded);
            }

        private void DestroyTopSlots()
            {
            foreach (GameObject go in _topParticipantSlots)
                {
                // Destroy takes effect at the end of the frame, so old slots are still in the
                // hierarchy while new ones are added.
                Destroy(go);
                }

            _topParticipantSlots.Clear();
            }

        private void FillTopSlots(List<TournamentResult> rounds, bool isEnded)
            {
            DestroyTopSlots();

            for (int i = 0; i < rounds.Count; i++)
                {
                TournamentResult participantMO = rounds[i];

                Sprite sprite;
                // An owned entry with zero time uses the currently selected hero and that hero's
                // unlock state instead of the round's character.
                if (participantMO.IsOwned && Mathf.Approximately(participantMO.Time, 0))
                    {
                    string heroName = _tournamentState.heroes.SelectedCharacterName;
                    sprite = getSpriteCharacter(heroName, _playerProgress.IsCharacterUnlocked(heroName));
                    }
                else
                    {
                    sprite = getSpriteCharacter(participantMO.CharacterName, participantMO.CharacterIsUnlocked);
                    }

                // Positions are 1-based in list order. The prize is passed only once the
                // tournament has ended, and is null before that.
                AddTopSlot(i + 1, sprite, participantMO.Name, participantMO.Nickname, participantMO.Time, participantMO.IsOwned, participantMO.Level,
                    isEnded
                        ? (int?)participantMO.Prize
                        : null);
                }

            RectTransform contentRt = participantsContent.GetComponent<RectTransform>();
            float spacing = participantsContent.GetComponent<VerticalLayoutGroup>().spacing;
            float itemHeight = topParticipantViewPrefab.GetComponent<LayoutElement>().preferredHeight + spacing;
            // Content is sized for at least 8 rows. Example: preferred height 100, spacing 10 and
            // 5 rounds give 110 * 8 - 10 = 870.
            int maxCount = Math.Max(8, rounds.Count);
            contentRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight * maxCount - spacing);

            // Scrolls the content back to its anchor after each rebuild.
            participantsContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }

        private void AddTopSlot(int position, Sprite characterSprite, string name, string nickName, float time, bool owned, int level,
            int? prize)
            {
            TornadoTournamentItemView tournamentItemView = Instantiate(topParticipantViewPrefab);
            // SetParent keeps the world transform, so localScale is reset to one to undo any scale
            // taken from the parent.
            tournamentItemView.transform.SetParent(participantsContent.transform);
            tournamentItemView.transform.localScale = Vector3.one;

            tournamentItemView.InitSlot(position, characterSprite, name, nickName, time, owned, level, prize);
            _topParticipantSlots.Add(tournamentItemView.gameObject);
            }

        private Sprite getSpriteCharacter(string code, bool unlocked)
            {
            return _resourcesProvider.resourcesState.CharactersCatalog.GetCharacter(code).GetCharacterSprite(unlocked);
            }

        private int calcState()
            {
            // Example: a claim time 42 ahead of GetCurrentTimeUTC returns 42, and a past claim
            // time returns 0.
            return (int)Math.Max(0, _claimTimeUTC - _playerProgress.GetCurrentTimeUTC());
            }

        private void OnReceiveClicked()
            {
            _soundController.PlaySfx(SoundType.Tap);
            _tournamentState.Claim();
            }

        private void OnCloseButtonClicked()
            {
            _soundController.PlaySfx(SoundType.Tap);

            _mainScreen.OnTournamentClosed();
            }

        private void OnReceiveRewardsClicked()
            {
            _soundController.PlaySfx(SoundType.Tap);

            // Ends the same way as the close button; the two buttons are never shown together.
            _mainScreen.OnTournamentClosed();
            }

        private void OnChooseHeroesClicked()
            {
            _soundController.PlaySfx(SoundType.Tap);

            _tournamentState.ShowChooseHeroScreen();
            }

        private void OnChooseTrailsClicked()
            {
            _soundController.PlaySfx(SoundType.Tap);

            _tournamentState.ShowChooseTrailScreen();
            }
        }
    }
