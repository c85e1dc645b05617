// Stand-in for Java's java.io.File (Mono.Android): a path on the host, inside the device folder.
using System;
using System.IO;
using System.Linq;

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        readonly string path;

        public File(string path)
        {
            this.path = path;
        }

        public File(string parent, string child)
        {
            path = System.IO.Path.Combine(parent, child);
        }

        public File(File parent, string child) : this(parent.Path, child)
        {
        }

        public string Path => path;

        public string AbsolutePath => System.IO.Path.GetFullPath(path);

        public string Name => System.IO.Path.GetFileName(path.TrimEnd('/'));

        public bool Exists() => Directory.Exists(path) || System.IO.File.Exists(path);

        /// <summary>Creates the folder and its missing parents; false when it already exists.</summary>
        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(path);
            return true;
        }

        /// <summary>The folder's entries by name, or null when this is not a folder.</summary>
        public File[] ListFiles()
        {
            if (!Directory.Exists(path))
                return null;
            return Directory.GetFileSystemEntries(path).OrderBy(p => p, StringComparer.Ordinal).Select(p => new File(p)).ToArray();
        }

        public override string ToString() => path;
    }
}
