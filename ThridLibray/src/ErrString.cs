/*
 * Collects the fixed English messages that EnumParameter and FloatParameter put into MyException.
 * Their catch blocks then append ": " and the feature name, so UnReadable on feature X ends as
 * "The feature is not Readable: X". The fields are static readonly rather than const, so callers
 * read the text from this class at run time.
 */
namespace ThridLibray
{
    public class ErrString
    {

        public static readonly string EmptyNode = @"The node is Null";
        public static readonly string UnAvailable = @"The feature is not Available";
        public static readonly string UnReadable = @"The feature is not Readable";
        public static readonly string UnWriteable = @"The feature is not Writeable";
        public static readonly string UnStreamable = @"The feature is not Streamable";
        /// <summary>
        /// Thrown in strict mode when the node's isValid() returns false.
        /// </summary>
        public static readonly string UnValid = @"The feature is not Valid";
        public static readonly string GetMaxErr = @"Get feature Maximum value failed";
        public static readonly string GetMinErr = @"Get feature Minimum value failed";
        public static readonly string GetIncErr = @"Get feature Increment value failed";
        public static readonly string SetIncErr = @"The feature value is not integer multiple of the step";
        public static readonly string OverErr = @"The feature value over the maximum";
        public static readonly string LessErr = @"The feature value less than the minimum";
        /// <summary>
        /// Thrown in strict mode when the node rejects a write.
        /// </summary>
        public static readonly string SetValueErr = @"Set feature value failed";
        public static readonly string GetValueErr = @"Get feature value failed";
        public static readonly string ExecuteErr = @"Excute feature failed";
        /// <summary>
        /// Thrown in strict mode when the node's getType() differs from the wrapper's expected type
        /// code.
        /// </summary>
        public static readonly string EFeatureTypeErr = @"The feature type mismatch";
        public static readonly string DeviceNotOpen = @"The device is not open";
        public static readonly string StreamNotOpen = @"The Stream is not start";
        public static readonly string StreamAlreadyOpen = @"The Stream is already start";
        public static readonly string FrameUnValid = @"The frame is not valid";
        public static readonly string FrameNull = @"The frame is null";
        public static readonly string GetFrameTimeout = @"Get frame timeout";
        public static readonly string SaveSetErr = @"Save UserSet failed";
        public static readonly string IMGCNV_ILLEGAL_PARAM = @"Illegal parameter";
        public static readonly string IMGCNV_ERR_ORDER = @"Sequence error for calling interfaces";
        public static readonly string IMGCNV_NO_MEMORY = @"No memory";
        public static readonly string IMGCNV_NOT_SUPPORT = "Not support";
    }
}
