/*
 * Builds a scrolling list of training-camp recipes from a configuration and the model NVA, drops
 * recipes whose level is too far ahead, and wires each selected item's train and cancel buttons
 * back to the model. Populate has to run before the component is enabled, because OnEnable reads
 * _model and scrolls to the entry whose id equals YJI when YJI is not null. The first such enable
 * hands the scroll to MXF.I instead of calling it directly, and later enables scroll straight
 * away. Every button action then refreshes all bound item views so their states follow the model.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using GameLogic.TrainingCamp;

namespace A
{
	public sealed class TrainingItemList : QPA
	{
		private NVA _model;

		private OQF<Entry, TrainingItemView> _scrollView;

		/// <summary>
		/// Cleared on the first enable that finds a non-null YJI, so only that enable goes through
		/// MXF.I.
		/// </summary>
		private bool _isFirstEnable = true;

		[UsedImplicitly]
		private void Update()
		{
			// The scroll view is null until Populate runs, so nothing is updated before then.
			_scrollView?.KF();
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (_model.YJI != null)
			{
				if (_isFirstEnable)
				{
					MXF.I(this, _RepopulateToFirstCategory);
					_isFirstEnable = false;
				}
				else
				{
					_RepopulateToFirstCategory();
				}
			}
		}
		
		private void _RepopulateToFirstCategory()
		{
			if (_model.YJI == null)
			{
				return;
			}
				
			// Scrolls to the index of the entry whose id equals YJI, using the same
			// IsInFirstCategory test defined below.
			_scrollView.DA(_scrollView.UA.FindIndex(IsInFirstCategory));
		}
		
		public void Populate([NotNull] NVA model, TrainingCampConfiguration research)
		{
			_model = model;
			
			List<KeyValuePair<string, Entry>> values = new  List<KeyValuePair<string, Entry>>();

			foreach (TrainingCampRecipe recipeResearch in research.Recipes.Values)
			{
				var recipeId = recipeResearch.Id;
				var currentLevel = _model.PEI(recipeId);

				// A recipe is kept when its level is at most ZEI()+2 or equals VEI(); with ZEI 3
				// and VEI 7, level 5 is kept, level 6 is skipped and level 7 is kept.
				bool isAvailable = currentLevel == _model.VEI();

				if (currentLevel > _model.ZEI() + 2 && !isAvailable)
				{
					continue;
				}

				// Only a recipe at level VEI() lying more than two above ZEI() is highlighted; in
				// the example above level 7 is highlighted because 7 - 3 = 4.
				bool _highlight = isAvailable &&
					_model.VEI() - _model.ZEI() > 2;

				values.Add(new KeyValuePair<string, Entry>(
					recipeId,
					new Entry(
						recipeId,
						model,
						_highlight)));
			}

			_scrollView = new OQF<Entry, TrainingItemView>(
				values,
				FA,
				IA,
				AA,
				true,
				_IndexSelected);
			
			this.YA(_model.ZNF);
		}

		private void _IndexSelected(int index)
		{
			var item = _scrollView.UA[index];

			// The callbacks capture this item, so each button acts on the recipe at the selected
			// index; partial cancel sends Decrement and full cancel sends Increment.
			item.FA.OnTraining = () =>
			{
				_model.WJI(item.Z.Id);
				RefreshAll();
			};
			
			item.FA.OnPartialCancel = () =>
			{
				_model.OEI(item.Z.Id, TrainingAmountChange.Decrement);
				RefreshAll();
			};
			
			item.FA.OnFullCancel = () =>
			{
				_model.OEI(item.Z.Id, TrainingAmountChange.Increment);
				RefreshAll();
			};
		}

		public void RefreshAll()
		{
			foreach (var item in _scrollView.UA)
			{
				// Entries with no bound view are skipped.
				if (item.FA != null)
				{
					item.FA.Refresh();
				}
			}
		}

		public RectTransform FocusItem(string itemId)
		{
			// Returns the action button transform of the first bound view with that id, or null
			// when none matches.
			return _scrollView.UA.Where(s => s.Z.Id == itemId && s.FA != null).Select(s => s.FA.Self).FirstOrDefault();
		}

		private bool IsInFirstCategory(XQF<Entry, TrainingItemView> item)
		{
			return item.Z.Id == _model.YJI;
		}

		public sealed class Entry
		{
			public string Id;
			public NVA Model;
			public bool IsHighlighted;

			public Entry(string id, NVA model, bool isHighlighted)
			{
				Id = id;
				Model = model;
				IsHighlighted = isHighlighted;
			}
		}
	}
}
