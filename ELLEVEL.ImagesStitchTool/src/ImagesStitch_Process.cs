/*
 * Builds one stitched image from a set of input images and their checkerboard calibration tools.
 * It first passes a license check and the calibrated flag, returning only a message if either
 * fails. It then builds one placement transform. For each channel it blends every calibrated image
 * into a buffer of the requested size and fills an output image from that buffer. For three
 * channels, the three filled planes are joined into one planar colour image.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Algorithm.License;

namespace ELLEVEL
{
	public class ImagesStitch_Process : CogSerializableChangedEventBase, ICloneable
	{
        /// <summary>
        /// The code is passed to the license service, and execution continues only when that
        /// service returns 1 for it.
        /// </summary>
        private int _featureCode = 581;
        private LicenseService _licenseManager = LicenseService.Instance;
		public ImagesStitch_Process()
		{
		}

		public ImagesStitch_Process(ImagesStitch_Process other)
		{
        }

		#region Serialization

		private ImagesStitch_Process(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Serialization



		#region ICloneable Members

		public object Clone()
		{
			return new ImagesStitch_Process(this);
		}

		#endregion ICloneable Members

        public ImagesStitch_Results Execute(bool isCalibed, int imageCount, int channels, ICogImage[] InputImages, CogCalibCheckerboardTool[] calibTools, double minX, double minY, int stitchedWidth, int stitchedHeight)
        {
            ImagesStitch_Results results = new ImagesStitch_Results();
            results.Message = "";

            // On this early return, the results carry the message and the default empty grey image
            // set by the results constructor.
            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                string message = "License 没有授权！请联系代理商重新申请，并输入当前授权码：";
                results.Message = message;
                return results;
            }
   
            try
            {
                // Without calibration no stitching is attempted, and the caller gets only this
                // message.
                if (!isCalibed)
                {
                    results.Message = "Do Not Calibration!";
                    return results;
                }
                else
                {
                    // Only the translation is non-identity. For example, minX = -50 and minY = 20
                    // give TranslationX 50 and TranslationY -20.
                    CogTransform2DLinear originLinear = new CogTransform2DLinear();
                    originLinear.TranslationX = -minX;
                    originLinear.TranslationY = -minY;
                    originLinear.Rotation = 0;
                    originLinear.Aspect = 1;
                    originLinear.Scaling = 1;
                    originLinear.Skew = 0;

                    CogTransform2DLinear transform = (CogTransform2DLinear)calibTools[0].Calibration.GetComputedUncalibratedFromCalibratedTransform();
                    
                    // The offset is combined with the first calibration tool's
                    // uncalibrated-from-calibrated transform. Every channel's blending buffer is
                    // allocated with this single transform.
                    transform = originLinear * transform;
                    CogImageStitch[] stitcher = new CogImageStitch[channels];

                    // All three plane extractors are always created. Channel j uses extractor j,
                    // so the colour path reads planes 0 to channels-1.
                    CogImageConvertTool[] colorConvert = new CogImageConvertTool[3];
                    for (int j = 0; j < 3; j++)
                    {
                        colorConvert[j] = new CogImageConvertTool();
                    }
                    colorConvert[0].RunParams.RunMode = CogImageConvertRunModeConstants.Plane0;
                    colorConvert[1].RunParams.RunMode = CogImageConvertRunModeConstants.Plane1;
                    colorConvert[2].RunParams.RunMode = CogImageConvertRunModeConstants.Plane2;

                    // This array is refilled for each channel, so each pass sees only its own
                    // plane or the original grey images.
                    ICogImage[] inputImage = new ICogImage[imageCount];
                    for (int i = 0; i < imageCount; i++)
                    {
                        inputImage[i] = new CogImage8Grey();
                    }
                    CogImage8Grey[] resultImage = new CogImage8Grey[3] ;

                    for (int j = 0; j < channels; j++)
                    {
                                               
                        stitcher[j] = new CogImageStitch();
                        stitcher[j].AllocateBlendingBuffer(stitchedWidth, stitchedHeight, transform);

                        // With one channel the inputs are used as they are, with no plane
                        // extraction.
                        if (channels == 1)
                        {
                            for (int i = 0; i < imageCount; i++)
                            {
                                inputImage[i] = InputImages[i];
                            }
                        }
                        else
                        {
                            for (int i = 0; i < imageCount; i++)
                            {
                                colorConvert[j].InputImage = InputImages[i];
                                colorConvert[j].Run();
                                // Each extracted plane is copied with its pixels before the
                                // extractor runs on the next image.
                                inputImage[i] = colorConvert[j].OutputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
                            }
                        }

              
                        // Stitch calibration images
                        for (int i = 0; i < imageCount; i++)
                        {

                            // Calibration tool i is paired with image i, so calibTools and
                            // InputImages need at least imageCount entries. Each corrected image
                            // is blended with a default weight image of the same size as its
                            // input.
                            calibTools[i].InputImage = inputImage[i];
                            calibTools[i].Run();
                            CogImage8Grey weightImage = new CogImage8Grey(inputImage[i].Width, inputImage[i].Height);
                            CogImageStitch.FillDefaultWeightImage(weightImage);
                            stitcher[j].BlendImageIntoBuffer((CogImage8Grey)calibTools[i].OutputImage, weightImage);

                        }
                        // Fill Result
                        if (channels == 1)
                        {
                            // The OutputImage setter stores a pixel copy, and the getter returns
                            // that stored copy. The buffer is therefore filled into the image the
                            // results actually hold.
                            results.OutputImage = new CogImage8Grey(stitchedWidth, stitchedHeight);
                            stitcher[j].FillDestinationImageFromBuffer(results.OutputImage as CogImage8Grey);
                        }
                        else
                        {
                            resultImage[j] = new CogImage8Grey(stitchedWidth, stitchedHeight);
                            stitcher[j].FillDestinationImageFromBuffer(resultImage[j]);
                        }
                        
                    }

                    // The three grey plane results are joined through their roots into a single
                    // planar colour image.
                    if (channels == 3)
                    {
                        ICogImage8Root root0;
                        resultImage[0].GetRoot(out root0);
                        ICogImage8Root root1;
                        resultImage[1].GetRoot(out root1);
                        ICogImage8Root root2;
                        resultImage[2].GetRoot(out root2);
                        CogImage24PlanarColor plancolorImage = new CogImage24PlanarColor();
                        plancolorImage.SetRoots(root0, root1, root2);
                        results.OutputImage = plancolorImage;
                    }
  
                }
                
            }
            catch (CogException ex)
            {
                // VisionPro exceptions are passed up as they are, while any other exception is
                // rethrown as ImagesStitchToolException carrying only its message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ImagesStitchToolException(ex.Message);
            }
            return results;                             
        }
    } // class ImagesStitch_Process : CogSerializableChangedEventBase, ICloneable
} // namespace ELLEVEL
