/*
 * Groups the graphics drawn for one decoded code under an ID. AtomDecoder builds the ID from the
 * code's center and sets only the parts whose display toggles are on; the rest stay null.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Models.Decoder
{
    public class DecoderResultGeometryBounding
    {
        public DecoderResultGeometryBounding(string Id)
        {
            this.CodeID = Id;
        }

        public string CodeID { get; set; }

        public VPLabel CodeLabel { get; set; }

        public VPRectAffine CodeRect { get; set; }

        public VPPoint CodeCenterPoint { get; set; }

    }
}
