/*
 * Keeps one player's saved profile: currencies, level and experience, trophies, energy, owned
 * characters, arena best times, transaction ids, trails, tutorials, pending operations and the
 * race in progress. The constructor reads each part from a DZY tree by key, and WZ writes the same
 * keys back into a VTO, so both must change together. A race moves through JP or UP (create EZ),
 * then XP (charge fees and energy), then MP (pay rewards, experience and level-up, then clear EZ
 * through FP). Most currency changes go through private helpers that throw on negative amounts and
 * report each nonzero change through ZBO.JO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using A;

namespace A
{
    [Serializable, Renamable]
    public sealed class KQO
    {
        /// <summary>
        /// Loads every section by the key WZ writes it under; characters, transactions,
        /// arenaRecords, completedTutorials and pendingOperations already exist as field
        /// initializers before this body runs.
        /// </summary>
        public KQO(FJO config, DZY data)
        {
            UY = new GMO(data.WY("random"));
            QY = data.WY("coins").WO;
            MY = (int)data.WY("cash").WO;
            BY = (int)data.WY("level").WO;
            EY = (int)data.WY("xp").WO;
            IY = (int)data.WY("trophies").WO;
            DZY energyData = data.WY("energyData");
            CZ = (int)energyData.WY("energy").WO;
            ZZ = energyData.WY("lastRecoveryTime").WO;
            OZ = data.WY("lastFreeLotterySeconds").WO;
            DZY coinsPromoData = data.WY("coinsPromoData");
            PZ = coinsPromoData.WY("lastTriggerSeconds").WO;
            NZ = coinsPromoData.WY("purchased").HO;
            // TY has to be created before OO can fill it from missionsData.
            TY = ScriptableObject.CreateInstance<EUO>();
            TY.OO(config, data.WY("missionsData"));
            // If previousArena ends up null, JP picks the arena's first track.
            data.WY(ref previousArena, "previousArena", (DZY.YZY)null);
            EZY.Z<string>(data.WY("transactions"), transactions, new Func<DZY, string>(ReadTransaction));
            LoadArenaRecords(data.WY("arenaRecords"));
            LoadCharacters(data.WY("characters"));
            // Unlike the other collections, GZ is not a field initializer, so it must be created
            // here before it is filled.
            GZ = new HashSet<string>();
            EZY.Z<string>(data.WY("trailSet"), GZ, new Func<DZY, string>(ReadTrail));
            RZ(data.WY("pendingOperations"));
            DZY currentRace = data.WY("currentRace");
            // EZ stays null unless currentRace.AY is true.
            if (currentRace.AY)
            {
                EZ = new EJO(config, currentRace);
            }
            EZY.Z<string>(data.WY("completedTutorialSet"), completedTutorials, new Func<DZY, string>(ReadTutorial));
            SZ = new DMO(data.WY("leaderboardCharacter"));
        }

        public GMO UY { get; private set; }

        public EUO TY { get; private set; }

        public long QY { get; private set; }

        public int MY { get; private set; }

        public int BY { get; private set; }

        public int EY { get; private set; }

        public int IY { get; private set; }

        public int CZ { get; private set; }

        public long OZ { get; private set; }

        public long ZZ { get; private set; }

        public long PZ { get; private set; }

        public bool NZ { get; private set; }

        public long AZ => TY.LastReceivedSeconds;

        public int VZ => characters.Count;

        public string[] DZ => characters.Keys.ToArray();

        public HashSet<string> GZ { get; private set; }

        public DMO SZ { get; private set; }

        public LinkedList<TQO> LZ => pendingOperations;

        public EJO EZ { get; private set; }

        public string IZ { get; set; }

        /// <summary>
        /// Replaces the whole pending list rather than merging; each entry is parsed by
        /// ParsePendingOperation, so unknown types still take a slot as SQO.
        /// </summary>
        public void RZ(DZY operations)
        {
            pendingOperations.Clear();
            EZY.Z<TQO>(operations, pendingOperations, new Func<DZY, TQO>(ParsePendingOperation));
        }

        public DZY HZ()
        {
            return WZ(true).HO();
        }

        /// <summary>
        /// Builds the save tree with the same keys the constructor reads, passing hashed to every
        /// nested VTO and child serializer. "random" is written only when UY exists,
        /// "previousArena" only when non-empty, "characters" only when at least one is owned, and
        /// "currentRace" only when IJO.Z(EZ) holds.
        /// </summary>
        public VTO WZ(bool hashed)
        {
            VTO result = new VTO(VTO.HashType.CO, hashed, false);
            if (UY != null)
            {
                result.SO("random", UY.I(hashed));
            }
            result.SO("level", BY);
            result.SO("xp", EY);
            result.SO("trophies", IY);
            result.SO("coins", QY);
            result.SO("cash", MY);
            if (!string.IsNullOrEmpty(previousArena))
            {
                result.SO("previousArena", previousArena);
            }
            result.SO("lastFreeLotterySeconds", OZ);
            VTO coinsPromoData = new VTO(VTO.HashType.CO, hashed, false);
            coinsPromoData.SO("lastTriggerSeconds", PZ);
            coinsPromoData.SO("purchased", NZ);
            result.SO("coinsPromoData", coinsPromoData);
            VTO energyData = new VTO(VTO.HashType.CO, hashed, false);
            energyData.SO("energy", CZ);
            energyData.SO("lastRecoveryTime", ZZ);
            result.SO("energyData", energyData);
            result.SO("missionsData", TY.YO(hashed));
            result.SO("transactions", VTO.GO(transactions, hashed));
            result.SO("arenaRecords", SerializeArenaRecords(hashed));
            if (characters.Count > 0)
            {
                result.SO("characters", SerializeCharacters(hashed));
            }
            result.SO("trailSet", VTO.GO(GZ, hashed));
            if (IJO.Z(EZ))
            {
                result.SO("currentRace", EZ.LO(hashed));
            }
            result.SO("completedTutorialSet", VTO.GO(completedTutorials, hashed));
            result.SO("leaderboardCharacter", SZ.OO(hashed));
            return result;
        }

        private VTO SerializeArenaRecords(bool hashed)
        {
            VTO result = new VTO(VTO.HashType.CO, hashed, false);
            foreach (KeyValuePair<string, long> record in arenaRecords)
            {
                result.SO(record.Key, record.Value);
            }
            return result;
        }

        private VTO SerializeCharacters(bool hashed)
        {
            VTO result = new VTO(VTO.HashType.CO, hashed, false);
            foreach (KeyValuePair<string, PQO> character in characters)
            {
                result.SO(character.Key, character.Value.AO(hashed));
            }
            return result;
        }

        /// <summary>
        /// Returns without change when data.YY is true; otherwise stores each child's WO under its
        /// key, and a repeated key overwrites the earlier value.
        /// </summary>
        private void LoadArenaRecords(DZY data)
        {
            if (data.YY)
            {
                return;
            }
            foreach (KeyValuePair<string, DZY> item in data)
            {
                arenaRecords[item.Key] = item.Value.WO;
            }
        }

        private void LoadCharacters(DZY data)
        {
            if (data.YY)
            {
                return;
            }
            foreach (KeyValuePair<string, DZY> item in data)
            {
                characters[item.Key] = new PQO(item.Value);
            }
        }

        public bool UZ(string characterId)
        {
            return characters.ContainsKey(characterId);
        }

        /// <summary>
        /// Returns PQO.OO instead of null for an unowned id, so callers always get an object.
        /// </summary>
        public PQO TZ(string characterId)
        {
            if (characters.TryGetValue(characterId, out var character))
            {
                return character;
            }
            return PQO.OO;
        }

        public bool QZ(string trailId)
        {
            return GZ.Contains(trailId);
        }

        public bool MZ(string tutorialId)
        {
            return completedTutorials.Contains(tutorialId);
        }

        public void BZ(string tutorialId)
        {
            completedTutorials.Add(tutorialId);
        }

        /// <summary>
        /// transactions is a List, so this is a linear search, and the purchase methods below add
        /// ids without checking it; call this first to avoid granting the same purchase twice.
        /// </summary>
        public bool CP(string transactionId)
        {
            return transactions.Contains(transactionId);
        }

        /// <summary>
        /// Credits coins and cash from a store purchase and records its id; zero amounts are
        /// skipped without an event.
        /// </summary>
        public void OP(long coins, int cash, string transactionId)
        {
            AddCoins(coins, "Purchased");
            AddCash(cash, "Purchased");
            transactions.Add(transactionId);
        }

        /// <summary>
        /// Coin promo purchase: sets NZ, which AN clears when the promo is triggered again.
        /// </summary>
        public void YP(long coins, string transactionId)
        {
            AddCoins(coins, "Purchased");
            transactions.Add(transactionId);
            NZ = true;
        }

        /// <summary>
        /// Stores a new PQO under the id, whether or not one was already there, and records the
        /// transaction.
        /// </summary>
        public void ZP(string characterId, string transactionId)
        {
            characters[characterId] = new PQO();
            transactions.Add(transactionId);
        }

        public void PP(long coins, string characterId, string transactionId)
        {
            AddCoins(coins, "Purchased");
            characters[characterId] = new PQO();
            transactions.Add(transactionId);
        }

        /// <summary>
        /// The trail is unlocked and its cash price spent; the transaction id is recorded only when
        /// non-empty, so a cash-only unlock passes none.
        /// </summary>
        public void NP(string trailId, int price, string transactionId = null)
        {
            GZ.Add(trailId);
            SpendCash(price, "Trail");
            if (!string.IsNullOrEmpty(transactionId))
            {
                transactions.Add(transactionId);
            }
        }

        /// <summary>
        /// Spends the bet's cash price, then picks a character. Early lottery (at most two owned
        /// and Base still at Z 0, I 1) forbids betting, gives Base when exactly two are owned, and
        /// otherwise picks among OO == 1 options except Base. Otherwise each candidate gets a
        /// weight and a roll walks the running total.
        /// </summary>
        public AKO AP(PXO lottery, List<SJO> candidates, int betIndex)
        {
            PQO baseCharacter = JN();
            bool earlyLottery = VZ <= 2 && baseCharacter.Z == 0 && baseCharacter.I == 1;
            // The check runs before SpendCash, so a rejected bet costs nothing.
            if (earlyLottery && betIndex > 0)
            {
                throw new Exception("Tried to use character lottery with betting even though betting should not be unlocked");
            }
            SpendCash(lottery.Z[betIndex], "CharacterLottery");
            if (earlyLottery)
            {
                if (VZ == 2 && baseCharacter.Z == 0 && baseCharacter.I == 1)
                {
                    SJO baseOption = candidates.Find((SJO option) => option.CO == "Base");
                    return GiveCharacter(baseOption);
                }
                List<SJO> commonOptions = candidates.Where((SJO option) => option.OO == 1 && option.CO != "Base").ToList();
                return GiveCharacter(UY.OO(commonOptions));
            }
            List<KeyValuePair<SJO, int>> weightedCandidates = new List<KeyValuePair<SJO, int>>(candidates.Count);
            int totalWeight = 0;
            foreach (SJO candidate in candidates)
            {
                int exponent = lottery.I - candidate.OO;
                // lottery.CO acts as tenths here: with CO 3 and exponent 2, the weight is 9 *
                // 100000 / 100 = 9000, and with exponent 0 it is 100000, so candidates with OO
                // further below lottery.I are rarer.
                int weight = (int)((long)Math.Pow(lottery.CO, exponent) * 100000L / (long)Math.Pow(10.0, exponent));
                weightedCandidates.Add(new KeyValuePair<SJO, int>(candidate, weight));
                totalWeight += weight;
            }
            // With weights 9000 and 100000, a roll of 9000 stops on the first candidate and 9001
            // on the second, because the first running total to reach the roll wins.
            int roll = UY.CO(totalWeight) + 1;
            int accumulated = 0;
            foreach (KeyValuePair<SJO, int> weightedCandidate in weightedCandidates)
            {
                accumulated += weightedCandidate.Value;
                if (accumulated >= roll)
                {
                    return GiveCharacter(weightedCandidate.Key);
                }
            }
            // Reached only when no running total reaches the roll, for example with no candidates
            // at all.
            throw new DWO("Failed to find a character to give. Available characters: " + candidates.Count + ". Total weight: " + totalWeight + ". Random value: " + roll + ". BetIndex: " + betIndex);
        }

        private AKO GiveCharacter(SJO character)
        {
            bool duplicate;
            if (characters.TryGetValue(character.CO, out var owned))
            {
                owned.I++;
                duplicate = true;
            }
            else
            {
                characters[character.CO] = new PQO();
                duplicate = false;
            }
            return AKO.ZO(character, duplicate);
        }

        /// <summary>
        /// Daily reward: OZ moves forward through SP before the cash is added.
        /// </summary>
        public void GP(long now, int cash, int cooldown)
        {
            OZ = SP(now, OZ, cooldown);
            AddCash(cash, "DailyReward");
        }

        /// <summary>
        /// Returns the new "last claimed" time, carrying over at most half a cooldown of lateness.
        /// Example: now 1000, last 0, cooldown 600 gives overdue 400, carry min(400, 300) = 300,
        /// result 700, so the next claim opens at 1300 rather than 1600. A claim before the
        /// cooldown ends gives a negative carry and a result later than now: now 500 returns 600.
        /// </summary>
        public static long SP(long now, long lastTime, long cooldown)
        {
            long overdue = now - lastTime - cooldown;
            long halfCooldown = cooldown / 2;
            long carryOver = Math.Min(overdue, halfCooldown);
            return now - carryOver;
        }

        /// <summary>
        /// Result is lottery.ZO plus UY.CO(PO - ZO); UY is used directly only when useMainRandom is
        /// true, otherwise the generator from UY.YO() supplies the draw.
        /// </summary>
        public int LP(PXO lottery, bool useMainRandom)
        {
            return lottery.ZO + ((!useMainRandom) ? UY.YO() : UY).CO(lottery.PO - lottery.ZO);
        }

        public bool HP(string characterId, int price, int cardsNeeded)
        {
            if (UZ(characterId) && QY >= price)
            {
                PQO character = characters[characterId];
                if (character.I >= cardsNeeded)
                {
                    character.Z++;
                    character.I -= cardsNeeded;
                    SpendCoins(price, "Upgrade");
                    return true;
                }
            }
            return false;
        }

        public XQO WP(RXO arena, QJO energyConfig)
        {
            if (IJO.Z(EZ))
            {
                return null;
            }
            return new XQO(arena.VY <= QY, energyConfig.NO(BY, CZ));
        }

        /// <summary>
        /// Career race: the track is drawn at random from the arena's tracks other than
        /// previousArena, and with no previous track only the first track is offered.
        /// </summary>
        public void JP(RXO arena, SJO character, JXO loadout)
        {
            List<string> options = new List<string>();
            if (previousArena == null)
            {
                options.Add(arena.PY[0].Z);
            }
            else
            {
                foreach (WXO track in arena.PY)
                {
                    if (track.Z != previousArena)
                    {
                        options.Add(track.Z);
                    }
                }
            }
            EZ = new EJO
            {
                Z = "career",
                YO = arena,
                CO = character,
                OO = loadout,
                ZO = options[UY.CO(options.Count)]
            };
        }

        /// <summary>
        /// Starts the race stored in EZ, throwing if there is none. It marks NO, stores the racers
        /// and bonus (DO is paid later by MP when grantBonusCash is set), then charges by session
        /// type.
        /// </summary>
        public void XP(long now, FJO config, List<VXO> racers, int bonus, KXO tournament)
        {
            if (!IJO.Z(EZ))
            {
                throw new Exception("Active race data is missing");
            }
            EZ.NO = true;
            EZ.PO = racers;
            EZ.DO = bonus;
            switch (EZ.SO)
            {
                case SessionType.Z:
                    SpendCoins(EZ.YO.VY, "JoinRace");
                    if (config.HO.PO(BY))
                    {
                        // CZ equal to config.HO.CO means full, since RefillEnergy never exceeds
                        // it; the recovery clock is reset so recovery counts from the first spend
                        // after being full.
                        if (CZ == config.HO.CO)
                        {
                            NN(now);
                        }
                        ConsumeEnergy();
                    }
                    break;
                case SessionType.I:
                case SessionType.CO:
                    {
                        // The tournament passed in must be the one the race was created for
                        // through UP, whose id is in EZ.I.
                        if (tournament == null || tournament.Z != EZ.I)
                        {
                            throw new Exception("Starting " + EZ.SO + " but tournament reference is lost or invalid");
                        }
                        VXO own = tournament.DO.Find((VXO racer) => racer.GO);
                        if (own == null)
                        {
                            throw new Exception("Starting " + EZ.SO + " without own data");
                        }
                        bool friendly = EZ.SO == SessionType.I;
                        // A rematch is charged when the tournament has OY set or IZ already equals
                        // its id; friendly uses config.TO.YO, global config.QO.YO, and a first
                        // attempt costs 0.
                        int rematchCost = ((tournament.OY || IZ == tournament.Z) ? (friendly ? config.TO.YO : config.QO.YO) : 0);
                        // The player's own racer entry counts one more attempt before any charge.
                        own.CO++;
                        if (rematchCost > 0)
                        {
                            SpendCash(rematchCost, "TournamentsRematch" + (friendly ? "Friendly" : "Global"));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Requires EZ to be set: it remembers the track so the next JP avoids it, then ends the
        /// active race.
        /// </summary>
        public void FP()
        {
            previousArena = EZ.ZO;
            EZ = null;
        }

        public void UP(string tournamentId, RXO arena, string track, SJO character, JXO loadout, bool friendly)
        {
            EJO race = new EJO();
            race.Z = ((!friendly) ? "global" : "friendly");
            race.I = tournamentId;
            race.YO = arena;
            race.CO = character;
            race.OO = loadout;
            race.ZO = track;
            EZ = race;
        }

        public void TP(int price)
        {
            SpendCash(price, "TournamentRematch");
        }

        public bool QP()
        {
            return IJO.Z(EZ);
        }

        /// <summary>
        /// Pays out the active race. place is zero-based and result.Z is one-based; places beyond
        /// the reward list get its last reward. With reward 300, fee 100 and bonusPermille 250,
        /// profit 200 becomes (200 * 1250 + 500) / 1000 = 250, so I = 100, CO = 250 and 350 coins
        /// are added. With no profit the reward is paid as is, with no bonus.
        /// </summary>
        public JQO MP(int place, int raceTime, long now, int bonusPermille, FJO config, bool grantBonusCash)
        {
            JQO result = new JQO();
            result.Z = place + 1;
            List<int> rewards = EZ.YO.GY;
            int reward = ((place < rewards.Count) ? rewards[place] : EZ.YO.GY[EZ.YO.GY.Count - 1]);
            int entryFee = EZ.YO.VY;
            int profit = reward - entryFee;
            if (profit > 0)
            {
                int boostedProfit = (profit * (1000 + bonusPermille) + 500) / 1000;
                result.I = entryFee;
                result.CO = boostedProfit;
                result.OO = bonusPermille > 0;
            }
            else
            {
                result.I = reward;
                result.CO = 0;
                result.OO = false;
            }
            AddCoins(result.AO, "RaceReward");
            if (grantBonusCash)
            {
                AddCash(EZ.DO, "A.BXO");
            }
            int experience = config.WO.NO(EZ.YO.YO, place);
            experience = (experience * 1000 + 500) / 1000;
            EY += experience;
            result.YO = experience;
            int levelExperience = config.WO.AO(BY);
            // Handles a single level-up: the threshold for the current level is subtracted, BY
            // rises, cash config.OO is granted and, if energy applies at the new level, energy is
            // refilled by config.HO.YO, capped at the maximum.
            if (EY >= levelExperience)
            {
                EY -= levelExperience;
                BY++;
                ZBO.JO(EventCategory.Z, "LevelUp", BY.ToString("000"));
                ERO.RO("Level Up", new Dictionary<string, object> { {
                        "A.TFO",
                        BY
                    } });
                result.PO = true;
                AddCash(config.OO, "LevelUp");
                if (config.HO.PO(BY))
                {
                    result.ZO = RefillEnergy(now, config.HO, config.HO.YO);
                }
                // Leftover experience above the next level's threshold throws instead of looping.
                if (EY > config.WO.AO(BY))
                {
                    throw new Exception("You should never receive enough experience to level up twice in a row.");
                }
            }
            // EZ.ZO has to be read before FP, because FP clears EZ.
            result.NO = UpdateArenaRecord(EZ.ZO, raceTime);
            previousArena = EZ.ZO;
            FP();
            return result;
        }

        /// <summary>
        /// Every credit and debit helper passes through IsZeroAmount, which throws on negative
        /// values and skips zero with no event.
        /// </summary>
        private void AddCoins(long amount, string reason)
        {
            if (!IsZeroAmount(amount))
            {
                QY += amount;
                ZBO.JO(EventCategory.Economy, "CoinsEarned", reason, amount);
            }
        }

        private static bool IsZeroAmount(long amount)
        {
            if (amount < 0)
            {
                throw new Exception("Negative amount not allowed");
            }
            if (amount == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does not check the balance; HP and XN test QY &gt;= price first, XP does not.
        /// </summary>
        private void SpendCoins(int amount, string reason)
        {
            if (!IsZeroAmount(amount))
            {
                QY -= amount;
                ZBO.JO(EventCategory.Economy, "CoinsSpent", reason, amount);
            }
        }

        /// <summary>
        /// No lower bound; XP calls this whenever energy applies at the player's level.
        /// </summary>
        private void ConsumeEnergy()
        {
            CZ--;
        }

        /// <summary>
        /// Paid refill: asks for config.HO.CO units, which RefillEnergy caps at CO - CZ, so energy
        /// ends exactly full.
        /// </summary>
        public void YN(long now, FJO config)
        {
            SpendCash(config.HO.I, "EnergyRefill");
            _ = RefillEnergy(now, config.HO, config.HO.CO);
        }

        /// <summary>
        /// Adds min(amount, max - CZ), e.g. max 5, CZ 3, amount 5 adds 2, resets the recovery clock
        /// and returns the amount added for the race result.
        /// </summary>
        private int RefillEnergy(long now, QJO energyConfig, int amount)
        {
            if (TXO.ZY)
            {
                Debug.Log("Energy fully refilled!");
            }
            int added = Mathf.Min(amount, energyConfig.CO - CZ);
            ZZ = now;
            CZ += added;
            return added;
        }

        /// <summary>
        /// Timed recovery: adds the amount without a cap and restarts the clock at now.
        /// </summary>
        public void PN(long now, int amount)
        {
            if (TXO.ZY)
            {
                Debug.Log("Energy recovered: " + amount + " at time: " + now);
            }
            ZZ = now;
            CZ += amount;
        }

        public void NN(long now)
        {
            ZZ = now;
        }

        /// <summary>
        /// Promo triggered again: the purchased flag resets and the trigger time is stamped.
        /// </summary>
        public void AN(long now)
        {
            NZ = false;
            PZ = now;
        }

        private void AddCash(int amount, string reason)
        {
            if (!IsZeroAmount(amount))
            {
                MY += amount;
                ZBO.JO(EventCategory.Economy, "CashEarned", reason, amount);
            }
        }

        private void SpendCash(int amount, string reason)
        {
            if (!IsZeroAmount(amount))
            {
                MY -= amount;
                ZBO.JO(EventCategory.Economy, "CashSpent", reason, amount);
            }
        }

        /// <summary>
        /// Keeps the lower time; an equal time still counts as a new record and returns true, e.g.
        /// stored 52000 with race 52000 gives true, with 53000 false.
        /// </summary>
        private bool UpdateArenaRecord(string arenaId, int raceTime)
        {
            if (arenaRecords.TryGetValue(arenaId, out var record) && record < raceTime)
            {
                return false;
            }
            arenaRecords[arenaId] = raceTime;
            return true;
        }

        /// <summary>
        /// Stored times are scaled by 0.001, e.g. 52340 becomes 52.34; -1 means no record.
        /// </summary>
        public float SN(string arenaId)
        {
            if (arenaRecords.TryGetValue(arenaId, out var record))
            {
                return (float)record * 0.001f;
            }
            return -1f;
        }

        public void LN(NXO mission)
        {
            AddCash(mission.OO, "Mission");
        }

        /// <summary>
        /// RN, HN, WN and KN change values directly, with no negative check and no economy event.
        /// </summary>
        public void RN(int amount)
        {
            EY += amount;
        }

        public void HN(int amount)
        {
            QY += amount;
        }

        public void WN(int amount)
        {
            MY += amount;
        }

        public void KN()
        {
            BY++;
        }

        /// <summary>
        /// Falls back to PQO.OO through TZ when Base is not owned.
        /// </summary>
        public PQO JN()
        {
            return TZ("Base");
        }

        public bool XN(string characterId, int price)
        {
            if (UZ(characterId) && QY >= price)
            {
                PQO character = characters[characterId];
                character.I++;
                character.CO++;
                SpendCoins(price, "BuyDuplicate");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Trophies never go below zero: 10 with delta -15 becomes 0.
        /// </summary>
        public void FN(int delta)
        {
            IY = Mathf.Max(0, IY + delta);
        }

        public void UN(string characterId, int value)
        {
            SZ.Z = characterId;
            SZ.I = value;
        }

        private static string ReadTransaction(DZY item)
        {
            return item.LO;
        }

        private static string ReadTrail(DZY item)
        {
            return item.LO;
        }

        private static string ReadTutorial(DZY item)
        {
            return item.LO;
        }

        /// <summary>
        /// Only "WorldCupTournamentResults" becomes a UQO; any other type is logged and replaced by
        /// an empty SQO, so loading does not fail.
        /// </summary>
        private static TQO ParsePendingOperation(DZY operation)
        {
            string type = operation.WY("type").LO;
            switch (type)
            {
                case "WorldCupTournamentResults":
                    return new UQO(operation);
            }
            TXO.XY("Received unsupported pending operation: " + type);
            return new SQO();
        }

        [Serializable, Renamable]
        public sealed class HQO : MYY<string, long>
        {
            public HQO()
                : base(new UJO())
            {
            }
        }

        [Serializable, Renamable]
        public sealed class WQO : MYY<string, PQO>
        {
            public WQO()
                : base(new UJO())
            {
            }
        }

        /// <summary>
        /// Owned characters keyed by character id, the same id GiveCharacter takes from SJO.CO.
        /// </summary>
        private readonly WQO characters = new WQO();

        /// <summary>
        /// Ids of applied store purchases, saved with the profile; duplicates are not prevented
        /// here.
        /// </summary>
        private readonly List<string> transactions = new List<string>();

        private readonly HQO arenaRecords = new HQO();

        private readonly HashSet<string> completedTutorials = new HashSet<string>();

        private readonly LinkedList<TQO> pendingOperations = new LinkedList<TQO>();

        public static string Z;

        public static string I;

        public static string CO;

        public static string OO;

        public static string YO;

        public static string ZO;

        public static string PO;

        public static string NO;

        public static string AO;

        public static string VO;

        public static string DO;

        public static string GO;

        public static string SO;

        public static string LO;

        public static string RO;

        /// <summary>
        /// Track of the last finished race, saved as "previousArena" and used by JP to avoid
        /// repeating it.
        /// </summary>
        private string previousArena;
    }
}
