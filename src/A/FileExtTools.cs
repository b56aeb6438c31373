/*
 * Supplies the file-existence check and read stream that IANTExtTools asks for, using
 * System.IO.File directly on the given path.
 */
using System.IO;
using Alt.NETType;

namespace A
{
    internal sealed class FileExtTools : IANTExtTools
    {
        internal FileExtTools()
        {
        }

        protected override bool FileExists(string filename)
        {
            return File.Exists(filename);
        }

        protected override Stream FileOpenRead(string filename)
        {
            return File.OpenRead(filename);
        }
    }
}
