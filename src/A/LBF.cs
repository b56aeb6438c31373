/*
 * Sets up and scores a titan battle. The constructor builds one wave holding a single titan unit
 * from the enemy config, applies the damage already dealt before the battle, and records the
 * titan's health at that point. SC creates the logic, runs the given actions through IVF.SC and
 * then calls PC, which turns the final state into a KVF whose damage is only the health the titan
 * lost during this battle.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Titan battle: one wave holding the titan, which starts with the damage other players have
    /// already dealt. The battle is won when the titan falls; the damage dealt counts either way.
    /// </summary>
    public sealed class LBF : IVF
    {
        private readonly string _titanId;
        private readonly int _startHealth;

        public LBF(OVF gameData, XBF clientCommand, XNF gameConfig)
            : base(gameData, clientCommand, gameConfig)
        {
            UA.Add(ElementType.Red);
            UA.Add(ElementType.Green);
            UA.Add(ElementType.Blue);
            UA.Add(ElementType.Yellow);
            UA.Add(ElementType.Purple);

            Items = NI(clientCommand.Items);

            TitanBattle titan = clientCommand.Titan;
            _titanId = titan.Id;

            RMF titanConfig = DA.Battle.Enemies[titan.EnemyConfigId];
            HMF titanDefinition = new HMF
            {
                Id = titanConfig.Id,
                Level = titan.Level,
                AscensionLevel = 1,
                SpecialLevel = 1
            };
            VBF formation;
            // Without a "titan" formation in the config, a default is built with one position five
            // columns wide at LeftPositionPerMil 1000, so the first position used below always
            // exists.
            if (!DA.Battle.WaveFormations.TryGetValue("titan", out formation))
            {
                formation = new VBF { Id = "titan", EnemyPositions = new List<BBF> { new BBF { SizeInColumns = 5, LeftPositionPerMil = 1000 } } };
            }
            BBF position = formation.EnemyPositions[0];
            TVF titanUnit = new TVF(titanConfig, titanDefinition, DA.Battle, DA.CharacterLevelUp, position, titanConfig.CA(0), 1, null, 0, 1000);
            // The damage already dealt is taken before the battle starts, and sets off no status
            // effect.
            titanUnit.FF(clientCommand.InitialDamage, false, false);
            // Read after the earlier damage, so PC counts only this battle's damage: a titan at
            // 8000 here that ends at 5000 gives damageDealt 3000.
            _startHealth = titanUnit.CurrentHealth;

            // One wave holding one unit; PC reads it back at index [0][0].
            XA = new List<List<TVF>> { new List<TVF> { titanUnit } };
        }

        public override BattleType II => BattleType.Titan;

        protected override void RI(TVF enemy)
        {
            // Nothing to do. The titan gives no loot in battle.
        }

        protected override BattleActionResultCode JI(BattleActionState action)
        {
            switch (action.ActionType)
            {
                default:
                    // The switch has only a default case, so every player action type reaching JI
                    // throws.
                    throw new CNF("Unknown player action " + action.ActionType);
            }
        }

        [PUF]
        public static KVF SC(XBF clientCommand, XNF gameConfig, List<BattleActionState> actions, bool halveFinalScore = false)
        {
            LBF logic = new LBF(new GVF(), clientCommand, gameConfig);
            // The flag is set before IVF.SC runs the actions, so it is already in place when those
            // actions are handled.
            logic.GA = halveFinalScore;
            IVF.SC(logic, actions);
            return logic.PC();
        }

        public KVF PC()
        {
            int lastRoundEnded = FC();
            TVF titan = XA[0][0];
            // Victory needs both GF false and at least one ended round, so a battle with
            // lastRoundEnded 0 is never a victory.
            bool battleIsVictory = !titan.GF && lastRoundEnded > 0;

            Dictionary<ElementType, int> lastEnemyCountByElement = new Dictionary<ElementType, int>();
            if (!titan.GF)
            {
                lastEnemyCountByElement[titan.HF] = 1;
            }

            int lastPlayerHealth = 0, playerMaxHealth = 0;

            // Max health adds up every hero, but current health adds only heroes whose GF is true.
            foreach (UVF character in Heroes)
            {
                playerMaxHealth += character.MaxHealth;

                if (character.GF)
                    lastPlayerHealth += character.CurrentHealth;
            }

            int damageDealt = _startHealth - titan.CurrentHealth;
            return new KVF(DI, battleIsVictory, lastEnemyCountByElement, false, lastRoundEnded, lastPlayerHealth, playerMaxHealth, CA, _titanId, damageDealt);
        }
    }
}
