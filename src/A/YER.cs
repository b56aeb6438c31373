/*
 * Dialog activity whose visible content is one prefab instance, chosen by whichever Config or Open
 * method TER calls after creating this object. Each of those methods instantiates its prefab under
 * the given bounds and stores the component as content. They also set completable, activityName
 * and isActive, which drive BW, LW and SW. NC, RC, AC and VC then show, hide, reactivate and
 * destroy that content as TER pushes, hibernates, resumes and pops the dialog. A configuring call
 * must therefore come before NC.
 */
using System;
using UnityEngine;
using P31.Meter.LoadScripts;

namespace A
{
	# pragma warning disable 1591
	public sealed partial class YER : DER
	# pragma warning restore 1591
	{	
		public GameObject GenericDialogContent;
		public GameObject SpeechBubbleContent;
		public GameObject PurchaseCompletedContent;
		public GameObject DailyRewardContent;
		public GameObject SpeechBubbleIconlessContent;
		public GameObject TournamentResultsContent;
		public GameObject LevelUpContent;
		public GameObject EnergyContent;
		public GameObject LotteryTicketContent;
		public GameObject MissionsContent;
		public GameObject CharacterPromoContent;
		public GameObject GreyPromoContent;
		public GameObject AdDialogContent;
		public GameObject BuyCharacterDuplicateContent;

		public Sprite IconLeftSprite;
		public Sprite IconLeafSprite;
		public Sprite IconCashSprite;
		public Sprite IconTickSprite;
		public Sprite IconMedalSprite;
		
		/// <summary>
		/// Set by Instantiate&lt;T&gt;; all lifecycle methods and NotifyPressBackKey act on it.
		/// </summary>
		private RLR content;
		private bool completable;
		private string activityName;
		private bool isActive;

		public override string BW => "Dialog" + activityName;
		public override bool XW => true;
		public override bool ZW => true;
		/// <summary>
		/// TER's Escape handling only proceeds when this is true, so dialogs with isActive false
		/// ignore the back key.
		/// </summary>
		public override bool SW => isActive;
		public override QER LW => completable ? QER.Completable : QER.Dialog;

		public override void NC()
		{
			content.WithActivity(this);
			content.gameObject.SetActive(true);
		}

		public override void RC(bool active)
		{
			// The content is hidden whatever active is, even when TER passes true.
			content.gameObject.SetActive(false);
		}

		public override void AC()
		{
			content.gameObject.SetActive(true);
			content.DO();
		}
		
		public override void VC()
		{
			content.Hide();
			Destroy(content.gameObject);
			Destroy(gameObject);
		}

		public void NotifyPressBackKey()
		{
			content.MO();
		}

		public void Config(string name, RectTransform bounds, LocalizedText title, LocalizedText message, DialogImage image,
			DialogType type, Action onClose, params NLR.LKR[] buttons)
		{
			var dialog = Instantiate<XLR>(bounds, GenericDialogContent);
			Sprite icon = null;
			// DialogImage.None, or any value not listed, leaves icon null.
			switch (image)
			{
				case DialogImage.LeaveGame:
					icon = IconLeftSprite;
					break;
				case DialogImage.Cash:
					icon = IconCashSprite;
					break;
				case DialogImage.Leaf:
					icon = IconLeafSprite;
					break;
				case DialogImage.Tick:
					icon = IconTickSprite;
					break;
				case DialogImage.Medal:
					icon = IconMedalSprite;
					break;
			}
			dialog.Config(title, message, icon, onClose, type, buttons);
			completable = true;
			activityName = "Generic" + name;
			// Only Normal dialogs respond to the back key; every other type sets isActive false.
			isActive = type == DialogType.Normal;
		}

		public void OpenMessageDialog(string name, RectTransform bounds, LocalizedText message, bool withIcon, bool isCompletable,
			Action onClose)
		{
			GameObject prefab;
			// withIcon picks the speech-bubble prefab with or without an icon, and completability
			// comes from the caller.
			if (withIcon)
			{
				prefab = SpeechBubbleContent;
			}
			else
			{
				prefab = SpeechBubbleIconlessContent;
			}
			var dialog = Instantiate<RAA>(bounds, prefab);
			dialog.Config(message, onClose);
			completable = isCompletable;
			activityName = "Speech" + name;
			isActive = true;
		}

		public void Config(RectTransform bounds, AppStoreProduct product, string transactionId, SPR data, PFR currencyManager, IHR session,
			bool isAdFree)
		{
			var dialog = Instantiate<VRA>(bounds, PurchaseCompletedContent);
			dialog.Config(product, transactionId, data, currencyManager, session, isAdFree);
			// TER passes isAdFree true for purchases made while "Shop" or "Gameplay" is on top, so
			// those dialogs are not completable.
			completable = !isAdFree;
			activityName = "PurchaseComplete";
			isActive = true;
		}
		
		public void Config(RectTransform bounds, int reward, OHR connection)
		{
			var dialog = Instantiate<ULR>(bounds, DailyRewardContent);
			dialog.Config(reward, connection);
			completable = true;
			activityName = "DailyReward";
			isActive = false;
		}
		
		public void Config(RectTransform bounds, int position, int reward, Action onContinue, Action onClose)
		{
			var dialog = Instantiate<CAA>(bounds, TournamentResultsContent);
			dialog.Config(position, reward, onContinue, onClose);
			completable = true;
			activityName = "TournamentResults";
			isActive = false;
		}
		
		public void Config(RectTransform bounds, int level, int reward, Action onClose)
		{
			var dialog = Instantiate<UNA>(bounds, LevelUpContent);
			var master = Registry.Get<SPR>().NR;
			var maxLevel = master.MaxLevel;
			string unlock = null;
			foreach (var levelReward in master.LevelRewards.Values)
			{
				// Only rewards with level - 1 < Level <= level are kept, so for integer levels
				// only Level equal to level passes. For example, level 5 picks the reward at Level
				// 5. With several matches the last one enumerated wins, and with none unlock stays
				// null.
				if (levelReward.Level > level || levelReward.Level <= level - 1)
				{
					continue;
				}
				unlock = levelReward.Name;
			}
			dialog.fillData(level, maxLevel, reward, unlock, onClose);
			completable = true;
			activityName = "LevelUp";
			isActive = false;
		}
		
		public void OpenEnergyPopup(RectTransform bounds, OHR connection, HPR energy, QSR offer)
		{
			var dialog = Instantiate<VLR>(bounds, EnergyContent);
			dialog.Config(connection, energy, offer);
			completable = true;
			activityName = "Energy";
			isActive = true;
		}
		
		public void Config(RectTransform bounds, GTR ticket, float amount, bool highlight)
		{
			var dialog = Instantiate<TNA>(bounds, LotteryTicketContent);
			dialog.TO(ticket, amount, highlight);
			completable = true;
			activityName = ZXR.VA("_LotteryReward", null);
			isActive = false;
			// AU is called after TO has filled the content.
			dialog.AU();
		}
		
		public void OpenMissionsPopup(RectTransform bounds, OHR connection, PFR currencyManager, JBR missions, Action onClose)
		{
			var dialog = Instantiate<LNA>(bounds, MissionsContent);
			dialog.Config(connection, currencyManager, missions, Registry.Get<FTR>(), onClose);
			completable = true;
			activityName = "Missions";
			isActive = true;
		}
		
		public void OpenCharacterPromo(RectTransform bounds, GSR promo, SPR data)
		{
			var dialog = Instantiate<AKR>(bounds, CharacterPromoContent);
			dialog.Config(promo, data);
			completable = true;
			activityName = "CharacterPromo";
			isActive = true;
		}
		
		public void ShowCoinPromo(RectTransform bounds, OHR connection, SPR data, MSR promo)
		{
			var dialog = Instantiate<YKR>(bounds, GreyPromoContent);
			dialog.Config(data, connection, promo);
			completable = true;
			activityName = "CoinPromo";
			isActive = true;
		}
		
		public void OpenAdDialog(RectTransform bounds, WSR boost, MPR ads)
		{
			var dialog = Instantiate<YFR>(bounds, AdDialogContent);
			dialog.Config(boost, ads);
			completable = true;
			activityName = "AdBoost";
			isActive = true;
		}
		
		public void OpenBuyDuplicate(RectTransform bounds, string characterName, SPR data, OHR connection)
		{
			var dialog = Instantiate<KFR>(bounds, BuyCharacterDuplicateContent);
			dialog.Config(connection, data, characterName);
			completable = true;
			activityName = "BuyDuplicate";
			isActive = true;
		}

		private T Instantiate<T>(RectTransform parent, GameObject prefab) where T : RLR
		{
			// The prefab is parented with worldPositionStays false, so its local layout values
			// apply under parent, and its scale is reset to one. The T component becomes content,
			// so each call replaces the earlier reference.
			var instance = Instantiate(prefab);
			var rectTransform = instance.GetComponent<RectTransform>();
			rectTransform.SetParent(parent, false);
			rectTransform.localScale = Vector3.one;
			var component = instance.GetComponent<T>();
			content = component;
			return component;
		}
	}
}
