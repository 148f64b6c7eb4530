/*
 * Turns native error text into AlgorithmException instances. Where the text matches a known
 * pattern, Message is a fixed ELLEVEL_ key and the full text stays in RawMessage. Create is the
 * entry point: blank or already-keyed text passes through unchanged, text starting with OpenCV
 * goes to GetOpenCVError, and anything else goes to GetAlgorithmError. Either helper returns the
 * input as is when no pattern matches, so Message is then the native wording.
 */
using System;


namespace DALMELIO.Data.Model.TwoDimension
{
    /// <summary>
    /// Wraps a native algorithm failure, carrying a stable "ELLEVEL_" key as Message where one is
    /// recognised and the untouched text in RawMessage.
    /// </summary>
    public class AlgorithmException : Exception
    {
        public const string CONST_IMAGE_ERROR = "ELLEVEL_ImageError";
        public const string CONST_REGION_OUTSIDE_IMAGE = "ELLEVEL_RegionOutsideImage";
        public const string CONST_CHECKBOARD_INPUT_ERROR = "ELLEVEL_CheckBoardIputError";
        public const string CONST_CV_ERROR_SETSIZE = "ELLEVEL_CvErrorSetSize";
        public const string CONST_CANNOT_FIND_COORDINATE = "ELLEVEL_CannotFindCoordinate";
        public const string CONST_REGION_SIZE_ERROR = "ELLEVEL_RegionSizeError";
        public const string CONST_POINTS_TOO_COINCIDENT = "ELLEVEL_PointTooCoincident";
        public const string CONST_STOP_MANNUALLY = "ELLEVEL_ToolRunningCancelled";
        public const string CONST_FIT_CIRCLE_FAILED = "ELLEVEL_FitCircleFailed";

        /// <summary>
        /// Create sets this to the exact input text, so the native wording can still be logged
        /// after Message has been replaced by a key; the public constructors leave it null.
        /// </summary>
        public string RawMessage { get; set; }

        public AlgorithmException() { }
        public AlgorithmException(string message) : base(message)
        { }
        public static AlgorithmException Create(string message)
        {
            // Whitespace-only or already-keyed text is not matched again, so passing an ELLEVEL_
            // constant back in keeps it as both Message and RawMessage.
            if (string.IsNullOrWhiteSpace(message) || message.StartsWith("ELLEVEL_"))
            {
                return new AlgorithmException(message) { RawMessage = message };
            }
            else if (message.StartsWith("OpenCV"))
            {
                // The prefix test is case-sensitive, so text beginning with lowercase opencv falls
                // through to GetAlgorithmError instead.
                return new AlgorithmException(GetOpenCVError(message)) { RawMessage = message };
            }
            else
            {
                return new AlgorithmException(GetAlgorithmError(message)) { RawMessage = message };
            }
        }

        private static string GetOpenCVError(string message)
        {
            // For example, text containing (-215:Assertion failed) becomes ELLEVEL_CvErrorSetSize;
            // any other OpenCV text is returned whole.
            if (message.Contains("-215:Assertion failed"))
            {
                return CONST_CV_ERROR_SETSIZE;
            }
            return message;
        }

        private static string GetAlgorithmError(string message)
        {
            // The checks run top to bottom and the first substring match wins, so text holding
            // several patterns gets the earliest key; Contains here is ordinal and case-sensitive.
            if (message.Contains("Image error!"))
            {
                return CONST_IMAGE_ERROR;
            }
            else if (message.Contains("CheckerBoardInterface") && message.Contains("Input error"))
            {
                return CONST_CHECKBOARD_INPUT_ERROR;
            }
            else if (message.Contains("Region outside the image"))
            {
                return CONST_REGION_OUTSIDE_IMAGE;
            }
            else if (message.Contains("Coordinate tree find node chain error"))
            {
                return CONST_CANNOT_FIND_COORDINATE;
            }
            else if (message.Contains("Region size error!"))
            {
                return CONST_REGION_SIZE_ERROR;
            }
            else if (message.Contains("LineLocation") && message.Contains("Operator parameter error!"))
            {
                return CONST_REGION_SIZE_ERROR;
            }
            else if(message.Contains("Points are coincident for fit line"))
            {
                return CONST_POINTS_TOO_COINCIDENT;
            }
            else if(message.Contains("Tool is stopped manually"))
            {
                return CONST_STOP_MANNUALLY;
            }
            else if (message.Contains("Fit circle error"))
            {
                return CONST_FIT_CIRCLE_FAILED;
            }
            return message;
        }
    }
}
