/*
 * Describes how a finished battle turned out. BattleFinishedMessage pairs a BattleContext with a
 * BattleResult and identifies itself as the BattleFinished progress event. BattleResult holds the
 * reward and progression values shared by every battle kind. Each sealed subclass adds its own
 * rewards and reports a fixed BattleType, so a consumer can switch on that value and cast to the
 * matching subclass. All values are set in constructors, with subclasses forwarding the shared
 * ones to the protected base constructor, and only PvPResult.PvPMessage can be reassigned
 * afterwards.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;

namespace Protocol
{
    /// <summary>
    /// Notification that carries both the battle's context and its result; both are stored as
    /// given, without null checks.
    /// </summary>
    public sealed class BattleFinishedMessage : GameProgressEventMessage
    {
        public readonly BattleContext Context;

        public readonly BattleResult Result;

        public BattleFinishedMessage(BattleContext context, BattleResult result)
        {
            Context = context;
            Result = result;
        }

        /// <summary>
        /// Lets code that holds a GameProgressEventMessage recognise this message by its Type value
        /// instead of by a type check.
        /// </summary>
        public override GameProgressEventType Type => GameProgressEventType.BattleFinished;
    }

    /// <summary>
    /// Shared part of every battle outcome. The abstract BattleType property ties each subclass to
    /// a single battle kind.
    /// </summary>
    public abstract class BattleResult
    {
        public readonly LevelId LevelId;

        public readonly bool Victory;

        public readonly int AddExp;

        public readonly int AddUserExp;

        public readonly bool LevelUp;

        /// <summary>
        /// OldBirthClass and NewBirthClass form a before-and-after pair; this class stores both
        /// values but never compares them.
        /// </summary>
        public readonly int OldBirthClass;

        public readonly int NewBirthClass;

        public readonly int AddTitanTicket;

        public readonly int StarCount;

        /// <summary>
        /// Each subclass returns one constant, so the value never changes for an instance.
        /// </summary>
        public abstract BattleType BattleType { get; }

        /// <summary>
        /// Reachable only from subclasses. It copies the arguments without checking them, so a null
        /// levelId and zero amounts are accepted as they are.
        /// </summary>
        protected BattleResult(LevelId levelId, bool victory, int addExp, int addUserExp, bool levelUp,
            int oldBirthClass, int newBirthClass, int addTitanTicket, int starCount)
        {
            LevelId = levelId;
            Victory = victory;
            AddExp = addExp;
            AddUserExp = addUserExp;
            LevelUp = levelUp;
            OldBirthClass = oldBirthClass;
            NewBirthClass = newBirthClass;
            AddTitanTicket = addTitanTicket;
            StarCount = starCount;
        }

        /// <summary>
        /// Reports only the outcome; none of the reward fields appear in the text.
        /// </summary>
        public override string ToString()
        {
            return Victory ? "Victory" : "Defeat";
        }
    }

    /// <summary>
    /// Outcome of a PvE battle. It adds element counts, one item id with two counts, three hero id
    /// lists, and currency and ticket rewards to the shared values.
    /// </summary>
    public sealed class PvEResult : BattleResult
    {
        /// <summary>
        /// readonly only fixes which dictionary the field refers to. Its entries can still change
        /// through any other reference to the same dictionary.
        /// </summary>
        public readonly Dictionary<ElementType, int> Elements;

        public readonly int AddItemId;

        public readonly int AddItemCount;

        public readonly int AddItemCount2;

        public readonly List<string> AddHeroIds;

        public readonly List<string> AddHeroIds2;

        public readonly List<string> AddHeroIds3;

        public readonly int AddSchoolGateTicket;

        public readonly int AddCoin;

        public readonly int AddDiamond;

        public PvEResult(LevelId levelId,
            bool victory,
            Dictionary<ElementType, int> elements,
            int addExp,
            int addUserExp,
            int addItemId,
            int addItemCount,
            int addItemCount2,
            List<string> addHeroIds,
            List<string> addHeroIds2,
            List<string> addHeroIds3,
            bool levelUp,
            int oldBirthClass,
            int newBirthClass,
            int addTitanTicket,
            int addCoin,
            int addDiamond,
            int starCount,
            int addSchoolGateTicket) : base(levelId, victory, addExp, addUserExp,levelUp, oldBirthClass, newBirthClass, addTitanTicket,starCount)
        {
            Elements = elements;
            AddItemId = addItemId;
            AddItemCount = addItemCount;
            AddItemCount2 = addItemCount2;
            AddHeroIds = addHeroIds;
            AddHeroIds2 = addHeroIds2;
            AddHeroIds3 = addHeroIds3;
            AddCoin = addCoin;
            AddDiamond = addDiamond;
            AddSchoolGateTicket = addSchoolGateTicket;
        }

        public override BattleType BattleType => BattleType.PvE;
    }

    public sealed class PvPResult : BattleResult
    {
        /// <summary>
        /// Derived on each read rather than stored. For example, a PvPResult built with a null
        /// levelId reports true.
        /// </summary>
        public bool IsCompeteLevel => LevelId == null;

        public readonly int AddCompetePoint;

        public readonly Dictionary<ElementType, int> Elements;

        /// <summary>
        /// Not readonly, so unlike every other field in this file it can be replaced after
        /// construction.
        /// </summary>
        public PvPMessage PvPMessage;
        
        public PvPResult(LevelId levelId,
            bool victory,
            int addExp,
            int addUserExp,
            int addCompetePoint,
            bool levelUp,
            Dictionary<ElementType, int> elements,
            int oldBirthClass,
            int newBirthClass,
            int addTitanTicket,
            PvPMessage pvPMessage,
            int starCount) : base(levelId, victory, addExp, addUserExp, levelUp, oldBirthClass, newBirthClass, addTitanTicket, starCount)
        {
            AddCompetePoint = addCompetePoint;
            Elements = elements;
            PvPMessage = pvPMessage;
        }

        public override BattleType BattleType => BattleType.PvP;
    }

    /// <summary>
    /// Outcome of a Titan battle. The constructor passes a null LevelId, zero AddExp and
    /// AddUserExp, and a false LevelUp to the base, so those shared fields carry no data for this
    /// kind.
    /// </summary>
    public sealed class TitanBattleResult : BattleResult
    {
        public readonly string DamageRankLog;

        public readonly bool IsNewBoss;
        
        public readonly int AddDamage;
        
        /// <summary>
        /// damageRankLog is stored as an opaque string; nothing here parses it.
        /// </summary>
        public TitanBattleResult(string damageRankLog,
            bool victory,
            bool isNewBoss,
            int addDamage,
            int oldBirthClass,
            int newBirthClass,
            int addTitanTicket,
            int starCount) : base(null, victory, 0, 0, false, oldBirthClass, newBirthClass, addTitanTicket, starCount)
        {
            IsNewBoss = isNewBoss;
            DamageRankLog = damageRankLog;
            AddDamage = addDamage;
        }

        public override BattleType BattleType => BattleType.Titan;
    }

    /// <summary>
    /// Outcome of a quest battle, identified by both a LevelId and a QuestId. It carries two
    /// separate item id and count pairs.
    /// </summary>
    public sealed class QuestBattleResult : BattleResult
    {
        public readonly int QuestId;
        
        public readonly Dictionary<ElementType, int> Elements;
        
        public readonly int AddItemId;

        public readonly int AddItemCount;

        public readonly int AddItemId2;

        public readonly int AddItemCount2;

        public readonly List<string> AddHeroIds2;

        public readonly List<string> AddHeroIds;

        public readonly int AddSchoolGateTicket;
        
        public readonly int AddCoin;

        public readonly int AddDiamond;

        /// <summary>
        /// The parameter order differs from the field declaration order, so callers must match
        /// arguments by position against this list.
        /// </summary>
        public QuestBattleResult(
            LevelId levelId,
            int questId,
            bool victory,
            Dictionary<ElementType, int> elements,
            int addExp,
            int addUserExp,
            int addItemId,
            int addItemCount,
            int addItemId2,
            int addItemCount2,
            List<string> addHeroIds,
            List<string> addHeroIds2,
            bool levelUp,
            int oldBirthClass,
            int newBirthClass,
            int addTitanTicket,
            int addCoin,
            int addDiamond,
            int starCount,
            int addSchoolGateTicket) : base(levelId, victory, addExp, addUserExp,levelUp, oldBirthClass, newBirthClass, addTitanTicket,starCount)
        {
            QuestId = questId;
            Elements = elements;
            AddItemId = addItemId;
            AddItemCount = addItemCount;
            AddItemId2 = addItemId2;
            AddItemCount2 = addItemCount2;
            AddHeroIds = addHeroIds;
            AddHeroIds2 = addHeroIds2;
            AddCoin = addCoin;
            AddDiamond = addDiamond;
            AddSchoolGateTicket = addSchoolGateTicket;
        }

        public override BattleType BattleType => BattleType.Quest;
    }
}
