/*
 * Wraps a button instance that is created on demand under ZFF from a shared template, and drives
 * it as both a layout element and a self-sizing layout controller. EnsureCreated builds the
 * instance once and caches its components and the children under Content; the width, height,
 * padding, glow, shadow, style and hit-area setters call it first. OnEnable runs ApplyAll, which
 * pushes each serialized field through its setter, while IIF rebuilds the visible face from a
 * mixed list of items. Update keeps the skip cost label current, and size, style and face changes
 * request a rebuild of ZFF while the component is active.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A
{
	[ExecuteInEditMode]
	public sealed class ZHA : XHA, ILayoutElement, ILayoutSelfController
	{
		
		[FormerlySerializedAs("JI")] [UsedImplicitly] [SerializeField] private int minimumWidth = 0;
		[FormerlySerializedAs("EI")] [UsedImplicitly] [SerializeField] private int maximumWidth = 0;
		[FormerlySerializedAs("CI")] [UsedImplicitly] [SerializeField] private int fixedHeight = 0;
		[FormerlySerializedAs("RI")] [UsedImplicitly] [SerializeField] private int horizontalPadding = 0;
		
		[FormerlySerializedAs("GI")] [SerializeField] [UsedImplicitly] private TextSize textSize = TextSize.MediumPlus55;
		[FormerlySerializedAs("HI")] [SerializeField] [UsedImplicitly] private ButtonStyle style = ButtonStyle.Normal;
		[FormerlySerializedAs("YI")] [SerializeField] [UsedImplicitly] private HitAreaSize hitAreaSize;
		
		private static int sharedValue;
		
		/// <summary>
		/// This stays zero until EnsureCreated sets it to 110, so before creation FKF returns 0
		/// when no fixed height is set.
		/// </summary>
		private int defaultHeight;
		
		[FormerlySerializedAs("SI")] [SerializeField] [UsedImplicitly] private bool glowEnabled = false;
		[FormerlySerializedAs("WI")] [SerializeField] [UsedImplicitly] private bool imageShadowEnabled = true;
		
		[FormerlySerializedAs("II")] [SerializeField] [UsedImplicitly] private string defaultTextKey = "common.cancel";
		
		/// <summary>
		/// -1 forces Update to write the cost label on its first check after IIF sets up a skip
		/// item, unless the cost itself is -1.
		/// </summary>
		private int displayedSkipCost = -1;
		
		private Button button;
		
		private static readonly DQF Template = new DQF("GenericButtonTemplate");
		
		private MyText defaultLabel;
		
		/// <summary>
		/// IIF sets this, and once it is true RefreshDefaultLabel no longer builds a face from
		/// defaultTextKey.
		/// </summary>
		private bool faceBuilt;
		
		private LayoutElement layoutElement;
		private HorizontalLayoutGroup layoutGroup;
		
		private RectTransform buttonRoot;
		private RectTransform hitArea;
		
		private TNF skipSource;
		private MyText skipCostLabel;
		
		/// <summary>
		/// The value is copied into each text label IIF creates, so it must be set before the IIF
		/// call it should affect.
		/// </summary>
		private bool labelFlag = true;
		
		private GameObject frameObject;
		private GameObject imageObject;
		private GameObject glowObject;
		private GameObject contentObject;
		
		private readonly Color enabledTextColor = Color.white;
		private readonly Color disabledTextColor = new Color(0.75f, 0.75f, 0.75f, 1f);
		private readonly Color darkenedTextColor = new Color(0.95f, 0.95f, 0.95f, 1f);

		public enum ButtonStyle
		{
			Normal = 0,
			
			Highlighted = 1,
			
			Simple = 2,
			
			Framed = 3,
			
			Darkened = 4,
			
			Green = 5,
			
			Red = 6,
			
			RedClose = 7,
			
			BlueOptions = 8,
			
			BlueSort = 10,
			
			BlueAchievements = 11,
			
			Standard = Normal,
			
			Filled = Highlighted
		}
		
		public enum HitAreaSize
		{
			Default,
			Medium
		}
		
		protected override Button Button
		{
			get { return button; }
		}
		
		public TNF KIF
		{
			get
			{
				return skipSource;
			}
		}
		
		public TextSize AIF
		{
			get
			{
				return textSize;
			}
			set
			{
				textSize = value;
			
				ApplyAll();
			}
		}
		
		public bool FIF
		{
			set
			{
				labelFlag = value;
			}
		}
		
		/// <summary>
		/// Items are read in order. A non-empty string becomes a phrase through EQF.RA, a CQF
		/// through JQF.ZA, and an EQF is used as is. A Sprite becomes an icon sized to the button
		/// height, a TextColor or Color tints only the next text or icon, and a TNF adds skip text,
		/// a gem icon and a live cost label. Null items, empty strings and other types add nothing,
		/// but each still uses up a sibling index.
		/// </summary>
		public void IIF(params object[] items)
		{
			EnsureCreated();
			
			// Because defaultLabel is cleared and faceBuilt is set, a direct call takes over the
			// face, and later ApplyAll runs stop refreshing the default text.
			defaultLabel = null;
			faceBuilt = true;
			skipSource = null;
			skipCostLabel = null;
			displayedSkipCost = -1;
			
			// This uses QDA, so an unset padding of 0 becomes 40 here.
			layoutGroup.padding.left = QDA;
			layoutGroup.padding.right = QDA;
			
			int n = buttonRoot.childCount;
			
			// Every child except Content is passed to QQF.KA. Walking from the end keeps the
			// remaining indices valid if a child leaves buttonRoot during the loop.
			for (int i = n - 1; i >= 0; i--)
			{
				GameObject child = buttonRoot.GetChild(i).gameObject;
			
				if (child.name == "Content")
				{
					continue;
				}
			
				QQF.KA(child);
			}
			
			// A pending color that no later text or icon uses is dropped at the end. Skip items
			// leave it pending for the item that follows them.
			Color? pendingColor = null;
			
			int offset = 0;
			
			for (int i = 0; i < items.Length; i++)
			{
				object item = items[i];
				
				string text = item as string;
				
				CQF reference = item as CQF;
				
				EQF phrase;
				
				if (string.IsNullOrEmpty(text))
				{
					if (reference != null)
					{
						phrase = JQF.ZA(reference.I);
					}
					else
					{
						phrase = item as EQF;
					}
				}
				else
				{
					phrase = EQF.RA(text);
				}
				
				if (phrase != null)
				{
					RectTransform element = CreateElement(i + offset, XYA.LA.Z);
					
					MyText label = element.GetComponent<MyText>();

					ApplyTextEffects(element.gameObject);
					
					label.TI = XYA.LA.PA(textSize);
					label.UF = labelFlag;
					
					if (style == ButtonStyle.Darkened)
					{
						label.color = QF ? darkenedTextColor : disabledTextColor;
					}
					
					label.VF(phrase);
					
					element.gameObject.SetActive(true);
						
					// When QF is false, the pending color is still used up, but disabledTextColor
					// is shown. Icons, by contrast, take the pending color whatever QF is.
					if (pendingColor.HasValue)
					{
						label.color = QF ? pendingColor.Value : disabledTextColor;
						pendingColor = null;
					}
					else
					{
						label.color = QF ? enabledTextColor : disabledTextColor;
					}
					
					continue;
				}
				
				Sprite sprite = item as Sprite;
				
				if (sprite != null)
				{
					RectTransform rect = CreateElement(i + offset, XYA.LA.KA);
					
					ApplyTextEffects(rect.gameObject, false);

					Image image = rect.GetComponent<Image>();
					image.sprite = sprite;

					LayoutElement element = rect.GetComponent<LayoutElement>();

					// The icon height is the button height minus the vertical padding, floored at
					// 0, and the width keeps the sprite's aspect ratio. With FKF at 110, vertical
					// padding of 20 and a 64x32 sprite, the height is 90 and the width 180.
					int num2 = Math.Max(0, FKF - buttonRoot.GetComponent<HorizontalLayoutGroup>().padding.vertical);

					element.preferredHeight = num2;
					element.preferredWidth = ((num2 * sprite.rect.width) / sprite.rect.height);

					rect.gameObject.SetActive(true);
					
					if (pendingColor.HasValue)
					{
						image.color = pendingColor.Value;
						pendingColor = null;
					}
					
					continue;
				}
				
				if (item is TextColor)
				{
					pendingColor = XYA.LA.QA((TextColor)item);
					continue;
				}
				
				if (item is Color)
				{
					pendingColor = (Color?)item;
					continue;
				}
				
				TNF skippable = item as TNF;
				
				if (skippable != null)
				{
					// Only the last skip item is tracked. Update writes its cost into the third
					// label created below.
					skipSource = skippable;
				
					{
						RectTransform rect = CreateElement(i + offset, XYA.LA.Z);
						
						MyText label = rect.GetComponent<MyText>();
						
						label.TI = XYA.LA.PA(textSize);
						label.VF("button.skip");
						
						ApplyTextEffects(rect.gameObject);
						
						rect.gameObject.SetActive(true);
					}
					
					{
						// Sibling indices i, i+1 and i+2, shifted by two for each earlier skip group,
						// keep the skip text, gem icon and cost label in order ahead of later items.
						RectTransform rect = CreateElement(i + offset + 1, XYA.LA.KA);

						Sprite gemsSprite = HHA.IA(GameLogic.ResourceType.Gems);

						rect.GetComponent<Image>().sprite = gemsSprite;
						
						ApplyTextEffects(rect.gameObject, false);

						LayoutElement element = rect.GetComponent<LayoutElement>();

						int num2 = Math.Max(0, FKF - buttonRoot.GetComponent<HorizontalLayoutGroup>().padding.vertical);

						element.preferredHeight = num2;

						element.preferredWidth = ((num2 * gemsSprite.rect.width) / gemsSprite.rect.height);

						rect.gameObject.SetActive(true);
					}

					{
						RectTransform rect = CreateElement(i + offset + 2, XYA.LA.Z);

						skipCostLabel = rect.GetComponent<MyText>();
						skipCostLabel.TI = XYA.LA.PA(textSize);

						ApplyTextEffects(rect.gameObject);

						rect.gameObject.SetActive(true);
					}
					
					offset += 2;
				}
			}
			
			// New elements are inserted around Content, so it is moved back to the first position
			// and draws before them.
			contentObject.transform.SetAsFirstSibling();

			MarkLayoutDirty();
		}
		
		/// <summary>
		/// Labels get an outline and drop shadow, plus extra effects when extended; anything
		/// without a MyText gets a plain Shadow instead.
		/// </summary>
		private static void ApplyTextEffects(GameObject target, bool extended = true)
		{
			MyText label = target.GetComponent<MyText>();

			if (label != null)
			{
				label.PI = true;
				label.ZI = new Color(0f, 0f, 0f, 0.5f);
				label.MI = new Vector2(0f, -4f);

				label.VI = 0.4f;
				label.BI = 0.5f;
				
				if (!extended)
				{
					return;
				}

				label.XI = new Color(0f, 0f, 0f, 0.4f);
				label.LI = 0.4f;

				return;
			}

			// Each caller passes a fresh element from CreateElement, so no check is made for an
			// existing Shadow here.
			Shadow shad = target.AddComponent<Shadow>();

			shad.effectColor = new Color(0f, 0f, 0f, 0.5f);
			shad.effectDistance = new Vector2(0f, -5f);
		}

		private static void AddImageShadow(GameObject target)
		{
			// Returning early keeps repeated SIF sets to a single shadow.
			if (target.GetComponent<Shadow>() != null)
			{
				return;
			}

			Shadow shad = target.AddComponent<Shadow>();

			shad.effectColor = new Color(0f, 0f, 0f, 0.25f);
			shad.effectDistance = new Vector2(0f, -10f);
		}
		
		private RectTransform CreateElement(int index, RectTransform prototype)
		{
			RectTransform rect = Instantiate(prototype);

			// The flags keep generated elements out of saved scenes and builds and block editing
			// them, since IIF regenerates them. ExecuteInEditMode means this also runs in the
			// editor.
			rect.gameObject.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable | HideFlags.DontSaveInBuild;
			rect.SetParent(buttonRoot, false);
			rect.SetSiblingIndex(index);

			return rect;
		}
		
		private void RefreshDefaultLabel()
		{
			// The first call builds the face from the default key, unless IIF has built one, and
			// remembers the first label; later calls only retranslate and resize it.
			if (defaultLabel == null)
			{
				if (string.IsNullOrEmpty(defaultTextKey) || faceBuilt)
				{
					return;
				}
				
				IIF(defaultTextKey);

				// The search includes inactive children and takes the first MyText found, which is
				// the label IIF just made if Content holds none.
				defaultLabel = buttonRoot.GetComponentInChildren<MyText>(true);
				
				return;
			}
			
			// This runs on each ApplyAll, so a textSize change through AIF reaches only this
			// default label, not faces built by a direct IIF call.
			defaultLabel.VF(defaultTextKey);

			defaultLabel.TI = XYA.LA.PA(textSize);
		}
		
		public int HIF
		{
			get
			{
				// 0 means no override and falls back to XYA.LA.AA. The setter clamps negatives to
				// 0 and mirrors the same rule into layoutElement.minWidth.
				return minimumWidth > 0 ? minimumWidth : XYA.LA.AA;
			}
			set
			{
				EnsureCreated();
				minimumWidth = Mathf.Max(0, value);
				layoutElement.minWidth = minimumWidth > 0 ? minimumWidth : XYA.LA.AA;
				MarkLayoutDirty();
			}
		}
		
		public int GIF
		{
			get
			{
				// 0 means no cap. GetPreferredWidth is where the cap is applied.
				return maximumWidth > 0 ? maximumWidth : int.MaxValue;
			}
			set
			{
				EnsureCreated();
				maximumWidth = Mathf.Max(0, value);
				MarkLayoutDirty();
			}
		}
		
		public int FKF
		{
			get
			{
				// 0 falls back to defaultHeight. The setter also sets buttonRoot's height to the
				// result.
				return fixedHeight > 0 ? fixedHeight : defaultHeight;
			}
			set
			{
				EnsureCreated();
				fixedHeight = Mathf.Max(0, value);
				buttonRoot.sizeDelta = new Vector2(buttonRoot.sizeDelta.x, FKF);
				MarkLayoutDirty();
			}
		}
		
		public int QDA
		{
			get
			{
				// 0 falls back to 40 here, but the setter writes the raw value to the layout
				// group, so setting 0 leaves no side padding until IIF runs.
				return horizontalPadding > 0 ? horizontalPadding : 40;
			}
			set
			{
				EnsureCreated();
				horizontalPadding = Mathf.Max(0, value);
				layoutGroup.padding.left = horizontalPadding;
				layoutGroup.padding.right = horizontalPadding;
				MarkLayoutDirty();
			}
		}
		
		public bool YIF
		{
			get
			{
				return glowEnabled;
			}
			set
			{
				EnsureCreated();
				glowEnabled = value;
				glowObject.SetActive(value);
			}
		}
		
		public bool SIF
		{
			get
			{
				return imageShadowEnabled;
			}
			set
			{
				EnsureCreated();
				imageShadowEnabled = value;
			
				// Setting this to false leaves an existing shadow on imageObject.
				if (value)
				{
					AddImageShadow(imageObject);
				}
			}
		}
		
		public ButtonStyle WIF
		{
			get
			{
				return style;
			}
			set
			{
				EnsureCreated();
				style = value;
			
				// The asset set supplies the normal, pressed and disabled sprites. A null disabled
				// sprite leaves the button's previous one in place.
				var styleAssets = XYA.LA.ZA(style);

				button.image.sprite = styleAssets.Normal;
			
				frameObject.SetActive(style == ButtonStyle.Framed);
			
			    if (style == ButtonStyle.Darkened) {
	                button.image.color = new Color(0.75f, 0.75f, 0.75f, 1.00f);
			    }

				// spriteState is a struct copy, so it is edited locally and must be assigned back
				// for the change to take effect.
				var state = button.spriteState;
				state.pressedSprite = styleAssets.Pressed;

				if (styleAssets.Disabled != null)
				{
					state.disabledSprite = styleAssets.Disabled;
				}
			
				button.spriteState = state;

				MarkLayoutDirty();
			}
		}
		
		public HitAreaSize TIF
		{
			get
			{
				return hitAreaSize;
			}
			set
			{
				EnsureCreated();
				hitAreaSize = value;
			
				switch (hitAreaSize)
				{
					case HitAreaSize.Default:
						hitArea.sizeDelta = new Vector2(60f, 60f);
						break;  
					case HitAreaSize.Medium:
						hitArea.sizeDelta = new Vector2(80f, 80f);
						break;  
				}
			}
		}

		private void EnsureCreated()
		{
		    // button serves as the created flag, and all the cached fields below are set in the
		    // same pass. The Find paths must exist under the template, or the .gameObject access
		    // throws.
		    if (button != null) {
		        return;
		    }

			buttonRoot = QQF.AA(ZFF, Template).GetComponent<RectTransform>();

			button = buttonRoot.GetComponent<Button>();
		    layoutElement = buttonRoot.GetComponent<LayoutElement>();
		    layoutGroup = buttonRoot.GetComponent<HorizontalLayoutGroup>();

			defaultHeight = 110;

			frameObject = buttonRoot.Find("Content/Frame").gameObject;
			imageObject = buttonRoot.Find("Content/Image").gameObject;
			glowObject = buttonRoot.Find("Content/Glow").gameObject;
			hitArea = buttonRoot.Find("Content/HitArea").GetComponent<RectTransform>();
			contentObject = buttonRoot.Find("Content").gameObject;
			
			buttonRoot.gameObject.SetActive(true);
		}
		
		[UsedImplicitly]
		protected override void OnEnable()
		{
			// ApplyAll runs first, so serialized or inspector-edited fields are pushed into the
			// instance before base.OnEnable runs.
			ApplyAll();
			MarkLayoutDirty();
			
			base.OnEnable();
		}
		
		[UsedImplicitly]
		protected override void OnDisable()
		{
			MarkLayoutDirty();
			
			base.OnDisable();
		}

		/// <summary>
		/// Only direct MyText children of buttonRoot are recolored. When a is true, the Darkened
		/// style gets darkenedTextColor and the other styles white; when false, every label gets
		/// disabledTextColor. Icons keep their colors.
		/// </summary>
		public override void UMA(bool a)
		{
			base.UMA(a);

		    if (buttonRoot == null) {
		        return;
		    }

			for (int i = 0; i < buttonRoot.childCount; i++)
			{
				MyText component = buttonRoot.GetChild(i).gameObject.GetComponent<MyText>();
				
				if (component != null)
				{
					component.color = a ? (style == ButtonStyle.Darkened ? darkenedTextColor : enabledTextColor) : disabledTextColor;
				}
			}
		}

		[UsedImplicitly]
		private void Update()
		{
			if (skipSource == null || skipCostLabel == null)
			{
				return;
			}

			// A finished source shows 0. The label is rewritten only when the value changes, which
			// avoids building a string every frame.
			int cost = skipSource.Finished ? 0 : skipSource.CurrentSkipCost;

		    if (displayedSkipCost == cost) {
		        return;
		    }

		    displayedSkipCost = cost;

		    skipCostLabel.YI(cost.ToString());
		}
		
		protected void MarkLayoutDirty()
		{
			// Setters called while the component is inactive still change the instance but request
			// no rebuild; OnEnable marks the layout itself.
			if (!isActiveAndEnabled) {
				return;
			}
			
			LayoutRebuilder.MarkLayoutForRebuild(ZFF);
		}
		
		/// <summary>
		/// RefreshDefaultLabel runs before the setters. Each setter then reassigns its own field,
		/// so clamping, fallbacks and child objects match the serialized values. QDA is not among
		/// them, so padding comes only from IIF or direct sets.
		/// </summary>
		private void ApplyAll()
		{
			RefreshDefaultLabel();
			
			HIF = minimumWidth;
			GIF = maximumWidth;
			FKF = fixedHeight;
			WIF = style;
			TIF = hitAreaSize;
			
			YIF = glowEnabled;
			SIF = imageShadowEnabled;
		}
		
		/// <summary>
		/// The layout methods use cached fields without calling EnsureCreated, so they rely on
		/// OnEnable having created the instance.
		/// </summary>
		public void SetLayoutHorizontal()
		{
			// Clearing the stored width makes LayoutUtility measure the content rather than the
			// width written on the previous pass. The capped result is then written back, so
			// buttonRoot keeps that width.
			layoutElement.preferredWidth = -1f;

			ZFF.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetPreferredWidth());

			layoutElement.preferredWidth = ZFF.rect.width;
		}
		
		public void SetLayoutVertical()
		{
			ZFF.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, FKF);
		}

		private float GetPreferredWidth()
		{
			// The cap applies only when maximumWidth is positive. With a cap of 300 and content
			// measuring 420, the width is 300.
			return Mathf.Min(maximumWidth > 0 ? maximumWidth : float.MaxValue, LayoutUtility.GetPreferredWidth(buttonRoot));
		}

		/// <summary>
		/// These are empty because every size below is computed when it is read.
		/// </summary>
		public void CalculateLayoutInputHorizontal()
		{
		}

		public void CalculateLayoutInputVertical()
		{
		}

		public float minWidth
		{
			get
			{
				return HIF;
			}
		}

		public float preferredWidth
		{
			get
			{
				return GetPreferredWidth();
			}
		}

		public float flexibleWidth
		{
			get
			{
				// A negative value opts out of flexible sizing in Unity's layout system.
				return -1f;
			}
		}

		public float minHeight
		{
			get
			{
				// The minimum and preferred heights both report FKF, which keeps the height fixed.
				return FKF;
			}
		}

		public float preferredHeight
		{
			get
			{
				return FKF;
			}
		}

		public float flexibleHeight
		{
			get
			{
				return -1f;
			}
		}

		public int layoutPriority
		{
			get
			{
				return 0;
			}
		}
	}
}
