/*
 * Progress event that carries a building slot id in IA and reports BuildingConversionFinished as
 * its VA type.
 */
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class KZF : GNF
    {
        public readonly string IA;

        public KZF(string slot)
        {
            IA = slot;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.BuildingConversionFinished; }
        }
    }
}
