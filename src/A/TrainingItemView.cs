/*
 * Shows one training-camp recipe in the list and switches its labels, icon tint, button text and
 * style, and overlay objects by the recipe's state read from the model. IKF binds an entry, sets
 * the name, icon and highlight layout, then calls Refresh; EKF marks the view stale so Update
 * leaves it alone until the next IKF. While the state is Training or Researching, Update rereads
 * the remaining time every frame but writes the timer label only when the whole-number value
 * changes. The three action setters hand their callbacks straight to the button components.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using GameLogic.TrainingCamp;

namespace A
{
	public sealed class TrainingItemView : MonoBehaviour, LQF<TrainingItemList.Entry>
	{
		[SerializeField, UsedImplicitly]
		private Image _itemIcon;
		
		[SerializeField, UsedImplicitly]
		private MyText _itemNameLabel;

		[SerializeField, UsedImplicitly]
		private MyText _itemDescriptionLabel;

		[SerializeField, UsedImplicitly]
		private MyText _itemCostLabel;

		[SerializeField, UsedImplicitly]
		private AYA _requirementLabel;
		
		[SerializeField, UsedImplicitly]
		private AYA _trainTimeLabel;
		
		[SerializeField, UsedImplicitly]
		private AYA _amountLabel;

		[SerializeField, UsedImplicitly]
		private ZHA _actionButton;

		[SerializeField, UsedImplicitly]
		private XHA _partialCancelButton;

		[SerializeField, UsedImplicitly]
		private XHA _fullCancelButton;

		[SerializeField, UsedImplicitly]
		private GameObject _unavailableObject;

		[SerializeField, UsedImplicitly]
		private GameObject _trainObject;
		
		[SerializeField, UsedImplicitly]
		private GameObject _trainingObject;

		[SerializeField, UsedImplicitly]
		private GameObject _lockedObject;
		
		[SerializeField, UsedImplicitly]
		private GameObject _setBlockObject;

		[SerializeField, UsedImplicitly]
		private GameObject _highlightObject;
		
		[SerializeField, UsedImplicitly]
		private GameObject _uncheckedResearchObject;

		[SerializeField, UsedImplicitly]
		private RectTransform _background;
		
		[SerializeField, UsedImplicitly]
		private Sprite _backgroundNormal;

		[SerializeField, UsedImplicitly]
		private Sprite _backgroundHighlighted;

		private NVA _model;
		
		private string _itemId;

		private TrainingItemState _state;

		/// <summary>
		/// Last whole-number time written to the timer label, compared in Update to skip repeated
		/// writes.
		/// </summary>
		private int _lastTime;
		
		/// <summary>
		/// Set by EKF and cleared by IKF; while true, Update returns at once.
		/// </summary>
		private bool _isStale;
		
		private int _minSize;
		
		private int _maxSize;

		private float _scaleDuration;
		
		/// <summary>
		/// Highlighted entries get 420 instead of the Normal 320, making them 100 taller.
		/// </summary>
		int LQF<TrainingItemList.Entry>.FKF(TrainingItemList.Entry item) =>
			item.IsHighlighted ? 420 : 320;
		
		public int MinSize
		{
			get { return _minSize; }
			private set { _minSize = value; }
		}

		public int MaxSize
		{
			get { return _maxSize; }
			private set { _maxSize = value; }
		}
		
		public int Normal => 320;
	
		public int Spacing => 50;

		public float ScaleDuration
		{
			get { return _scaleDuration; }
			private set { _scaleDuration = value; }
		}

		public RectTransform Self => _actionButton.ZFF;
		
		public System.Action OnTraining
		{
			set => _actionButton.LF = value;
		}

		public System.Action OnPartialCancel
		{
			set => _partialCancelButton.LF = value;
		}

		public System.Action OnFullCancel
		{
			set => _fullCancelButton.LF = value;
		}
		
		public void IKF(TrainingItemList.Entry item)
		{
			_isStale = false;
			_itemId = item.Id;
			_model = item.Model;
			
			_itemNameLabel.VF(JQF.GJ(_itemId));
			_itemIcon.sprite = _model.NEI(item.Id);
			_highlightObject.SetActive(item.IsHighlighted);

			// Highlighted rows give the background a height delta of -100 against its anchors,
			// while other rows use a zero delta.
			_background.sizeDelta = item.IsHighlighted
				? new Vector2(0f, -100f)
				: Vector2.zero;

			Refresh();
		}

		public void JKF(float paramsTotalCost)
		{
		}

		public void EKF()
		{
			_isStale = true;
		}
		
		[UsedImplicitly]
		public void Update()
		{
			if (_isStale)
			{
				return;
			}
			
			if (_state == TrainingItemState.Training || _state == TrainingItemState.Researching)
			{
				// The cast truncates the remaining time, so 12.7 and 12.2 both give 12 and the
				// label changes once per whole unit.
				var time = (int)_model.DEI().UA;
				
				if (time == _lastTime)
				{
					return;
				}
				
				_lastTime = time;
				
				_trainTimeLabel.AI(time, 3);
			}
		}

		public void Refresh()
		{
			// Refresh rebuilds everything from the state LJI returns, so the list can call it
			// after any model change.
			_state = _model.LJI(_itemId);
			
			// Locked and ResearchingElsewhere show the unavailable overlay; every other state
			// shows the train object instead.
			var shouldHideA = _state == TrainingItemState.Locked ||
				_state == TrainingItemState.ResearchingElsewhere;
			
			_unavailableObject.SetActive(shouldHideA);
			
			var shouldHideB = !shouldHideA;
			
			_trainObject.SetActive(shouldHideB);
			_trainingObject.SetActive(_state == TrainingItemState.Training);

			_trainTimeLabel.gameObject.SetActive(
				_state == TrainingItemState.Training ||
				_state == TrainingItemState.Researching);
			
			_uncheckedResearchObject.SetActive(
				_model.VJI(_itemId));

			var blockedByAnother = _model.PJI();
			// The set-block overlay appears when PJI returns an item with a different id; the
			// Locked case below turns it on in every case.
			var shouldShowSetBlock = blockedByAnother != null && blockedByAnother.Id != _itemId;
			
			_setBlockObject.SetActive(shouldShowSetBlock);
			
			switch (_state)
			{
				case TrainingItemState.ResearchingElsewhere:
				{
					_itemCostLabel.VF("forge.researchingelsewhere");
					_requirementLabel.KI(string.Empty);
					_lockedObject.SetActive(false);
					// Half-grey icon and muted label colours mark the states that cannot be
					// trained right now; ReadyToTrain, Training and both done states use full
					// white.
					_itemIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
					_itemDescriptionLabel.color = new Color32(160, 145, 125, 255);
					_itemNameLabel.color = new Color32(160, 145, 125, 255);
					break;
				}

				case TrainingItemState.Locked:
				{
					_itemCostLabel.VF(JQF.HJ(_itemId));
					// The locked text is formatted with this recipe's level from PEI.
					_requirementLabel.VF("forge.description.locked", _model.PEI(_itemId));
					_lockedObject.SetActive(true);
					_itemIcon.color = new Color(0, 0, 0, 0.5f);
					_itemDescriptionLabel.color = new Color32(255, 235, 210, 255);
					_itemNameLabel.color = new Color32(255, 235, 210, 255);
					// Overrides the set-block result computed above, so a locked item always shows
					// the block.
					_setBlockObject.SetActive(true);
					break;
				}
				
				case TrainingItemState.ReadyToResearch:
				{
					_itemCostLabel.VF("forge.description.needsresearch");
					_requirementLabel.KI(string.Empty);
					_actionButton.IIF(new object[] { "forge.research.button" });
					_actionButton.WIF = ZHA.ButtonStyle.Green;
					_lockedObject.SetActive(false);
					_itemIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
					_itemDescriptionLabel.color = new Color32(160, 145, 125, 255);
					_itemNameLabel.color = new Color32(160, 145, 125, 255);
					break;
				}

				case TrainingItemState.ReadyToTrain:
				{
					_itemCostLabel.VF(JQF.HJ(_itemId));
					_actionButton.IIF(new object[] { "button.train" });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					_lockedObject.SetActive(false);
					_itemIcon.color = new Color(1, 1, 1, 1);
					_itemDescriptionLabel.color = new Color32(255, 255, 255, 255);
					_itemNameLabel.color = new Color32(255, 255, 255, 255);
					break;
				}

				case TrainingItemState.Researching:
				{
					_itemCostLabel.VF("forge.description.researching");
					// Researching passes DEI() as the button argument instead of a text key.
					_actionButton.IIF(new object[] { _model.DEI() });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					_lockedObject.SetActive(false);
					_itemIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
					_itemDescriptionLabel.color = new Color32(160, 145, 125, 255);
					_itemNameLabel.color = new Color32(160, 145, 125, 255);
					break;
				}

				case TrainingItemState.Training:
				{
					_amountLabel.KI(_model.LEI());
					_itemCostLabel.VF("trainingcamp.training", _model.DEI().TotalAmount);

					// The button is rebound only when its current KIF differs from DEI(), so
					// repeated refreshes do not reassign the same value.
					if (_actionButton.KIF != _model.DEI())
					{
						_actionButton.IIF(new object[] { _model.DEI() });
					}
					
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					_lockedObject.SetActive(false);
					_itemIcon.color = new Color(1, 1, 1, 1);
					_itemDescriptionLabel.color = new Color32(255, 255, 255, 255);
					_itemNameLabel.color = new Color32(255, 255, 255, 255);
					break;
				}

				case TrainingItemState.ResearchDone:
				{
					_itemCostLabel.VF("forge.researchready.label");
					_actionButton.IIF(new object[] { "teamedit.done" });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					_lockedObject.SetActive(false);
					_itemIcon.color = new Color(1, 1, 1, 1);
					_itemDescriptionLabel.color = new Color32(255, 255, 255, 255);
					_itemNameLabel.color = new Color32(255, 255, 255, 255);
					break;
				}

				case TrainingItemState.TrainingDone:
				{
					_itemCostLabel.VF("trainingcamp.ready");
					_actionButton.IIF(new object[] { "teamedit.done" });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					_lockedObject.SetActive(false);
					_itemIcon.color = new Color(1, 1, 1, 1);
					_itemDescriptionLabel.color = new Color32(255, 255, 255, 255);
					_itemNameLabel.color = new Color32(255, 255, 255, 255);
					break;
				}
			}
		}
	}
}
