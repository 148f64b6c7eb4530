/*
 * Computes the offset segments and their intersection for the tool. Execute first checks a license
 * feature. It then maps each segment from its own space into the input image's selected space,
 * shifts both endpoints by that segment's offset, and intersects the lines through the shifted
 * segments. Conditions it recognizes are reported in the result's Message, leaving the
 * intersection at zero; other failures are thrown as exceptions.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    public class TwoSegmentOffset_Process : CogSerializableChangedEventBase, ICloneable
    {
        protected new const long SfNextSf = 16L;

        /// <summary>
        /// Feature code passed to the license service; Execute goes on only when the service
        /// returns 1 for it.
        /// </summary>
        private int _featureCode=581;
        private LicenseService _licenseManager = LicenseService.Instance;

        public TwoSegmentOffset_Process()
        {

        }

        /// <summary>
        /// Copies nothing from other, because the only fields are the feature code and the license
        /// service reference, and the field initializers set both again.
        /// </summary>
        public TwoSegmentOffset_Process(TwoSegmentOffset_Process other)
        {

        }

        private TwoSegmentOffset_Process(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        #region ICloneable Members
        public object Clone()
        {
            return new TwoSegmentOffset_Process(this);
        }
        #endregion

        public TwoSegmentOffset_Results Execute(ICogImage InputImage, CogLineSegment segmentA,CogLineSegment segmentB,double offsetX,double offsetY, double offsetX2, double offsetY2)
        {
            TwoSegmentOffset_Results result = new TwoSegmentOffset_Results();
            result.Message = "";

            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                string msg = "217001No License";
                result.Message = msg;
                return result;
            }

            try
            {
                #region check input
                // A null segment is reported as a message before any mapping, so the returned
                // result has no offset segments.
                if (segmentA==null || segmentB==null)
                {
                    result.Message = "The input line segment is null";
                    return result;
                }
                #endregion

                //transfor the line segment to the InputImage space,keep the sourece.
                ICogTransform2D transform = InputImage.GetTransform(InputImage.SelectedSpaceName, segmentA.SelectedSpaceName);
                // GetTransform takes the output space first and the input space second, so this
                // maps segment coordinates into the image's selected space. Map returns a new
                // shape, which leaves the tool's own segments unchanged.
                CogLineSegment lsInImage = segmentA.Map(transform, CogCopyShapeConstants.All) as CogLineSegment;
                transform=InputImage.GetTransform(InputImage.SelectedSpaceName, segmentB.SelectedSpaceName);
                CogLineSegment lsInImage2 = segmentB.Map(transform, CogCopyShapeConstants.All) as CogLineSegment;

                //calculate the parallel line respectively
                lsInImage.StartX += offsetX;
                lsInImage.StartY += offsetY;
                lsInImage.EndX += offsetX;
                lsInImage.EndY += offsetY;

                // Segment B is shifted by its own pair of offsets. As with A, the same offset on
                // both endpoints translates the segment without changing its length or direction:
                // (0,0)-(1,1) shifted by 5 and -2 becomes (5,-2)-(6,-1).
                lsInImage2.StartX += offsetX2;
                lsInImage2.StartY += offsetY2;
                lsInImage2.EndX += offsetX2;
                lsInImage2.EndY += offsetY2;

                //push from image to the origin space
                lsInImage.SelectedSpaceName = InputImage.SelectedSpaceName;
                lsInImage2.SelectedSpaceName = InputImage.SelectedSpaceName;

                // The unbounded lines are intersected, not the segments themselves, so the
                // crossing point may lie outside both segments.
                CogLine line = lsInImage.CreateLine();
                CogLine line2 = lsInImage2.CreateLine();

                //calculate the intersection
                string errtxt = "Segment A and Segment B are Parallels";
                int ptCount = 0;
                double X = 0;
                double Y = 0;
                double outx = 0;

                // ptCount returns how many intersection points were found, and X and Y hold the
                // point in image coordinates.
                CogMath.IntersectLineLine(line, line2, InputImage, out ptCount, out X, out Y, out outx);

                // With no intersection point, the parallel text is returned and the intersection
                // stays at 0.
                if (ptCount<1)
                {
                    result.Message = errtxt;
                    return result;
                }

                result.IntersectionX = X;
                result.IntersectionY = Y;
                // The result keeps copies of the shifted segments, expressed in the image's
                // selected space.
                result.OffsetSegmentA = lsInImage.Copy(CogCopyShapeConstants.All);
                result.OffsetSegmentB = lsInImage2.Copy(CogCopyShapeConstants.All);
            }
            catch (CogException cogX)
            {
                throw cogX;
            }
            catch (System.Exception ex)
            {
                // Any exception that is not a CogException is rethrown as
                // TowSegmentOffsetToolException carrying only its message text.
                throw new TowSegmentOffsetToolException(ex.Message);
            }

            return result;
        }
    }
}
