/*
 * Shows the watchtower level, storage amount, food and iron sliders, a collect timer and a
 * raid-history list, all read through the WatchtowerController given to Setup. OnEnable reads
 * _controller, so Setup has to run before the object is enabled. Update refreshes the production
 * text every frame and, while collection is not possible, polls the remaining time once per second
 * of unscaled time until it reaches zero and EF() agrees. Collect clears the collectable state
 * before asking the controller to collect, which starts the polling again.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

namespace A
{
	public sealed class WatchtowerMenu : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private LRA _compositeTitle;
		
		[SerializeField, UsedImplicitly]
		private AYA _watchtowerLabel;
		
		[SerializeField, UsedImplicitly]
		private AYA _outpostStorageAmountLabel;

		[SerializeField, UsedImplicitly]
		private AYA _timerLabel;

		[SerializeField, UsedImplicitly]
		private GameObject _scoutWatchtowerButton;

		[SerializeField, UsedImplicitly]
		private AYA _productionInfoLabel;
		
		[SerializeField, UsedImplicitly]
		private NGA _foodSlider;
		
		[SerializeField, UsedImplicitly]
		private NGA _ironSlider;

		[SerializeField, UsedImplicitly]
		private XHA _collectButton;
		
		[SerializeField, UsedImplicitly]
		private ScrollRect _historyScroll;

		[SerializeField, UsedImplicitly]
		private RectTransform _itemTransformOriginal;
		
		[SerializeField, UsedImplicitly]
		private RectTransform _transformOriginal;

		[SerializeField, UsedImplicitly]
		private GameObject _hasNoLogs;

		[SerializeField, UsedImplicitly]
		private VYA _foodTarget;

		[SerializeField, UsedImplicitly]
		private VYA _ironTarget;

		private OQF<FGF, RaidListScreen> _history;

		private WatchtowerController _controller;
		
		/// <summary>
		/// Seconds left until the next timer poll; SetCollectable zeroes it so the next
		/// non-collectable frame polls at once.
		/// </summary>
		private float _timer;

		/// <summary>
		/// While true, Update skips the timer polling entirely.
		/// </summary>
		private bool _canCollect;

		public RectTransform FoodTarget => _foodTarget.JHF;

		public RectTransform IronTarget => _ironTarget.JHF;

		[UsedImplicitly]
		private void OnEnable()
		{
			_collectButton.LF = Collect;
			_historyScroll.verticalNormalizedPosition = 1f;
			_compositeTitle.TF = _controller.ShowInfo;
		}

		public void Setup(WatchtowerController controller)
		{
			_controller = controller;
			var model = _controller.Watchtower;
			
			_watchtowerLabel.VF(model.QA ?
				"watchtower.levelupgrading" :
				"watchtower.level",
				model.Level);

			var storageSize = _controller.GameModel.BA.CA;
			_outpostStorageAmountLabel.BF("common.amount.highlighted", new object[] { storageSize });
			
			_foodSlider.NFF(
				ResourceType.Food,
				model.IF(ResourceType.Food, model.Level),
				false,
				false);
			
			_ironSlider.NFF(
				ResourceType.Iron,
				model.IF(ResourceType.Iron, model.Level),
				false,
				false);

			SetCollectable(model.TF() == OperationResult.Ok);

			var log = new List<KeyValuePair<string, FGF>>();

			var logs = _controller.GameModel.SF.KA();
			var count = logs.Count;
			
			// Walks newest-first over at most the last 50 entries; with 120 logs, i runs from 119
			// down to 70, and the index string keeps every key unique.
			for (int i = count - 1; i >= Mathf.Max(0, (count - 50)); i--)
			{
				var entity = logs[i];
				log.Add(new KeyValuePair<string, FGF>(
					i.ToString("D"),
					new FGF(
						entity,
						_controller.Definitions.AF,
						i,
						_controller.SelectPlayer,
						false)));
			}
			
			_history = new OQF<FGF, RaidListScreen>(log, _transformOriginal, _historyScroll, _itemTransformOriginal, false, null);
			// The no-logs object is shown only when the log is empty.
			_hasNoLogs.SetActive(count <= 0);
		}

		[UsedImplicitly]
		private void Update()
		{
			if (_history != null)
			{
				_history.KF();
			}
			
			var campCount = _controller.GameModel.BA.CA;
			
			// Per-mil contribution times 0.1 times the camp count gives the shown value; 50 per
			// mil with 3 camps gives 5 × 3 = 15.
			_productionInfoLabel.VF("watchtower.productionincrease",
				(((decimal) _controller.Definitions.PA.Base.OutpostContributionPerMil * 0.1m) * campCount).ToString("0"));

			_productionInfoLabel.gameObject.SetActive(campCount > 0);

			if (_canCollect)
			{
				return;
			}
			
			if (_timer > 0)
			{
				_timer -= Time.unscaledDeltaTime;
				return;
			}
			
			_timer = 1f;

			var watchtowerModel = _controller.Watchtower;
			var time = watchtowerModel.DF;
			_timerLabel.AI(time, 2);

			// Collection is enabled only when the time has run out and EF() also allows it.
			if (time <= 0 && watchtowerModel.EF())
			{
				SetCollectable(true);
			}
		}

		private void SetCollectable(bool inAction)
		{
			_canCollect = inAction;

			// The collect button and the scout button are always set to opposite states.
			_collectButton.UMA(inAction);
			_scoutWatchtowerButton.SetActive(!inAction);

			_timer = 0;
		}

		private void Collect()
		{
			// Both the local flag and the controller's storage check must pass; when either fails,
			// nothing changes.
			if (!_canCollect || !_controller.CanCollect())
			{
				return;
			}

			// Cleared before collecting so Update resumes polling the timer on the next frame.
			SetCollectable(false);
			
			_controller.CollectResources();

			_foodTarget.EHF();
			_ironTarget.EHF();
			
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("collect_valuable");
		}
	}
}
