/*
 * Holds three helpers. TrailTextureScroller scrolls the texture of a TrailRenderer while the
 * object has a parent. FastList is an array-backed list that exposes its buffer and size directly.
 * CsvReader splits UTF-8 bytes into lines and then into comma-separated fields, handling quoted
 * fields with doubled quotes. Every CsvReader shares one static FastList for ReadCsv results, so
 * the fields from one call are only valid until the next call on any reader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    [RequireComponent(typeof(TrailRenderer))]
    public sealed class TrailTextureScroller : MonoBehaviour
    {
        Material material;
        float scrollSpeed;
        float offset;
        Transform cachedTransform;

        [JetBrains.Annotations.UsedImplicitly]
        void Awake()
        {
            var trail = GetComponent<TrailRenderer>();
            cachedTransform = transform;
            // A per-object material copy, so scrolling does not shift the texture of other trails
            // sharing the original.
            material = new Material(trail.sharedMaterial);
            trail.material = material;
            // One texture repeat passes in the trail's lifetime: mainTextureScale.x 2 and
            // trail.time 0.5 give 4 offset units per second.
            scrollSpeed = material.mainTextureScale.x / trail.time;
            offset = 0;
        }

        [JetBrains.Annotations.UsedImplicitly]
        void Update()
        {
            // Scrolling pauses while the object has no parent.
            if (cachedTransform.parent == null)
                return;

            offset -= Time.deltaTime * scrollSpeed;

            // Keeps the offset within 0..1 so it never grows without bound; the texture repeats,
            // so adding 1 does not change what is shown.
            if (offset < 0)
                ++offset;

            material.mainTextureOffset = new Vector2(offset, 0);
        }
    }

    /**
    * List backed by a plain array that grows on demand.
    */
    public sealed class FastList<T>
    {
        /// <summary>
        /// Only the first Size slots hold items; slots past Size are spare capacity.
        /// </summary>
        public T[] Buffer;
        public int Size;

        [System.Diagnostics.DebuggerHidden]
        [System.Diagnostics.DebuggerStepThrough]
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            if (Buffer != null)
            {
                for (int i = 0; i < Size; ++i)
                {
                    yield return Buffer[i];
                }
            }
        }

        /**
        * Returns the item within the array at the specified index.
        */
        [System.Diagnostics.DebuggerHidden]
        public T this[int index]
        {
            get { return Buffer[index]; }
            set { Buffer[index] = value; }
        }

        /** <summary>Grows the buffer to twice its length, at least 32 items.</summary>
        */
        void AllocateMore()
        {
            // The first allocation is 32 items and each growth doubles the length, 32 to 64 to
            // 128; the whole old buffer is copied.
            var bufferBuilder = new T[Mathf.Max(Buffer == null ? 32 : (Buffer.Length << 1), 32)];

            if (Buffer != null && Size > 0)
                Buffer.CopyTo(bufferBuilder, 0);

            Buffer = bufferBuilder;
        }

        /**
        * The function that clamps the length of the array.
        */
        void Trim()
        {
            // Shrinks the buffer to exactly Size items, and sets it to null when the list is
            // empty.
            if (Buffer != null)
            {
                if (Size > 0)
                {
                    if (Size < Buffer.Length)
                    {
                        var newArr = new T[Size];
                        for (int i = 0; i < Size; ++i)
                            newArr[i] = Buffer[i];
                        Buffer = newArr;
                    }
                }
                else
                {
                    Buffer = null;
                }
            }
        }

        /**
        * Clears the list without deallocating memory.
        */
        public void Clear()
        {
            // Old references stay in the buffer until overwritten.
            Size = 0;
        }

        /**
        * Clears the list and deallocates memory allocated for the buffer.
        */
        public void Release()
        {
            Size = 0;
            Buffer = null;
        }

        /**
        * Appends an item to the end of the list.
        */
        public void Add(T item)
        {
            if (Buffer == null || Size == Buffer.Length) AllocateMore();
            Buffer[Size++] = item;
        }

        public void Insert(int index, T item)
        {
            // Items from index up to the end shift one slot right to make room; an index at or
            // past Size appends instead.
            if (Buffer == null || Size == Buffer.Length) AllocateMore();
            if (index < Size)
            {
                for (int i = Size; i > index; i--) Buffer[i] = Buffer[i - 1];
                Buffer[index] = item;
                Size++;
            }
            else Add(item);
        }

        /**
        * Contains(item) will return true if the item is within the list.
        */
        public bool Contains(T item)
        {
            if (Buffer == null)
                return false;

            for (int i = 0; i < Size; ++i)
            {
                if (EqualityComparer<T>.Default.Equals(Buffer[i], item))
                {
                    return true;
                }
            }

            return false;
        }

        /**
        * Remove(item) will remove the item from the list.
        * Also, all items to the right of the item will "fall" into the free cells.
        */
        public bool Remove(T item)
        {
            // Removes only the first item equal to the given one, then shifts the rest left and
            // clears the freed last slot.
            if (Buffer != null)
            {
                var comparer = EqualityComparer<T>.Default;

                for (int i = 0; i < Size; i++)
                {
                    if (comparer.Equals(Buffer[i], item))
                    {
                        Size--;

                        Buffer[i] = default(T);

                        for (int j = i; j < Size; j++)
                        {
                            Buffer[j] = Buffer[j + 1];
                        }

                        Buffer[Size] = default(T);

                        return true;
                    }
                }
            }

            return false;
        }

        /**
        * RemoveAt(index) will remove the item at the specified position.
        * Also, all items to the right of the specified position will "fall" into the free cells.
        */
        public void RemoveAt(int index)
        {
            if (Buffer != null && index < Size)
            {
                Size--;

                Buffer[index] = default(T);

                for (int i = index; i < Size; ++i)
                {
                    Buffer[i] = Buffer[i + 1];
                }

                Buffer[Size] = default(T);
            }
        }

        /**
        * Pop removes the last item from the list and returns it.
        */
        public T Pop()
        {
            // Returns default(T) when the list is empty, which looks the same as popping a stored
            // default value.
            if (Buffer != null && Size != 0)
            {
                T item = Buffer[--Size];

                Buffer[Size] = default(T);

                return item;
            }

            return default(T);
        }

        /**
        * ToArray() will return the buffer trimmed to the list's size.
        */
        public T[] ToArray()
        {
            // Returns the trimmed buffer itself rather than a copy, so writes to it show up in the
            // list; it returns null for an empty list.
            Trim();
            return Buffer;
        }

        public delegate int CompareFunc(T left, T right);

        [System.Diagnostics.DebuggerHidden]
        [System.Diagnostics.DebuggerStepThrough]
        public void Sort(CompareFunc comparer)
        {
            // Bubble-style passes that swap neighbouring pairs in the wrong order until a pass
            // makes no swap; each later pass starts a little before the first swap of the previous
            // pass, because the prefix before it is already in order.
            int lowerStart = 0;
            int upperStart = Size - 1;
            bool lower2raiseCond = true;

            while (lower2raiseCond)
            {
                lower2raiseCond = false;

                for (int i = lowerStart; i < upperStart; ++i)
                {
                    if (comparer(Buffer[i], Buffer[i + 1]) > 0)
                    {
                        T temp = Buffer[i];
                        Buffer[i] = Buffer[i + 1];
                        Buffer[i + 1] = temp;
                        lower2raiseCond = true;
                    }
                    else if (!lower2raiseCond)
                        lowerStart = (i == 0) ? 0 : (i - 1);
                }
            }
        }
    }

    public sealed class CsvReader
    {
        private byte[] bytes;
        private int offset;

        public CsvReader(byte[] bytes)
        {
            this.bytes = bytes;
        }
        public CsvReader(TextAsset i)
        {
            this.bytes = i.bytes;
        }
        /// <summary>
        /// One list shared by all readers; ReadCsv clears and refills it, so a caller must copy any
        /// field it needs to keep before reading again.
        /// </summary>
        static private FastList<string> items = new FastList<string>();

        public bool CanRead { get { return bytes != null && offset < bytes.Length; } }

        static string ReadString(byte[] bytes, int index, int count)
        {
            return System.Text.Encoding.UTF8.GetString(bytes, index, count);
        }

        /// <summary>
        /// Skips leading control bytes (including empty lines), then reads to the next CR or LF
        /// that is outside double quotes; a doubled quote inside quotes stays quoted. Returns null
        /// when only control bytes remain.
        /// </summary>
        public string ReadLine()
        {
            var bytesCount = bytes.Length;

            while (offset < bytesCount && bytes[offset] < 32)
                offset++;

            int end = offset;

            if (end < bytesCount)
            {
                bool insideQuotes = false;
                while (true)
                {
                    if (end < bytesCount)
                    {
                        int ch = bytes[end++];

                        if (ch == 34)
                        {
                            if (!insideQuotes)
                                insideQuotes = true;
                            else if (end < bytesCount && bytes[end] == 34)
                                end++;
                            else
                                insideQuotes = false;
                        }

                        // Line breaks inside quotes belong to the field, so only a break outside
                        // quotes ends the line.
                        if (insideQuotes || (ch != 10 && ch != 13))
                            continue;
                    }
                    else
                    {
                        // At the end of the data there is no terminator to drop, so end is moved
                        // one past it and the -1 below then keeps the last byte.
                        end++;
                    }

                    string line = ReadString(bytes, offset, end - offset - 1);
                    offset = end;

                    return line;
                }
            }

            offset = bytesCount;
            return null;
        }

        /// <summary>
        /// Reads "key = value" lines into a dictionary, splitting at the first '=' and trimming
        /// both sides; lines starting with "//" and lines without a usable pair are skipped, and
        /// literal \n becomes a line break.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ReadDictionary()
        {
            var result = new System.Collections.Generic.Dictionary<string, string>();

            var separator = new char[] { '=' };

            while (this.CanRead)
            {
                var line = ReadLine();
                if (line == null) break;

                if (line.StartsWith("//"))
                    continue;

                var parts = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    var key = parts[0].Trim();
                    var value = parts[1].Trim().Replace("\\n", "\n");

                    result[key] = value;
                }
            }

            return result;
        }

        /// <summary>
        /// Splits one line into fields at commas outside quotes and returns null once the data runs
        /// out. Quotes around a field are removed and doubled quotes become one: key,"x, ""y""",z
        /// gives key, x, "y" and z. A trailing comma adds no empty final field.
        /// </summary>
        public FastList<string> ReadCsv()
        {
            items.Clear();

            if (!this.CanRead)
                return null;

            string line = ReadLine();

            if (line == null)
                return null;

            // Literal backslash-n sequences in the CSV become real line breaks before splitting.
            line = line.Replace("\\n", "\n");

            int wordStart = 0;
            bool insideQuotes = false;

            for (int i = 0, max = line.Length; i < max; i++)
            {
                char ch = line[i];

                if (ch == ',')
                {
                    if (!insideQuotes)
                    {
                        items.Add(line.Substring(wordStart, i - wordStart));
                        wordStart = i + 1;
                    }
                }
                else if (ch == '"')
                {
                    if (insideQuotes)
                    {
                        // A closing quote that ends the line ends the row at once; nothing after
                        // it is scanned.
                        if (i + 1 >= max)
                        {
                            items.Add(line.Substring(wordStart, i - wordStart).Replace("\"\"", "\""));
                            return items;
                        }

                        if (line[i + 1] != '"')
                        {
                            items.Add(line.Substring(wordStart, i - wordStart).Replace("\"\"", "\""));
                            insideQuotes = false;

                            // The comma right after a closing quote is consumed here so it does
                            // not add an empty field.
                            if (line[i + 1] == ',')
                            {
                                i++;
                                wordStart = i + 1;
                            }
                        }
                        else
                        {
                            // A doubled quote inside quotes is skipped as a pair and unescaped
                            // when the field is added.
                            i++;
                        }
                    }
                    else
                    {
                        wordStart = i + 1;
                        insideQuotes = true;
                    }
                }
            }

            if (wordStart < line.Length)
                items.Add(line.Substring(wordStart, line.Length - wordStart));

            return items;
        }
    }
}
