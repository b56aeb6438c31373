/*
 * Progress event that carries a building slot id in IA and reports BuildingConversionStarted as
 * its VA type.
 */
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class AZF : GNF
    {
        public readonly string IA;

        public AZF(string slot)
        {
            IA = slot;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.BuildingConversionStarted; }
        }
    }
}
