/*
 * A StreamReader that opens files through a sequential-scan, read-shared VPFileStream, defaulting
 * to UTF-8, or wraps a given stream.
 */
namespace System.IO
{
    public class VPStreamReader : StreamReader
    {
        public VPStreamReader(string path, System.Text.Encoding encoding = null)
            : base(new VPFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, VPIO.DefaultBufferSize, FileOptions.SequentialScan), encoding ?? System.Text.Encoding.UTF8)
        {

        }
        public VPStreamReader(Stream stream)
            : base(stream)
        {

        }
    }
}
