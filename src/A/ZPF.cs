/*
 * Progress event that reports TroopTrainingFinished and carries the finished training's id in FA.
 */
using GameLogic;
using UnityEngine;

namespace A
{
    public sealed class ZPF : GNF
    {
        public readonly string FA;

        public ZPF(string trainingId)
        {
            FA = trainingId;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.TroopTrainingFinished; }
        }
    }
}
