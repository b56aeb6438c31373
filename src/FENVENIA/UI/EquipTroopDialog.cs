/*
 * A dialog with a serialized AlertDialog frame, tracked as "EquipTroop".
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace FENVENIA.UI
{
	public sealed class EquipTroopDialog : Dialog
	{
		[UsedImplicitlyAttribute][SerializeField] private AlertDialog _frame;

		public override string TrackingId
		{
			get { return "EquipTroop"; }
		}

		public override AlertDialog Frame
		{
			get {
				return _frame;
			}
		}

		[Inject] private GameProgressManager _gameProgressManager;

		[UsedImplicitlyAttribute][SerializeField] private ExtandedLabel _headerText;

		/// <summary>
		/// The header label key is the troop name key that progress data returns for the given key.
		/// </summary>
		public void InitDialog(string key)
		{
            OnceOnly();

            _headerText.Key = _gameProgressManager.Progress.Troops.GetNameKey(key);
		}
	}
}
