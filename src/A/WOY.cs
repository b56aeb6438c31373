/*
 * Runs the settings screen: music and sound toggles stored in settingsHolder.OO, a language list
 * built from EO, game-services and social login buttons, and a hidden sequence of three debug
 * keys. HY must run before OnEnable, because OnEnable reads the settingsHolder, playerInfo and
 * facebookLogin that HY resolves. OnEnable and OnDisable pair the button listeners and the
 * language and login event subscriptions. UY refreshes the login button whenever the login state
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class WOY : MonoBehaviour
    {
        /// <summary>
        /// Used only to test whether typed input can still become a code; "abcabcc" still matches
        /// in the switch because its start "abcabc" also begins listed codes.
        /// </summary>
        private static readonly List<string> DebugCodes = new List<string> { "abcabca", "abcabcb", "aaaaa", "bbbbb", "ccccc" };

        private string debugCode = string.Empty;

        public Button PO;
        public Button NO;
        public Button AO;
        public Button VO;
        public Button DO;
        public Button GO;
        public Image SO;
        public JEO LO;
        public JEO RO;
        public Button HO;
        public YNY WO;
        public YNY KO;
        public Button JO;
        public Button XO;
        public Button FO;
        public GameObject QO;
        public RectTransform MO;
        public ZCY BO;
        public List<KOY> EO;
        private GWO screenView;
        private HWO screenController;
        private MKO soundPlayer;
        private TJO settingsHolder;
        private QMO gameServicesLogin;
        private UMO gameServicesView;
        private CQO playerInfo;
        private FacebookLoginHelper facebookLogin;
        private bool initialized;

        [UsedImplicitly]
        private void Awake()
        {
            BuildLanguageList();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            AddListeners();
            LO.CO(settingsHolder.OO.ZO);
            RO.CO(settingsHolder.OO.PO);
            // Shows the fixed build text with the player ID WO on a second line.
            KO.AY = "Version: 1.7.1 build 255" + "\n" + "ID: " + playerInfo.WO;

            UpdateLanguageFlag();
            // Each refresh runs now for the current state and again on every later change event.
            UUO.HO += UpdateLanguageFlag;
            UY();
            facebookLogin.OnStateChange += UY;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // Mirrors OnEnable, so enabling the screen again does not add a second set of
            // listeners.
            RemoveListeners();

            UUO.HO -= UpdateLanguageFlag;
            facebookLogin.OnStateChange -= UY;
        }

        private void AddListeners()
        {
            PO.onClick.AddListener(OnCloseClick);
            NO.onClick.AddListener(OnMusicClick);
            AO.onClick.AddListener(OnSoundClick);
            VO.onClick.AddListener(OnGameServicesClick);
            DO.onClick.AddListener(OnLanguageOpenClick);
            GO.onClick.AddListener(OnLanguageCloseClick);
            HO.onClick.AddListener(OnFacebookClick);
            // Key a is XO, key b is JO and key c is FO.
            XO.onClick.AddListener(OnDebugKeyAClick);
            JO.onClick.AddListener(OnDebugKeyBClick);
            FO.onClick.AddListener(OnDebugKeyCClick);
        }

        private void AppendDebugCode(char key)
        {
            debugCode += key;

            // Logs only when TXO.ZY is set.
            if (TXO.ZY)
            {
                Debug.Log("DebugCode: " + debugCode);
            }

            // Matching runs before the prefix check. Each match clears the input and plays NewLap
            // before its action, and the "abcabcb" case clears before it throws, so the next
            // attempt starts empty.
            switch (debugCode)
            {
                case "abcabca":
                    ResetDebugCode();
                    PHO.CO();
                    break;
                case "abcabcb":
                    ResetDebugCode();
                    throw new Exception("Test Exception", new Exception("Cause Exception"));
                case "abcabcc":
                    ResetDebugCode();
                    TXO.XY("Test Error");
                    break;
                case "aaaaa":
                    ResetDebugCode();
                    JZY.CO<NMO>().MN(1000);
                    break;
                case "bbbbb":
                    ResetDebugCode();
                    JZY.CO<NMO>().QN(1000000);
                    break;
                case "ccccc":
                    ResetDebugCode();
                    JZY.CO<NMO>().TN();
                    break;
                default:
                {
                    // Start over when the input is no prefix of any code.
                    if (!DebugCodes.Any(StartsWithDebugCode))
                    {
                        // The key that broke the match is dropped too, so "aa" followed by b
                        // clears to empty rather than starting over with b.
                        debugCode = string.Empty;
                        JZY.CO<MKO>().JO(SoundType.Tap);
                    }

                    break;
                }
            }
        }

        private void ResetDebugCode()
        {
            debugCode = string.Empty;
            JZY.CO<MKO>().JO(SoundType.NewLap);
        }

        private void RemoveListeners()
        {
            PO.onClick.RemoveAllListeners();
            NO.onClick.RemoveAllListeners();
            AO.onClick.RemoveAllListeners();
            VO.onClick.RemoveAllListeners();
            DO.onClick.RemoveAllListeners();
            GO.onClick.RemoveAllListeners();
            HO.onClick.RemoveAllListeners();
            XO.onClick.RemoveAllListeners();
            JO.onClick.RemoveAllListeners();
            FO.onClick.RemoveAllListeners();
        }

        public void HY(ROY screen)
        {
            screenView = screen;

            if (!initialized)
            {
                // Services are resolved only once, but screenView is replaced on every call.
                initialized = true;

                screenController = JZY.CO<HWO>();
                soundPlayer = JZY.CO<MKO>();
                settingsHolder = JZY.CO<TJO>();
                gameServicesLogin = JZY.CO<QMO>();
                gameServicesView = JZY.CO<UMO>();
                playerInfo = JZY.CO<CQO>();
                facebookLogin = JZY.CO<FacebookLoginHelper>();
            }
        }

        private void ToggleMusic()
        {
            // AO flips the music setting and ZO is read back, so the toggle and playback follow
            // the stored value; ToggleSound does the same with VO and PO.
            settingsHolder.OO.AO();
            LO.CO(settingsHolder.OO.ZO);

            if (settingsHolder.OO.ZO)
            {
                soundPlayer.EO();
            }
            else
            {
                soundPlayer.BO();
            }
        }

        private void ToggleSound()
        {
            settingsHolder.OO.VO();
            RO.CO(settingsHolder.OO.PO);

            if (settingsHolder.OO.PO)
            {
                soundPlayer.CY();
            }
            else
            {
                soundPlayer.IO();
            }
        }

        private void SetLanguagePanelActive(bool active)
        {
            QO.gameObject.SetActive(value: active);
        }
        
        private void BuildLanguageList()
        {
            foreach (var ld in EO)
            {
                // Creates one list entry per KOY, each given settingsHolder.OO and
                // OnLanguageSelected.
                var listEntry = Instantiate(original: BO);
                listEntry.transform.SetParent(parent: MO);
                // SetParent keeps world position and scale by default, so local scale is reset to
                // one.
                listEntry.transform.localScale = Vector3.one;
                listEntry.PO(ld, settingsHolder.OO, OnLanguageSelected);
            }

            // The list is sized for at least six rows; a row height of 80 and spacing of 10 with
            // four languages gives 90 × 6 - 10 = 530.
            var size = (BO.GetComponent<LayoutElement>().preferredHeight + MO.GetComponent<VerticalLayoutGroup>().spacing) * Mathf.Max(a: EO.Count, b: 6) - MO.GetComponent<VerticalLayoutGroup>().spacing;

            MO.sizeDelta = new Vector2(x: MO.sizeDelta.x, y: size);
        }

        private void UpdateLanguageFlag()
        {
            // EO needs an entry for the current language UUO.XO, because l is read without a null
            // check.
            var l = EO.Find(match: x => x.Z == UUO.XO);
            SO.sprite = l.CO;
        }

        public void UY()
        {
            var connected = facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn;
            // The label and colour show the action the button will take: disconnect in red when
            // logged in, connect in purple otherwise.
            WO.PY(connected ? "facebook.disconnect.button" : "facebook.connect.button");
            HO.GetComponent<MOY>().DO(connected ? ButtonColor.Red : ButtonColor.Purple);
        }
        
        private void OnCloseClick()
        {
            soundPlayer.JO(SoundType.Tap);
            screenController.BZ();
        }

        private void OnMusicClick()
        {
            soundPlayer.JO(SoundType.Tap);
            ToggleMusic();
        }

        private void OnSoundClick()
        {
            soundPlayer.JO(SoundType.Tap);
            ToggleSound();
        }

        private void OnGameServicesClick()
        {
            soundPlayer.JO(SoundType.Tap);
            
            // When signed in, the game-services view opens; otherwise a sign-in starts.
            if (PlayGameServices.isSignedIn())
            {
                gameServicesView.CO();
            }
            else
            {
                gameServicesLogin.GO();
            }
        }

        private void OnLanguageOpenClick()
        {
            soundPlayer.JO(SoundType.Tap);
            SetLanguagePanelActive(active: true);
        }

        private void OnLanguageCloseClick()
        {
            soundPlayer.JO(SoundType.Tap);
            SetLanguagePanelActive(active: false);
        }

        private void OnFacebookClick()
        {
            soundPlayer.JO(SoundType.Tap);
            
            // Any state other than these two is ignored, so the tap only plays the sound.
            if (facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                facebookLogin.SignOut();
            }
            else if (facebookLogin.CurrentState == FacebookLoginHelper.State.NotLoggedIn)
            {
                // The connect event is logged through ZBO.JO and ERO.RO before sign-in starts.
                ZBO.JO(EventCategory.Facebook, "Connect", "Settings");
                ERO.RO("Facebook Connect", null);
                
                facebookLogin.SignIn();                
            }
        }

        private void OnDebugKeyAClick()
        {
            AppendDebugCode(key: 'a');
        }

        private void OnDebugKeyBClick()
        {
            AppendDebugCode(key: 'b');
        }

        private void OnDebugKeyCClick()
        {
            AppendDebugCode(key: 'c');
        }

        private bool StartsWithDebugCode(string code)
        {
            // Every code starts with the empty string, so this holds for all codes right after a
            // reset.
            return code.StartsWith(value: debugCode);
        }

        private void OnLanguageSelected()
        {
            // Only closes the panel; it is the callback each list entry gets.
            soundPlayer.JO(SoundType.Tap);
            SetLanguagePanelActive(active: false);
        }
    }
    
    /// <summary>
    /// One language row: Z is matched against UUO.XO and CO is the flag shown for it. It is
    /// serializable so that EO can be filled in the inspector.
    /// </summary>
    [Serializable, Renamable]
    public sealed class KOY
    {
        public LanguageType Z;
        public string I;
        public Sprite CO;
    }
}
