/*
 * A text field for touch screens. On first use it builds its visuals from Template under this
 * transform and shows the text in AYA labels, while a hidden Unity InputField holds the limit,
 * line-type and placeholder settings. A click on the button opens a TouchScreenKeyboard. Update
 * then copies the keyboard text each frame and fires PA or VA when the keyboard closes. Every
 * enabled instance subscribes TF to the static KF event, and SF raises KF before it starts
 * editing.
 */
#region using

using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace A
{
    [ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
    public sealed class DFF : MonoBehaviour, ILayoutSelfController
    {
        /// <summary>
        /// Shared by every instance; EnsureInitialized builds the visual hierarchy from it once per
        /// instance.
        /// </summary>
        private static readonly DQF Template = new DQF("InputFieldTemplate");

        [SerializeField, UsedImplicitly]
        private string KA;

        [UsedImplicitly, SerializeField]
        private int IA;

        [UsedImplicitly, SerializeField]
        private bool JA;

        [UsedImplicitly, SerializeField]
        private bool EA;

        [SerializeField, UsedImplicitly]
        private bool CA;

        [SerializeField, UsedImplicitly]
        private bool AA = true;

        [UsedImplicitly, SerializeField]
        private TextAnchor FA = TextAnchor.MiddleLeft;

        private RectTransform ownRect;

        private LayoutElement layoutElement;

        private RectTransform templateRect;

        private RectTransform maskRect;

        private AYA valueText;

        private AYA placeholderText;

        private AYA characterLimitText;

        private InputField inputField;

        private XHA button;

        private GQF textFitter;

        private TouchScreenKeyboard keyboard;

        /// <summary>
        /// Always non-null, because SetText calls Length on it and UpdatePlaceholder calls Trim on
        /// it.
        /// </summary>
        private string currentText = string.Empty;

        private bool isEditing;

        public Action<string> PA;

        public Action ZA;

        public Action VA;

        public bool BA = true;

        public bool MA;

        public static event Action KF;

        public string AF
        {
            get
            {
                return currentText;
            }
            set
            {
                // If editing, deactivating the keyboard without clearing it makes the next Update
                // take its closing branch.
                currentText = value;
                EnsureInitialized();
                SetText(currentText);
                if(keyboard != null)
                {
                    keyboard.active = false;
                }
            }
        }

        public int FF
        {
            get
            {
                return IA;
            }
            set
            {
                IA = value;
                ApplySettings();
            }
        }

        /// <summary>
        /// True only while a keyboard exists and is showing.
        /// </summary>
        public bool IF
        {
            get
            {
                return keyboard != null && keyboard.active;
            }
        }

        public string JF
        {
            get
            {
                return JQF.WF(KA);
            }
        }

        /// <summary>
        /// A non-null templateRect marks this as already built. It is set before ApplySettings
        /// runs, so the ApplySettings call at the end does not loop back into a second build.
        /// </summary>
        private void EnsureInitialized()
        {
            if(templateRect != null)
            {
                return;
            }
            templateRect = QQF.AA(transform, Template).GetComponent<RectTransform>();
            ownRect = GetComponent<RectTransform>();
            valueText = templateRect.Find("Mask/Resizer/Text").GetComponent<AYA>();
            textFitter = valueText.GetComponent<GQF>();
            maskRect = templateRect.Find("Mask").GetComponent<RectTransform>();
            placeholderText = templateRect.Find("PlaceholderText").GetComponent<AYA>();
            characterLimitText = templateRect.Find("CharacterLimit").GetComponent<AYA>();
            button = templateRect.Find("Button").GetComponent<XHA>();
            inputField = templateRect.Find("InputField").GetComponent<InputField>();
            ApplySettings();
        }

        /// <summary>
        /// Can run before or after the build, since it calls EnsureInitialized itself.
        /// </summary>
        private void ApplySettings()
        {
            EnsureInitialized();
            inputField.characterLimit = IA;
            valueText.TF = FA;
            placeholderText.TF = FA;
            // The same resolved placeholder text goes to the AYA label and to the InputField's own
            // placeholder Text.
            var placeholder = string.IsNullOrEmpty(KA) ? string.Empty : JQF.WF(KA, null);
            placeholderText.KI(placeholder);
            var placeholderComponent = inputField.placeholder.GetComponent<Text>();
            placeholderComponent.text = placeholder;
            placeholderComponent.alignment = FA;
            inputField.textComponent.alignment = FA;
            UpdateSize();
            SetText(currentText);
            // Multi-line mode wraps the text and turns off the fitter; single-line mode lets the
            // text overflow and keeps the fitter on.
            inputField.lineType = EA ? InputField.LineType.MultiLineSubmit : InputField.LineType.SingleLine;
            textFitter.enabled = !EA;
            valueText.XF = EA ? HorizontalWrapMode.Wrap : HorizontalWrapMode.Overflow;
            if(AA)
            {
                button.LF = OnButtonClicked;
            }
            // The InputField stays inactive; the AYA labels show the text.
            inputField.gameObject.SetActive(false);
        }

        private void UpdateSize()
        {
            EnsureInitialized();
            if(layoutElement == null)
            {
                layoutElement = GetComponent<LayoutElement>();
            }
            // Resizes only when the template and this rect differ. It uses the LayoutElement's
            // preferred size if one is present and not ignored, otherwise this rect's own size.
            if(templateRect.rect.size != ownRect.rect.size)
            {
                var useLayout = layoutElement != null && !layoutElement.ignoreLayout;
                var width = useLayout ? layoutElement.preferredWidth : ownRect.rect.width;
                var height = useLayout ? layoutElement.preferredHeight : ownRect.rect.height;
                templateRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                templateRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                // The fitter gets the mask width cast to int, e.g. 212.7 becomes 212.
                textFitter.Z = (int) maskRect.rect.width;
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            if(templateRect == null)
            {
                return;
            }
            // The keyboard exists but is no longer showing, so it has just closed. The text is
            // submitted through PA only when CA is set and the keyboard was not cancelled; in all
            // other cases VA fires. TF then ends editing.
            if(!IF && isEditing && keyboard != null)
            {
                if(CA && !keyboard.wasCanceled)
                {
                    GVN.I(PA, keyboard.text);
                }
                else
                {
                    GVN.I(VA);
                }
                TF();
                return;
            }
            if(!IF || !isEditing)
            {
                return;
            }
            // While the keyboard is open, its text is copied each frame, which also applies the
            // length limit.
            SetText(keyboard.text);
        }

        private void SetText(string text)
        {
            // Example: IA = 10 and 14 characters typed keeps the first 10 and writes them back
            // into the keyboard.
            if(text.Length > IA && IA > 0)
            {
                currentText = text.Substring(0, IA);
                if(keyboard != null)
                {
                    keyboard.text = currentText;
                }
            }
            else
            {
                currentText = text;
            }
            // When inactive, the stored text is updated but the labels are not.
            if(!isActiveAndEnabled)
            {
                return;
            }
            UpdateCharacterLimit();
            valueText.KI(currentText);
            UpdatePlaceholder();
        }

        private void UpdateCharacterLimit()
        {
            var remaining = Math.Max(IA - currentText.Length, 0);
            // Shown when JA is set, or when three or fewer characters remain. E.g. IA = 20 with 18
            // characters gives 2 remaining, shown with the ResourceUnavailable colour.
            var show = IA > 0 && (JA || remaining <= 3);
            characterLimitText.gameObject.SetActive(show);
            if(!show)
            {
                return;
            }
            var remainingText = remaining <= 3 ? JQF.GI(remaining.ToString("D"), XYA.LA.QA(TextColor.ResourceUnavailable)) : remaining.ToString("D");
            characterLimitText.VF("common.charactersleft", remainingText);
        }

        public void YF()
        {
            EnsureInitialized();
            currentText = string.Empty;
            if(keyboard != null)
            {
                keyboard.text = string.Empty;
            }
            SetText(currentText);
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            ApplySettings();
            // Subscribing TF lets another instance's SF end editing here.
            KF += TF;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            KF -= TF;
            isEditing = false;
            if(keyboard != null)
            {
                keyboard.active = false;
            }
        }

        /// <summary>
        /// Raises KF first, because TF resets isEditing and would undo the flag if it ran later. MA
        /// clears the text once and then resets itself. The keyboard opens only where supported;
        /// elsewhere isEditing is set without a keyboard.
        /// </summary>
        public void SF(string text = "")
        {
            GVN.I(KF);
            GVN.I(ZA);
            isEditing = true;
            if(MA)
            {
                YF();
                MA = false;
            }
            else if(!string.IsNullOrEmpty(text))
            {
                currentText = text;
                SetText(currentText);
            }
            if(TouchScreenKeyboard.isSupported)
            {
                keyboard = TouchScreenKeyboard.Open(currentText, TouchScreenKeyboardType.Default, BA);
            }
        }

        public void WF()
        {
            GVN.I(PA, currentText);
        }

        /// <summary>
        /// When inactive, only the editing flag is cleared and the keyboard is left as it is.
        /// </summary>
        public void TF()
        {
            isEditing = false;
            if(!isActiveAndEnabled)
            {
                return;
            }
            if(keyboard != null)
            {
                currentText = keyboard.text;
                keyboard.active = false;
                keyboard = null;
            }
            SetText(currentText);
        }

        private void UpdatePlaceholder()
        {
            // Whitespace-only text still shows the placeholder, but never while editing.
            var showPlaceholder = currentText.Trim() == string.Empty && !isEditing;
            placeholderText.gameObject.SetActive(showPlaceholder);
        }

        public void SetLayoutHorizontal()
        {
            UpdateSize();
        }

        public void SetLayoutVertical()
        {
            UpdateSize();
        }

        /// <summary>
        /// Returns the screen height minus the visible window frame height, plus 190. E.g. screen
        /// 1080 and frame 780 give 490. Returns 0 when there is no active keyboard.
        /// </summary>
        private float GetKeyboardHeight()
        {
            if(keyboard == null || !keyboard.active)
            {
                return 0;
            }
            using(var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var view = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView", new object[0]);
                using(var visibleFrame = new AndroidJavaObject("android.graphics.Rect", new object[0]))
                {
                    view.Call("getWindowVisibleDisplayFrame", new object[]
                    {
                        visibleFrame
                    });
                    var visibleHeight = visibleFrame.Call<int>("height", new object[0]);
                    return Screen.height - visibleHeight + 190;
                }
            }
        }

        /// <summary>
        /// Rescales to a 1920-tall reference; e.g. 490 on a 1080 screen gives about 871.1.
        /// </summary>
        public float XF()
        {
            return GetKeyboardHeight() * 1920 / Screen.height;
        }

        private void OnButtonClicked()
        {
            if(!IF)
            {
                SF(currentText);
            }
        }
    }
}
