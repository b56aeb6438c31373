/*
 * Tracks which province stories are finished and which one is running. Started is derived from a
 * non-empty CurrentProvinceId: SA sets the id, and QA adds it to the completed set and clears it.
 * CA lets a province start only when no story runs and that id is not already completed.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class ProvinceStoryFlow : AHI
    {
        [Json]
        public HashSet<string> CompletedProvinceIdStories;

        [Json]
        public string CurrentProvinceId;

        /// <summary>
        /// Starts with no completed stories and an empty id, so Started is false.
        /// </summary>
        public ProvinceStoryFlow()
        {
            CompletedProvinceIdStories = new HashSet<string>();
            CurrentProvinceId = String.Empty;
        }

        public bool Started
        {
            get { return !string.IsNullOrEmpty(CurrentProvinceId); }
        }

        public bool Completed { get; private set; }

        public bool XA
        {
            get { return !Started; }
        }

        /// <summary>
        /// A province that is already completed can never start again, and nothing can start while
        /// another story is running.
        /// </summary>
        public bool CA(string provinceId)
        {
            return !Started && !CompletedProvinceIdStories.Contains(provinceId);
        }

        public void SA(string provinceId)
        {
            CurrentProvinceId = provinceId;
        }

        /// <summary>
        /// Called with no story running, this adds the empty id to the set.
        /// </summary>
        public void QA()
        {
            CompletedProvinceIdStories.Add(CurrentProvinceId);
            CurrentProvinceId = String.Empty;
        }

        /// <summary>
        /// Province stories grant no modifier.
        /// </summary>
        public bool DA(GameLogicModifier modifier)
        {
            return false;
        }

        public void NA(OperationBase operation, OperationResult result, List<GNF> resultEvents)
        {
            // nothing to track, for now
        }

        /// <summary>
        /// Does nothing: starting goes through SA(provinceId), because Started is derived from
        /// the province id.
        /// </summary>
        public void LA()
        {
        }
    }
}
