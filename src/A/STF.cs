/*
 * Holds a numbered table of strings for back-references. JA stores each new string at the next
 * free index, and IA fetches one by index, failing on an out-of-range or never-filled slot.
 */
using System;

namespace A
{
	internal sealed class STF
	{
		private readonly string name;

		private readonly int maxIndex;

		private readonly string[] entries;

		private int nextIndex;

		public STF(string name, int maxIndex)
		{
			this.name = name;
			this.maxIndex = maxIndex;
			this.entries = new string[maxIndex + 1];
			this.nextIndex = 0;
		}

		public void FA()
		{
			this.nextIndex = 0;
			Array.Clear(this.entries, 0, this.entries.Length);
		}

		public string IA(int index)
		{
			if (index < 0 || index > this.maxIndex)
			{
				throw new FrameFormatInvalidException("Invalid " + this.name + " index value " + index);
			}
			string text = this.entries[index];
			if (text == null)
			{
				throw new FrameFormatInvalidException("No " + this.name + " for index " + index);
			}
			return text;
		}

		public string JA(string value)
		{
			// Once all maxIndex + 1 slots are used, the table is cleared and numbering restarts;
			// with maxIndex 126, the 128th entry lands at index 0.
			if (this.nextIndex > this.maxIndex)
			{
				this.FA();
			}
			this.entries[this.nextIndex++] = value;
			return value;
		}
	}
}
