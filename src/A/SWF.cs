/*
 * Runs the screen that feeds other owned troops into one troop to raise its level. LA must be
 * called first with the screen widget. QA then rebuilds everything from the player's current
 * state: the preview, level caps, a zero food cost, the XP bar and the candidate list, which holds
 * other troops of the same element. Tapping a candidate toggles it in selectedTroopIds, up to 10
 * picks and until the projected level reaches the cap. Each toggle recomputes the food cost,
 * pendingLevelGain and the stat preview. Confirm hands the selected ids to the screen's
 * AdvanceTroop, and the sort control reorders the list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class SWF : MonoBehaviour
	{
		[UsedImplicitly, SerializeField]
		private LRA I;

		[UsedImplicitly, SerializeField]
		private XHA Z;

		[UsedImplicitly, SerializeField]
		private WYA KA;

		[UsedImplicitly, SerializeField]
		private RectTransform AA;

		[UsedImplicitly, SerializeField]
		private ScrollRect FA;

		[UsedImplicitly, SerializeField]
		private RectTransform IA;

		[UsedImplicitly, SerializeField]
		private RectTransform JA;

		[UsedImplicitly, SerializeField]
		private TroopAdvancingItemsPopupWidget EA;

		[UsedImplicitly, SerializeField]
		private GYA CA;

		[UsedImplicitly, SerializeField]
		private AYA RA;

		[UsedImplicitly, SerializeField]
		private AYA HA;

		[UsedImplicitly, SerializeField]
		private NGA GA;

		[UsedImplicitly, SerializeField]
		private AYA YA;

		[UsedImplicitly, SerializeField]
		private GameObject SA;

		[UsedImplicitly, SerializeField]
		private KHA WA;

		private TroopAdvancingScreenWidget screen;
		/// <summary>
		/// Levels the current picks would add on top of the troop's level. It is checked against
		/// the cap before each new pick and reset to 0 whenever the selection is rebuilt.
		/// </summary>
		private int pendingLevelGain;
		private YQF<VZA, ZZA> troopList;
		/// <summary>
		/// Owned ids of the troops picked to be consumed. Being a set, it counts each troop once.
		/// </summary>
		private readonly HashSet<string> selectedTroopIds = new HashSet<string>();

		[UsedImplicitly]
		private void OnEnable()
		{
			// Handlers are assigned on each enable, while the sort event is added here and removed
			// in OnDisable so enable cycles do not stack it.
			I.TF = screen.Close;
			Z.LF = OnConfirmClicked;
			KA.FH += OnSortChanged;
		}
		[UsedImplicitly]
		private void OnDisable()
		{
			KA.FH -= OnSortChanged;
		}
		[UsedImplicitly]
		private void Update()
		{
			// Refreshes the list every frame once PopulateTroopList has created it.
			if (troopList != null)
			{
				troopList.SA();
			}
		}

		public void LA(TroopAdvancingScreenWidget findTroopScreenshot)
		{
			// Every other method reads the stored screen, so LA must run before QA and before any
			// selection.
			screen = findTroopScreenshot;
			KA.BJF();
			QA();
		}
		public void QA()
		{
			Z.UMA(false);

			TroopState ownedTroopData = screen.PlayerState.AF.SA(screen.OwnedTroopId);
			TroopConfiguration troopStat = screen.GameData.PA.Battle.Troops[ownedTroopData.Id];
			CA.CJF = ownedTroopData;
			CA.GJF = false;

			TroopLevelConfiguration troopLevelUp = screen.GameData.PA.TroopLevelUp;

			// The current level is passed twice, so the preview shows no gain until troops are
			// picked.
			EA.Setup(troopStat, troopLevelUp, ownedTroopData.Level, ownedTroopData.Level, screen.ShowStatInfo, false);

			TroopLevelConfigurationPerRarity levelUpDefinition = screen.GameData.PA.TroopLevelUp.I(troopStat.Rarity);
			int maxTroopCardLevel = screen.GetMaxLevel(ownedTroopData, levelUpDefinition);
			
			YA.BF("barracks.maxtrooplevel", maxTroopCardLevel, screen.GetBarracks().Level);
			HA.VF(EQF.RA(JQF.WJ(troopStat.Id)));

			GA.NFF(ResourceType.Food, 0, false, false);

			// Reset here because PopulateTroopList clears the selection that the gain was based
			// on.
			pendingLevelGain = 0;

			RefreshXpBar();
			PopulateTroopList();
		}
		private void RefreshXpBar()
		{
			TroopState troop = screen.PlayerState.AF.SA(screen.OwnedTroopId);
			TroopConfiguration troopStat = screen.GameData.PA.Battle.Troops[troop.Id];

			TroopLevelConfigurationPerRarity levelUpDefinition = screen.GameData.PA.TroopLevelUp.I(troopStat.Rarity);

			int maxTroopCardLevel = screen.GetMaxLevel(troop, levelUpDefinition);

			Dictionary<int, int> xpToLevelDictionary = new Dictionary<int, int>();
			// One entry per level from the current level up to the cap, inclusive. For example, a
			// level 3 troop capped at 5 gets keys 3, 4 and 5, each mapped to levelUpDefinition.I
			// of that level.
			for (int i = troop.Level; i <= maxTroopCardLevel; i++)
			{
				xpToLevelDictionary.Add(i, levelUpDefinition.I(i));
			}

			WA.UA(troop.Level, troop.Xp, xpToLevelDictionary);
		}
		public void NA()
		{
			// Shows the picked count against the fixed limit of 10 that OnTroopSelected enforces.
			RA.BF("common.value_and_max", selectedTroopIds.Count, 10);
		}
		private void OnSortChanged()
		{
			if(troopList == null)
			{
				return;
			}

			// Sorts the existing items with the same KA.XRF rule used when the list was built,
			// then refreshes it.
			troopList.EA.Sort(new Comparison<SQF<VZA, ZZA>>(CompareListItems));

			troopList.SA();
		}
		private bool IsCandidate(VMF kvp, TroopConfiguration findTroopStat)
		{
			// The troop being advanced is never offered as its own material. Every other troop
			// must share its element.
			if (kvp.Key == screen.OwnedTroopId)
			{
				return false;
			}

			TroopState troop = screen.PlayerState.AF.SA(kvp.Key);
			TroopConfiguration troopStat = screen.GameData.PA.Battle.Troops[troop.Id];
			return troopStat.Element == findTroopStat.Element;
		}
		private void PopulateTroopList()
		{
			TroopState ownedTroopData = screen.PlayerState.AF.SA(screen.OwnedTroopId);
			TroopConfiguration troopStat = screen.GameData.PA.Battle.Troops[ownedTroopData.Id];

			selectedTroopIds.Clear();
			NA();

			List<VMF> possibleTroops = screen.PlayerState.AF.OwnedIdToTroopDefinitions.Values.Where(kvp => IsCandidate(kvp, troopStat)).ToList();
			// SA is shown only when there is no candidate.
			SA.SetActive(possibleTroops.Count == 0);

			possibleTroops.Sort(new Comparison<VMF>(KA.XRF));

			// Entries are added in the order produced by the sort above.
			List<KeyValuePair<string, VZA>> shuffledTroopList = new List<KeyValuePair<string, VZA>>();
			foreach (VMF kvp in possibleTroops)
			{
				// Checks the members of every team for this owned id. A troop found in any team is
				// marked through EA and the inverse FA.
				bool isListedInTeam = screen.PlayerState.AF.Teams.Any(team => team.TeamMembers.Any(member => member.OwnedTroopId == kvp.Key));
				shuffledTroopList.Add(
					new KeyValuePair<string, VZA>(
						kvp.Key, new VZA
						{
							Prefab = JA,
							I = kvp.TroopDefinition,
							EA = isListedInTeam,
							IA = false,
							CA = true,
							FA = !isListedInTeam,
							AA = screen.ShowTroopDetails,
							KA = OnTroopSelected
						})
					);
			}

			// A new list replaces the old one on every call, so item marks are rebuilt together
			// with the cleared selectedTroopIds.
			troopList = new YQF<VZA, ZZA>(shuffledTroopList, IA, AA, true, null);
			troopList.SA();
		}
		private void ShowLevelGain(int sliding)
		{
			// Z is enabled only when the picks add at least one level.
			Z.UMA(sliding > 0);
			
			WA.OA(sliding);
		}
		private void OnConfirmClicked()
		{
			screen.AdvanceTroop(selectedTroopIds);
		}
		private void OnTroopSelected(string selected)
		{
			TroopState ownedTroopData = screen.PlayerState.AF.SA(screen.OwnedTroopId);
			TroopConfiguration troopStat = screen.GameData.PA.Battle.Troops[ownedTroopData.Id];

			TroopLevelConfiguration troopLevelUp = screen.GameData.PA.TroopLevelUp;
			TroopLevelConfigurationPerRarity levelUpDefinition = troopLevelUp.I(troopStat.Rarity);

			SQF<VZA, ZZA> item = troopList.HA(selected);
			VZA sunkenTroop = item.Z;

			// Removing a pick is always allowed. Adding one is refused at 10 picks, or when the
			// current level plus pendingLevelGain already reaches the cap, e.g. level 8 with 2
			// pending against a cap of 10.
			if (selectedTroopIds.Contains(selected))
			{
				sunkenTroop.IA = false;
				selectedTroopIds.Remove(selected);

				if (item.KA != null)
				{
					item.KA.UA();
				}
			}
			else
			{
				if (selectedTroopIds.Count >= 10)
				{
					screen.ShowMaxSelectionDialog();
					return;
				}

				if (ownedTroopData.Level + pendingLevelGain >= screen.GetMaxLevel(ownedTroopData, levelUpDefinition))
				{
					screen.ShowMaxLevelDialog();
					return;
				}

				sunkenTroop.IA = true;
				selectedTroopIds.Add(selected);

				if (item.KA != null)
				{
					item.KA.UA();
				}
			}

			NA();

			int troopCount = selectedTroopIds.Count;
			// The cost is per troop at the current level, so 3 picks at 50 food each shows 150.
			int troopFoodCost = levelUpDefinition.Z(ownedTroopData.Level);

			GA.NFF(ResourceType.Food, troopCount * troopFoodCost, true, false);

			if (troopCount > 0)
			{
				PPF previewTroopLevelUp = screen.GetBarracks();
				// The barracks sums the XP of all picks. CalculateLevelsGained returns the gain
				// kept in pendingLevelGain and reports through newLevelGathered the count that
				// drives the bar and Z.
				int totalLevelUpXp = previewTroopLevelUp.XA(selectedTroopIds);

				int rpLevelUpXp;
				int newLevelGathered;
				pendingLevelGain = screen.CalculateLevelsGained(ownedTroopData, levelUpDefinition, totalLevelUpXp, out rpLevelUpXp, out newLevelGathered);

				ShowLevelGain(newLevelGathered);
			}
			else
			{
				pendingLevelGain = 0;
				ShowLevelGain(0);
			}

			// The preview spans from the current level to the projected one.
			EA.Setup(troopStat, troopLevelUp, ownedTroopData.Level, ownedTroopData.Level + pendingLevelGain, screen.ShowStatInfo, false);
		}
		private int CompareListItems(SQF<VZA, ZZA> kvp1, SQF<VZA, ZZA> kvp2)
		{
			// Wraps both items back into VMF so that sorting the list matches the order
			// PopulateTroopList produced.
			return KA.XRF(new VMF(){ Key = kvp1.I, TroopDefinition = kvp1.Z.I }, new VMF(){ Key = kvp2.I, TroopDefinition = kvp2.Z.I });
		}
	}
}
