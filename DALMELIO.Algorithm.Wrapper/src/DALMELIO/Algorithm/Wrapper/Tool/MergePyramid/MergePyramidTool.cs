/*
 * Converts lists of range images and their 3D transforms to native structures, pins them, and
 * passes them to the native stitching function, then turns its output back into a range image
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using PellaZa;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.MergePyramid
{
	public class MergePyramidTool : VP3DToolBase
	{

        public MergePyramidTool() : base()
        {
        }

        /// <summary>
        /// Stitches the range images, each placed by its calibrated 3D transform (one per image,
        /// in the same order), into one image of the given resolution.
        /// </summary>
        public unsafe bool Merge(List<VPImage16Range> images, List<VPTransform3D> transforms, double resolutionX, double resolutionY, double resolutionZ, out MergePyramidResult result, out string errorCode)
        {
            // Created first so the out value is set even when stitching fails; MergedImage then
            // stays null.
            result = new MergePyramidResult();
            var rangeImages = images.Select(x => ELLEVEL3DHelper.VPImage16RangeToStructure(x)).ToArray();
            var transform3Ds = transforms.Select(x => ELLEVEL3DHelper.VPTransformToStructureTransform3D(x)).ToArray();
            var output = new Ellevel3D_Structure_RangeImage();
            // The pointers are valid only inside these fixed blocks, so the native call sits
            // inside them. The count passed is the image count, so transforms needs at least as
            // many entries. An empty list pins to a null pointer.
            fixed (Ellevel3D_Structure_RangeImage* imagePtr = rangeImages)
            fixed (Ellevel3D_Structure_Transform3D* transformPtr = transform3Ds)
            {
                if (!Check(RangeImagesStitchFunctions.Ellevel3D_Function_RangeImagesStitch(imagePtr, transformPtr, rangeImages.Length,
                    (float)resolutionX, (float)resolutionY, (float)resolutionZ, LogFunc, ref output), out errorCode))
                {
                    return false;
                }
            }
            result.MergedImage = ELLEVEL3DHelper.StructureToVPImage16Range(output) as VPImage16Range;
            return true;
        }
    }
}
