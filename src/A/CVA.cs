/*
 * Keeps one forge recipe row in step with its model. IKF binds the row to an item id and model,
 * fills the name, icon and highlight, then calls WEI. WEI reads the item's state and switches the
 * overlays, labels and action button to match. Update then polls the timer only while the item is
 * training or researching, and EKF stops that polling once the row is detached. The three Action
 * setters send taps to the action, decrement and increment buttons.
 */
using GameLogic.TrainingCamp;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// One forge recipe row: icon, name, state text, the action button and the buttons that queue
	/// one item more or less while crafting.
	/// </summary>
	public sealed class CVA : MonoBehaviour, LQF<SVA.RVA>
	{
		[SerializeField, UsedImplicitly]
		private Image _itemIcon;
		[SerializeField, UsedImplicitly]
		private MyText _itemNameLabel;
		[SerializeField, UsedImplicitly]
		private MyText _itemCostLabel;
		[SerializeField, UsedImplicitly]
		private AYA _requirementLabel;
		[SerializeField, UsedImplicitly]
		private AYA _craftTimeLabel;
		[SerializeField, UsedImplicitly]
		private ZHA _actionButton;
		[SerializeField, UsedImplicitly]
		private XHA _decrementButton;
		[SerializeField, UsedImplicitly]
		private XHA _incrementButton;
		[SerializeField, UsedImplicitly]
		private GameObject _unavailableObject;
		[SerializeField, UsedImplicitly]
		private GameObject _craftingObject;
		[SerializeField, UsedImplicitly]
		private GameObject _lockedObject;
		[SerializeField, UsedImplicitly]
		private GameObject _highlightObject;
		[SerializeField, UsedImplicitly]
		private GameObject _rareObject;
		[SerializeField, UsedImplicitly]
		private int _minSize;
		[SerializeField, UsedImplicitly]
		private int _maxSize;
		[SerializeField, UsedImplicitly]
		private float _scaleDuration;

		/// <summary>
		/// Set only by IKF and read by WEI and Update, so IKF must run before either of them.
		/// </summary>
		private EVA _model;
		private string _itemId;
		private TrainingItemState _state;
		/// <summary>
		/// The last whole second drawn, compared each frame to skip redundant redraws.
		/// </summary>
		private int _lastTime;
		private bool _isStale;

		/// <summary>
		/// A highlighted row is taller: 420 units against the normal 320.
		/// </summary>
		int LQF<SVA.RVA>.FKF(SVA.RVA item) =>
			item.KA ? 420 : 320;

		/// <summary>
		/// The size bounds and scale duration come from the inspector, while Spacing is fixed at
		/// 50.
		/// </summary>
		public int MinSize => _minSize;

		public int MaxSize => _maxSize;

		public int Spacing => 50;

		public float ScaleDuration => _scaleDuration;

		public RectTransform HEI => _actionButton.ZFF;

		public System.Action GEI
		{
			set => _actionButton.LF = value;
		}

		public System.Action YEI
		{
			set => _decrementButton.LF = value;
		}

		public System.Action SEI
		{
			set => _incrementButton.LF = value;
		}

		public void IKF(SVA.RVA item)
		{
			// Clears the flag EKF set, so Update polls again for the newly bound item.
			_isStale = false;
			_itemId = item.I;
			_model = item.Z;
			_itemNameLabel.VF(JQF.KJ(_itemId));
			_itemIcon.sprite = _model.NEI(_itemId);
			_highlightObject.SetActive(item.KA);
			// Runs last because it reads the _model and _itemId assigned just above.
			WEI();
		}

		public void JKF(float paramsTotalCost)
		{
		}

		public void EKF()
		{
			// Detached from its row; Update does nothing until IKF binds a new one.
			_isStale = true;
		}

		/// <summary>
		/// Redraws the timer only when the whole-second value changes.
		/// </summary>
		[UsedImplicitly]
		public void Update()
		{
			if (_isStale)
			{
				return;
			}
			// Only these two states show the time label (see WEI), so other states skip the timer
			// read.
			if (_state == TrainingItemState.Training || _state == TrainingItemState.Researching)
			{
				// The cast truncates, so 12.7 and then 12.3 both give 12 and the second frame
				// returns early, while 11.9 gives 11 and redraws.
				var time = (int)_model.DEI().UA;
				if (time == _lastTime)
				{
					return;
				}
				_lastTime = time;
				_craftTimeLabel.AI(time, 3);
			}
		}

		/// <summary>
		/// Reads the state from the model again and rebuilds what depends on it.
		/// </summary>
		public void WEI()
		{
			_state = _model.LJI(_itemId);
			// In these two states the action button is hidden and the unavailable overlay is
			// shown. In every other state the button stays visible.
			var unavailable = _state == TrainingItemState.Locked || _state == TrainingItemState.ResearchingElsewhere;
			_unavailableObject.SetActive(unavailable);
			_craftingObject.SetActive(_state == TrainingItemState.Training);
			_craftTimeLabel.gameObject.SetActive(_state == TrainingItemState.Training || _state == TrainingItemState.Researching);
			_rareObject.SetActive(_model.VJI(_itemId));
			_lockedObject.SetActive(_state == TrainingItemState.Locked);
			_actionButton.gameObject.SetActive(!unavailable);
			// Cleared on every refresh so that text from an earlier Locked state does not linger.
			// Only the Locked case below fills it again.
			_requirementLabel.KI(string.Empty);

			switch (_state)
			{
				case TrainingItemState.ResearchingElsewhere:
					_itemCostLabel.VF("forge.researchingelsewhere");
					break;
				case TrainingItemState.Locked:
					_itemCostLabel.VF(JQF.AJ(_itemId));
					_requirementLabel.VF("forge.description.locked", _model.ZJI(_itemId));
					break;
				case TrainingItemState.ReadyToResearch:
					_itemCostLabel.VF("forge.description.needsresearch");
					// A bare string in the contents is a text key, whereas CQF would mark plain
					// text.
					_actionButton.IIF(new object[] { "forge.research.button" });
					_actionButton.WIF = ZHA.ButtonStyle.Green;
					break;
				case TrainingItemState.ReadyToTrain:
					_itemCostLabel.VF(JQF.AJ(_itemId));
					_actionButton.IIF(new object[] { "forge.craft.button" });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					break;
				case TrainingItemState.Researching:
					_itemCostLabel.VF("forge.description.researching");
					// While researching, the button shows what DEI returns instead of a label.
					// Unlike Training, it is rebound on every refresh.
					_actionButton.IIF(new object[] { _model.DEI() });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					break;
				case TrainingItemState.Training:
					_itemCostLabel.VF(JQF.AJ(_itemId));
					// Rebinds only when the button holds another timer, so a running one is not reset.
					if (_actionButton.KIF != _model.DEI())
					{
						_actionButton.IIF(new object[] { _model.DEI() });
					}
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					break;
				case TrainingItemState.ResearchDone:
					_itemCostLabel.VF("forge.researchready.label");
					_actionButton.IIF(new object[] { "teamedit.done" });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					break;
				case TrainingItemState.TrainingDone:
					_itemCostLabel.VF("forge.crafteditem.label");
					_actionButton.IIF(new object[] { "teamedit.done" });
					_actionButton.WIF = ZHA.ButtonStyle.Normal;
					break;
			}
		}
	}
}
