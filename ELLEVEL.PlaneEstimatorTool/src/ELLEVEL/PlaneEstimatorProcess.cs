/*
 * Holds the robust-fit settings for plane estimation as a serializable object that reports
 * changes, and runs a fit with them. Each setter stores a new value and raises OnChanged with that
 * property's flag, and does nothing when the value is the same. Execute first checks a license
 * feature. It then passes the stored technique and parameters, along with the image, points and
 * look-up settings given for that call, to PlaneEstimator.Estimator and copies the outputs into a
 * PlaneEstimatorResults. Clone and the copy constructor copy the five settings.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.PMAlign;
using System.Xml.Serialization;
using System.Xml.Schema;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Implementation;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.FGGage;
using Cognex.VisionPro.OCRMax;
using Cognex.VisionPro.Sorting;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.ImageProcessing.Masking;
using Cognex.VisionPro.ColorMatcher;
using Cognex.VisionPro.Symbolic;
using Cognex.VisionPro.ChangeBased;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro3D;
using PlaneEstimation;
using Algorithm.License;


namespace ELLEVEL
{
    [Serializable()]
    public class PlaneEstimatorProcess : CogSerializableChangedEventBase, ICloneable
    {
        // Derived class serialization flags
        /// <summary>Serialization flag for Robustfittechnique</summary>
        public const long SfRobustfittechnique = 0x00000008L;
        /// <summary>Serialization flag for Param</summary>
        public const long SfParam = 0x00000010L;
        /// <summary>Serialization flag for Param2</summary>
        public const long SfParam2 = 0x00000020L;
        /// <summary>Serialization flag for Displaypoints</summary>
        public const long SfDisplaypoints = 0x00000040L;
        /// <summary>Serialization flag for Isreadword</summary>
        public const long SfIsreadword = 0x00000080L;
        /// <summary>Serialization flag for the next serializable field</summary>
        protected const long SfNextSf = 0x00000100L;

        /// <summary>
        /// Robustfittechnique
        /// </summary>
        private RobustFitTechnique _robustfittechnique;

        /// <summary>
        /// Param
        /// </summary>
        private double _param;

        /// <summary>
        /// Param2
        /// </summary>
        private double _param2;

        /// <summary>
        /// Displaypoints
        /// </summary>
        private bool _displaypoints;

       /// <summary>
       /// Isreadword
       /// </summary>
        private bool _isreadword = true;


        //内置license
        private int _featureCode = 2048;
        /// <summary>
        /// The feature number and the shared license service come from field initializers, so every
        /// constructor, including the copy constructor, gets the same values.
        /// </summary>
        private LicenseService _licenseManager = LicenseService.Instance;

        /// <summary>
        /// Defaults are AllPoints, Param 1 and Param2 0; with Param2 at 0 the Trim techniques
        /// remove (int)(n * 0) = 0 samples and only refit the same set.
        /// </summary>
        public PlaneEstimatorProcess()
        {
            _robustfittechnique = RobustFitTechnique.AllPoints;

            _param = 1;

            _param2 = 0;

            _displaypoints = true;

            _isreadword = true;
        }


        public PlaneEstimatorProcess(PlaneEstimatorProcess other) :
            base()
        {
            _robustfittechnique = other._robustfittechnique;

            _param = other._param;

            _param2 = other._param2;

            _displaypoints = other._displaypoints;

            _isreadword = other._isreadword;
        }


        /// <summary>
        /// Deserialization constructor; the body adds nothing beyond the base constructor.
        /// </summary>
        private PlaneEstimatorProcess(SerializationInfo info, StreamingContext context) : 
            base(info, context)
        {
        }

        /// <summary>
        /// Robustfittechnique
        /// </summary>
        public RobustFitTechnique Robustfittechnique
        {
            set
            {
                // Comparing first keeps OnChanged from firing when the same technique is assigned
                // again.
                if (value != _robustfittechnique)
                {
                    _robustfittechnique = value;
                    OnChanged(SfRobustfittechnique);
                }
            }

            get
            {
                return _robustfittechnique;
            }
        }

        /// <summary>
        /// Param
        /// </summary>
        public double Param
        {
            // Passed to Estimator as OptimizeParam, the RMS target at which OptimizeRMS stops
            // dropping samples.
            set
            {
                if (value != _param)
                {
                    _param = value;
                    OnChanged(SfParam);
                }
            }

            get
            {
                return _param;
            }
        }

        /// <summary>
        /// Param2
        /// </summary>
        public double Param2
        {
            // Passed to Estimator as OptimizeParam2, the fraction of samples the Trim techniques
            // remove, e.g. 0.2 of 15 samples removes 3.
            set
            {
                // Because the test is != on doubles, assigning NaN always counts as a change,
                // since NaN never equals itself.
                if (value != _param2)
                {
                    _param2 = value;
                    OnChanged(SfParam2);
                }
            }

            get
            {
                return _param2;
            }
        }

        /// <summary>
        /// Displaypoints
        /// </summary>
        public bool DisplayPoints
        {
            set
            {
                if (value != _displaypoints)
                {
                    _displaypoints = value;
                    OnChanged(SfDisplaypoints);
                }
            }

            get
            {
                return _displaypoints;
            }
        }

        /// <summary>
        /// Isreadword
        /// </summary>
        public bool IsReadword
        {
            set
            {
                if (value != _isreadword)
                {
                    _isreadword = value;
                    OnChanged(SfIsreadword);
                }
            }

            get
            {
                return _isreadword;
            }
        }

        /// <summary>
        /// Returns a separate settings object built by the copy constructor.
        /// </summary>
        public Object Clone()
        {

            return new PlaneEstimatorProcess(this);

        }



        /// <summary>
        /// Runs one fit with the stored settings. Plane, RMS and PointsNum come straight from
        /// Estimator, so a null Plane with RMS -1 means too few samples or a caught error, with the
        /// reason in Message.
        /// </summary>
        public PlaneEstimatorResults Execute(CogImage16Range InputImage,
            List<CogPointMarker> Points,
            string pointSpaceName,
            ZLookMethod zLookMethod,
            int neighborhoodX,
            int neighborhoodY)
        {
            PlaneEstimatorResults results = new PlaneEstimatorResults();

            //检查license
            if (_licenseManager.GetFeatureData(_featureCode) != 1)
            {
                string message = "没有平面算子的License！请与VSPD联系。";
                results.Message = message;
                return results;
            }


            try
            {
                // Execute the tool
                double rms;
                string message="";
                int pointsnum;
                // Estimator turns exceptions raised inside its body into a null plane and message,
                // so the catch blocks below see only what escapes it.
                results.Plane = PlaneEstimator.Estimator(InputImage, Points,pointSpaceName, zLookMethod, neighborhoodX,neighborhoodY,   _robustfittechnique, _param,_param2, out rms, out pointsnum, ref message);
                results.RMS = rms;
                results.PointsNum = pointsnum;
                results.Message = message;

                // Return the new results
                return results;
            }
            catch (CogException ex)
            {
                // Rethrow any Cognex exceptions. These can be handled by the application.
                throw ex;
            }
            catch (Exception ex)
            {
                // Throw a new exception containing the original exception's message
                throw new PlaneEstimatorToolException(ex.Message);
            }

       

        }
    }
}
