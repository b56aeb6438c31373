using System;
using System.Collections.Generic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    public sealed class JBF
    {
        [Json]
        public HashSet<GameLogicModifier> ActiveModifiers;

        public JBF()
        {
            ActiveModifiers = new HashSet<GameLogicModifier>();
        }

        /// <summary>
        /// Repeated modifiers collapse into one set entry; calling it with no arguments gives the
        /// same empty set as the parameterless constructor.
        /// </summary>
        public JBF(params GameLogicModifier[] activeModifiers)
        {
            ActiveModifiers = new HashSet<GameLogicModifier>();

            foreach (GameLogicModifier modifier in activeModifiers)
                ActiveModifiers.Add(modifier);
        }

        public bool I(GameLogicModifier modifier)
        {
            return ActiveModifiers.Contains(modifier);
        }
    }
}
