/*
 * Runs a guided-highlight overlay: it dims the screen apart from chosen RectTransforms, shows an
 * arrow or a drag hand and a message box, and passes pointer input that lands on those targets on
 * to them. Each public setup method (both VAJ overloads, VSF, MAJ, KFJ) resets the targets, the
 * input flags and the visible parts. It then calls ComputeHighlightRects, whose merged rects and
 * bounds feed GetArrowPosition and RenderMask. RenderMask draws a soft frame per rect into a
 * screen-sized render texture that XC's material reads as _MaskTex. ZAJ fills the falloff texture
 * that EnsureMaskTexture hands to the frame material.
 */
using System;
using System.Collections.Generic;
using GameUI.View.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
	[RequireComponent(typeof(Image))]
	public sealed partial class NWF : Service, IInitializePotentialDragHandler, IPointerClickHandler, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerExitHandler, IPointerEnterHandler, IPointerUpHandler, IScrollHandler
	{
		/// <summary>
		/// One instance is shared by every ClickTarget of a single click, so a hit on any target
		/// marks the whole click as handled.
		/// </summary>
		private class ClickState
		{
			internal PointerEventData eventData;

			internal bool handled;
		}

		private class ClickTarget
		{
			internal RectTransform target;

			internal ClickState state;

			/// <summary>
			/// GetComponentInChildren also checks the target itself, so a Button on the target or
			/// any child gets the click; otherwise the target's own GameObject does.
			/// </summary>
			internal void Execute()
			{
				Button componentInChildren = target.GetComponentInChildren<Button>();
				GameObject gameObject = ((!(componentInChildren != null)) ? target.gameObject : componentInChildren.gameObject);
				ExecuteEvents.Execute(gameObject, state.eventData, ExecuteEvents.pointerClickHandler);
				state.handled = true;
			}
		}

		private class PressState
		{
			internal PointerEventData eventData;

			internal NWF owner;
		}

		private class PressTarget
		{
			internal RectTransform target;

			internal PressState state;

			internal NWF owner;

			/// <summary>
			/// Sends pointer-down and then pointer-enter to the same object, and records the target
			/// so OnPointerUp and OnDrag can reach it. If several targets are hit, the last one in
			/// the array wins.
			/// </summary>
			internal void Execute()
			{
				Button componentInChildren = target.GetComponentInChildren<Button>();
				GameObject gameObject = ((!(componentInChildren != null)) ? target.gameObject : componentInChildren.gameObject);
				ExecuteEvents.Execute(gameObject, state.eventData, ExecuteEvents.pointerDownHandler);
				GameObject gameObject2 = ((!(componentInChildren != null)) ? target.gameObject : componentInChildren.gameObject);
				ExecuteEvents.Execute(gameObject2, state.eventData, ExecuteEvents.pointerEnterHandler);
				owner.pressedTarget = target;
			}
		}

		[SerializeField]
		[UsedImplicitly]
		private Material DDA;

		[UsedImplicitly]
		[SerializeField]
		private FTF NDA;

		[UsedImplicitly]
		[SerializeField]
		private JTF PDA;

		[SerializeField]
		[UsedImplicitly]
		private Image XC;

		[UsedImplicitly]
		[SerializeField]
		private PWF ZDA;

		[UsedImplicitly]
		[SerializeField]
		private CanvasGroup VDA;

		/// <summary>
		/// Read by input handling and ComputeHighlightRects; set to an empty array by MAJ and KFJ.
		/// Only element 0 is watched for size changes.
		/// </summary>
		private RectTransform[] targets;

		private RectTransform pressedTarget;

		private Action onTargetClicked;

		/// <summary>
		/// False after MAJ and KFJ, and after the single-target VAJ when called with forwardInput
		/// false; every other setup sets it true.
		/// </summary>
		private bool forwardsInput;

		/// <summary>
		/// Taken from XLF.HA.WA when KFJ blocks input and compared against it in OnPointerClick.
		/// </summary>
		private long blockStartTime;

		private bool inputBlocked;

		private Texture2D falloffTexture;

		private RenderTexture maskTexture;

		private IntPtr maskTexturePtr;

		private Vector2 lastTargetSize;

		/// <summary>
		/// Union of all grown highlight rects, in overlay space measured from its lower-left
		/// corner. With no targets min stays at (width, height) and max at zero, so
		/// GetArrowPosition's centre becomes the overlay centre.
		/// </summary>
		private Vector2 boundsMin;

		private Vector2 boundsMax;

		private bool tracksTargetSize;

		private readonly List<Rect> highlightRects = new List<Rect>();

		private RectTransform messageBoxTransform;

		[SXF]
		private UXA activityManager;

		/// <summary>
		/// Shared buffer refilled by each BuildFrameMesh call.
		/// </summary>
		private static readonly List<Vector3> meshVertices = new List<Vector3>();

		/// <summary>
		/// One UV per vertex, in BuildFrameMesh's row order from top to bottom. u is 1 on the outer
		/// columns and 0 on the inner ones, and v likewise for rows. The falloff texture is 255 at
		/// uv (0,0) and 0 at (1,0), so each frame is full inside and fades to nothing at its outer
		/// edge, with round fades at the corners.
		/// </summary>
		private static readonly List<Vector2> meshUvs = new List<Vector2>
		{
			new Vector2(1f, 1f),
			new Vector2(0f, 1f),
			new Vector2(0f, 1f),
			new Vector2(1f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, 0f),
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(1f, 0f),
			new Vector2(0f, 0f),
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(1f, 1f),
			new Vector2(0f, 1f),
			new Vector2(0f, 1f),
			new Vector2(1f, 1f)
		};

		/// <summary>
		/// 9 quads of two triangles each (54 indices) cover all cells of the 4x4 vertex grid, the
		/// inner quad included.
		/// </summary>
		private static readonly int[] meshTriangles = new int[54]
		{
			0, 1, 5, 5, 4, 0, 1, 2, 6, 6,
			5, 1, 2, 3, 7, 7, 6, 2, 4, 5,
			9, 9, 8, 4, 5, 6, 10, 10, 9, 5,
			6, 7, 11, 11, 10, 6, 8, 9, 13, 13,
			12, 8, 9, 10, 14, 14, 13, 9, 10, 11,
			15, 15, 14, 10
		};

		/// <summary>
		/// Every activity change routes to OnActivityChanged, which drops the overlay's alpha to
		/// zero.
		/// </summary>
		protected override void MMA()
		{
			activityManager.GX += OnActivityChanged;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			// Unity's == treats a destroyed texture as null, so EnsureMaskTexture builds a new one
			// on the next RenderMask.
			UnityEngine.Object.Destroy(maskTexture);
		}

		/// <summary>
		/// With forwarding off, clicks are swallowed. While KFJ's block is active, a click arriving
		/// more than 10000 units of XLF.HA.WA after the block started lifts the block and logs the
		/// current activity's LA; earlier clicks are only dropped.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!forwardsInput)
			{
				if (!inputBlocked)
				{
					return;
				}
				long blockedDuration = XLF.HA.WA - blockStartTime;
				if (blockedDuration > 10000)
				{
					inputBlocked = false;
					XTA activity = activityManager.ZHF;
					Debug.LogError("Registered click in activity " + ((!(activity != null)) ? "N/A" : activity.LA) + " while input has been blocked for too long.");
				}
				return;
			}
			ClickState clickState = new ClickState();
			clickState.eventData = eventData;
			clickState.handled = false;
			// Every target under the pointer gets the click, so overlapping targets each receive
			// it.
			for (int i = 0; i < targets.Length; i++)
			{
				ClickTarget clickTarget = new ClickTarget();
				clickTarget.state = clickState;
				clickTarget.target = targets[i];
				InvokeIfHit(clickState.eventData, clickTarget.target, clickTarget.Execute);
			}
			// The callback goes to MXF.I only when at least one target was hit.
			if (clickState.handled && onTargetClicked != null)
			{
				Action action = onTargetClicked;
				MXF.I(this, action);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!forwardsInput)
			{
				return;
			}
			PressState pressState = new PressState();
			pressState.eventData = eventData;
			pressState.owner = this;
			for (int i = 0; i < targets.Length; i++)
			{
				PressTarget pressTarget = new PressTarget();
				pressTarget.state = pressState;
				pressTarget.owner = this;
				pressTarget.target = targets[i];
				InvokeIfHit(pressState.eventData, pressTarget.target, pressTarget.Execute);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// Pointer-up goes to the same child Button or target that got the press, then the
			// press is forgotten.
			if (forwardsInput && !(pressedTarget == null))
			{
				Button componentInChildren = pressedTarget.GetComponentInChildren<Button>();
				GameObject handler = ((!(componentInChildren != null)) ? pressedTarget.gameObject : componentInChildren.gameObject);
				ExecuteEvents.Execute(handler, eventData, ExecuteEvents.pointerUpHandler);
				pressedTarget = null;
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Drags are forwarded only while the current activity is a Battle, a press is active and
			// the pointer is still over some target.
			if (forwardsInput && activityManager.ZHF is Battle && !(pressedTarget == null) && IsOverTarget(eventData.position))
			{
				// Unlike press and click, the drag goes to the pressed target itself, not to a
				// child Button.
				ExecuteEvents.Execute(pressedTarget.gameObject, eventData, ExecuteEvents.dragHandler);
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
		}

		public void OnPointerExit(PointerEventData eventData)
		{
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
		}

		public void OnScroll(PointerEventData eventData)
		{
		}

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
		}

		/// <summary>
		/// Maps the pointer position into the target's local space and tests it against its rect;
		/// null and hierarchy-inactive targets never fire.
		/// </summary>
		private void InvokeIfHit(PointerEventData eventData, RectTransform target, Action action)
		{
			Vector3 position = eventData.position;
			if (target == null)
			{
				return;
			}
			bool isHit = target.rect.Contains(target.InverseTransformPoint(position)) && target.gameObject.activeInHierarchy;
			if (isHit)
			{
				GVN.I(action);
			}
		}

		/// <summary>
		/// Unlike InvokeIfHit, this does not check activeInHierarchy.
		/// </summary>
		private bool IsOverTarget(Vector2 position)
		{
			for (int i = 0; i < targets.Length; i++)
			{
				RectTransform rectTransform = targets[i];
				if (!(rectTransform == null) && rectTransform.rect.Contains(rectTransform.InverseTransformPoint(position)))
				{
					return true;
				}
			}
			return false;
		}

		private void FadeIn()
		{
			// Passes SetAlpha with 0.4 to MXF.Z, so the fade drives VDA's alpha.
			MXF.Z(this, TaskObject.LA(0.4f, SetAlpha));
		}

		/// <summary>
		/// Each pixel holds 255 minus its rounded distance from corner (0,0), floored at 0, in all
		/// four channels. For example (3,4) gives 250, (100,0) gives 155, and (180,180) gives
		/// round(254.56)=255 and so 0.
		/// </summary>
		public void ZAJ()
		{
			falloffTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false, false);
			falloffTexture.wrapMode = TextureWrapMode.Clamp;
			Color32[] array = new Color32[65536];
			for (int i = 0; i < 256; i++)
			{
				for (int j = 0; j < 256; j++)
				{
					byte b = (byte)Mathf.Max(255 - Mathf.RoundToInt(Mathf.Sqrt(i * i + j * j)), 0);
					array[j * 256 + i] = new Color32(b, b, b, b);
				}
			}
			falloffTexture.SetPixels32(array);
			falloffTexture.Apply();
		}

		/// <summary>
		/// Multi-target highlight. highlightTargets must hold at least one element, because
		/// SetupTargets reads element 0. The message box gets no continue callback here.
		/// </summary>
		public void VAJ(Action onClick, ArrowPosition arrowPosition, bool trackTargetSize, EQF message, TextAnchor messageAlignment, bool showMask, MessageBoxAnchors anchors, RectTransform[] highlightTargets)
		{
			inputBlocked = false;
			onTargetClicked = onClick;
			tracksTargetSize = trackTargetSize;
			SetupTargets(message, messageAlignment, showMask, highlightTargets);
			PDA.gameObject.SetActive(value: false);
			ShowArrow(arrowPosition);
			ApplyMessageBoxAnchors(anchors);
		}

		/// <summary>
		/// Highlights both ends and shows PDA instead of the arrow. The hand's positions are in
		/// this overlay's local space around its pivot, not from the lower-left like the highlight
		/// rects.
		/// </summary>
		public void VSF(HandOrientation handOrientation, EQF message, TextAnchor messageAlignment, bool showMask, MessageBoxAnchors anchors, RectTransform dragFrom, RectTransform dragTo)
		{
			inputBlocked = false;
			onTargetClicked = null;
			tracksTargetSize = false;
			SetupTargets(message, messageAlignment, showMask, dragFrom, dragTo);
			NDA.gameObject.SetActive(value: false);
			PDA.gameObject.SetActive(value: true);
			RectTransform component = GetComponent<RectTransform>();
			Vector2 fromPosition = component.InverseTransformPoint(dragFrom.position);
			Vector2 toPosition = component.InverseTransformPoint(dragTo.position);
			PDA.Z(fromPosition, toPosition, handOrientation);
			ApplyMessageBoxAnchors(anchors);
		}

		private void ApplyMessageBoxAnchors(MessageBoxAnchors anchors)
		{
			// The message box transform is looked up once and cached.
			if (messageBoxTransform == null)
			{
				messageBoxTransform = ZDA.GetComponent<RectTransform>();
			}
			// BattleOverEnemies gives a 746-tall band at the top; BattleOverGrid gives a 780-tall
			// band starting 746 below the top, directly under the first.
			switch (anchors)
			{
			case MessageBoxAnchors.BattleOverEnemies:
				messageBoxTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 746f);
				break;
			case MessageBoxAnchors.BattleOverGrid:
				messageBoxTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 746f, 780f);
				break;
			default:
				ZOF.Z(messageBoxTransform);
				messageBoxTransform.sizeDelta = new Vector2(-160f, -160f);
				messageBoxTransform.anchoredPosition = Vector3.zero;
				break;
			}
		}

		/// <summary>
		/// Always turns forwarding on. The message box is shown only for a non-null message with
		/// non-empty text, and the mask is redrawn only when showMask is set.
		/// </summary>
		private void SetupTargets(EQF message, TextAnchor messageAlignment, bool showMask, params RectTransform[] highlightTargets)
		{
			forwardsInput = true;
			targets = highlightTargets;
			// An empty array throws here.
			lastTargetSize = highlightTargets[0].rect.size;
			ChameleonUtil.JA(XC, showMask ? 0.5f : 0f);
			ZDA.gameObject.SetActive(value: false);
			FadeIn();
			if (message != null && !string.IsNullOrEmpty(message.I))
			{
				ZDA.gameObject.SetActive(value: true);
				ZDA.JA(message, messageAlignment, null, TextAnchor.MiddleCenter, null);
			}
			else
			{
				ZDA.gameObject.SetActive(value: false);
			}
			ComputeHighlightRects();
			if (showMask)
			{
				RenderMask();
			}
		}

		/// <summary>
		/// Single-target highlight that always tracks the target's size. When forwardInput is
		/// false, onClick becomes the message box's continue action instead of firing on target
		/// clicks.
		/// </summary>
		public void VAJ(RectTransform target, Action onClick, ArrowPosition arrowPosition, EQF message, TextAnchor messageAlignment, bool forwardInput, bool showMask)
		{
			forwardsInput = forwardInput;
			inputBlocked = false;
			onTargetClicked = onClick;
			targets = new RectTransform[1] { target };
			lastTargetSize = target.rect.size;
			ChameleonUtil.JA(XC, showMask ? 0.5f : 0f);
			tracksTargetSize = true;
			PDA.gameObject.SetActive(value: false);
			FadeIn();
			if (message != null && !string.IsNullOrEmpty(message.I))
			{
				ZDA.gameObject.SetActive(value: true);
				PWF messageBox = ZDA;
				EQF text = message;
				TextAnchor alignment = messageAlignment;
				TextAnchor textAlignment = TextAnchor.MiddleCenter;
				Action continueButtonDelegate = (forwardInput ? null : onClick);
				messageBox.JA(text, alignment, null, textAlignment, continueButtonDelegate);
			}
			else
			{
				ZDA.gameObject.SetActive(value: false);
			}
			ComputeHighlightRects();
			ShowArrow(arrowPosition);
			if (showMask)
			{
				RenderMask();
			}
			ApplyMessageBoxAnchors(MessageBoxAnchors.Default);
		}

		/// <summary>
		/// Message-only step with no targets. ComputeHighlightRects then leaves no highlight rects,
		/// so a shown mask has no holes.
		/// </summary>
		public void MAJ(Action onContinue, EQF message, TextAnchor textAlignment, Sprite icon, TextAnchor messageAlignment, bool showMask)
		{
			forwardsInput = false;
			inputBlocked = false;
			targets = new RectTransform[0];
			ChameleonUtil.JA(XC, showMask ? 0.5f : 0f);
			ZDA.gameObject.SetActive(value: true);
			ZDA.JA(message, messageAlignment, icon, textAlignment, onContinue);
			FadeIn();
			ComputeHighlightRects();
			ShowArrow(ArrowPosition.None);
			if (showMask)
			{
				RenderMask();
			}
			ApplyMessageBoxAnchors(MessageBoxAnchors.Default);
		}

		/// <summary>
		/// Blocks input. The start time lets OnPointerClick lift the block after a long wait.
		/// </summary>
		public void KFJ()
		{
			forwardsInput = false;
			blockStartTime = XLF.HA.WA;
			inputBlocked = true;
			targets = new RectTransform[0];
			ChameleonUtil.JA(XC, 0f);
			ComputeHighlightRects();
			ShowArrow(ArrowPosition.None);
			ZDA.gameObject.SetActive(value: false);
		}

		[UsedImplicitly]
		private void Update()
		{
			// Only element 0 is compared. When its size changes, say from 200x80 to 240x80, the
			// rects and mask are rebuilt once and the new size is stored.
			if (tracksTargetSize && targets.Length != 0)
			{
				RectTransform rectTransform = targets[0];
				if (!(rectTransform == null) && !(rectTransform.rect.size == lastTargetSize))
				{
					ComputeHighlightRects();
					RenderMask();
					lastTargetSize = rectTransform.rect.size;
				}
			}
		}

		private void ShowArrow(ArrowPosition arrowPosition)
		{
			// NDA is activated even for ArrowPosition.None; the position and arrow kind are passed
			// on to it.
			NDA.gameObject.SetActive(value: true);
			Vector2 position = GetArrowPosition(arrowPosition);
			NDA.EA(position, arrowPosition);
		}

		private Vector2 GetArrowPosition(ArrowPosition arrowPosition)
		{
			// For bounds (100,200)-(300,400): Up gives (200,400), Left gives (100,300), TopRight
			// gives (300,400), anything else gives (200,300).
			float x = (boundsMin.x + boundsMax.x) / 2f;
			float y = (boundsMin.y + boundsMax.y) / 2f;
			return arrowPosition switch
			{
				ArrowPosition.Up => new Vector2(x, boundsMax.y), 
				ArrowPosition.Down => new Vector2(x, boundsMin.y), 
				ArrowPosition.Left => new Vector2(boundsMin.x, y), 
				ArrowPosition.Right => new Vector2(boundsMax.x, y), 
				ArrowPosition.TopRight => boundsMax, 
				_ => new Vector2(x, y), 
			};
		}

		private void ComputeHighlightRects()
		{
			Rect rect = GetComponent<RectTransform>().rect;
			// Half of RenderMask's frame width, scaled by overlay height: at a height of 1920 each
			// target grows 25 on every side while the frame is 50 wide. The fade therefore runs
			// from 25 outside to 25 inside the target's edge.
			float border = 50f * rect.height / 1920f * 0.5f;
			boundsMin = new Vector2(rect.width, rect.height);
			boundsMax = Vector2.zero;
			highlightRects.Clear();
			RectTransform[] currentTargets = targets;
			foreach (RectTransform target in currentTargets)
			{
				CFJ(target, border, out var targetRect);
				bool merged = false;
				// A rect that overlaps an existing entry is joined into the first such entry's
				// bounding box; otherwise it is added as a new one.
				for (int j = 0; j < highlightRects.Count; j++)
				{
					Rect value = highlightRects[j];
					if (value.Overlaps(targetRect))
					{
						Vector2 vector = new Vector2(Mathf.Min(value.xMin, targetRect.xMin), Mathf.Min(value.yMin, targetRect.yMin));
						Vector2 vector2 = new Vector2(Mathf.Max(value.xMax, targetRect.xMax), Mathf.Max(value.yMax, targetRect.yMax));
						highlightRects[j] = new Rect(vector, vector2 - vector);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					highlightRects.Add(targetRect);
				}
				// The bounds take in every grown rect, merged or not.
				boundsMin.x = Mathf.Min(boundsMin.x, targetRect.xMin);
				boundsMin.y = Mathf.Min(boundsMin.y, targetRect.yMin);
				boundsMax.x = Mathf.Max(boundsMax.x, targetRect.xMax);
				boundsMax.y = Mathf.Max(boundsMax.y, targetRect.yMax);
			}
		}

		/// <summary>
		/// The target's rect in this overlay's space, measured from the overlay's lower-left
		/// corner, grown by border on each side.
		/// </summary>
		private void CFJ(RectTransform target, float border, out Rect result)
		{
			RectTransform self = GetComponent<RectTransform>();
			Rect own = self.rect;
			Vector3[] corners = new Vector3[4];
			target.GetWorldCorners(corners);
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			// All four world corners are used, so the result is the axis-aligned box around the
			// target even when it is rotated or scaled.
			foreach (Vector3 corner in corners)
			{
				Vector3 local = self.InverseTransformPoint(corner);
				// Subtracting xMin and yMin moves the origin from the pivot to the lower-left
				// corner. For a 1080-wide centred overlay xMin is -540, so local x 0 becomes 540.
				float x = local.x - own.xMin;
				float y = local.y - own.yMin;
				min = new Vector2(Mathf.Min(min.x, x), Mathf.Min(min.y, y));
				max = new Vector2(Mathf.Max(max.x, x), Mathf.Max(max.y, y));
			}
			result = Rect.MinMaxRect(min.x - border, min.y - border, max.x + border, max.y + border);
		}

		private void EnsureMaskTexture()
		{
			// Rebuilds when the texture is missing or destroyed, no longer created, or its native
			// handle has changed.
			if (!(maskTexture != null) || !maskTexture.IsCreated() || maskTexture.GetNativeTexturePtr() != maskTexturePtr)
			{
				maskTexture = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
				maskTexture.Create();
				maskTexture.DiscardContents();
				maskTexturePtr = maskTexture.GetNativeTexturePtr();
				// _MaskTex is set on a copy of XC's material, so the source material is left
				// unchanged.
				Material material = new Material(XC.material);
				material.SetTexture("_MaskTex", maskTexture);
				XC.material = material;
				DDA = new Material(DDA);
				DDA.mainTexture = falloffTexture;
			}
		}

		/// <summary>
		/// Clears the mask to transparent, then draws one frame mesh per highlight rect with pass 0
		/// of DDA. If SetPass fails nothing is drawn. The render target is reset to the screen
		/// afterwards.
		/// </summary>
		private void RenderMask()
		{
			EnsureMaskTexture();
			Rect rect = GetComponent<RectTransform>().rect;
			DDA.SetFloat("_HalfWidth", rect.width / 2f);
			DDA.SetFloat("_HalfHeight", rect.height / 2f);
			Graphics.SetRenderTarget(maskTexture);
			GL.Clear(clearDepth: false, clearColor: true, Color.clear);
			if (highlightRects.Count > 0 && DDA.SetPass(0))
			{
				float borderInPixels = 50f * rect.height / 1920f;
				foreach (Rect item in highlightRects)
				{
					// A new Mesh is created on every draw and destroyed once drawn.
					Mesh frameMesh = BuildFrameMesh(item, borderInPixels);
					Graphics.DrawMeshNow(frameMesh, Vector3.zero, Quaternion.identity);
					UnityEngine.Object.Destroy(frameMesh);
				}
			}
			Graphics.SetRenderTarget(null);
		}

		/// <summary>
		/// Builds a 4x4 vertex grid, rows from top to bottom, from the area's outer edges and its
		/// edges inset by border. vector is the inner minimum and vector2 the inner maximum.
		/// </summary>
		private Mesh BuildFrameMesh(Rect area, float border)
		{
			Vector2 min = area.min;
			Vector2 max = area.max;
			Vector2 vector = min + Vector2.one * border;
			Vector2 vector2 = max - Vector2.one * border;
			Mesh obj = new Mesh();
			meshVertices.Clear();
			meshVertices.Add(new Vector3(min.x, max.y));
			meshVertices.Add(new Vector3(vector.x, max.y));
			meshVertices.Add(new Vector3(vector2.x, max.y));
			meshVertices.Add(new Vector3(max.x, max.y));
			meshVertices.Add(new Vector3(min.x, vector2.y));
			meshVertices.Add(new Vector3(vector.x, vector2.y));
			meshVertices.Add(new Vector3(vector2.x, vector2.y));
			meshVertices.Add(new Vector3(max.x, vector2.y));
			meshVertices.Add(new Vector3(min.x, vector.y));
			meshVertices.Add(new Vector3(vector.x, vector.y));
			meshVertices.Add(new Vector3(vector2.x, vector.y));
			meshVertices.Add(new Vector3(max.x, vector.y));
			meshVertices.Add(new Vector3(min.x, min.y));
			meshVertices.Add(new Vector3(vector.x, min.y));
			meshVertices.Add(new Vector3(vector2.x, min.y));
			meshVertices.Add(new Vector3(max.x, min.y));
			obj.SetVertices(meshVertices);
			obj.SetUVs(0, meshUvs);
			obj.SetTriangles(meshTriangles, 0);
			obj.RecalculateBounds();
			return obj;
		}

		private void OnActivityChanged(XTA activity)
		{
			// The overlay vanishes at once on any activity change; the next setup's FadeIn brings
			// it back.
			VDA.alpha = 0f;
		}

		private void SetAlpha(float alpha)
		{
			VDA.alpha = alpha;
		}
	}
}
