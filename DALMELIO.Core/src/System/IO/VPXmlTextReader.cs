/*
 * An XmlTextReader over a read-only, read-shared VPFileStream, with a buffer size of 1 and
 * external resolution disabled.
 */
using System.Xml;

namespace System.IO
{
    public class VPXmlTextReader : XmlTextReader
    {
        public VPXmlTextReader(string file)
            : base(new VPFileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read, 1, FileOptions.None))
        {
            XmlResolver = null;
        }
    }
}
