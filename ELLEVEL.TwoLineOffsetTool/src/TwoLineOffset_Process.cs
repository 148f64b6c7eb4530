/*
 * Shifts two lines by separate X/Y offsets and intersects them, returning a TwoLineOffset_Results
 * whose Message is empty on success or holds the reason it stopped. Execute first checks a license
 * feature, then maps each line from its own space into the image's selected space, adds the
 * offsets, and calls CogMath.IntersectLineLine. The coordinates and copies of both shifted lines
 * are filled in only when at least one intersection is found.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing.Design;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// Conventional method to serialize is to call inheritant one and add automatically added member
    /// </summary>
    public class TwoLineOffset_Process :CogSerializableChangedEventBase,ICloneable
    {
        protected const long SfNextSf = 16; // next sf 
        /// <summary>
        /// Passed to the license service. Execute goes on only when GetFeatureData returns exactly
        /// 1.
        /// </summary>
        private int _featureCode = 581;
        private LicenseService _licenseManager = LicenseService.Instance;

        public TwoLineOffset_Process()
        {

        }
        /// <summary>
        /// Copies nothing, because both fields come from initializers, so a clone has the same
        /// feature code and license service.
        /// </summary>
        public TwoLineOffset_Process(TwoLineOffset_Process other)
        {
        }
        //------------------We must not forget about this--------//
        private TwoLineOffset_Process(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public object Clone()
        {
            return new TwoLineOffset_Process(this);
        }
        /// <summary>
        /// 각 Input Line을 축의 offset 만큼 이동한 후 두 Line이 Intersect 하는 점을 계산
        /// </summary>
        /// <param name="InputImage"></param>
        /// <param name="lineA"></param>
        /// <param name="lineB"></param>
        /// <returns></returns>
        public TwoLineOffset_Results Execute (ICogImage InputImage, CogLine lineA,CogLine lineB, double offsetX,double offsetY, double offsetX2,double offsetY2)
        {

            TwoLineOffset_Results results = new TwoLineOffset_Results();
            results.Message = "";

            // The license is checked before the inputs. On failure the result has zero coordinates
            // and no offset lines.
            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                string errmsg = Strings.ERROR_NONOBJ;
                results.Message = errmsg;
                return results;
            }


            try
            {
                // InputImage is not checked here. TwoLineOffsetTool.InternalRun throws before
                // calling when it is null.
                if (lineA == null || lineB == null)
                {
                    results.Message = Strings.ERROR_INPUT_IS_NULL;
                    return results;
                }
                else
                {

                    // copy lines
                    ICogTransform2D tf = InputImage.GetTransform(InputImage.SelectedSpaceName, lineA.SelectedSpaceName);
                    // GetTransform gives the mapping from the line's space into the image's
                    // selected space. Map returns a new line, so the caller's lines are not moved.
                    CogLine copiedLineA = lineA.Map(tf, CogCopyShapeConstants.All) as CogLine;

                    tf = InputImage.GetTransform(InputImage.SelectedSpaceName, lineB.SelectedSpaceName);
                    CogLine copiedLineB = lineB.Map(tf, CogCopyShapeConstants.All) as CogLine;

                    // Line offset
                    copiedLineA.X = copiedLineA.X + offsetX;
                    copiedLineA.Y = copiedLineA.Y + offsetY ;

                    // The offset is added to the line's point while its rotation is kept, giving a
                    // parallel shift. For example, X=100 with offsetX2=5 becomes 105.
                    copiedLineB.X = copiedLineB.X + offsetX2;
                    copiedLineB.Y = copiedLineB.Y + offsetY2;

                    // The coordinates are now in the image's selected space, so the name is set to
                    // match before the intersection and display read them.
                    copiedLineA.SelectedSpaceName = InputImage.SelectedSpaceName;
                    copiedLineB.SelectedSpaceName = InputImage.SelectedSpaceName;

                    string errmsg = Strings.ERROR_INTERSECTION_LINE;

                    int retNumIntersections = 0;
                    double interX = 0.0d;
                    double interY = 0.0d;
                    double angle = 0.0d;

                    CogMath.IntersectLineLine(copiedLineA, copiedLineB, InputImage, out retNumIntersections, out interX, out interY, out angle);

                    // When IntersectLineLine reports no intersection, for example for parallel
                    // lines, the error message is returned and the coordinates stay 0.
                    if (retNumIntersections < 1)
                    {
                        results.Message = errmsg;
                        return results;
                    }


                    results.IntersctionX = interX;
                    results.IntersectionY = interY;

                    results.OffsetLineA = (CogLine)copiedLineA.Copy(CogCopyShapeConstants.All);
                    results.OffsetLineB = (CogLine)copiedLineB.Copy(CogCopyShapeConstants.All);

                }
                
                
                
            }
            catch (CogException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // VisionPro exceptions are rethrown as they are. Any other exception is wrapped in
                // TowLineOffsetToolException carrying only its message.
                throw new TowLineOffsetToolException(ex.Message);
            }
            return results;
        }

    }
}
