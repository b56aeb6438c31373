using System;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Base;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class BuildingEntryGUI : MonoBehaviour
	{
		#region Properties
		public RectTransform TooltipRectTransform => _tooltip.GetComponent<RectTransform>();
		public RectTransform ButtonTransform => _hexButton.GA;

		/// <summary>
		/// Status of the building this element represents
		/// </summary>
		public enum BuildingStatus
		{
			Locked,
			FreeSlot,
			Building,
			Upgrading,
			Converting,
			Ready,
			Unknown
		}

		// building is being built, upgraded or converted
		private bool IsInProgress => _status == BuildingStatus.Building || _status == BuildingStatus.Upgrading || _status == BuildingStatus.Converting;

		private bool IsTooltipShown => _tooltip != null && _tooltip.XA;

		private bool HasProgressLabel => _progressLabel != null;
		
		#endregion

		
		#region Fields

		private static float _flashLength;
		private static float _flashInterval;
		
		[SerializeField, UsedImplicitly] private SGA _hexButton; // button on the entry that makes it clickable to select entry 
		[SerializeField, UsedImplicitly] private Image _image; // image of the outer hexagon of the button
		[SerializeField, UsedImplicitly] private Color _lockedBgColor;
		[SerializeField, UsedImplicitly] private Transform _progressParent; // parent transform of the progress label
		[SerializeField, UsedImplicitly] private Transform _tooltipParent; // parent transform of the tooltip
		[SerializeField, UsedImplicitly] private Transform _statusIconParent; // parent transform of the status icon
		[SerializeField, UsedImplicitly] private Transform _rebuildIconParent; // parent transform of the status icon for rebuilding the watchtower
		[SerializeField, UsedImplicitly] private AYA _power; // the text indicator of the building level
		[SerializeField, UsedImplicitly] private GameObject _canUpgradeIndicator; // shown when the building can level up
		[SerializeField, UsedImplicitly] private GameObject _levelRoot; // parent object of the level indicator
		[SerializeField, UsedImplicitly] private JPA _tooltipPrefab;
		[SerializeField, UsedImplicitly] private SZA _progressLabelPrefab;
		[SerializeField, UsedImplicitly] private AYA _statusIconPrefab;

		[SerializeField, UsedImplicitly] private AnimationRoot _buildSmoke; // animation element for building start
		[SerializeField, UsedImplicitly] private AnimationRoot _burnMetal; // animation element for building end
		[SerializeField, UsedImplicitly] private AnimationRoot _fireUp; // animation element for building end
		[SerializeField, UsedImplicitly] private RectTransform _buildingTransform; // parent transform of the building elements

		[SoundGroup, UsedImplicitly, SerializeField] private string _buildingLoopingSound; // the looping sound that is played for buildings under construction
		[SerializeField, SoundGroup, UsedImplicitly] private string _buildingFinishedSound; // the sound that is played when construction ends

		private KPA _managementMenu;
		private WNA _buildingsMenu;
		private string _entryKey;
		private HZF _meobBuilding;
		private JPA _tooltip;
		private SZA _progressLabel;
		private AYA _statusIcon;
		private bool _isFlashing;
		private UXA _uiManager;
		private GameObject _buildSmokeInstance;
		private CanvasGroup _canvasGroup;
		private Image _metalPerimeterImage; //outline of the outer shell
		private bool _tooltipShownOnce;
		private BuildingStatus _status = BuildingStatus.Unknown;
		
		#endregion

		#region Public
		
		/// <summary>
		/// Initializing: management menu, menu of buildings, ui manager and entry key of the building 
		/// </summary>
		public void Init(KPA managementMenu, WNA buildingsMenu, UXA uiManager, string entryKey)
		{
			_managementMenu = managementMenu;
			_buildingsMenu = buildingsMenu;
			_uiManager = uiManager;
			_entryKey = entryKey;
			_meobBuilding = _buildingsMenu.OBF(_entryKey);

			_canvasGroup = _levelRoot.GetComponent<CanvasGroup>();

			_hexButton.GetComponent<CHA>().MeshOnlyRaycast = true;

			// reset the outline to its base state
			HighlightBg(false);
		}

		#endregion
		
		#region MonoBehaviour
		
		[UsedImplicitly]
		private void OnEnable()
		{
			_hexButton.KA = OnClick;
			// The double-click handler is left off while either of these menu flags is set.
			_hexButton.AA = _buildingsMenu.FBF || _uiManager.VHF ? null : (Action) OnDoubleClick;

			// play the looping sound of under construction building, if allowed
			if (_meobBuilding != null && _meobBuilding.NA)
				MasterAudio.PlaySoundAndForget(_buildingLoopingSound);

			ShowBuildingGUI(false);
			_tooltipShownOnce = false;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			MasterAudio.StopAllOfSound(_buildingLoopingSound);
		}

		[UsedImplicitly]
		private void Update()
		{
			if (_managementMenu.DA)
			{
				_hexButton.SA();
			}

			// if hexagon should flash
			if (_isFlashing)
			{
				UpdateFlash();
			}

			// if the building is null, early break
			if (_meobBuilding == null)
			{
				return;
			}

			// building under construction, upgrade or convert
			if (IsInProgress)
			{
				if (_meobBuilding.NA)
				{
					ShowProgress(_meobBuilding.LA);
					// A watchtower keeps its tooltip up while it is still in progress, unlike
					// other buildings.
					if (_meobBuilding.TypeOfBuilding == BuildingType.Watchtower && _meobBuilding.EF() && !IsTooltipShown)
					{
						ShowTooltip();
					}
					return;
				}
				// Work has just ended, so the status is refreshed, which runs the
				// end-of-construction effects once and leaves the in-progress state.
				ShowBuildingGUI(false);
			}

			// The ready tooltip shows once, except for Forge and TrainingCamp, which keep showing
			// it every frame it is closed.
			if (_status == BuildingStatus.Ready && _meobBuilding.EF() && !IsTooltipShown && !_tooltipShownOnce)
			{
				ShowTooltip();
				if (_meobBuilding.TypeOfBuilding != BuildingType.Forge && _meobBuilding.TypeOfBuilding != BuildingType.TrainingCamp)
				{
					_tooltipShownOnce = true;
				}
			}

			switch (_meobBuilding.TypeOfBuilding)
			{
				case BuildingType.Forge:
					// These casts assume the building type always matches the runtime class; a
					// mismatch throws here every frame.
					var forge = (MAI) _meobBuilding;
					if (!forge.HF.Finished)
					{
						ShowProgress(forge.HF);
					}
					break;

				case BuildingType.TrainingCamp:
					var trainingCamp = (WRI) _meobBuilding;
					if (!trainingCamp.HF.Finished)
					{
						ShowProgress(trainingCamp.HF);
					}
					break;

				default:
					if (HasProgressLabel)
					{
						HideProgress();
					}
					break;
			}
		}
		
		#endregion

		#region Public

		public void ShowBuildingGUI(bool doAnimate = false)
		{
			// if building ongoing
			bool wasInProgress = IsInProgress;

			BuildingStatus oldStatus = _status;
			_status = RefreshStatus();
			var buildingStatusHasChanged = oldStatus != _status;

			// Started is true only on the step into Building, Upgrading or Converting, finished
			// only on the step out; a move between two in-progress states is neither.
			DoAnimate(!wasInProgress && IsInProgress, wasInProgress && !IsInProgress, doAnimate, buildingStatusHasChanged);
		}

		public void SetFlashing(bool flashing)
		{
			_isFlashing = flashing;
		}

		/// <summary>
		/// Set outline of the hexagon between highlight and base state
		/// Colorized blue 0.5f on base and 0.8f on highlighted <br/>
		/// Colored r 0.5f on base and 0.4f on highlighted <br/>
		/// The level indicator fades out when highlighted
		/// </summary>
		/// <param name="highlighted">Highlight the outline if true</param>
		public void HighlightBg(bool highlighted)
		{
			// flashing shouldn't be interrupted by highlight
			if (_isFlashing)
			{
				return;
			}
			var color = _image.color;
			color.b = highlighted ? 0.8f : 0.5f;
			color.r = highlighted ? 0.4f : 0.5f;
			_image.color = color;

			// also the metal perimeter around the cells
			if (_metalPerimeterImage)
				_metalPerimeterImage.color = color;

			_canvasGroup.alpha = highlighted ? 0.5f : 1f;

			if (_statusIcon != null)
			{
				// The watchtower keeps its status icon while highlighted; other entries hide it.
				_statusIcon.gameObject.SetActive(!highlighted || _entryKey == "watchtower");
			}
		}

		// Depending on status set the level indicator ON or OFF
		public void ToggleIndicators()
		{
			switch (_status)
			{
				case BuildingStatus.Locked:
				case BuildingStatus.FreeSlot:
				case BuildingStatus.Building:
				case BuildingStatus.Upgrading:
				case BuildingStatus.Converting:
				case BuildingStatus.Unknown:
					_levelRoot.SetActive(false);
					break;
				case BuildingStatus.Ready:
					_levelRoot.SetActive(true);
					_power.KI(_meobBuilding.Level.ToString());
					OperationResult levelUpResult = _meobBuilding.BA();
					_canUpgradeIndicator.SetActive(levelUpResult == OperationResult.Ok);
					break;
			}
		}

		public void ShowTooltip()
		{
			if (_tooltip == null)
			{
				_tooltip = Instantiate(_tooltipPrefab);
				_tooltip.transform.SetParent(_tooltipParent, false);
			}
			_tooltip.LA(_entryKey, _buildingsMenu, _uiManager, this, OnTooltipAction);
			_tooltip.DA();
			var tooltipTransform = _tooltip.GetComponent<RectTransform>();
			tooltipTransform.anchoredPosition = HasProgressLabel ? Vector2.up * 20f : Vector2.zero;
		}

		public void HideTooltip()
		{
			if (IsTooltipShown)
			{
				_tooltip.NA(true);
				_tooltipShownOnce = true;
			}
		}

		public void ShowRewardCount(int amount)
		{
			if (amount == 0)
			{
				return;
			}
			if (!IsTooltipShown)
			{
				ShowTooltip();
			}
			_tooltip.QA(amount);
		}

		public void RefreshProgressLabel()
		{
			if (HasProgressLabel)
			{
				_progressLabel.JA(IsInProgress, _buildingsMenu.MVF.GA, _buildingsMenu.MVF.IA);
			}
		}

		public void OnClick()
		{
			if (!_buildingsMenu.EBF)
			{
				MasterAudio.PlaySoundAndForget("tap");
			}
			Select();
		}

		public void Select()
		{
			_managementMenu.IF(_entryKey, _meobBuilding, OnSelected, false);
			PlaySoundIfInProgress();
		}

		public void SelectForMove()
		{
			_managementMenu.IF(_entryKey, _meobBuilding, OnSelectedForMove, true);
		}

		public void ResetTooltip()
		{
			_tooltipShownOnce = false;
			if (IsTooltipShown)
			{
				ShowTooltip();
			}
		}

		#endregion

		#region Private

		private void UpdateFlash()
		{
			// The sine runs at 5 rad/s, so one full flash cycle takes about 1.26 s; it is mapped
			// so red goes 0.4 to 0.5 and blue 0.8 to 0.5, the same ends HighlightBg uses.
			var value = (float) Math.Sin(XLF.HA.YA * 5d);
			var red = MathMx.Z(value, -1f, 1f, 0.4f, 0.5f);
			var blue = MathMx.Z(value, -1f, 1f, 0.8f, 0.5f);

			// flashing outline of the base hexagon
			var color = _image.color;
			color.b = blue;
			color.r = red;
			_image.color = color;
			
			// also flashing outline of the metal perimeter
			if (_metalPerimeterImage)
				_metalPerimeterImage.color = color;
		}

		/// <summary>
		/// Order matters: a level of 0 counts as Building even if the upgrade or convert flags are
		/// set, and upgrading wins over converting.
		/// </summary>
		private BuildingStatus RefreshStatus()
		{
			// The building is looked up again on every refresh, so a building placed or removed
			// since Init is seen here.
			_meobBuilding = _buildingsMenu.OBF(_entryKey);
			if (_meobBuilding == null)
			{
				// Without a building the slot is FreeSlot or Locked, and the other checks are
				// skipped so nothing reads a null building.
				return _buildingsMenu.XBF(_entryKey) ? BuildingStatus.FreeSlot : BuildingStatus.Locked;
			}
			if (_meobBuilding.Level == 0)
			{
				return BuildingStatus.Building;
			}
			if (_meobBuilding.QA)
			{
				return BuildingStatus.Upgrading;
			}
			if (_meobBuilding.DA)
			{
				return BuildingStatus.Converting;
			}
			return BuildingStatus.Ready;
		}

		/// <summary>
		/// Apply the current status to the entry, with the animations for construction start and end
		/// </summary>
		/// <param name="started">True, if construction just started</param>
		/// <param name="finished">True, if construction just ended</param>
		/// <param name="animate">True, when animation should occur</param>
		/// <param name="changed">True, if the status has changed</param>
		private void DoAnimate(bool started, bool finished, bool animate, bool changed)
		{
			_image.sprite = _buildingsMenu.TMF(_entryKey);
			_image.SetNativeSize();
			// Locked slots get a much lower value than the 0.5 used otherwise, and the 0.5 is set
			// again after the finish animation.
			ChameleonUtil.JA(_image, _status == BuildingStatus.Locked ? 0.05f : 0.5f);
			_hexButton.YA = _status != BuildingStatus.Locked;
			ToggleIndicators();
			transform.localPosition = _buildingsMenu.WMF(name).Position;
			if (changed || animate)
			{
				RefreshBuildingArt();
			}
			if (HasProgressLabel && !IsInProgress)
			{
				HideProgress();
			}
			// The tooltip closes unless the building is Ready, or is an upgrading Watchtower, and
			// the building's check still holds.
			if (IsTooltipShown &&
			    ((_status != BuildingStatus.Ready && (_status != BuildingStatus.Upgrading || _meobBuilding.TypeOfBuilding != BuildingType.Watchtower)) || !_meobBuilding.EF()))
			{
				_tooltip.NA(true);
			}

			if (IsInProgress)
			{
				HideStatusIcon();
			}
			else if (_meobBuilding != null)
			{
				switch (_meobBuilding.TypeOfBuilding)
				{
					case BuildingType.Forge:
						ShowStatusIcon(new EQF("buildingtext.craft"), false);
						break;
					case BuildingType.TrainingCamp:
						ShowStatusIcon(new EQF("buildingtext.train"), false);
						break;
					case BuildingType.Barracks:
						ShowStatusIcon(new EQF("buildingtext.practice"), false);
						break;
					default:
						HideStatusIcon();
						break;
				}
			}
			else if (_entryKey == "watchtower" && _buildingsMenu.ABF)
			{
				ShowStatusIcon(new EQF("watchtower.rebuild"), true);
			}
			else
			{
				HideStatusIcon();
			}

			// construction started, show the smoke and hide the building
			if (started && _buildSmokeInstance == null)
			{
				_buildSmokeInstance = SpawnEmbers(_buildSmoke, 1, new AnimationRoot.Properties
				{
					TintGradient = "BuildSmoke"
				});
				_buildSmokeInstance.SetActive(true);
				_buildingTransform.gameObject.SetActive(false);
				PlayBuildingSound();
			}
			// With animate set the finish effect plays without the metal burn, and the finished
			// branch below returns early so it does not play twice.
			if (animate && _status != BuildingStatus.FreeSlot)
			{
				PlayFinishAnimation(true);
			}
			// construction ended
			if (finished)
			{
				if (_buildSmokeInstance != null)
				{
					Destroy(_buildSmokeInstance);
					_buildSmokeInstance = null;
				}
				_buildingTransform.gameObject.SetActive(true);
				if (animate)
				{
					return;
				}
				PlayFinishAnimation(false);
			}
		}

		// fill the building panel with its elements
		private void RefreshBuildingArt()
		{
			ChameleonUtil.GA(_buildingTransform);
			foreach (BaseConfigurationData.BuildingAnimation lsa in _buildingsMenu.UMF(_entryKey))
			{
				RectTransform element = Instantiate(lsa.I, _buildingTransform, false);
				element.localScale = lsa.Z;
				element.localPosition = lsa.KA;
			}
			// The perimeter image is looked up again after each rebuild because the old children
			// were replaced.
			_metalPerimeterImage = ChameleonUtil.RA<CHA>(_buildingTransform.gameObject, "FarmPropeller");
		}

		private void PlayFinishAnimation(bool withoutBurnMetal)
		{
			if (!withoutBurnMetal)
			{
				var burnMetal = SpawnEmbers(_burnMetal, 0, new AnimationRoot.Properties
				{
					TintGradient = "Fire"
				});
				burnMetal.SetActive(true);
				MXF.I(_buildingsMenu, _burnMetal.Duration, () => Destroy(burnMetal));
			}
			var fireUp = SpawnEmbers(_fireUp, 1, new AnimationRoot.Properties
			{
				TintGradient = "Fire",
				Target = _image.GetComponent<BYA>()
			});
			fireUp.SetActive(true);
			MXF.I(_buildingsMenu, _fireUp.Duration, () => Destroy(fireUp));
			// The hexagon value goes back to 0.5 only after the longer of the two effects has
			// ended, for example max(1.2, 0.8) = 1.2 s.
			MXF.I(_buildingsMenu, Mathf.Max(_burnMetal.Duration, _fireUp.Duration), () => ChameleonUtil.JA(_image, 0.5f));
			MasterAudio.StopAllOfSound(_buildingLoopingSound);
			MasterAudio.PlaySoundAndForget(_buildingFinishedSound);
		}

		private void PlaySoundIfInProgress()
		{
			if (IsInProgress)
			{
				PlayBuildingSound();
			}
		}

		private void ShowStatusIcon(EQF text, bool rebuild = false)
		{
			if (_statusIcon == null)
			{
				_statusIcon = Instantiate(_statusIconPrefab);
			}
			Transform parent = rebuild ? _rebuildIconParent : _statusIconParent;
			_statusIcon.transform.SetParent(parent, false);
			_statusIcon.transform.localScale = Vector3.one;
			_statusIcon.VF(text);
			_statusIcon.gameObject.SetActive(true);
		}

		private void HideStatusIcon()
		{
			if (_statusIcon == null)
			{
				return;
			}
			// The destroyed icon stays referenced until the object is really destroyed; later
			// ShowStatusIcon calls rely on Unity's null check to make a new one.
			Destroy(_statusIcon.gameObject);
		}

		// fade in the looping sound of the construction, then fade it out again
		private void PlayBuildingSound()
		{
			// The group starts at zero so the loop fades in: up to 0.3 over 0.5 s, then down to 0
			// over 5 s, then it is stopped.
			MasterAudio.SetGroupVolume(_buildingLoopingSound, 0f);
			MasterAudio.PlaySoundAndForget(_buildingLoopingSound);
			MasterAudio.FadeSoundGroupToVolume(_buildingLoopingSound, 0.3f, 0.5f, FadeOutBuildingSound);
		}

		/// <summary>
		/// Spawn an animation above the hexagon image and play it
		/// </summary>
		/// <param name="prefab">The animation to copy</param>
		/// <param name="siblingOffset">Sibling index offset from the hexagon image</param>
		/// <param name="properties">Properties of the animation</param>
		/// <returns>The spawned animation object</returns>
		private GameObject SpawnEmbers(AnimationRoot prefab, int siblingOffset, AnimationRoot.Properties properties)
		{
			// get center of the image
			var pivot = _image.rectTransform.rect.center;
			var instance = Instantiate(prefab.gameObject);
			var instanceTransform = instance.transform;
			instanceTransform.SetParent(transform, false);
			instanceTransform.localPosition = pivot;
			instanceTransform.SetSiblingIndex(_image.rectTransform.GetSiblingIndex() + siblingOffset);
			var root = instance.GetComponent<AnimationRoot>();
			// attach the properties and play animation
			root.Init(true, properties, 0f);
			return instance;
		}

		private void OnTooltipAction()
		{
			switch (_meobBuilding.TypeOfBuilding)
			{
				case BuildingType.Forge:
					var forge = (MAI) _meobBuilding;
					// When either check returns the default result, the menu call runs and the
					// reward flow below is skipped.
					if (forge.TF() == default(OperationResult) || forge.YF() == default(OperationResult))
					{
						_buildingsMenu.LBF(_meobBuilding, null);
						return;
					}
					break;

				case BuildingType.TrainingCamp:
					var trainingCamp = (WRI) _meobBuilding;
					OperationResult trainResult = trainingCamp.TF();
					// A full hero cap opens a dialog instead of training.
					if (trainResult == OperationResult.HeroCapReached)
					{
						_uiManager.RTF("common.cancel", null, "herocap.notenough.expand");
						return;
					}
					if (trainResult == default(OperationResult) || trainingCamp.YF() == default(OperationResult))
					{
						_buildingsMenu.LBF(_meobBuilding, null);
						return;
					}
					break;

				case BuildingType.Watchtower:
					// The watchtower tooltip opens its own flow and skips the reward collection
					// below.
					_buildingsMenu.ZMF(true);
					return;
			}
			int rewardCount = _meobBuilding.RF();
			_buildingsMenu.LBF(_meobBuilding, null);
			MasterAudio.PlaySoundAndForget("tap");
			if (rewardCount > 0)
			{
				_tooltip.QA(rewardCount);
			}
		}

		private void ShowProgress(TNF timer)
		{
			if (!HasProgressLabel)
			{
				_progressLabel = Instantiate(_progressLabelPrefab, _progressParent, false);
				_progressLabel.gameObject.SetActive(true);
				_progressLabel.GetComponent<RectTransform>().localPosition = Vector2.zero;
				RefreshProgressLabel();
			}
			_progressLabel.EA(timer);
		}

		private void HideProgress()
		{
			// Callers must check HasProgressLabel first, because the label is dereferenced here
			// without a null check.
			Destroy(_progressLabel.gameObject);
			_progressLabel = null;
		}

		private void OnDoubleClick()
		{
			_managementMenu.JF(_entryKey);
		}

		private void FadeOutBuildingSound()
		{
			MasterAudio.FadeSoundGroupToVolume(_buildingLoopingSound, 0f, 5f, StopBuildingSound);
		}

		private void OnSelected()
		{
			ShowBuildingGUI(false);
		}

		private void OnSelectedForMove()
		{
			ShowBuildingGUI(false);
		}

		private void StopBuildingSound()
		{
			MasterAudio.StopAllOfSound(_buildingLoopingSound);
		}
		
		#endregion
	}
}
