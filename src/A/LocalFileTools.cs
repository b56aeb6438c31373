/*
 * Gives IANTExtTools file access on local disk: existence checks and read-only streams through
 * System.IO.
 */
using System.IO;
using Alt.NETType;

namespace A {
	internal sealed class LocalFileTools: IANTExtTools {
		internal LocalFileTools() {
			return;
		}

		protected override bool FileExists(string filename) {
			return File.Exists(filename);
		}

		protected override Stream FileOpenRead(string filename) {
			return File.OpenRead(filename);
		}
	}
}
