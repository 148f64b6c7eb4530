/*
 * Wraps one absolute file path. Name is fixed at construction, while Exists, Length and the
 * timestamps query VPFile on each access. Open builds a VPFileStream directly, and the other
 * stream and mutation methods forward FullPath to VPFile.
 */
namespace System.IO
{
    public class VPFileInfo : VPFileSystemEntry
    {
        private readonly string _name;

        public override string Name
        {
            get
            {
                return _name;
            }
        }

        public override bool Exists
        {
            get
            {
                return VPFile.Exists(FullPath);
            }
        }

        public string Extension
        {
            get
            {
                // Includes the leading dot, for example ".txt". It is empty when there is no
                // extension.
                return Path.GetExtension(FullPath);
            }
        }
        /// <summary>
        /// Read fresh on each access. VPFile.ReadAllBytes uses it to size its buffer and rejects
        /// values above Int32.MaxValue.
        /// </summary>
        public long Length
        {
            get
            {
                return VPFile.GetFileLength(FullPath);
            }
        }

        public string DirectoryName
        {
            get
            {
                return Path.GetDirectoryName(FullPath);
            }
        }

        public VPDirectoryInfo Directory
        {
            get
            {
                var path = DirectoryName;
                // DirectoryName is null when FullPath is a root, so Directory is null too.
                if (path == null)
                {
                    return null;
                }
                return new VPDirectoryInfo(path);
            }
        }
        public VPFileInfo(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (fileName == String.Empty)
                throw new ArgumentException("fileName");

            FullPath = Path.GetFullPath(fileName);
            // Taken from the argument as given, not from FullPath. For example, "logs\app.txt"
            // gives "app.txt".
            _name = Path.GetFileName(fileName);
        }

        public Stream OpenRead()
        {
            return VPFile.OpenRead(FullPath);
        }

        /// <summary>
        /// Defaults to read-write access with no sharing.
        /// </summary>
        public Stream Open(FileMode mode, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.None)
        {
            return new VPFileStream(FullPath, mode, access, share, VPIO.DefaultBufferSize, FileOptions.None);
        }

        public Stream Create(Int32 bufferSize = VPIO.DefaultBufferSize, FileOptions options = FileOptions.None)
        {
            return VPFile.Create(FullPath, bufferSize, options);
        }

        public void Delete()
        {
            VPFile.Delete(FullPath);
        }

        public void CopyTo(string destFileName, bool overwrite = false)
        {
            VPFile.Copy(FullPath, destFileName, overwrite);
        }

        public void MoveTo(string destFileName)
        {
            VPFile.Move(FullPath, destFileName);
        }
    }
}
