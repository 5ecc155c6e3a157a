/*
 * Pairs a file path with a flag saying whether the file is temporary. ToString gives only the
 * file-name part, so displays show the short name while Path keeps the full one.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace SourceFiles
{
    internal class SourceFile
    {
        // Fields
        private string fileName;
        private string path;
        private bool isTemporary;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SourceFile(string path, bool isTemporary)
        {
            this.isTemporary = isTemporary;
            this.path = path;
            // For "src/a.cs" this gives "a.cs". A path ending in a separator gives an empty name.
            this.fileName = System.IO.Path.GetFileName(path);
        }

        public string Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.path;
            }
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsTemporary()
        {
            return this.isTemporary;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.fileName;
        }
    }
}
