/*
 * Keeps the recent PvP results, at most 20, plus an in-memory count of those already reported as
 * seen. FA appends and trims the oldest, AA reports unseen defenses and marks all seen, and JA
 * finds an attacker's unrevenged loss.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class PvpState : LEI
    {
        private static int _reserved;
        /// <summary>
        /// Not serialized, so Initialize sets it to the loaded count and every restored result
        /// counts as seen.
        /// </summary>
        private int _seenCount;

        [Json] private List<PvpBattleResult> _results;

        public void Initialize(bool isNew)
        {
            if (isNew)
            {
                _results = new List<PvpBattleResult>();
            }

            _seenCount = _results.Count;
        }

        public void FA(PvpBattleResult result)
        {
            _results.Add(result);

            // Dropping the oldest entry shifts all indexes down, so the seen count drops with it.
            // With 20 results all seen, adding one removes index 0 and leaves 19 seen, so only the
            // new entry is unseen.
            while (_results.Count > 20)
            {
                _results.RemoveAt(0);
                --_seenCount;
                if (_seenCount < 0) _seenCount = 0;
            }
        }

        public List<PvpBattleResult> KA()
        {
            return _results;
        }

        public Dictionary<int, PvpBattleResult> AA()
        {
            var results = new Dictionary<int, PvpBattleResult>();

            for (var i = _results.Count - 1; i >= _seenCount; --i)
            {
                var result = _results[i];
                if (result.IsDefense)
                {
                    // Keyed by list index, which shifts whenever FA trims the front.
                    results.Add(i, result);
                }
            }

            _seenCount = _results.Count;

            return results;
        }

        public PvpBattleResult JA(string attackerId)
        {
            // Searches newest first, so the most recent matching result wins.
            for (var i = _results.Count - 1; i >= 0; --i)
            {
                var result = _results[i];

                if (result.I.Id == attackerId && result.AA && !result.Revenged)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
