using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Loads assets by id from a Resources folder on first use and keeps the last few of them.
    /// </summary>
    public sealed class PWA<T> where T : Object
    {
        private readonly string _folder;
        private readonly int _capacity;
        private readonly Dictionary<string, T> _loaded = new Dictionary<string, T>();
        private readonly List<string> _order = new List<string>();

        public PWA(string folder, int capacity)
        {
            _folder = folder;
            _capacity = capacity;
        }

        /// <summary>
        /// Null when the folder holds no asset of that id. Once more than the capacity are held,
        /// the one loaded first is dropped.
        /// </summary>
        public T JA(string id)
        {
            T asset;
            if (_loaded.TryGetValue(id, out asset))
            {
                return asset;
            }

            asset = Resources.Load<T>(_folder + id);
            _loaded[id] = asset;
            _order.Add(id);
            if (_order.Count > _capacity)
            {
                _loaded.Remove(_order[0]);
                _order.RemoveAt(0);
            }

            return asset;
        }
    }
}
