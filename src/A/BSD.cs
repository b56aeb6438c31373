/*
 * Keeps one player's saved progress: coin and cash balances, level and experience, energy,
 * timestamps, owned characters, transaction ids, completed tutorials, best times per track and the
 * race in progress. The constructor reads these parts from an HFN snapshot by key, and SN writes
 * them back as an FPD, leaving out some optional parts that the loaders accept as absent. A race
 * is created by PV or GV as BV, paid for and started by SV, then settled by QV, which clears it
 * through CV. Most balance changes go through the private Add and Spend helpers, which reject
 * negative amounts and report through ACD.RD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace A
{
    [Serializable]
    [Renamable]
    public sealed class BSD
    {
        /// <summary>
        /// Owned characters by id; AV, TV and GiveRandomCharacter store a new PPD under the id,
        /// replacing any entry already there.
        /// </summary>
        private NSD characters = new NSD();

        public static string I;
        public static string Z;
        public static string DD;
        public static string ND;
        public static string BD;
        public static string VD;
        public static string ED;
        public static string WD;
        public static string FD;
        public static string YD;
        public static string AD;
        public int JN { get { return characters.Count; } }
        public string[] HN { get { return characters.Keys.ToArray(); } }

        /// <summary>
        /// Track id of the last finished race; PV leaves it out of the next draw, and SN writes it
        /// only when it is neither null nor empty.
        /// </summary>
        private string previousArena;

        /// <summary>
        /// Reads each part of snap by key; transactions and completedTutorials are filled through
        /// YDN.I from each child's MD, and BV is rebuilt only when the currentRace entry reports
        /// YN.
        /// </summary>
        public BSD(SUD data, HFN snap)
        {
            EN = new HSD(snap.UN("random"));
            YN = snap.UN("coins").UD;
            AN = (int)snap.UN("cash").UD;
            TN = (int)snap.UN("level").UD;
            XN = (int)snap.UN("xp").UD;

            var energyData = snap.UN("energyData");

            MN = (int)energyData.UN("energy").UD;
            IN = energyData.UN("lastRecoveryTime").UD;

            ON = snap.UN("lastFreeLotterySeconds").UD;

            var coinsPromoData = snap.UN("coinsPromoData");
            ZN = coinsPromoData.UN("lastTriggerSeconds").UD;
            UN = coinsPromoData.UN("purchased").ZD;

            WN = ScriptableObject.CreateInstance<JHD>();
            WN.DD(data, snap.UN("missionsData"));

            snap.UN(ref previousArena, "previousArena");
            YDN.I(snap.UN("transactions"), transactions, (c) => c.MD);

            LoadArenaRecords(snap.UN("arenaRecords"));

            LoadCharacters(snap.UN("characters"));

            var currentRace = snap.UN("currentRace");
            if (currentRace.YN) {
                BV = new FRD(data, currentRace);
            }

            YDN.I(snap.UN("completedTutorials"), completedTutorials, (c) => c.MD);
        }

        public HSD EN { get; private set; }
        public JHD WN { get; private set; }
        private DSD arenaRecords = new DSD();
        private List<string> transactions = new List<string>();
        private HashSet<string> completedTutorials = new HashSet<string>();

        public long YN { get; private set; }
        public int AN { get; private set; }
        public int TN { get; private set; }
        public int XN { get; private set; }
        public int MN { get; private set; }
        public long ON { get; private set; }
        public long RN
        {
            get
            {
                return WN.LastReceivedSeconds;
            }
        }
        public long IN { get; private set; }
        public long ZN { get; private set; }
        public bool UN { get; private set; }

        /// <summary>
        /// Produces the hashed form of SN as an HFN, with the same keys the constructor reads.
        /// </summary>
        public HFN PN()
        {
            return SN(true).ZD();
        }

        /// <summary>
        /// The hashed flag is passed to each nested FPD and serializer. Optional parts are skipped:
        /// random when EN is null, previousArena when empty, characters when none are owned, and
        /// currentRace when DRD.I(BV) is false.
        /// </summary>
        public FPD SN(bool hashed)
        {
            FPD result = new FPD(FPD.HashType.FD, hashed);
            if (EN != null)
            {
                result.XD("random", EN.Z(hashed));
            }
            result.XD("level", TN);
            result.XD("xp", XN);
            result.XD("coins", YN);
            result.XD("cash", AN);
            if (!string.IsNullOrEmpty(previousArena))
            {
                result.XD("previousArena", previousArena);
            }
            result.XD("lastFreeLotterySeconds", ON);
            FPD coinsPromoData = new FPD(FPD.HashType.FD, hashed);
            coinsPromoData.XD("lastTriggerSeconds", ZN);
            coinsPromoData.XD("purchased", UN);
            result.XD("coinsPromoData", coinsPromoData);
            FPD energyData = new FPD(FPD.HashType.FD, hashed);
            energyData.XD("energy", MN);
            energyData.XD("lastRecoveryTime", IN);
            result.XD("energyData", energyData);
            result.XD("missionsData", WN.ND(hashed));
            result.XD("transactions", FPD.TD(transactions, hashed));
            result.XD("arenaRecords", SerializeArenaRecords(hashed));
            if (characters.Count > 0)
            {
                result.XD("characters", SerializeCharacters(hashed));
            }
            if (DRD.I(BV))
            {
                result.XD("currentRace", BV.AD(hashed));
            }
            result.XD("completedTutorials", FPD.TD(completedTutorials, hashed));
            return result;
        }

        private FPD SerializeArenaRecords(bool hashed)
        {
            FPD result = new FPD(FPD.HashType.FD, hashed);
            foreach (KeyValuePair<string, long> record in arenaRecords)
            {
                result.XD(record.Key, record.Value);
            }
            return result;
        }

        private FPD SerializeCharacters(bool hashed)
        {
            FPD result = new FPD(FPD.HashType.FD, hashed);
            foreach (KeyValuePair<string, PPD> character in characters)
            {
                result.XD(character.Key, character.Value.BD(hashed));
            }
            return result;
        }

        /// <summary>
        /// An entry reporting VN leaves arenaRecords unchanged; otherwise each child's UD becomes
        /// the stored time for its key.
        /// </summary>
        private void LoadArenaRecords(HFN snap)
        {
            if (snap.VN)
            {
                return;
            }
            foreach (KeyValuePair<string, HFN> record in snap)
            {
                arenaRecords[record.Key] = record.Value.UD;
            }
        }

        /// <summary>
        /// An entry reporting VN loads nothing; otherwise each child builds its own PPD.
        /// </summary>
        private void LoadCharacters(HFN snap)
        {
            if (snap.VN)
            {
                return;
            }
            foreach (KeyValuePair<string, HFN> character in snap)
            {
                characters[character.Key] = new PPD(character.Value);
            }
        }

        public bool FV(string characterId)
        {
            return characters.ContainsKey(characterId);
        }

        /// <summary>
        /// Returns PPD.Z instead of null for a character that is not owned.
        /// </summary>
        public PPD DV(string characterId)
        {
            PPD result;
            if (characters.TryGetValue(characterId, out var value))
            {
                result = value;
            }
            else
            {
                result = PPD.Z;
            }
            return result;
        }

        public bool NV(string tutorialId)
        {
            return completedTutorials.Contains(tutorialId);
        }

        public void VV(string tutorialId)
        {
            completedTutorials.Add(tutorialId);
        }

        public FRD BV { get; private set; }

        /// <summary>
        /// WV, YV, AV and TV append the id without checking it, so a caller that must skip repeated
        /// ids has to call EV first.
        /// </summary>
        public bool EV(string transactionId)
        {
            return transactions.Contains(transactionId);
        }

        public void WV(long coins, int cash, string transactionId)
        {
            AddCoins(coins, "Purchased");
            AddCash(cash, "Purchased");
            transactions.Add(transactionId);
        }

        /// <summary>
        /// Besides crediting coins, sets the purchased flag saved under coinsPromoData; TB clears
        /// it and restarts the trigger time.
        /// </summary>
        public void YV(long coins, string transactionId)
        {
            AddCoins(coins, "Purchased");
            transactions.Add(transactionId);
            UN = true;
        }

        public void AV(string characterId, string transactionId)
        {
            characters[characterId] = new PPD();
            transactions.Add(transactionId);
        }

        public void TV(long coins, string characterId, string transactionId)
        {
            AddCoins(coins, "Purchased");
            characters[characterId] = new PPD();
            transactions.Add(transactionId);
        }

        /// <summary>
        /// Cash for the chosen group is spent before the outcome is decided, so a coin result is
        /// also paid for. While at most two characters are owned, group 0 draws only from
        /// candidates with DD equal to 1, falling back to coins if there are none. Otherwise group
        /// 0 yields coins when EN.FD(1000) is at most FD plus DD times the owned count; for
        /// example, FD 300, DD 50 and 4 characters give a threshold of 500.
        /// </summary>
        public WZD XV(BRD lottery, List<IUD> candidates, int group, bool coinsOnly)
        {
            var price = lottery.I[group];
            SpendCash(price, "CharacterLottery");
            if (coinsOnly)
            {
                return GiveCoins(lottery.ND, "CharacterLottery");
            }
            var isJustStarted = characters.Count <= 2;
            if (isJustStarted && group == 0)
            {
                var allCommons = candidates.Where(i => i.DD == 1).ToList();
                if (allCommons.Count == 0)
                {
                    Debug.LogError("Just started but no characters to give. Have to give coins instead.");
                    return GiveCoins(lottery.ND, "CharacterLottery");
                }
                return GiveRandomCharacter(allCommons);
            }
            if (candidates.Count == 0)
            {
                return GiveCoins(lottery.ND, "CharacterLottery");
            }
            int coinsChance = lottery.FD + lottery.DD * characters.Count;
            if (group == 0 && EN.FD(1000) <= coinsChance)
            {
                return GiveCoins(lottery.ND, "CharacterLottery");
            }
            // Each candidate with DD above the group is added Z to the power (5 - DD) times, so a
            // lower DD gives more copies and a higher chance; with Z 3, DD 1 gives 81 entries and
            // DD 4 gives 3.
            var newCharacters = new List<IUD>(512);
            var applicableCharacters = candidates.Where(i => i.DD > group).ToList();
            foreach (var applicableCharacter in applicableCharacters)
            {
                var howMany = (int)Mathf.Pow(lottery.Z, 5 - applicableCharacter.DD);
                for (int i = 0; i < howMany; i++)
                {
                    newCharacters.Add(applicableCharacter);
                }
            }
            return GiveRandomCharacter(newCharacters);
        }

        private WZD GiveRandomCharacter(List<IUD> pool)
        {
            IUD character = EN.DD(pool);
            characters[character.FD] = new PPD();
            return WZD.BD(character);
        }

        private WZD GiveCoins(int coins, string reason)
        {
            AddCoins(coins, reason);
            return WZD.ND(coins);
        }

        /// <summary>
        /// Moves ON with UV instead of setting it to now, then pays the daily cash.
        /// </summary>
        public void ZV(long now, int cash, int interval)
        {
            ON = UV(now, ON, interval);
            AddCash(cash, "DailyReward");
        }

        /// <summary>
        /// Returns the new last time for a repeating reward so that lateness of up to half an
        /// interval is carried over. With interval 600 and last 0: at now 700 the overdue 100 is
        /// under the cap 300, giving 600, which is last plus interval; at now 1000 the overdue 400
        /// is capped at 300, giving 700.
        /// </summary>
        public static long UV(long now, long last, long interval)
        {
            long overdue = now - last - interval;
            long maxCarry = interval / 2L;
            long carry;
            if (overdue < maxCarry)
            {
                carry = overdue;
            }
            else
            {
                carry = maxCarry;
            }
            long shift = carry;
            return now - shift;
        }

        /// <summary>
        /// Returns ED plus FD(WD - ED); advance chooses between drawing from EN itself and from the
        /// HSD that EN.ND() returns.
        /// </summary>
        public int RV(BRD lottery, bool advance)
        {
            HSD source;
            if (advance)
            {
                source = EN;
            }
            else
            {
                source = EN.ND();
            }
            HSD random = source;
            int offset = random.FD(lottery.WD - lottery.ED);
            return lottery.ED + offset;
        }

        public bool JV(string characterId, int price)
        {
            if (FV(characterId) && YN >= price)
            {
                characters[characterId].I++;
                SpendCoins(price, "Upgrade");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null while a race is active; otherwise it pairs whether coins cover the arena's
        /// YN fee with energySettings.ED for the current level and energy.
        /// </summary>
        public WSD HV(ORD arena, KUD energySettings)
        {
            if (DRD.I(BV))
            {
                return null;
            }
            return new WSD((arena.YN <= YN), energySettings.ED(TN, MN));
        }

        public void PV(ORD arena, IUD character)
        {
            List<string> tracks = new List<string>();
            if (previousArena == null)
            {
                tracks.Add(arena.BN[0].I);
            }
            else
            {
                foreach (ZRD track in arena.BN)
                {
                    if (track.I != previousArena)
                    {
                        tracks.Add(track.I);
                    }
                }
            }
            BV = new FRD
            {
                FD = arena,
                Z = character,
                DD = tracks[EN.FD(tracks.Count)]
            };
        }

        /// <summary>
        /// Throws unless a race is active; it stores the participants and bonus cash, then charges
        /// according to BV.YD.
        /// </summary>
        public void SV(long now, SUD data, List<YRD> participants, int bonusCash, URD tournament)
        {
            if (!DRD.I(BV))
            {
                throw new Exception("Active race data is missing");
            }
            BV.VD = true;
            BV.ND = participants;
            BV.WD = bonusCash;
            switch (BV.YD)
            {
                // Pays the arena fee. When data.YD.BD(TN) holds, one energy is consumed; if energy
                // was at data.YD.FD, the cap RefillEnergy fills to, IN is first reset to now so
                // recovery is timed from this race.
                case SessionType.I:
                    SpendCoins(BV.FD.YN, "JoinRace");
                    if (data.YD.BD(TN))
                    {
                        if (MN == data.YD.FD)
                        {
                            AB(now);
                        }
                        ConsumeEnergy();
                    }
                    break;
                // The passed tournament must match BV.I and must contain the player's own entry
                // (WD set). That entry's FD is incremented, and when tournament.HD is set,
                // data.UD.ND is charged in cash.
                case SessionType.Z:
                    {
                        if (tournament == null || tournament.I != BV.I)
                        {
                            throw new Exception("Starting tournament but tournament reference is lost or invalid");
                        }
                        YRD own = tournament.YD.Find((YRD item) => item.WD);
                        if (own == null)
                        {
                            throw new Exception("Starting tournament without own data");
                        }
                        int rematchPrice = (tournament.HD ? data.UD.ND : 0);
                        own.FD++;
                        if (rematchPrice > 0)
                        {
                            SpendCash(rematchPrice, "TournamentsRematch");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads BV.DD, so BV must not be null; the track becomes previousArena for the next PV
        /// draw.
        /// </summary>
        public void CV()
        {
            previousArena = BV.DD;
            BV = null;
        }

        /// <summary>
        /// Uses the given track directly, without the previousArena exclusion that PV applies.
        /// </summary>
        public void GV(string tournamentId, ORD arena, string track, IUD character)
        {
            BV = new FRD
            {
                I = tournamentId,
                FD = arena,
                Z = character,
                DD = track
            };
        }

        public void KV(int cash)
        {
            SpendCash(cash, "TournamentRematch");
        }

        public bool LV()
        {
            return DRD.I(BV);
        }

        /// <summary>
        /// place is zero-based, and places past the end of the reward list take the last reward.
        /// When the reward exceeds the fee, Z returns the fee and the profit is scaled by coinBonus
        /// in thousandths with rounding; for example, profit 200 with coinBonus 150 gives
        /// (200*1150+500)/1000 = 230, so WD credits the fee plus 230. Otherwise Z is the whole
        /// reward and FD is 0.
        /// </summary>
        public ESD QV(int place, int time, long now, int coinBonus, SUD data, bool giveBonusCash)
        {
            ESD result = new ESD();
            result.I = place + 1;
            List<int> rewards = BV.FD.TN;
            int reward;
            if (place < rewards.Count)
            {
                reward = rewards[place];
            }
            else
            {
                reward = BV.FD.TN[BV.FD.TN.Count - 1];
            }
            int fee = BV.FD.YN;
            int profit = reward - fee;
            if (profit > 0)
            {
                int boostedProfit = (profit * (1000 + coinBonus) + 500) / 1000;
                result.Z = fee;
                result.FD = boostedProfit;
                result.DD = (coinBonus > 0);
            }
            else
            {
                result.Z = reward;
                result.FD = 0;
                result.DD = false;
            }
            AddCoins(result.WD, "RaceReward");
            if (giveBonusCash)
            {
                AddCash(BV.WD, "A.GRD");
            }
            int experience = data.AD.ED(BV.FD.VN, place);
            experience = (experience * 1000 + 500) / 1000;
            XN += experience;
            result.ND = experience;
            // At most one level is gained per call: the old level's threshold is subtracted, then
            // cash and possibly energy are granted. Leftover experience above the new level's
            // threshold throws.
            int levelExperience = data.AD.WD(TN);
            if (XN >= levelExperience)
            {
                XN -= levelExperience;
                TN++;
                ACD.RD(EventCategory.Progress, "LevelUp", TN.ToString("000"));
                result.BD = true;
                AddCash(data.FD, "LevelUp");
                if (data.YD.BD(TN))
                {
                    int refilled = RefillEnergy(now, data.YD, data.YD.ND);
                    result.VD = refilled;
                }
                if (XN > data.AD.WD(TN))
                {
                    throw new Exception("You should never receive enough experience to level up twice in a row.");
                }
            }
            // Both lines read BV.DD, so they must come before CV, which clears BV.
            result.ED = UpdateArenaRecord(BV.DD, time);
            previousArena = BV.DD;
            CV();
            return result;
        }

        private void AddCoins(long amount, string reason)
        {
            if (IsZeroAmount(amount))
            {
                return;
            }
            YN += amount;
            ACD.RD(EventCategory.Economy, "CoinsEarned", reason, amount);
        }

        /// <summary>
        /// Shared guard for the Add and Spend helpers: a negative amount throws, and zero returns
        /// true so the caller neither changes the balance nor reports an event.
        /// </summary>
        private static bool IsZeroAmount(long amount)
        {
            if (amount < 0L)
            {
                throw new Exception("Negative amount not allowed");
            }
            if (amount == 0L)
            {
                return true;
            }
            return false;
        }

        private void SpendCoins(int amount, string reason)
        {
            if (IsZeroAmount(amount))
            {
                return;
            }
            YN -= amount;
            ACD.RD(EventCategory.Economy, "CoinsSpent", reason, amount);
        }

        private void ConsumeEnergy()
        {
            MN--;
        }

        public void EB(long now, SUD data)
        {
            SpendCash(data.YD.Z, "EnergyRefill");
            RefillEnergy(now, data.YD, data.YD.FD);
        }

        /// <summary>
        /// Adds at most the room left below settings.FD and sets IN to now; for example, cap 5,
        /// energy 3 and amount 5 add 2. The returned count is what QV reports as VD.
        /// </summary>
        private int RefillEnergy(long now, KUD settings, int amount)
        {
            if (PRD.VN)
            {
                Debug.Log("Energy fully refilled!");
            }
            int added = Mathf.Min(amount, settings.FD - MN);
            IN = now;
            MN += added;
            return added;
        }

        /// <summary>
        /// Unlike RefillEnergy, adds amount without comparing it to any cap.
        /// </summary>
        public void YB(long now, int amount)
        {
            if (PRD.VN)
            {
                Debug.Log("Energy recovered: " + amount + " at time: " + now);
            }
            IN = now;
            MN += amount;
        }

        public void AB(long now)
        {
            IN = now;
        }

        public void TB(long now)
        {
            UN = false;
            ZN = now;
        }

        private void AddCash(int amount, string reason)
        {
            if (IsZeroAmount(amount))
            {
                return;
            }
            AN += amount;
            ACD.RD(EventCategory.Economy, "CashEarned", reason, amount);
        }

        private void SpendCash(int amount, string reason)
        {
            if (IsZeroAmount(amount))
            {
                return;
            }
            AN -= amount;
            ACD.RD(EventCategory.Economy, "CashSpent", reason, amount);
        }

        /// <summary>
        /// A stored time lower than the new one is kept and false is returned; a first time, or an
        /// equal or lower new time, is stored and true is returned.
        /// </summary>
        private bool UpdateArenaRecord(string arena, int time)
        {
            if (arenaRecords.TryGetValue(arena, out var value) && value < time)
            {
                return false;
            }
            arenaRecords[arena] = time;
            return true;
        }

        /// <summary>
        /// Scales the stored integer time by 0.001, so 65432 becomes 65.432; -1 means there is no
        /// record for that track.
        /// </summary>
        public float IB(string arena)
        {
            if (arenaRecords.TryGetValue(arena, out var value))
            {
                return value * 0.001f;
            }
            return -1f;
        }

        public void ZB(ERD mission)
        {
            AddCash(mission.FD, "Mission");
        }

        /// <summary>
        /// UB, RB and JB change experience, coins and cash directly, skipping the negative check,
        /// the level-up logic and the ACD.RD reports.
        /// </summary>
        public void UB(int amount)
        {
            XN += amount;
        }

        public void RB(int amount)
        {
            YN += amount;
        }

        public void JB(int amount)
        {
            AN += amount;
        }

        /// <summary>
        /// Raises the level by one without changing experience and pays the level-up cash under the
        /// Testing reason.
        /// </summary>
        public void HB(SUD data)
        {
            TN++;
            AddCash(data.FD, "Testing");
        }

        /// <summary>
        /// Best time per track id, written by UpdateArenaRecord and read by IB.
        /// </summary>
        [Serializable]
        [Renamable]
        public sealed class DSD : WFN<string, long>
        {
            public DSD() : base(new CUD())
            {
            }
        }

        [Serializable]
        [Renamable]
        public sealed class NSD : WFN<string, PPD>
        {
            public NSD() : base(new CUD())
            {
            }
        }
	}
}
