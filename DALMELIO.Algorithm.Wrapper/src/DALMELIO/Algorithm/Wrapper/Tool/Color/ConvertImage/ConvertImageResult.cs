using DALMELIO.Core;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ConvertImage
{
    /// <summary>
    /// The converted image, linked into the input image's coordinate spaces; it writes and reads
    /// no XML.
    /// </summary>
    public class ConvertImageResult : VPToolResultBase
    {
        public IVPImage OutputImage { get; set; }

        protected override void DoDeserialize(XElement element)
        {
        }

        protected override void DoSerialize(XElement element)
        {
        }
    }
}
