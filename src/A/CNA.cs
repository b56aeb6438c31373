/*
 * Loads textures through a loader that the caller supplies, and shares them through a static cache
 * keyed by path. On a cache hit, or for a path already known to be invalid, load returns a
 * finished instance. Otherwise it returns a pending instance and gives the loader a callback. That
 * callback validates the texture, caches it and raises TextureLoaded or LoadingFailed. Callers use
 * attach, which answers at once when the outcome is known and otherwise subscribes to those
 * events.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
    {
    public sealed class CNA
        {
        /// <summary>
        /// Shared by all instances; it also serves as the lock for both the cache and the eviction
        /// queue.
        /// </summary>
        private static readonly Dictionary<string, Texture2D> _cache = new Dictionary<string, Texture2D>();
        private static readonly HashSet<string> _invalidImages = new HashSet<string>();
        /// <summary>
        /// Records cached paths in insertion order, so the oldest entry can be evicted once more
        /// than 128 are held.
        /// </summary>
        private static readonly Queue<string> _lastUrls = new Queue<string>();

        private Texture2D _texture;
        private bool _failed;

        private event Action<Texture2D> TextureLoaded;
        private event Action LoadingFailed;

        private void setLoadedTexture(Texture2D texture)
            {
            _texture = texture;
            GVN.I(TextureLoaded, texture);
            }

        private void setLoadingFailed()
            {
            _failed = true;
            GVN.I(LoadingFailed);
            }

        private static CNA checkCache(string path)
            {
            lock (_cache)
                {
                // No restore for invalid images
                if (_invalidImages.Contains(path))
                    {
                    return getFailed();
                    }

                // Search in cache
                if (_cache.TryGetValue(path, out var texture))
                    {
                    return new CNA { _texture = texture };
                    }
                }

            // No restore - not cached
            return null;
            }

        private static void putToCache(string path, Texture2D texture)
            {
            lock (_cache)
                {
                // A path that is already cached keeps its first texture and its place in the
                // queue, so the queue never holds a path twice.
                if (_cache.ContainsKey(path))
                    {
                    return;
                    }

                _lastUrls.Enqueue(path);
                // Example: adding a 129th path dequeues the oldest path and removes its texture
                // from _cache before the new entry is stored.
                while (_lastUrls.Count > 128)
                    {
                    _cache.Remove(_lastUrls.Dequeue());
                    }

                _cache[path] = texture;
                }
            }

        public static CNA getFailed()
            {
            return new CNA { _failed = true };
            }

        [NotNull]
        public static CNA load(
            [NotNull] string path,
            [NotNull] Action<Action<Texture2D /* result texture*/, bool /*dispose of downloaded texture*/>> loader)
            {
            var cached = checkCache(path);
            // A hit returns an instance whose texture or failure is already set, and the loader is
            // not called.
            if (cached != null) return cached;

            var result = new CNA();

            void onDownloadSucceeded(Texture2D downloadedTexture, bool disposeTexture)
                {
                // Give loaded texture to everyone if its valid
                if (downloadedTexture != null && isTextureValid(downloadedTexture))
                    {
                    // The copy has no mipmaps. It is the texture that gets passed on and cached,
                    // kept apart from the downloaded one that the flag marks for disposal.
                    if (disposeTexture)
                        {
                        var texture = new Texture2D(downloadedTexture.width, downloadedTexture.height, downloadedTexture.format, false);
                        texture.SetPixels32(downloadedTexture.GetPixels32());
                        texture.Apply();
                        result.setLoadedTexture(texture);
                        putToCache(path, texture);
                        }
                    else
                        {
                        result.setLoadedTexture(downloadedTexture);
                        putToCache(path, downloadedTexture);
                        }
                    }

                // Pretend that texture is empty and forget about it
                else
                    {
                    result.setLoadingFailed();

                    // From now on, loads of this path fail at once in checkCache without calling
                    // any loader.
                    _invalidImages.Add(path);
                    }
                }

            // Load it via callback
            loader(onDownloadSucceeded);

            // If the loader called back synchronously, result is already loaded or failed here;
            // otherwise later attach calls subscribe to its events.
            return result;
            }

        private static bool isTextureValid([NotNull] Texture2D texture)
            {
            try
                {
                // Check several pixels of the texture
                int stepWidth = texture.width / 8;
                int stepHeight = texture.height / 8;

                // Avoid loops with too small step
                if (stepWidth < 1 || stepHeight < 1)
                    {
                    // Textures under 8 pixels wide or tall give a zero step and count as invalid.
                    return false;
                    }

                for (int x = 0; x < texture.width; x += stepWidth)
                    {
                    for (int y = 0; y < texture.height; y += stepHeight)
                        {
                        Color color = texture.GetPixel(x, y);

                        // Do not use w component because it indicates alpha
                        float sum = color.r + color.g + color.b;
                        // A single sampled pixel with r+g+b above 0.1 is enough to count the
                        // texture as not black.
                        if (sum > 0.1f)
                            {
                            return true;
                            }
                        }
                    }

                // No valid color found
                return false;
                }
            catch (Exception ex)
                {
                if (LogHelper.DebugLoggingEnabled)
                    {
                    Debug.LogWarning("Texture pixels cannot be read: " + ex);
                    }

                // Textures whose pixels cannot be read, such as ones without CPU read access,
                // count as valid and are still cached.
                return true;
                }
            }

        public void attach(Action<Texture2D> onTextureLoaded, Action onFailed = null)
            {
            // A finished result is delivered at once; handlers attached to a pending instance run
            // when the loader's callback fires.
            if (_texture != null)
                {
                onTextureLoaded(_texture);
                }
            else if (_failed)
                {
                GVN.I(onFailed);
                }
            else
                {
                TextureLoaded += onTextureLoaded;

                if (onFailed != null)
                    {
                    LoadingFailed += onFailed;
                    }
                }
            }
        }
    }
