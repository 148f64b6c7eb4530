namespace System.IO
{
    /// <summary>
    /// The file stream the VP file classes open.
    /// </summary>
    public class VPFileStream : FileStream
    {
        public VPFileStream(string path, FileMode mode)
            : base(path, mode)
        {
        }

        public VPFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
            : base(path, mode, access, share, bufferSize, options)
        {
        }
    }
}
