/*
 * Loading helpers built on Unity's Resources API. ConfigurationLocator wraps one asset path and
 * loads it either synchronously through Asset or across frames through LoadAsync. It holds one
 * pending callback, which is handed to GVN.I with the asset when that asset first arrives.
 * ResourceCache loads assets under a directory prefix and keeps up to a fixed number of them in a
 * most-recently-used list. RectTransformAsset holds a serialized RectTransform.
 */
using UnityEngine;
using System.Collections;
using System;

namespace A
{
    public sealed class ConfigurationLocator<T> where T: ScriptableObject
    {
        #region Public--Methods
        /// <summary>
        /// Only one pending callback is kept, so a second call before the asset loads replaces the
        /// first.
        /// </summary>
        public void WhenLoaded(Action<T> callback)
        {
            if (this._asset != null)
            {
                GVN.I(callback, this._asset);
            }
            else
            {
                this._pendingCallback = callback;
            }
        }
        #endregion

        #region Properties
        public T Asset
        {
            get
            {
                // Skips loading if LoadAsync already filled _asset. Otherwise it loads
                // synchronously, hands the pending callback on once, then clears it.
                if (this._asset == null)
                {
                    this._asset = Resources.Load<T>(this._path);
                    GVN.I(this._pendingCallback, this._asset);
                    this._pendingCallback = null;
                }

                return this._asset;
            }
        }
        #endregion

        #region Constructors
        public ConfigurationLocator(string path)
        {
            _path = path;
        }
        #endregion

        #region Coroutines
        public IEnumerator LoadAsync()
        {
            if (this._asset == null)
            {
                // Polls isDone once per frame. The null check above means a call after loading
                // does nothing.
                var loadAsync = Resources.LoadAsync<T>(this._path);
                while (!loadAsync.isDone)
                {
                    yield return null;
                }

                this._asset = loadAsync.asset as T;
                GVN.I(this._pendingCallback, this._asset);
                this._pendingCallback = null;
            }
        }
        #endregion
        #region Fields
        private T _asset;
        private readonly string _path;
        private Action<T> _pendingCallback;
        #endregion
    }
    public sealed class ResourceCache<T> where T: ScriptableObject
    {
        #region Public--Methods
        /// <summary>
        /// Checks with a fresh Resources.Load and neither reads nor fills the cache.
        /// </summary>
        public bool Exists(string path)
        {
            var asset = Resources.Load<T>(this._directory + path);
            return asset != null;
        }

        /// <summary>
        /// Moves a hit to the front. The insert shifts the old entry one place, hence
        /// RemoveAt(index + 1). For example, [a,b,c] with a hit on c at index 2 becomes [c,a,b,c]
        /// after the insert and [c,a,b] after the removal. A miss returns null.
        /// </summary>
        private T GetCached(string path)
        {
            var index = this._cache.FindIndex(_ => _.Key == path);
            if (index < 0)
            {
                return null;
            }

            this._cache.Insert(0, this._cache[index]);
            this._cache.RemoveAt(index + 1);
            return this._cache[0].Value;
        }

        /// <summary>
        /// New entries go to the front, and anything past _maxInMemory is trimmed from the tail,
        /// where the least recently used sit. For example, with a limit of 2, [x,y] plus z becomes
        /// [z,x,y], then [z,x].
        /// </summary>
        private void AddToCache(string path, T asset)
        {
            this._cache.Insert(0, new System.Collections.Generic.KeyValuePair<string, T>(path, asset));
            if (this._cache.Count > this._maxInMemory)
            {
                this._cache.RemoveRange(this._maxInMemory, this._cache.Count-this._maxInMemory);
            }
        }

        /// <summary>
        /// A failed Resources.Load returns null without caching, so the next call tries
        /// Resources.Load again.
        /// </summary>
        public T Load(string path)
        {
            var asset = this.GetCached(path);
            if (asset != null)
            {
                return asset;
            }

            var resourcePath = this._directory + path;
            asset = Resources.Load<T>(resourcePath);
            if (asset == null)
            {
                return null;
            }

            this.AddToCache(path, asset);
            return asset;
        }

        public IEnumerator LoadAsync(string path, Action<T> loadCallback)
        {
            var asset = this.GetCached(path);
            if (asset != null)
            {
                GVN.I(loadCallback, asset);
                yield break;
            }

            var resourcePath = this._directory + path;
            var loadAsync = Resources.LoadAsync<T>(resourcePath);
            // Yielding the request waits until Unity completes it. The callback receives the asset
            // before it is cached.
            yield return loadAsync;

            {
                var asset1 = loadAsync.asset as T;
                GVN.I(loadCallback, asset1);
                this.AddToCache(path, asset1);
            }
        }

        public bool IsCached(string path)
        {
            return this._cache.Exists(_ => _.Key == path);
        }
        #endregion

        #region Constructors
        public ResourceCache(string directory, int maxInMemory)
        {
            this._directory = directory;
            this._maxInMemory = maxInMemory;
            this._cache = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, T>>();
        }
        #endregion

        #region Fields
        private readonly string _directory;
        private readonly int _maxInMemory;
        private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, T>> _cache;
        #endregion
    }
    public sealed class RectTransformAsset : ScriptableObject
    {
        #region Public--Methods
        public RectTransform GetRectTransform()
        {
            return this.Z;
        }
        #endregion

        #region Fields
        public string I;

        public RectTransform Z;
        #endregion
    }
}
