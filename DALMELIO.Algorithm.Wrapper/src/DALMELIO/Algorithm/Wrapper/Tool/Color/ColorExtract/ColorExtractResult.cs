/*
 * Carries one extraction run's mask, colored output image and pixel count; only the pixel count is
 * written to and read from XML.
 */
using System.Xml.Linq;
using DALMELIO.Core;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract
{
    public class ColorExtractResult : VPToolResultBase
    {
        public int SearchPixelCount { get; set; }

        private const string SegPixelCount = "PixelCount";

        public IVPImage Mask { get; set; }

        public IVPImage OutputColorImage { get; set; }

        protected override void DoSerialize(XElement element)
        {
            element.Add(new XElement(SegPixelCount, SearchPixelCount));
        }

        protected override void DoDeserialize(XElement element)
        {
            // The explicit int conversion throws if the PixelCount element is missing or is not an
            // integer.
            SearchPixelCount = (int)element.Element(SegPixelCount);
        }
    }
}
