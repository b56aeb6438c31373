/*
 * Keeps a player's persistent progress: currencies, level and xp, trophies, energy, owned
 * characters, arena best times, applied transaction ids, tutorials, pending operations and the
 * current race. The constructor reads each value from an ONN node, and HF writes them back under
 * the same keys, so the two must change together. Most currency changes pass through AddCoins,
 * SpendCoins, AddCash and SpendCash, which reject negatives, skip zero and log an Economy event. A
 * race is set up by PA or HA, charged by EA and settled by SA, which pays out, grants xp and
 * clears it through RA.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace A
{
	[Serializable]
	[Renamable]
	public sealed class NCV
	{
		public static string I;
		public static string Z;
		public static string BV;
		public static string VV;
		public static string NV;
		public static string FV;
		public static string AV;
		public static string YV;
		public static string PV;
		public static string EV;
		public static string RV;
		public static string HV;
		public static string QV;
		public static string OV;


		/// <summary>
		/// Maps arena id to the best race time stored by UpdateArenaRecord; BI scales these values
		/// by 0.001 when reading them.
		/// </summary>
		[Serializable]
		[Renamable]
		public sealed class BCV : BNN<string, long>
		{
			public BCV() : base(new HXV())
			{
			}
		}


		/// <summary>
		/// Maps character id to the player's MGV for that character; any id present counts as
		/// owned.
		/// </summary>
		[Serializable]
		[Renamable]
		public sealed class VCV : BNN<string, MGV>
		{
			public VCV() : base(new HXV())
            {
			}
		}


		// Fields
		private readonly VCV characters = new VCV();
		/// <summary>
		/// Ids recorded by the purchase-grant methods. CF lets callers test for an id, but the
		/// grant methods append without checking.
		/// </summary>
		private readonly List<string> transactions = new List<string>();
		private readonly BCV arenaRecords = new BCV();
		private readonly HashSet<string> completedTutorials = new HashSet<string>();
		private readonly List<PCV> pendingOperations = new List<PCV>();
		/// <summary>
		/// Arena of the last settled race, which PA excludes when it picks the next arena; while it
		/// is null, PA uses the first arena.
		/// </summary>
		private string previousArena;
		private TCV random;
		private QZV missions;
		private long coins;
		private int cash;
		private int level;
		private int xp;
		private int trophies;
		private int energy;
		private long lastFreeLotterySeconds;
		private long lastEnergyRecoveryTime;
		private long coinsPromoLastTriggerSeconds;
		private bool coinsPromoPurchased;
		private CCV leaderboardCharacter;
		private DXV currentRace;


		/// <summary>
		/// Rebuilds the full state from a saved node, reading the same keys HF writes.
		/// </summary>
		public NCV(RXV settings, ONN data)
		{
			XN = new TCV(data.DN("random"));
			KN = data.DN("coins").DV;
			ZN = (int) data.DN("cash").DV;
			GN = (int) data.DN("level").DV;
			TN = (int) data.DN("xp").DV;
			WN = (int) data.DN("trophies").DV;
			ONN energyData = data.DN("energyData");
			UN = (int) energyData.DN("energy").DV;
			BF = energyData.DN("lastRecoveryTime").DV;
			JN = data.DN("lastFreeLotterySeconds").DV;
			ONN coinsPromoData = data.DN("coinsPromoData");
			VF = coinsPromoData.DN("lastTriggerSeconds").DV;
			NF = coinsPromoData.DN("purchased").LV;
			// The missions object is a ScriptableObject, so it is created through CreateInstance
			// and then initialised with its own sub-node.
			MN = ScriptableObject.CreateInstance<QZV>();
			MN.VV(settings, data.DN("missionsData"));
			data.DN(ref previousArena, "previousArena", default(ONN.YNN));
			NFN.I(data.DN("transactions"), transactions, node => node.OV);
			LoadArenaRecords(data.DN("arenaRecords"));
			LoadCharacters(data.DN("characters"));
			// Replaces any pending operations with those parsed from the saved node.
			EF(data.DN("pendingOperations"));
			ONN raceData = data.DN("currentRace");
			// A race is restored only when the node reports PN; otherwise GF stays null and OA
			// returns false.
			if (raceData.PN)
			{
				GF = new DXV(settings, raceData);
			}
			NFN.I(data.DN("completedTutorials"), completedTutorials, node => node.OV);
			YF = new CCV(data.DN("leaderboardCharacter"));
		}


		public TCV XN { get { return random; } private set { random = value; } }
		public QZV  MN { get { return missions; } private set { missions = value; } }
		public long KN { get { return coins; } private set { coins = value; } }
		public int  ZN { get { return cash; } private set { cash = value; } }
		public int  GN { get { return level; } private set { level = value; } }
		public int  TN { get { return xp; } private set { xp = value; } }
		public int  WN { get { return trophies; } private set { trophies = value; } }
		public int  UN { get { return energy; } private set { energy = value; } }
		public long JN { get { return lastFreeLotterySeconds; } private set { lastFreeLotterySeconds = value; } }
		public long BF { get { return lastEnergyRecoveryTime; } private set { lastEnergyRecoveryTime = value; } }
		public long VF { get { return coinsPromoLastTriggerSeconds; } private set { coinsPromoLastTriggerSeconds = value; } }
		public bool NF { get { return coinsPromoPurchased; } private set { coinsPromoPurchased = value; } }
		public long FF { get { return MN.LastReceivedSeconds; } }
		public int AF { get { return characters.Count; } }
		/// <summary>
		/// Returns a new array of the owned ids on each call.
		/// </summary>
		public string[] IF { get { return characters.Keys.ToArray(); } }
		public CCV YF { get { return leaderboardCharacter; } private set { leaderboardCharacter = value; } }
		public List<PCV> PF { get { return pendingOperations; } }


		/// <summary>
		/// Clears the list and then rebuilds it, so calling this again replaces the operations
		/// rather than adding to them. An unrecognised type logs an error and adds a WGV in its
		/// place, so each node still yields exactly one entry.
		/// </summary>
		public void EF(ONN operations)
		{
			pendingOperations.Clear();
			NFN.I<PCV>(operations, pendingOperations, node =>
			{
				string operationType = node.DN("type").OV;
				switch (operationType)
				{
					case "WorldCupTournamentResults":
						return new YCV(node);
					default:
						Debug.LogError("Received unsupported pending operation: " + operationType);
						return new WGV();
				}
			});
		}


		/// <summary>
		/// Serializes with hashing enabled and converts the result to an ONN through LV.
		/// </summary>
		public ONN RF()
		{
			return HF(true).LV();
		}


		/// <summary>
		/// Keys mirror the constructor. previousArena is omitted when empty, characters when none
		/// are owned, and currentRace when XXV.I(GF) is false.
		/// </summary>
		public GZV HF(bool withHash)
		{
			GZV data = new GZV(GZV.HashType.BV, withHash);
			if (XN != null)
			{
				data.QV("random", XN.Z(withHash));
			}
			data.QV("level", GN);
			data.QV("xp", TN);
			data.QV("trophies", WN);
			data.QV("coins", KN);
			data.QV("cash", ZN);
			if (!string.IsNullOrEmpty(previousArena))
			{
				data.QV("previousArena", previousArena);
			}
			data.QV("lastFreeLotterySeconds", JN);
			GZV coinsPromoData = new GZV(GZV.HashType.BV, withHash);
			coinsPromoData.QV("lastTriggerSeconds", VF);
			coinsPromoData.QV("purchased", NF);
			data.QV("coinsPromoData", coinsPromoData);
			GZV energyData = new GZV(GZV.HashType.BV, withHash);
			energyData.QV("energy", UN);
			energyData.QV("lastRecoveryTime", BF);
			data.QV("energyData", energyData);
			data.QV("missionsData", MN.NV(withHash));
			data.QV("transactions", GZV.HV(transactions, withHash));
			data.QV("arenaRecords", SerializeArenaRecords(withHash));
			if (characters.Count > 0)
			{
				data.QV("characters", SerializeCharacters(withHash));
			}
			if (XXV.I(GF))
			{
				data.QV("currentRace", GF.QV(withHash));
			}
			data.QV("completedTutorials", GZV.HV(completedTutorials, withHash));
			data.QV("leaderboardCharacter", YF.VV(withHash));
			return data;
		}


		private GZV SerializeArenaRecords(bool withHash)
		{
			GZV data = new GZV(GZV.HashType.BV, withHash);
			foreach (KeyValuePair<string, long> record in arenaRecords)
			{
				data.QV(record.Key, record.Value);
			}
			return data;
		}


		private GZV SerializeCharacters(bool withHash)
		{
			GZV data = new GZV(GZV.HashType.BV, withHash);
			foreach (KeyValuePair<string, MGV> character in characters)
			{
				data.QV(character.Key, character.Value.PV(withHash));
			}
			return data;
		}


		/// <summary>
		/// Returns without changes when the node reports FN; otherwise each entry overwrites the
		/// record under the same arena key.
		/// </summary>
		private void LoadArenaRecords(ONN data)
		{
			if (data.FN)
			{
				return;
			}
			foreach (KeyValuePair<string, ONN> record in data)
			{
				arenaRecords[record.Key] = record.Value.DV;
			}
		}


		/// <summary>
		/// Same guard as LoadArenaRecords; each saved character is rebuilt from its own node.
		/// </summary>
		private void LoadCharacters(ONN data)
		{
			if (data.FN)
			{
				return;
			}
			foreach (KeyValuePair<string, ONN> character in data)
			{
				characters[character.Key] = new MGV(character.Value);
			}
		}


		public bool XF(string characterId)
		{
			return characters.ContainsKey(characterId);
		}


		/// <summary>
		/// Falls back to MGV.VV instead of null for an id that is not owned.
		/// </summary>
		public MGV MF(string characterId)
		{
			MGV result;
			if (characters.TryGetValue(characterId, out result))
			{
				return result;
			}
			return MGV.VV;
		}


		public bool KF(string tutorial)
		{
			return completedTutorials.Contains(tutorial);
		}


		public void ZF(string tutorial)
		{
			completedTutorials.Add(tutorial);
		}


		public DXV GF
		{
			get { return currentRace; }
			private set { currentRace = value; }
		}


		public bool CF(string transactionId)
		{
			return transactions.Contains(transactionId);
		}


		/// <summary>
		/// Coins and cash are added before the id is recorded, so an amount that throws in
		/// IsZeroAmount leaves no transaction entry.
		/// </summary>
		public void TF(long coinsAmount, int cashAmount, string transactionId)
		{
			AddCoins(coinsAmount, "Purchased");
			AddCash(cashAmount, "Purchased");
			transactions.Add(transactionId);
		}


		/// <summary>
		/// Also sets NF, which TA clears again.
		/// </summary>
		public void WF(long coinsAmount, string transactionId)
		{
			AddCoins(coinsAmount, "Purchased");
			transactions.Add(transactionId);
			NF = true;
		}


		/// <summary>
		/// Stores a new MGV under the id and records the transaction.
		/// </summary>
		public void UF(string characterId, string transactionId)
		{
			characters[characterId] = new MGV();
			transactions.Add(transactionId);
		}


		public void JF(long coinsAmount, string characterId, string transactionId)
		{
			AddCoins(coinsAmount, "Purchased");
			characters[characterId] = new MGV();
			transactions.Add(transactionId);
		}


		/// <summary>
		/// In the intro case (at most two characters owned and the Base character at I 0 and Z 1),
		/// betting throws and the weights are skipped. With exactly two owned it hands out Base
		/// again as a duplicate; with fewer it picks uniformly among rarity-1 non-Base entries.
		/// Cash is spent before any pick.
		/// </summary>
		public BDV BA(CXV lottery, List<NXV> available, int betIndex)
		{
			MGV baseCharacter = YI();
			bool isIntroLottery = AF <= 2 && baseCharacter.I == 0 && baseCharacter.Z == 1;
			if (isIntroLottery && betIndex > 0)
			{
				throw new Exception("Tried to use character lottery with betting even though betting should not be unlocked");
			}
			SpendCash(lottery.I[betIndex], "CharacterLottery");
			if (isIntroLottery)
			{
				if (AF == 2 && baseCharacter.I == 0 && baseCharacter.Z == 1)
				{
					NXV baseEntry = available.Find(character => character.BV == "Base");
					return GiveCharacter(baseEntry);
				}
				List<NXV> candidates = available.Where(character => character.VV == 1 && character.BV != "Base").ToList();
				return GiveCharacter(XN.VV(candidates));
			}
			List<KeyValuePair<NXV, int>> weightedCharacters = new List<KeyValuePair<NXV, int>>(available.Count);
			int totalWeight = 0;
			foreach (NXV character in available)
			{
				// Weight example: lottery.BV 3 and distance 2 give 9 * 100000 / 100 = 9000, while
				// distance 0 gives 100000.
				int rarityDistance = lottery.Z - character.VV;
				int weight = (int) ((long) Math.Pow((double) lottery.BV, (double) rarityDistance) * 100000L / (long) Math.Pow(10.0, (double) rarityDistance));
				weightedCharacters.Add(new KeyValuePair<NXV, int>(character, weight));
				totalWeight += weight;
			}
			// With weights 100000 and 9000 (total 109000), a roll of 100001 passes the first entry
			// (100000 < 100001) and picks the second, whose running sum is 109000.
			int roll = XN.BV(totalWeight) + 1;
			int cumulativeWeight = 0;
			foreach (KeyValuePair<NXV, int> entry in weightedCharacters)
			{
				cumulativeWeight += entry.Value;
				if (cumulativeWeight >= roll)
				{
					return GiveCharacter(entry.Key);
				}
			}
			// Reached only when no running sum reaches the roll.
			throw new FLV("Failed to find a character to give. Available characters: " + available.Count + ". Total weight: " + totalWeight + ". Random value: " + roll + ". BetIndex: " + betIndex);
		}


		/// <summary>
		/// An owned character gets Z incremented and is flagged as a duplicate; otherwise a new MGV
		/// is stored under its BV id.
		/// </summary>
		private BDV GiveCharacter(NXV character)
		{
			MGV owned;
			bool isDuplicate;
			if (characters.TryGetValue(character.BV, out owned))
			{
				owned.Z++;
				isDuplicate = true;
			}
			else
			{
				characters[character.BV] = new MGV();
				isDuplicate = false;
			}
			return BDV.FV(character, isDuplicate);
		}


		/// <summary>
		/// Moves the claim time forward with FA before paying the reward.
		/// </summary>
		public void NA(long now, int reward, int interval)
		{
			JN = FA(now, JN, interval);
			AddCash(reward, "DailyReward");
		}


		/// <summary>
		/// The new claim time keeps up to half an interval of lateness. Example with interval 86400
		/// and lastTime 0: at now 100000, overdue is 13600, giving 86400. At now 200000, the carry
		/// is capped at 43200, giving 156800. Whenever overdue is below half the interval,
		/// including negative values, the result is lastTime + interval.
		/// </summary>
		public static long FA(long now, long lastTime, long interval)
		{
			long overdue = now - lastTime - interval;
			long maxCarryOver = interval / 2L;
			long carryOver;
			if (overdue < maxCarryOver)
			{
				carryOver = overdue;
			}
			else
			{
				carryOver = maxCarryOver;
			}
			long offset = carryOver;
			return now - offset;
		}


		/// <summary>
		/// Uses XN itself when useOwnRandom is true, otherwise the TCV returned by XN.NV(). The
		/// result is lottery.FV plus generator.BV(AV - FV).
		/// </summary>
		public int AA(CXV lottery, bool useOwnRandom)
		{
			TCV source;
			if (useOwnRandom)
			{
				source = XN;
			}
			else
			{
				source = XN.NV();
			}
			TCV generator = source;
			int extra = generator.BV(lottery.AV - lottery.FV);
			return lottery.FV + extra;
		}


		public bool IA(string characterId, int price, int requiredCards)
		{
			if (XF(characterId) && KN >= price)
			{
				MGV character = characters[characterId];
				if (character.Z >= requiredCards)
				{
					character.I++;
					character.Z -= requiredCards;
					SpendCoins(price, "Upgrade");
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Returns null while a race is already active, so callers must handle null before reading
		/// the flags.
		/// </summary>
		public ACV YA(FMV race, OXV energySettings)
		{
			if (XXV.I(GF))
			{
				return null;
			}
			return new ACV(race.EN <= KN, energySettings.YV(GN, UN));
		}


		/// <summary>
		/// Example: arenas a, b, c with previousArena b leave a and c as candidates, and XN picks
		/// one of them.
		/// </summary>
		public void PA(FMV race, NXV character)
		{
			List<string> arenas = new List<string>();
			if (previousArena == null)
			{
				arenas.Add(race.IN[0].I);
			}
			else
			{
				foreach (IMV arena in race.IN)
				{
					if (arena.I != previousArena)
					{
						arenas.Add(arena.I);
					}
				}
			}
			GF = new DXV
			{
				I = "career", 
				VV = race, 
				BV = character, 
				NV = arenas[XN.BV(arenas.Count)]
			};
		}


		/// <summary>
		/// Throws when no race is active. Otherwise it marks the race started and stores
		/// participants and bonus cash before charging according to the session type.
		/// </summary>
		public void EA(long now, RXV settings, List<UXV> participants, int bonusCash, YMV tournament)
		{
			if (!XXV.I(GF))
			{
				throw new Exception("Active race data is missing");
			}
			GF.AV = true;
			GF.FV = participants;
			GF.EV = bonusCash;
			SessionType sessionType = GF.HV;
			switch (sessionType)
			{
			case SessionType.I:
			{
				SpendCoins(GF.VV.EN, "JoinRace");
				// When energy applies at this level and is full, the recovery time restarts now,
				// then one unit is consumed.
				if (settings.QV.AV(GN))
				{
					if (UN == settings.QV.BV)
					{
						CA(now);
					}
					ConsumeEnergy();
				}
				break;
			}
			case SessionType.Z:
			case SessionType.BV:
			{
				// The tournament must match the race's stored id, and the player's own entry must
				// be found by its RV flag.
				if (tournament == null || tournament.I != GF.Z)
				{
					throw new Exception("Starting " + sessionType + " but tournament reference is lost or invalid");
				}
				UXV ownEntry = tournament.RV.Find(entry => entry.RV);
				if (ownEntry == null)
				{
					throw new Exception("Starting " + sessionType + " without own data");
				}
				bool isFriendly = sessionType == SessionType.Z;
				// A rematch charge applies only when tournament.NN is set; global races price from
				// ZV and friendly races from KV. BV on the own entry is incremented before any
				// charge.
				int rematchPrice = tournament.NN ? ((!isFriendly) ? settings.ZV.NV : settings.KV.NV) : 0;
				ownEntry.BV++;
				if (rematchPrice > 0)
				{
					string str = "TournamentsRematch";
					string text;
					if (isFriendly)
					{
						text = "Friendly";
					}
					else
					{
						text = "Global";
					}
					SpendCash(rematchPrice, str + text);
				}
				break;
			}
			}
		}


		/// <summary>
		/// Requires GF to be non-null. It remembers the arena and then clears the race.
		/// </summary>
		public void RA()
		{
			previousArena = GF.NV;
			GF = null;
		}


		/// <summary>
		/// Sets up a tournament race with the given arena, typed "friendly" or "global".
		/// </summary>
		public void HA(string tournamentId, FMV race, string arena, NXV character, bool isFriendly)
		{
			DXV race​Data = new DXV();
			string type = (!isFriendly) ? "global" : "friendly";
			race​Data.I = type;
			race​Data.Z = tournamentId;
			race​Data.VV = race;
			race​Data.BV = character;
			race​Data.NV = arena;
			GF = race​Data;
		}


		public void QA(int price)
		{
			SpendCash(price, "TournamentRematch");
		}


		public bool OA()
		{
			return XXV.I(GF);
		}


		/// <summary>
		/// Position is zero-based; result.I stores it one-based. A position beyond the reward list
		/// pays the last reward.
		/// </summary>
		public FCV SA(int position, int raceTime, long now, int coinsBonus, RXV settings, bool giveBonusCash)
		{
			FCV result = new FCV();
			result.I = position + 1;
			List<int> rewards = GF.VV.HN;
			int reward;
			if (position < rewards.Count)
			{
				reward = rewards[position];
			}
			else
			{
				reward = GF.VV.HN[GF.VV.HN.Count - 1];
			}
			int entryFee = GF.VV.EN;
			int profit = reward - entryFee;
			if (profit > 0)
			{
				// Profit is scaled by (1000 + coinsBonus) / 1000, rounding half up. Example:
				// reward 500, fee 200 and bonus 250 give profit 300, boosted to 375, so PV is 575.
				int boostedProfit = (profit * (1000 + coinsBonus) + 500) / 1000;
				result.Z = entryFee;
				result.BV = boostedProfit;
				result.VV = (coinsBonus > 0);
			}
			else
			{
				// Without profit, the whole reward is paid as base coins and there is no bonus.
				result.Z = reward;
				result.BV = 0;
				result.VV = false;
			}
			AddCoins(result.PV, "RaceReward");
			if (giveBonusCash)
			{
				AddCash(GF.EV, "A.SMV");
			}
			int gainedXp = settings.OV.YV(GF.VV.NV, position);
			gainedXp = (gainedXp * 1000 + 500) / 1000;
			TN = TN + gainedXp;
			result.NV = gainedXp;
			int requiredXp = settings.OV.PV(GN);
			// At most one level per race: the requirement is subtracted and the level rises,
			// paying cash and possibly refilling energy. Leftover xp still above the next
			// requirement throws.
			if (TN >= requiredXp)
			{
				TN -= requiredXp;
				GN++;
				DTV.MV(EventCategory.Progression, "LevelUp", GN.ToString("000"), default(long?));
				WOV.SV("Level Up", new Dictionary<string, object>
				{
					{
						"A.EKV",
						GN
					}
				});
				result.AV = true;
				AddCash(settings.VV, "LevelUp");
				if (settings.QV.AV(GN))
				{
					int refilledEnergy = RefillEnergy(now, settings.QV, settings.QV.NV);
					result.FV = refilledEnergy;
				}
				if (TN > settings.OV.PV(GN))
				{
					throw new Exception("You should never receive enough experience to level up twice in a row.");
				}
			}
			// Records the arena time, then clears the race through RA.
			result.YV = UpdateArenaRecord(GF.NV, raceTime);
			previousArena = GF.NV;
			RA();
			return result;
		}


		/// <summary>
		/// Negative amounts throw in IsZeroAmount, zero is ignored, and other amounts are added and
		/// logged.
		/// </summary>
		private void AddCoins(long amount, string reason)
		{
			if (IsZeroAmount(amount))
			{
				return;
			}
			KN = KN + amount;
			DTV.MV(EventCategory.Economy, "CoinsEarned", reason, amount);
		}


		private static bool IsZeroAmount(long amount)
		{
			if (amount < 0L)
			{
				throw new Exception("Negative amount not allowed");
			}
			return amount == 0L;
		}


		/// <summary>
		/// Does not check the balance; IA and PI check KN before calling it.
		/// </summary>
		private void SpendCoins(int amount, string reason)
		{
			if (IsZeroAmount(amount))
			{
				return;
			}
			KN = KN - amount;
			DTV.MV(EventCategory.Economy, "CoinsSpent", reason, amount);
		}


		/// <summary>
		/// Has no lower bound on energy.
		/// </summary>
		private void ConsumeEnergy()
		{
			UN = UN - 1;
		}


		/// <summary>
		/// Charges the refill price in cash, then adds up to QV.BV energy, capped by RefillEnergy.
		/// </summary>
		public void KA(long now, RXV settings)
		{
			SpendCash(settings.QV.Z, "EnergyRefill");
			RefillEnergy(now, settings.QV, settings.QV.BV);
		}


		/// <summary>
		/// Adds at most the gap to the cap QV.BV. Example: cap 5, energy 3 and amount 5 add 2. It
		/// returns the amount added and restarts the recovery time.
		/// </summary>
		private int RefillEnergy(long now, OXV energySettings, int amount)
		{
			if (HMV.AN)
			{
				Debug.Log("Energy fully refilled!");
			}
			int added = Mathf.Min(amount, energySettings.BV - UN);
			BF = now;
			UN = UN + added;
			return added;
		}


		/// <summary>
		/// Unlike RefillEnergy, this adds the amount without capping it.
		/// </summary>
		public void GA(long now, int amount)
		{
			if (HMV.AN)
			{
				Debug.Log("Energy recovered: " + amount + " at time: " + now);
			}
			BF = now;
			UN = UN + amount;
		}


		public void CA(long now)
		{
			BF = now;
		}


		public void TA(long now)
		{
			NF = false;
			VF = now;
		}


		private void AddCash(int amount, string reason)
		{
			if (IsZeroAmount(amount))
			{
				return;
			}
			ZN = ZN + amount;
			DTV.MV(EventCategory.Economy, "CashEarned", reason, amount);
		}


		private void SpendCash(int amount, string reason)
		{
			if (IsZeroAmount(amount))
			{
				return;
			}
			ZN = ZN - amount;
			DTV.MV(EventCategory.Economy, "CashSpent", reason, amount);
		}


		/// <summary>
		/// Keeps an existing record only when it is strictly lower; an equal time overwrites it and
		/// returns true. Example: best 5000 with raceTime 5000 returns true, while raceTime 6000
		/// returns false.
		/// </summary>
		private bool UpdateArenaRecord(string arena, int raceTime)
		{
			long bestTime;
			if (arenaRecords.TryGetValue(arena, out bestTime) && bestTime < raceTime)
			{
				return false;
			}
			arenaRecords[arena] = raceTime;
			return true;
		}


		/// <summary>
		/// Returns -1 when the arena has no record.
		/// </summary>
		public float BI(string arena)
		{
			long bestTime;
			if (arenaRecords.TryGetValue(arena, out bestTime))
			{
				return (float) bestTime * 0.001f;
			}
			return -1f;
		}


		public void VI(TXV mission)
		{
			AddCash(mission.BV, "Mission");
		}


		/// <summary>
		/// NI, FI, AI and II change values directly, without the negative check or the event
		/// logging of the Add methods.
		/// </summary>
		public void NI(int amount)
		{
			TN = TN + amount;
		}


		public void FI(int amount)
		{
			KN = KN + amount;
		}


		public void AI(int amount)
		{
			ZN = ZN + amount;
		}


		public void II()
		{
			GN = GN + 1;
		}


		public MGV YI()
		{
			return MF("Base");
		}


		/// <summary>
		/// Buying a duplicate increments both Z and BV on an owned character, when coins cover the
		/// price.
		/// </summary>
		public bool PI(string characterId, int price)
		{
			if (XF(characterId) && KN >= price)
			{
				MGV character = characters[characterId];
				character.Z++;
				character.BV++;
				SpendCoins(price, "BuyDuplicate");
				return true;
			}
			return false;
		}


		/// <summary>
		/// Clamps trophies at zero; for example, 10 with delta -15 becomes 0.
		/// </summary>
		public void EI(int delta)
		{
			WN = Mathf.Max(0, WN + delta);
		}


		public void RI(string characterId, int score)
		{
			YF.I = characterId;
			YF.Z = score;
		}
	}
}
