/*
 * Binds a native sensor library to .NET through one static class. DllImport declarations call the
 * exported functions of the library named by DllPath, and int status codes, enums and structs
 * mirror the native types. Most calls take a Sensor, which SensorMarshaler turns into one native
 * block per cam_index; the block is allocated on first use and handed back unchanged on every
 * later call, while each native-to-managed conversion builds a fresh Sensor copy. Initialize and
 * the Register*CB methods keep both the caller's delegate and a private wrapper in static fields,
 * and the native library calls the wrapper. Each wrapper drops calls that have a null sensor or no
 * handler, copies the native buffers into new managed arrays sized from the counts it receives,
 * and forwards them. String and array outputs pass through small wrappers that size StringBuilder
 * buffers or pin arrays for the length of one native call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Zendadex
{
    /// <summary>
    /// All members are static or nested types, so the class carries no instance state. The static
    /// callback fields near the end are shared by the whole process and by every thread that
    /// registers or receives callbacks.
    /// </summary>
    public class Api
    {
        /// <summary>
        /// The runtime locates this marshaler by the string "Zendadex.Api+SensorMarshaler" named in
        /// each Sensor parameter's MarshalAs attribute and gets its instance through GetInstance.
        /// Renaming, moving or changing the nesting of this class makes every such declaration fail
        /// when it is first called, not at compile time.
        /// </summary>
        public class SensorMarshaler : ICustomMarshaler
        {
            /// <summary>
            /// Maps cam_index to the native block built for that index. The field is static, so it
            /// is shared by every marshaler instance and every thread and lives as long as the
            /// process. Two distinct Sensor objects with the same cam_index therefore resolve to
            /// one native block, and distinct sensors need distinct indices.
            /// </summary>
            static Dictionary<int, IntPtr> _sensorMap = new Dictionary<int, IntPtr>();
            
            public void CleanUpManagedData(Object ManagedObj)
            {
            }

            /// <summary>
            /// Left empty, so the block returned by MarshalManagedToNative outlives the call and
            /// stays in _sensorMap, where the next call with the same cam_index finds it again.
            /// </summary>
            public void CleanUpNativeData(IntPtr pNativeData)
            {
            }

            /// <summary>
            /// Computes the native size from the marshaling attributes: the 260-, 17- and
            /// 9-character inline strings, the two four-int arrays and the pointer fields. It is
            /// not the size of the managed object.
            /// </summary>
            public int GetNativeDataSize()
            {
                return Marshal.SizeOf(typeof(Api.Sensor));
            }

            public IntPtr MarshalManagedToNative(object ManagedObj)
            {
                // A null Sensor reaches native code as a null pointer, and no map entry is made
                // for it.
                if (ManagedObj == null)
                    return IntPtr.Zero;

                Sensor sensor = (Sensor)ManagedObj;
                IntPtr nativeSensor;
                
                // The lookup uses only cam_index. Once an index has a block, later calls return it
                // without copying. Changes made to a managed Sensor after its first marshal, such
                // as a new IPAdr under the same cam_index, are therefore not written into native
                // memory by this path.
                if (_sensorMap.TryGetValue(sensor.cam_index, out nativeSensor))
                {
                    return nativeSensor;
                }

                // AllocHGlobal memory is unmanaged, so the garbage collector never moves it, and
                // its address stays the same across every call that reuses it. Marshal.SizeOf on
                // the instance gives the same value as GetNativeDataSize.
                nativeSensor = Marshal.AllocHGlobal(Marshal.SizeOf(ManagedObj));
                // Passes false for fDeleteOld because the block is freshly allocated and holds no
                // earlier structure whose strings or pointers would need releasing.
                Marshal.StructureToPtr(ManagedObj, nativeSensor, false);

                // The entry is stored before returning, so the next call with this cam_index takes
                // the early return above and gets the same address.
                _sensorMap.Add(sensor.cam_index, nativeSensor);
                return nativeSensor;
            }

            public Object MarshalNativeToManaged(IntPtr pNativeData)
            {
                // pNativeData is NULL
                if ((long)pNativeData == 0)
                    return null;

                // Builds a new Sensor from the native bytes on every call. Callbacks therefore see
                // a snapshot: writing to that object changes neither the native block nor any
                // earlier Sensor instance with the same index.
                Sensor sensor = (Sensor)Marshal.PtrToStructure(pNativeData, typeof(Sensor));

                return sensor;
            }

            private static ICustomMarshaler _instance;
            /// <summary>
            /// The runtime gets marshaler instances through this static method. The cookie is
            /// ignored. The first call creates the instance, and every later call returns that same
            /// object, including the call made by Sensor.Dispose.
            /// </summary>
            public static ICustomMarshaler GetInstance(string cookie)
            {
                if (_instance == null)
                {
                    SensorMarshaler m = new SensorMarshaler();
                    _instance = m;
                    return m;
                }
                return _instance;
            }
        }
        /// <summary>
        /// Marshals the out string parameters of GetApiVersion and GetErrorMsg. The native side
        /// supplies a pointer to a null-terminated ANSI string, and only the native-to-managed
        /// direction does any work.
        /// </summary>
        public class OutStringMarshaler : ICustomMarshaler
        {
            public void CleanUpManagedData(Object ManagedObj)
            {
            }

            public void CleanUpNativeData(IntPtr pNativeData)
            {
            }

            public int GetNativeDataSize()
            {
                // The native value is a single pointer, so its size is IntPtr.Size: 4 bytes in a
                // 32-bit process and 8 in a 64-bit one.
                return IntPtr.Size;
            }

            public IntPtr MarshalManagedToNative(Object ManagedObj)
            {
                // Nothing is sent inward. The parameters are out-only, so the unassigned managed
                // string is represented by a zero pointer.
                return new IntPtr(0);
            }

            public Object MarshalNativeToManaged(IntPtr pNativeData)
            {
                // Copies bytes up to the first zero byte into a new managed string, and a zero
                // pointer yields null. CleanUpNativeData is empty, so the native text is left
                // where the native library put it.
                return Marshal.PtrToStringAnsi(pNativeData);
            }

            private static ICustomMarshaler _instance;
            /// <summary>
            /// Uses the same lazy single-instance pattern as SensorMarshaler.GetInstance; the first
            /// call creates the object that every later call returns.
            /// </summary>
            public static ICustomMarshaler GetInstance(string cookie)
            {
                if (_instance == null)
                {
                    OutStringMarshaler m = new OutStringMarshaler();
                    _instance = m;
                    return m;
                }
                return _instance;
            }
        }

        #region Constants
        /// <summary>
        /// The file name is resolved by the normal DLL search when the first import that uses it is
        /// called. A missing file surfaces then as DllNotFoundException, and a process of the wrong
        /// bitness surfaces as BadImageFormatException; neither appears at startup.
        /// </summary>
        public const string DllPath = "SR_API-x64.dll";
        /// <summary>
        /// Native calls return an int status, which callers compare with these values. Zero is
        /// success, and every error constant is negative. GetErrorMsg turns any of these codes into
        /// text.
        /// </summary>
        public const int SUCCESS = 0;
        /// <summary>
        /// The small codes from -3 to -11 cover memory, file and availability failures.
        /// GetSensorLicenseFeatures also returns -5 itself when its native call throws.
        /// </summary>
        public const int ERR_SR_API_MEMORY_ALLOCATION_FAILED = -3;                                      
        public const int ERR_SR_API_FILE_READ_FAILED = -4;
        public const int ERR_SR_API_FUNCTION_NOT_SUCCESSFUL = -5;
        public const int ERR_SR_API_FILE_WRITE_FAILED = -6;
        public const int ERR_SR_API_INVALID_FILENAME_OR_PATH = -8;
        public const int ERR_SR_API_INVALID_FILETYPE = -9;
        public const int ERR_SR_API_FIRMWARE_NOT_COMPATIBLE_WITH_SENSOR_SERIES = -10;
        public const int ERR_SR_API_FUNCTION_NOT_AVAILABLE = -11;

        /// <summary>
        /// The -1000 block covers API state and sensor handling: repeated initialization, sensor
        /// index limits, active and connected states, callback limits, missing parameter sets, IP
        /// and port values, and ROI and value ranges.
        /// </summary>
        public const int ERR_SR_API_ALREADY_INITALIZED = -1000;
        public const int ERR_SR_API_SENSOR_NUMBER_OUT_OF_RANGE = -1002;
        public const int ERR_SR_API_SENSOR_ACTIVE = -1003;
        public const int ERR_SR_API_SENSOR_NOT_ACTIVE = -1004;
        public const int ERR_SR_API_SENSOR_NOT_DISCONNECTED = -1005;
        public const int ERR_SR_API_SENSOR_NOT_CONNECTED = -1006;
        public const int ERR_SR_API_NR_USERCB_MAX = -1009;
        public const int ERR_SR_API_NOT_VALID_CB_TYPE = -1012;
        public const int ERR_SR_API_NO_MPAR_AVAILABLE = -1013;
        public const int ERR_SR_API_NO_SYSPAR_AVAILABLE = -1014;
        public const int ERR_SR_API_IP_OR_PORT_IS_ZERO = -1015;
        public const int ERR_SR_API_IP_IS_INVALID = -1016;
        public const int ERR_SR_API_WIDTH_IS_ZERO = -1017;
        public const int ERR_SR_API_HEIGHT_IS_ZERO = -1018;
        public const int ERR_SR_API_ORIGIN_X_RANGE_ERROR = -1019;
        public const int ERR_SR_API_ORIGIN_Y_RANGE_ERROR = -1020;
        public const int ERR_SR_API_NEGATIVE_SENSOR_INDEX_NOT_ALLOWED = -1021;
        public const int ERR_SR_API_SENSOR_INDEX_GREATER_THAN_MAX_SENSOR_SUPPORTED = -1023;
        public const int ERR_SR_API_VALUES_OUT_OF_RANGE = -1026;
        public const int ERR_SR_API_CALIBRATION_FILE_NOT_COMPATIBLE_WITH_SENSOR_SERIES = -1033;
        public const int ERR_SR_API_PARAMAETER_SET_NOT_INITIALIZED = -1046;
        public const int ERR_SR_API_CALIBRATION_FILE_NOT_PRESENT_ON_SENSOR = -1053;

        /// <summary>
        /// The -11000 block, prefixed ALG, starts with a GENERAL code at the round number and has
        /// specific codes counting down from it. The -12000 MSR, -13000 GEO and -14000 IPR blocks
        /// that follow use the same pattern.
        /// </summary>
        public const int ERR_SR_API_ALG_GENERAL = -11000;
        public const int ERR_SR_API_ALG_FILE_INPUT = -11001;
        public const int ERR_SR_API_ALG_FILE_OUTPUT = -11002;
        public const int ERR_SR_API_ALG_ASSERTION = -11003;
        public const int ERR_SR_API_ALG_DATA_TYPE_NOT_SUPPORTED = -11004;
        public const int ERR_SR_API_ALG_INVALID_PARAMETER_VALUE = -11005;
        public const int ERR_SR_API_ALG_DIVISION_BY_ZERO = -11006;

        public const int ERR_SR_API_MSR_GENERAL = -12000;
        public const int ERR_SR_API_MSR_XML_INVALID_FORMAT = -12001;
        public const int ERR_SR_API_MSR_INVALID_RESOLUTION = -12002;
        public const int ERR_SR_API_MSR_INVALID_NUMBER_OF_SENSORS = -12003;
        public const int ERR_SR_API_MSR_INVALID_SENSOR_ID = -12004;
        public const int ERR_SR_API_MSR_INVALID_ARTIFACT = -12005;
        public const int ERR_SR_API_MSR_POINT_CLOUD_DATA_INVALID = -12006;
        public const int ERR_SR_API_MSR_NOT_ENOUGH_SPHERES_DETECTED = -12007;
        public const int ERR_SR_API_MSR_TOO_MANY_SPHERES_DETECTED = -12008;
        public const int ERR_SR_API_MSR_INVALID_SPHERE_FIT = -12009;
        public const int ERR_SR_API_MSR_NO_PLANE_DETECTED = -12010;
        public const int ERR_SR_API_MSR_REGISTRATION_DATA_INVALID = -12011;
        public const int ERR_SR_API_MSR_INVALID_TRANSPORT_RESOLUTION = -12012;
        public const int ERR_SR_API_MSR_PART_NUMBER_INVALID = -12013;
        public const int ERR_SR_API_MSR_TRANSPORT_RESOLUTION_INVALID = -12014;
        public const int ERR_SR_API_MSR_ROI_WIDTH_INVALID = -12015;
        public const int ERR_SR_API_MSR_NUMBER_OF_PROFILES_INVALID = -12016;
        public const int ERR_SR_API_MSR_POINTCLOUD_SIZE_INVALID = -12017;
        public const int ERR_SR_API_MSR_NOT_ENABLED = -12018;
        public const int ERR_SR_API_MSR_SENSOR_FOV_TOO_SMALL = -12019;
        public const int ERR_SR_API_MSR_SENSOR_FOV_TOO_LARGE = -12020;
        public const int ERR_SR_API_MSR_INTENSITY_DATA_INVALID = -12021;
        public const int ERR_SR_API_MSR_LASERLINETHICKNESS_DATA_INVALID = -12022;
        public const int ERR_SR_API_MSR_NOT_MATCHING_PROFILE_NUMBER = -12023;

        public const int ERR_SR_API_GEO_GENERAL = -13000;
        public const int ERR_SR_API_GEO_INSUFFICIENT_DATA = -13001;

        public const int ERR_SR_API_IPR_GENERAL = -14000;
        public const int ERR_SR_API_IPR_INVALID_IMAGE_HEADER = -14001;
        public const int ERR_SR_API_IPR_INVALID_IMAGE_SIZE = -14002;

        /// <summary>
        /// The -20000 block reports individual parameter values. Each topic begins near a multiple
        /// of ten: ROI from -20001 to -20008, gain at -20010, exposure from -20020 to -20024, start
        /// trigger from -20030 to -20032, data trigger from -20040 to -20046, and so on through
        /// network, filter, z-map, calibration, smoothing and connection values.
        /// </summary>
        public const int ERR_SR_API_ROI_WIDTH_OUT_OF_RANGE = -20001;
        public const int ERR_SR_API_ROI_HEIGHT_OUT_OF_RANGE = -20002;
        public const int ERR_SR_API_ROI_WIDTH_GRANURALITY_INVALID = -20003;
        public const int ERR_SR_API_ROI_HEIGHT_GRANURALITY_INVALID = -20004;
        public const int ERR_SR_API_ROI_ORIGINX_GRANURALITY_INVALID = -20005;
        public const int ERR_SR_API_ROI_ORIGINX_OUT_OF_RANGE = -20006;
        public const int ERR_SR_API_ROI_ORIGINY_GRANURALITY_INVALID = -20007;
        public const int ERR_SR_API_ROI_ORIGINY_OUT_OF_RANGE = -20008;

        public const int ERR_SR_API_GAIN_OUT_OF_RANGE = -20010;
        public const int ERR_SR_API_EXPOSURE1_OUT_OF_RANGE = -20020;
        public const int ERR_SR_API_EXPOSURE2_OUT_OF_RANGE = -20021;
        public const int ERR_SR_API_EXPOSURE2_NOT_ENABLED = -20022;                         
        public const int ERR_SR_API_EXPOSURE_INDEX_NOT_SUPPORTED = -20023; 
        public const int ERR_SR_API_EXPOSURE_OUT_OF_RANGE = -20024;

        public const int ERR_SR_API_START_TRIGGER_SOURCE_OUT_OF_RANGE = -20030;
        public const int ERR_SR_API_START_TRIGGER_CONDITION_OUT_OF_RANGE = -20031;
        public const int ERR_SR_API_START_TRIGGER_ENABLE_OUT_OF_RANGE = -20032;

        public const int ERR_SR_API_DATA_TRIGGER_MODE_OUT_OF_RANGE = -20040;
        public const int ERR_SR_API_DATA_TRIGGER_SOURCE_OUT_OF_RANGE = -20041;
        public const int ERR_SR_API_DATA_TRIGGER_EDGE_OUT_OF_RANGE = -20042;
        public const int ERR_SR_API_DATA_TRIGGER_FREQUENCY_OUT_OF_RANGE = -20043;
        public const int ERR_SR_API_DATA_TRIGGER_DIVIDER_OUT_OF_RANGE = -20044;
        public const int ERR_SR_API_DATA_TRIGGER_DELAY_OUT_OF_RANGE = -20045;
        public const int ERR_SR_API_DATA_TRIGGER_DIRECTION_OUT_OF_RANGE = -20046;

        public const int ERR_SR_API_OUTPUT_CHANNEL_OUT_OF_RANGE = -20050;

        public const int ERR_SR_API_LASER_MODE_OUT_OF_RANGE = -20060; 
        public const int ERR_SR_API_LASER_BRIGHTNESS_OUT_OF_RANGE = -20061; 
        public const int ERR_SR_API_LASER_POWER_OUT_OF_RANGE = -20062;
        public const int ERR_SR_API_3D_LASER_LINE_THRESHOLD_OUT_OF_RANGE = -20063; 

        public const int ERR_SR_API_ACQUISITION_DATA_TYPE_INVALID = -20070;
        public const int ERR_SR_API_ACQUISITION_MODE_INVALID = -20071;
        public const int ERR_SR_API_NUMBER_OF_PROFILES_TO_CAPTURE_INVALID = -20080;
        public const int ERR_SR_API_PROFILE_PACKET_SIZE_INVALID = -20081;

        public const int ERR_SR_API_ZMAP_VERTICAL_RESOLUTION_OUT_OF_RANGE = -20090;
        public const int ERR_SR_API_ZMAP_LATERAL_RESOLUTION_OUT_OF_RANGE = -20091;

        public const int ERR_SR_API_IPADDRESS_INVALID = -20100;
        public const int ERR_SR_API_PORTNUMBER_INVALID = -20101;

        public const int ERR_SR_API_REFLECTIONFILTER_ENABLE_OUT_OF_RANGE = -20110;
        public const int ERR_SR_API_REFLECTIONFILTER_ALGORITHM_OUT_OF_RANGE = -20111;
        public const int ERR_SR_API_REFLECTIONFILTER_SEARCHAREA_OUT_OF_RANGE = -20112;
        public const int ERR_SR_API_REFLECTIONFILTER_SEARCHAREA_INVALID = -20113;

        public const int ERR_SR_API_ZMAP_WIDTH_INVALID = -20130;
        public const int ERR_SR_API_ZMAP_HEIGHT_INVALID = -20131;

        public const int ERR_SR_API_CALIBRATION_FILE_NOT_LOADED = -20150;

        public const int ERR_SR_API_SMOOTHEN_PRESET_INVALID = -20160;

        /// <summary>
        /// These are two distinct codes: -20170 names a timeout that occurred, and -20171 names a
        /// timeout value.
        /// </summary>
        public const int ERR_SR_API_CONNECTION_TIMEOUT = -20170;
        public const int ERR_SR_API_CONNECTION_TIMEOUT_INVALID = -20171;

        public const int ERR_SR_API_PART_NUMBER_INVALID = -20172;
        public const int ERR_SR_API_SENSOR_CONFIG_P_AND_HIGHACCURACCY = -20173;

        //SR_API_logging.h
        public const int ERR_LOG_FAILED_TO_CREATE_CONSOLESINK = -500100;
        /// <summary>
        /// The logging codes sit far outside the other ranges, from -500100 down to -500102. They
        /// belong to the logging calls grouped under the same header name near the end of the
        /// imports.
        /// </summary>
        public const int ERR_LOG_FAILED_TO_CREATE_FILESINK = -500101;
        public const int ERR_LOG_FAILED_TO_ADD_SINK = -500102;


        #endregion Constants
        #region Enumerations 
        /// <summary>
        /// The values are uint-backed and spaced by ten. Compare a status against the named members
        /// and not by order or arithmetic, since 1 through 9 match no member.
        /// </summary>
        public enum SensorConnectionStatus : uint
        {
            SensorClosed = 0,
            ConnectToSensor = 10,
            ConnectToSensorDelayed = 20,
            SensorConnected = 30
        }

        /// <summary>
        /// Passed to MSRCreateRegistrationFile. The values start at 1, so default(MSRMode) is 0 and
        /// matches no member.
        /// </summary>
        public enum MSRMode : uint
        {
            FOV                     = 1,
            MR                      = 2
        }

        /// <summary>
        /// Set and read through MSRSetZmapMergeMode and MSRGetZmapMergeMode. The Default member is
        /// 0, so a zero-initialized value reads as Default.
        /// </summary>
        public enum MSRMergeModeType : uint
        {
            MSRMergeModeType_Default    = 0,
            MSRMergeModeType_MinimumZ   = 1,
            MSRMergeModeType_MaximumZ   = 2,
            MSRMergeModeType_MinimumLLT = 3,
            MSRMergeModeType_MaximumLLT = 4
        }

        /// <summary>
        /// Argument of SetAcquisitionMode, and the value GetAcquisitionMode writes back.
        /// </summary>
        public enum AcquisitionMode : uint
        {
            Snapshot                    = 0,
            RepeatSnapshot              = 1,
        }
        /// <summary>
        /// The kind of data a callback delivers, passed as imageType to every image and point
        /// callback. The numbers differ from ImageAcquisitionType for the same names: ZMap is 10
        /// here but 4 there, and Profile is 1 here but 0 there. Never cast one enum to the other;
        /// map them by name. Invalid is 0xFFFFFFFF, the all-ones uint.
        /// </summary>
        public enum ImageDataType : uint
        {
            LiveImage                            = 0,
            Profile                              = 1,
            Intensity                            = 2,
            ProfileIntensityLaserLineThickness   = 3,
            ProfileIntensity                     = 9,
            ZMap                                 = 10,
            ZMapIntensity                        = 11,
            ZMapIntensityLaserLineThickness      = 12,
            PointCloud                           = 13,
            Invalid                              = 0xFFFFFFFF
        };

        /// <summary>
        /// Argument of SetImageAcquisitionType, numbered 0 to 8 without gaps. LiveImage is 7 here
        /// but 0 in ImageDataType. ZmapIntensity is spelled differently from
        /// ImageDataType.ZMapIntensity, which matters to any case-sensitive name mapping such as
        /// Enum.Parse.
        /// </summary>
        public enum ImageAcquisitionType : uint
        {
            Profile                                 = 0,
            Intensity                               = 1,
            ProfileIntensityLaserLineThickness      = 2,
            ProfileIntensity                        = 3,
            ZMap                                    = 4,
            ZmapIntensity                           = 5,
            ZMapIntensityLaserLineThickness         = 6,
            LiveImage                               = 7,
            PointCloud                              = 8,
        };

        /// <summary>
        /// No underlying type is given, so this enum is a signed int and can carry -1 for Unknown
        /// in both directions across the SmartXtract 3D data generation mode calls.
        /// </summary>
        public enum DataGeneration3DModeType
        {
            DataGeneration3DMode_Unknown               = -1,
            DataGeneration3DMode_Default               = 0,
            DataGeneration3DMode_TopEdgeOfLaserLine    = 1,
            DataGeneration3DMode_BottomEdgeOfLaserLine = 2,
        };

        /// <summary>
        /// Channel numbers are zero-based: Channel1 is 0 and Channel2 is 1 when passed to
        /// SetDigitalOutput.
        /// </summary>
        public enum DigitalOutput:uint
        {
            Channel1 = 0,
            Channel2 = 1,
        }
        /// <summary>
        /// Argument of SetDataTriggerMode, and the value GetDataTriggerMode writes back;
        /// FreeRunning is 0.
        /// </summary>
        public enum DataTriggerMode : uint
        {
            FreeRunning            = 0,
            Internal               = 1,
            External               = 2,
        };
        /// <summary>
        /// Value 3 is unused because QuadEncoder is 4. The values are not a dense index, so do not
        /// use them to size arrays or loop over sources.
        /// </summary>
        public enum DataTriggerSource : uint
        {
            Input1                  = 0,
            Input2                  = 1,
            Combined                = 2,
            QuadEncoder             = 4,
        }
        /// <summary>
        /// Argument of SetLaserMode. Zero selects the pulsed mode, so a zero-initialized value
        /// means PulsedMode.
        /// </summary>
        public enum LaserMode : uint
        {
            PulsedMode             = 0,
            ContinousMode          = 1,
        }
        /// <summary>
        /// Default and All both have the value 1, so they compare equal, and turning 1 back into a
        /// name may give either one. Value 2 has no member.
        /// </summary>
        public enum LogLevel : uint
        {
            None                    = 0,
            Default                 = 1,
            All                     = 1,                         //SR_LOG_ALL
            AllAndTimings           = 3,                         //SR_LOG_ALL | SR_LOG_TIMING	
            AllAndTimingsWithAlive  = 4,
            Verbose                 = 5
        }

        /// <summary>
        /// Passed as msgType to the status callback. It decides which group of SubMessageType names
        /// applies to the accompanying subMsgType.
        /// </summary>
        public enum MessageType:uint
        {
            Connection         = 1,
            Info               = 2,
            Error              = 3,
            Data               = 4,
        }
        /// <summary>
        /// Passed to SetMultiExposureMergeModeOptimalValue together with a UInt32 value, and
        /// returned together with that value by the getter.
        /// </summary>
        public enum MultiExposureMergeModeOptimalValueType:uint
        {
        	LaserLineThickness  = 0,
	        Intensity           = 1,	
        }
        /// <summary>
        /// Argument of SetMultiExposureMode. Merge is 0, so it is also what
        /// default(MultipleExposureMergeModeType) holds.
        /// </summary>
        public enum MultipleExposureMergeModeType:uint
        {
        	Merge                       = 0,
	        No_Merge                    = 1,
	        No_Merge_With_Prune         = 2,
	        HighAccuracy_Point_Selector = 3,
	        HighAccuracy_Profile_Selector = 4
        }
        /// <summary>
        /// Signed, with Unknown at -1 like DataGeneration3DModeType, so the getter can report a
        /// value outside the two real algorithms.
        /// </summary>
        public enum SmartXtractAlgorithmType : int
        {	
	        SmartXtractAlgorithm_Unknown			 = -1,
	        SmartXtractAlgorithm_SingleProfileAccuracy = 0,
	        SmartXtractAlgorithm_MultiProfileAccuracy  = 1,
        };

        /// <summary>
        /// Argument of SmoothImage, running from Minimal (0) to Maximum (4) without gaps.
        /// </summary>
        public enum SmoothingPreset:uint
        {
            Minimal         = 0,
            Light           = 1,
            Medium          = 2,
            Strong          = 3,
            Maximum         = 4,
        }

        /// <summary>
        /// Inputs are numbered from 0 here, while DataTriggerSource starts with Input1 = 0, so the
        /// same member name stands for different numbers in the two enums. None is the all-ones
        /// value 0xFFFFFFFF.
        /// </summary>
        public enum StartTriggerSource:uint
        {
            Input0          = 0,
            Input1          = 1,
            Input2          = 2,
            Input3          = 3,
            None            = 0xFFFFFFFF,
        }

        /// <summary>
        /// Values overlap across groups. The value 1 is Info_Status, Info_ApiInitialized,
        /// Info_StatusReply, Connection_SensorConnected and Data_Io at once, and 4 is both Info_Api
        /// and Error_Api. A subMsgType only has meaning together with the msgType it arrives with,
        /// so check msgType first. A switch on this enum alone cannot list those names as separate
        /// cases, because they are the same constant.
        /// </summary>
        public enum SubMessageType:uint
        {
            Info_Status                           = 1,
            Info_Api                               = 4,
            Info_ApiInitialized                    = 1,
            Info_StatusReply                       = 1,
            Info_ParameterReceived				   = 2, 
            Info_ParameterFlashRewritten		   = 3, 
            Info_ReflectionFilterSucccess		   = 5, 
            Info_CalibrationFileHeaderReceived	   = 11,
            Info_CalibrationFileDataReceived	   = 12,
            Error_SoftwareApplicationError          = 2,
            Error_HardwareApplicationError          = 3,
            Error_Api                              = 4,
            Error_CalibrationFileNoDataInFlash	   = 9,
            Error_CalibrationFileSendDataOverflow   = 10,
            Error_CalibrationFileHeaderCorrupt	   = 13,
            Error_CalibrationFileDataCorrupt	   = 14,
            Error_CalibrationFileDataInvalid	   = 15,
            Connection_SensorDisconnected         = 0,
            Connection_SensorConnected            = 1,
            Data_Io                               = 1,
            Data_SensorTemperature				   = 3,
            Data_SystemParameter				   = 10, 
            Data_MachineParameter				   = 11
        }

        /// <summary>
        /// FallingEdge is 0 and RisingEdge is 1, the reverse of the declaration order, and Both is
        /// 2. The start trigger condition and the external data trigger direction both use this
        /// enum.
        /// </summary>
        public enum TriggerEdgeMode : uint
        {
            RisingEdge              = 1,
            FallingEdge             = 0,
            Both                    = 2,
        }

        #endregion Enumerations

        #region Structures
        /// <summary>
        /// Smaller version of mar_cam.h cam_item Struct.
        /// PInvoke will marshal the class automatically into its structure representation
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class Sensor : IDisposable
        {
            /// <summary>
            /// Fields are laid out in declaration order and must match the native structure field
            /// for field. Adding, removing or reordering one shifts every later offset. cam_index
            /// is also the key SensorMarshaler caches native blocks under.
            /// </summary>
            public int cam_index;

            /// <summary>
            /// An inline buffer of 260 ANSI characters including the terminator, so at most 259
            /// characters survive; longer names are cut when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String name;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
            public String IPAdr;

            /// <summary>
            /// UInt16 covers the full TCP port range, 0 to 65535.
            /// </summary>
            public UInt16 portnum;

            public int command;

            /// <summary>
            /// Nine characters including the terminator, so at most 8 readable characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public String header;

            /// <summary>
            /// Holds a native address and its byte count. A Sensor built by MarshalNativeToManaged
            /// carries the address only, not the bytes behind it.
            /// </summary>
            public IntPtr pcamdata;

            public int camdatasize;        // size of imagedata

            public int dataavailable;
            public int connectionstate;

            public int tcp_handle;

            public int active;

            public int alive_time;

            public int archiv_active;
            public IntPtr archiv_handle;

            public int acknowledge;

            public IntPtr lut;

            /// <summary>
            /// A delegate field is marshaled as a function pointer. The delegate object must stay
            /// referenced from managed code for as long as native code may call it, because the
            /// pointer alone does not keep it alive.
            /// </summary>
            public Callback_UnknownCommand usercbf;

            /// <summary>
            /// Each of these arrays occupies a fixed 16 bytes in the native layout, four 32-bit
            /// ints inline.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = 4)]
            public int[] digio_out;

            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = 4)]
            public int[] digio_in;

            public int laser_status;

            public int laserlight;

            public int fps;
            public int tps;
            public float Temp;
            public int running;

            public void Dispose()
            {
                // Gets the shared marshaler through GetInstance, the same instance the runtime
                // uses, and passes this object to its CleanUpManagedData.
                var marshaler = SensorMarshaler.GetInstance(String.Empty) as SensorMarshaler;
                marshaler.CleanUpManagedData(this);
            }
        }
        #endregion

        /// <summary>
        /// Cdecl matches the calling convention of every import here. With CharSet.Ansi, msg
        /// arrives as a char* that the runtime copies into a new managed string before the handler
        /// runs. This delegate type is also what Initialize hands to native code, wrapped by
        /// StatusMessageCallbackWrapper.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int Callback_StatusMessage(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor,
            MessageType msgType,
            SubMessageType subMsgType,
            int msgData,
            string msg
            );

        /// <summary>
        /// Type of the Sensor.usercbf field. It receives only the Sensor, marshaled through
        /// SensorMarshaler like every other Sensor parameter.
        /// </summary>
        public delegate int Callback_UnknownCommand(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor
            );
        
        /// <summary>
        /// Managed form of the live image callback. LiveImageCallbackWrapper hands the handler a
        /// new array of height × width bytes, one per pixel, which the handler may keep after
        /// returning.
        /// </summary>
        public delegate int Callback_LiveImage(
            Sensor sensor,
            ImageDataType imageType,
            int originX,
            int height,
            int width,
            byte[] liveImage
            );

        /// <summary>
        /// The signature the native library calls. The image stays an IntPtr so that the wrapper
        /// can size and copy it, and the pointer is read only inside the wrapper.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int NativeCallback_LiveImage(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor,
            ImageDataType imageType,
            int originX,
            int height,
            int width,
            IntPtr liveImagePtr
            );

        /// <summary>
        /// Managed form. It receives three ushort planes of height × width each, zero-filled when
        /// the native pointer was null, plus extData of numExtData × height bytes.
        /// </summary>
        public delegate int Callback_PilImage(
            Sensor sensor,
            ImageDataType imageType,
            int originX,
            int height,
            int width,
            ushort[] profileImage,
            ushort[] intensityImage,
            ushort[] lltImage,
            int numExtData,
            byte[] extData
            );

        /// <summary>
        /// Native counterpart of Callback_PilImage. All planes and the extra data arrive as raw
        /// pointers, and their sizes are implied by height, width and numExtData.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int NativeCallback_PilImage(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor,
            ImageDataType imageType,
            int originX, 
            int height, 
            int width,
            IntPtr profileImagePtr, 
            IntPtr intensityImagePtr, 
            IntPtr lltImagePtr,
            int numExtData,
            IntPtr extDataPtr
            );
        /// <summary>
        /// Three 32-bit floats in declaration order, 12 bytes with no padding, since C# structs are
        /// laid out sequentially by default. CopyPointsUnsafe and the pinned-array calls depend on
        /// exactly this layout.
        /// </summary>
        public struct Point3d
        {
            public float X;
            public float Y;
            public float Z;
        };
        /// <summary>
        /// Managed point cloud form. Each per-point array has numPoints entries, while extData
        /// holds numExtData / 2 ushorts for each of numProfiles profiles.
        /// </summary>
        public delegate int Callback_PointCloud(
            Sensor senosr,
            ImageDataType imageType,
            int numPoints,
            int numProfiles,
            Point3d [] pointCloud,
            ushort [] intensity,
            ushort [] laserlinethickness,
            uint [] profileIndex,
            uint [] columnIndex,
            int numExtData,
            ushort [] extData
            );

        /// <summary>
        /// Native counterpart of Callback_PointCloud, with every array passed as a raw pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int NativeCallback_PointCloud(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor,
            ImageDataType imageType,
            int numPoints,
            int numProfiles,
            IntPtr pointCloud,
            IntPtr intensity,
            IntPtr laserlinethickness,
            IntPtr profileIndex,
            IntPtr columnIndex,
		    int numExtData,
		    IntPtr extData
        );

        /// <summary>
        /// Managed z-map form. zMap, intensityZmap and lltZmap are grids of height × width ushorts,
        /// and extdata holds numExtData / 2 ushorts per row for height rows.
        /// </summary>
        public delegate int Callback_ZilImage(
            Sensor sensor,
            ImageDataType imageType,
            int height,
            int width,
            float verticalRes,
            float horizontalRes,
            ushort[] zMap,
            ushort[] intensityZmap,
            ushort[] lltZmap,
            float startYPos,
            int numExtData,
            ushort[] extdata
            );

        /// <summary>
        /// Native counterpart. The two resolutions and startYPos pass through the wrapper
        /// unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int NativeCallback_ZilImage(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor,
            ImageDataType imageType,
            int height,
            int width,
            float verticalRes,
            float horizontalRes,
            IntPtr zMapPtr,
            IntPtr intensityZmapPtr,
            IntPtr lltZmapPtr,
            float startYPos,
            int numExtData,
            IntPtr extdataPtr
            );

        /// <summary>
        /// Managed form of the MSR callback. pointCloud, intensity, laserlinethickness,
        /// sensorIndex, profileIndex and pointIndex are parallel arrays of numPoints entries, and
        /// extMSRData holds numMSRExtData / 2 ushorts per point.
        /// </summary>
        public delegate int Callback_MsrImage(
            Sensor sensor,
            ImageDataType imageType,
            int numPoints,
            Point3d [] pointCloud,
            ushort [] intensity,
            ushort [] laserlinethickness,
            uint [] sensorIndex,
            uint [] profileIndex,
            uint [] pointIndex,
            int numMSRExtData,
            ushort [] extMSRData
            );

        /// <summary>
        /// Native counterpart of Callback_MsrImage, with every array passed as a raw pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int NativeCallback_MsrPointCloud(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
            Sensor sensor,
            ImageDataType imageType,
            int numPoints,
            IntPtr pointCloud,
            IntPtr intensity,
            IntPtr laserlinethickness,
            IntPtr sensorIndex,
            IntPtr profileIndex,
            IntPtr pointIndex,
            int numMSRExtData,
            IntPtr extMSRData
            );

        /// <summary>
        /// A sequential struct passed by value inside an array to MSRCreateRegistrationFile. Its
        /// three strings are inline 260-character buffers holding at most 259 characters each. The
        /// points field is copied only as an address, so the buffer behind it must stay fixed until
        /// the native call returns.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MSRSensorPackage
        {
            public IntPtr points; // pinned Point3d buffer of sizeOfPointCloud points
            /// <summary>
            /// Counts Point3d entries, not bytes; 1000 points occupy 12000 bytes.
            /// </summary>
            public int sizeOfPointCloud;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string partNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string modelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string serialNumber;
            public float transportResolution;
            public int numberOfProfiles;
            public int roiWidth;
        };
        
        #region Internal Functions

		// SR_API_Initialize
		// NOTE: This function must be called before all other PI-API functions, and 
		// before any other thread is running.

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_Initalize")]
        static extern int Initialize_(Callback_StatusMessage callback);
        /// <summary>
        /// The static delegate fields are left set after this call, so the wrapper delegates stay
        /// reachable.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_Exit")]
        public static extern int Exit();
        /// <summary>
        /// The version text is read from the returned pointer by OutStringMarshaler, and no buffer
        /// is passed in.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetAPIVersion")]
        public static extern int GetApiVersion(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+OutStringMarshaler")]
                  out string version);
        /// <summary>
        /// Turns any status code listed above into text, using the same out-string marshaling as
        /// GetApiVersion.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetErrorMsg")]
        public static extern int GetErrorMsg(
                  int errorCode,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+OutStringMarshaler")]
                  out string errMsg);
        /// <summary>
        /// The Register*_ entry points are private. Callers go through the public Register*
        /// methods, which keep the native delegate alive in a static field.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_RegisterLiveImageCB")]
        static extern int RegisterLiveImageCB_(NativeCallback_LiveImage callback);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_RegisterPilImageCB")]
        static extern int RegisterPilImageCB_(NativeCallback_PilImage callback);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_RegisterPointCloudCB")]
        static extern int RegisterPointCloudCB_(NativeCallback_PointCloud callback);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_RegisterZilImageCB")]
        static extern int RegisterZilImageCB_(NativeCallback_ZilImage callback);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_RegisterMSRPointCloudCB")]
        static extern int RegisterMsrPointCloudCB_(NativeCallback_MsrPointCloud callback);

        /// <summary>
        /// connectionTimeoutS is a whole number of seconds. The native block for this cam_index
        /// holds whatever the Sensor's fields contained at its first marshal, so set them before
        /// the first call that uses that index.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_ConnectSensor")]
        public static extern int ConnectSensor(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]                         
                  Sensor sensor,
                  int connectionTimeoutS);

        /// <summary>
        /// Uses the same cached native block as ConnectSensor for this cam_index.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_DisconnectSensor")]
        public static extern int DisconnectSensor(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor);
        /// <summary>
        /// Arguments come in the order originX, width, originY, height, which pairs each origin
        /// with its extent. GetSensorOrigin, by contrast, returns originX and then originY.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetROI")]
        public static extern int SetROI(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")] 
                  Sensor sensor, 
                  int originX, 
                  int width, 
                  int originY, 
                  int height);
        /// <summary>
        /// Returns the four values in the same order SetROI takes them.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetROI")]
        public static extern int GetROI(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")] 
                  Sensor sensor, 
                  out int originX, 
                  out int width, 
                  out int originY, 
                  out int height);
        /// <summary>
        /// UnmanagedType.Bool is the 4-byte Win32 BOOL, so false is sent as 0 and true as 1.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXpress")]
        public static extern int SetSmartXpress(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]         
                  bool enable);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSmartXpress")]
        public static extern int GetSmartXpress(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  out bool enable);
        /// <summary>
        /// The path is passed as a null-terminated ANSI char*. Characters outside the ANSI code
        /// page are replaced during conversion.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXpressConfiguration")]
        public static extern int SetSmartXpressConfiguration(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String configurationFilePath);

        //int 	SR_API_GetSmartXpressConfiguration (const SR_API_Sensor *sensor, char *configurationFilePath, int bufferLength)
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSmartXpressConfiguration")]
        unsafe static extern int GetSmartXpressConfiguration_(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder configurationFilePath,
                  int bufferLength);
        
        /// <summary>
        /// No MarshalAs is given, but the P/Invoke default for a bool parameter is also the 4-byte
        /// BOOL, so this matches the explicitly attributed calls.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_EnableSmartXtract")]
        public static extern int EnableSmartXtract(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  bool enable);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_IsEnabledSmartXtract")]
        public static extern int IsEnabledSmartXtract(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out bool enable);
        
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_ArchiveSmartXtractData")]
        public static extern int ArchiveSmartXtractData(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String filename);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_DisableArchiveSmartXtractData")]
        public static extern int DisableArchiveSmartXtractData(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXtractPreset")]
        public static extern int SetSmartXtractPreset(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String filename);
        /// <summary>
        /// mode is an int-backed enum, so -1 (Unknown) can pass in either direction.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXtract3DDataGenerationMode")]
        public static extern int SetSmartXtract3DDataGenerationMode(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  DataGeneration3DModeType mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSmartXtract3DDataGenerationMode")]
        public static extern int GetSmartXtract3DDataGenerationMode(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out DataGeneration3DModeType mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXtractAlgorithm")]
        public static extern int SetSmartXtractAlgorithm(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  SmartXtractAlgorithmType mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSmartXtractAlgorithm")]
        public static extern int GetSmartXtractAlgorithm(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out SmartXtractAlgorithmType mode);

        /// <summary>
        /// Writes two step values, the X granularity and then the Y granularity, in that order.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorGranularity")]
        public static extern int GetSensorGranularity(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int roiGranularityX,
                  out int roiGranularityY);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorMaxDimensions")]
        public static extern int GetSensorMaxDimensions(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int width,
                  out int height);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorOrigin")]
        public static extern int GetSensorOrigin(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int originX,
                  out int originY);
        /// <summary>
        /// expIndex selects the exposure slot being set. Times are whole microseconds, so 1.5 ms is
        /// passed as 1500.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetExposureTime")]
        public static extern int SetExposureTime(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  int expIndex,
                  int expTimeMicroS);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetExposureTime")]
        public static extern int GetExposureTime(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  int expIndex,
                  out int expTimeMicroS);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetNumberOfExposureTimes")]
        public static extern int SetNumberOfExposureTimes(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  int numberOfExposureTimes);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetNumberOfExposureTimes")]
        public static extern int GetNumberOfExposureTimes(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int numberOfExposureTimes);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetMultiExposureMode")]
        public static extern int SetMultiExposureMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  MultipleExposureMergeModeType multiExposureMergeMode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetMultiExposureMode")]
        public static extern int GetMultiExposureMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out MultipleExposureMergeModeType multiExposureMergeMode);
        /// <summary>
        /// The setter takes the kind of value and the value together. The getter returns both, so a
        /// read also tells which measure the number refers to.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetMultiExposureMergeModeOptimalValue")]
        public static extern int SetMultiExposureMergeModeOptimalValue(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  MultiExposureMergeModeOptimalValueType optimalValueType,
                  UInt32 optimalValue);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetMultiExposureMergeModeOptimalValue")]
        public static extern int GetMultiExposureMergeModeOptimalValue(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out MultiExposureMergeModeOptimalValueType optimalValueType,
                  out UInt32 optimalValue);
        /// <summary>
        /// enable and gainValue travel together in one call, and gainValue is passed even when
        /// enable is false.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetGain")]
        public static extern int SetGain(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool enable,
                  int gainValue);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetGain")]
        public static extern int GetGain(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  out bool enable,
                  out int gainValue);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetPrefilterDefault")]
        public static extern int SetPrefilterDefault(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]   
                  Sensor sensor);
        /// <summary>
        /// min and max are signed 16-bit values, so nothing above 32767 can be passed.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetPrefilterLaserLineThickness")]
        public static extern int SetPrefilterLaserLineThickness(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int16 min,
                  Int16 max);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetPrefilterLaserLineThickness")]
        public static extern int GetPrefilterLaserLineThickness(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int16 min,
                  out Int16 max);
        /// <summary>
        /// The order is source, enable, condition. condition uses TriggerEdgeMode, where
        /// FallingEdge is 0.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetStartTrigger")]
        public static extern int SetStartTrigger(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StartTriggerSource source,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool enable,
                  TriggerEdgeMode condition);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetStartTrigger")]
        public static extern int GetStartTrigger(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out StartTriggerSource source,
                  [MarshalAs(UnmanagedType.Bool)]
                  out bool enable,
                  out TriggerEdgeMode condition);
        /// <summary>
        /// outputChannel and enable are plain Int32 values here, not the DigitalOutput enum or a
        /// bool.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetReadyForAcquisitionStatus")]
        public static extern int SetReadyForAcquisitionStatus(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 outputChannel,
                  Int32 enable);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetReadyForAcquisitionStatus")]
        public static extern int GetReadyForAcquisitionStatus(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 outputChannel,
                  out Int32 enable);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetDataTriggerMode")]
        public static extern int SetDataTriggerMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  DataTriggerMode mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetDataTriggerMode")]
        public static extern int GetDataTriggerMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out DataTriggerMode mode);
        /// <summary>
        /// The frequency is a whole number of hertz.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetDataTriggerInternalFrequency")]
        public static extern int SetDataTriggerInternalFrequency(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  int internalFrequencyHz);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetDataTriggerInternalFrequency")]
        public static extern int GetDataTriggerInternalFrequency(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int internalFrequencyHz);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetDataTriggerExternalTriggerSource")]
        public static extern int SetDataTriggerExternalTriggerSource(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  DataTriggerSource externalTriggerSource);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetDataTriggerExternalTriggerSource")]
        public static extern int GetDataTriggerExternalTriggerSource(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out DataTriggerSource externalTriggerSource);
        /// <summary>
        /// Divider, delay and direction are set together in one call. The direction reuses
        /// TriggerEdgeMode.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetDataTriggerExternalTriggerParameters")]
        public static extern int SetDataTriggerExternalTriggerParameters(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 triggerDivider,
                  Int32 triggerDelay,
                  TriggerEdgeMode triggerDirection);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetDataTriggerExternalTriggerParameters")]
        public static extern int GetDataTriggerExternalTriggerParameters(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int32 triggerDivider,
                  out Int32 triggerDelay,
                  out TriggerEdgeMode triggerDirection);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetExternalTriggerRate")]
        public static extern int GetExternalTriggerRate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int32 externalTriggerRateHz);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetLaserPower")]
        public static extern int SetLaserPower(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool power);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetLaserPower")]
        public static extern int GetLaserPower(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  out bool power);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetLaserMode")]
        public static extern int SetLaserMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor, 
                  LaserMode mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetLaserMode")]
        public static extern int GetLaserMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor, 
                  out LaserMode mode);
        /// <summary>
        /// The brightness is an integer percentage.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetLaserBrightness")]
        public static extern int SetLaserBrightness(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 laserBrightnessPercent);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetLaserBrightness")]
        public static extern int GetLaserBrightness(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int32 laserBrightnessPercent);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_LoadParameterSetFromFile")]
        public static extern int LoadParameterSetFromFile(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String fileName);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SendParameterSetToSensor")]
        public static extern int SendParameterSetToSensor(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SaveParameterSet")]
        public static extern int SaveParameterSet(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String fileName);
        /// <summary>
        /// Expects ImageAcquisitionType numbering, while callbacks later report ImageDataType,
        /// which numbers the same names differently.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetImageAcquisitionType")]
        public static extern int SetImageAcquisitionType(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  ImageAcquisitionType imageAcquisitionType);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetImageAcquisitionType")]
        public static extern int GetImageAcquisitionType(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out ImageAcquisitionType imageAcquisitionType);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetAcquisitionMode")]
        public static extern int SetAcquisitionMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  AcquisitionMode acquisitionMode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetAcquisitionMode")]
        public static extern int GetAcquisitionMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out AcquisitionMode acquisitionMode);
        /// <summary>
        /// The count is a UInt32, so no negative count can be passed.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetNumberOfProfilesToCapture")]
        public static extern int SetNumberOfProfilesToCapture(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  UInt32 numberOfProfiles);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetNumberOfProfilesToCapture")]
        public static extern int GetNumberOfProfilesToCapture(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out UInt32 numberOfProfiles);
        /// <summary>
        /// exposureIndex selects the exposure slot, as in SetExposureTime.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_Set3DLaserLineBrightnessThreshold")]
        public static extern int Set3DLaserLineBrightnessThreshold(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 exposureIndex,
                  Int32 threshold);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_Get3DLaserLineBrightnessThreshold")]
        public static extern int Get3DLaserLineBrightnessThreshold(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 exposureIndex,
                  out Int32 threshold);
        /// <summary>
        /// algorithm and preset are passed as plain Int32 codes, alongside a 4-byte BOOL enable.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetReflectionFilter")]
        public static extern int SetReflectionFilter(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool enable,
                  Int32 algorithm,
                  Int32 preset);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetReflectionFilter")]
        public static extern int GetReflectionFilter(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  out bool enable,
                  out Int32 algorithm,
                  out Int32 preset);
        /// <summary>
        /// Binds the same native entry point as SetSmartXccelerate, so the two differ only in their
        /// managed name. The Obsolete attribute makes the compiler warn at each use of this one.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXccelerate")]
        [Obsolete("This function call is deprecated, Please use SetSmartXccelerate instead.")]
        public static extern int SetSmartXCellerate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool smartXccelerate);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXccelerate")]
        public static extern int SetSmartXccelerate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool smartXccelerate);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSmartXccelerate")]
        public static extern int GetSmartXccelerate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)]
                  out bool smartXccelerate);
        /// <summary>
        /// Returns the scan rate in hertz and a trigger overflow value in one call.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetScanRate")]
        public static extern int GetScanRate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int32 scanRateHz,
                  out Int32 triggerOverflow);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetMaximumScanRate")]
        public static extern int GetMaximumScanRate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int32 maxScanRateHz);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetTransmissionRate")]
        public static extern int GetTransmissionRate(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out Int32 transmissionRateHz);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetPacketSize")]
        public static extern int SetPacketSize(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  UInt32 packetSize);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetPacketSize")]
        public static extern int GetPacketSize(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out UInt32 packetSize);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetPacketTimeOut")]
        public static extern int SetPacketTimeOut(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  UInt32 packetTimeOut);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetPacketTimeOut")]
        public static extern int GetPacketTimeOut(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out UInt32 packetTimeOut);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_StartAcquisition")]
        public static extern int StartAcquisition(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_StopAcquisition")]
        public static extern int StopAcquisition(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetMetaDataExportEnabled")]
        public static extern int SetMetaDataExportEnabled(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)] bool metadata);
        /// <summary>
        /// temperature is a 32-bit float written by the native call.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorTemperature")]
        public static extern int GetSensorTemperature(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out float temperature);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_LoadCalibrationDataFromFile")]
        public static extern int LoadCalibrationDataFromFile(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String fileName);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_LoadCalibrationDataFromSensor")]
        public static extern int LoadCalibrationDataFromSensor(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor);
        /// <summary>
        /// available is written back through a 4-byte BOOL.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_IsCalibrationDataAvailableOnSensor")]
        public static extern int IsCalibrationDataAvailableOnSensor(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.Bool)] 
                  out bool available);
        /// <summary>
        /// Private entry point. The public CreatePointCloudSingleProfile pins the Point3d array and
        /// passes its address as pointCloud. profileData is passed as a pointer to its first
        /// ushort, and no length travels with it.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_CreatePointCloudSingleProfile")]
        unsafe static extern int CreatePointCloudSingleProfile_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  ushort[] profileData,
                  Int32 originX,
                  Int32 width,
                  IntPtr pointCloud);        
        /// <summary>
        /// Like the single-profile call, with a height for several profiles. The output address
        /// belongs to a Point3d[,] that is laid out row by row.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_CreatePointCloudMultipleProfile")]
        unsafe static extern int CreatePointCloudMultipleProfile_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  ushort[] profileData,
                  Int32 originX,
                  Int32 width,
                  Int32 height,
                  IntPtr pointCloud);
        /// <summary>
        /// Works on the Point3d buffer at pointCloud, whose extent is given by width and height.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_ApplyTransportResolution")]
        unsafe static extern int ApplyTransportResolution_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  IntPtr pointCloud,
                  Int32 width,
                  Int32 height);
        /// <summary>
        /// Takes no Sensor, and size arrives exactly as the wrapper received it.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_ApplyTransportResolutionOffset")]
        unsafe static extern int ApplyTransportResolutionOffset_(float xCoordinateOffset, IntPtr pointCloud, int size);

        /// <summary>
        /// Computes the z-map width and the field-of-view values from an ROI and the two
        /// resolutions, without any image data.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetZmapDimensions")]
        public static extern int GetZmapDimensions(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  Int32 originX,
                  Int32 width,
                  float lateralResolution,
                  float verticalResolution,
                  out UInt32 zMapWidth,
                  out float fovRange,
                  out float fovStartPos,
                  out float fovEndPos);
        /// <summary>
        /// All six arrays are allocated by the caller and passed as pointers to their ushort
        /// elements. The [In, Out] arrays zMap, intensityZMap and lltZmap make native writes
        /// visible to the caller after the call, and zmapWidth returns the width the native side
        /// produced.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_CreateZMap")]
        public static extern int CreateZMap(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  UInt32 originX, 
                  UInt32 width, 
                  UInt32 height,
                  float lateralResolution,
                  float verticalResolution,
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  ushort[] profile,
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  ushort[] intensity,
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  ushort[] llt,
                  out UInt32 zmapWidth,
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [In, Out] ushort[] zMap, 
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [In, Out] ushort[] intensityZMap, 
                  [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [In, Out] ushort[] lltZmap);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetZmapResolution")]
        public static extern int SetZmapResolution(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  float lateralResolution,
                  float verticalResolution);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetZmapResolution")]
        public static extern int GetZmapResolution(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out float lateralResolution,
                  out float verticalResolution);
        /// <summary>
        /// The measurement range comes back as two integers, min and then max.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetMeasurementRange")]
        public static extern int GetMeasurementRange(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int min,
                  out int max);
        /// <summary>
        /// The tilt angle is given in degrees as a float, and the yaw pair below uses the same
        /// unit.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetTiltCorrectionPitch")]
        public static extern int SetTiltCorrectionPitch(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  float degree);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetTiltCorrectionPitch")]
        public static extern int GetTiltCorrectionPitch(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out float degree);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetTiltCorrectionYaw")]
        public static extern int SetTiltCorrectionYaw(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  float degree);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetTiltCorrectionYaw")]
        public static extern int GetTiltCorrectionYaw(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out float degree);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetTransportResolution")]
        public static extern int SetTransportResolution(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  float transportResolution);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetTransportResolution")]
        public static extern int GetTransportResolution(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out float transportResolution);

        //SR_API_Msr.h
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_CreateRegistrationFile")]
        public static extern int MSRCreateRegistrationFile(int numberOfSensors, MSRMode msrMode, MSRSensorPackage[] package,
            string registrationArtifactFilePath, string msrFilePath, ref double sensorScores, ref double globalScore, ref int numberOfWarnings);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_GetRegistrationWarnings")]
        public static extern int MSRGetRegistrationWarnings(ref string[,] warnings);
        /// <summary>
        /// bool uses the default 4-byte BOOL marshaling.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_EnableRegistration")]
        public static extern int MSREnableRegistration(bool enable);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_LoadRegistrationFile")]
        public static extern int MSRLoadRegistrationFile(string filePath);
        /// <summary>
        /// The MSR z-map setter takes three doubles and no Sensor, while MSRGetZmapResolution reads
        /// the three values for a given Sensor.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_SetZmapResolution")]
        public static extern int MSRSetZmapResolution(double transportResolution, double lateralResolution, double verticalResolution);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_GetZmapResolution")]
        public static extern int MSRGetZmapResolution([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")] Sensor sensor, out double transportResolution, out double lateralResolution, out double verticalResolution);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_CheckSettings")]
        public static extern int MSRCheckSettings();
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_SetZmapMergeMode")]
        public static extern int MSRSetZmapMergeMode(MSRMergeModeType mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MSR_GetZmapMergeMode")]
        public static extern int MSRGetZmapMergeMode(out MSRMergeModeType mode);
        //SR_API_Filter.h
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MeanFilter")]
        public static extern int MeanFilter(
                  UInt32 kernelSizeX,
                  UInt32 kernelSizeY,
                  UInt32 excludeZeros,
                  UInt32 imageWidth,
                  UInt32 imageHeight,
                  [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [Out] UInt16[] inputData,
                  [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [Out] UInt16[] resultData);

        /// <summary>
        /// Same shape as MeanFilter: kernel sizes, an excludeZeros flag passed as UInt32, image
        /// width and height, then input and result buffers of imageWidth × imageHeight ushorts
        /// each. Both arrays carry [In] and [Out], so results written into resultData are visible
        /// to the caller.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_MedianFilter")]
        public static extern int MedianFilter(
                  UInt32 kernelSizeX,
                  UInt32 kernelSizeY,
                  UInt32 excludeZeros,
                  UInt32 imageWidth,
                  UInt32 imageHeight,
                  [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [Out] UInt16[] inputData,
                  [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [Out] UInt16[] resultData);

        /// <summary>
        /// outlierHeight and neighbourRatio are the parameters added beyond MedianFilter's set, and
        /// the buffers are handled the same way.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_OutlierFilter_2DHeight")]
        public static extern int OutlierFilter_2DHeight(
                  UInt32 kernelSizeX,
                  UInt32 kernelSizeY,
                  UInt32 outlierHeight,
                  double neighbourRatio,
                  UInt32 imageWidth,
                  UInt32 imageHeight,
                  [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [Out] UInt16[] inputData,
                  [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  [Out] UInt16[] resultData);

        /// <summary>
        /// data is both input and output, width × height ushorts, so the image is replaced in the
        /// caller's array.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SmoothImage")]
        public static extern int SmoothImage(
                  [In] [Out] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)]
                  UInt16[] data,
                  UInt32 width,
                  UInt32 height,
                  SmoothingPreset preset);


        /// <summary>
        /// Private. The wrapper supplies two 512-character StringBuilder buffers, one for the model
        /// name and one for the part number.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorModelName")]
        unsafe static extern int GetSensorModelName_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder modelName,
                  StringBuilder partNumber);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorPartNumber")]
        unsafe static extern int GetSensorPartNumber_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder partNumber);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorPartNumberRevision")]
        static extern int GetSensorPartNumberRevision(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out UInt16 partNumberRevision);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorSerialNumber")]
        unsafe static extern int GetSensorSerialNumber_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder serialNumber);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorFirmwareVersion")]
        unsafe static extern int GetSensorFirmwareVersion_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder version);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorMacAddress")]
        unsafe static extern int GetSensorMacAddress_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder macAddress);
        /// <summary>
        /// The subnet mask, gateway and IP address are passed as ANSI strings, and the matching
        /// getters go through the StringBuilder wrappers further down.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSensorSubnetMask")]
        public static extern int SetSensorSubnetMask(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  string subnetMask);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorSubnetMask")]
        unsafe static extern int GetSensorSubnetMask_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder subnetMask);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSensorNetworkGateway")]
        public static extern int SetSensorNetworkGateway(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  string gateway);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorNetworkGateway")]
        unsafe static extern int GetSensorNetworkGateway_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  StringBuilder gateway);
        /// <summary>
        /// The address and port change together, and the port is a UInt16 as in Sensor.portnum.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_ChangeSensorIpAddress")]
        public static extern int ChangeSensorIpAddress(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)] 
                  string ipAddress,
                  UInt16 portNumber);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_UpdateSensorFirmware")]
        public static extern int UpdateSensorFirmware(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [MarshalAs(UnmanagedType.LPStr)]
                  String fileName);
        /// <summary>
        /// channel is the zero-based DigitalOutput, and enable is a 4-byte BOOL.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetDigitalOutput")]
        public static extern int SetDigitalOutput(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  DigitalOutput channel,
                  [MarshalAs(UnmanagedType.Bool)]
                  bool enable);        
        //SR_API_logging.h
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_EnableFileLogging")]
        public static extern int EnableFileLoggging(bool enable, string folderPath);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_EnableConsoleLogging")]
        public static extern int EnableConsoleLogging(bool enable);

        /// <summary>
        /// mode is a plain int, with no enum to restrict it.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_SetSmartXactMode")]
        public static extern int SetSmartXactMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  int mode);
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSmartXactMode")]
        public static extern int GetSmartXactMode(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  out int mode);
        /// <summary>
        /// Private. The wrapper first calls GetSensorNumberOfLicenseFeatures and passes on the
        /// count and per-string buffer size it returned. A string[] marked [In, Out] is marshaled
        /// as an array of char* buffers, and the strings are rebuilt from those buffers after the
        /// call.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorLicenseFeatures")]
        unsafe static extern int GetSensorLicenseFeatures_(
		    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [In, Out]
                  string[] outFeatures,
                  UInt32 numberOfFeatures,
                  UInt32 bufferSize);
        /// <summary>
        /// Reports how many feature strings exist and how large a buffer each one needs.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "SR_API_GetSensorNumberOfLicenseFeatures")]
        static extern int GetSensorNumberOfLicenseFeatures(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Zendadex.Api+SensorMarshaler")]
                  Sensor sensor,
                  [Out] out UInt32 numberOfFeatures,
                  [Out] out UInt32 bufferSize);

        #endregion Internal Functions

        
        /// <summary>
        /// With sequential layout and default packing, four bytes of padding follow ProfileNb, so
        /// TimeStamp sits at offset 16 and the whole record is 64 bytes; keep the fields in this
        /// order. Worked timestamp: an upper word of 12 and a lower word of 66777600 mean 12 s plus
        /// 66777600 / 133555200 = 0.5 s, which is 12.5 s.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MetaData
        {
          public UInt32 StartTriggerNb;			//!< Start trigger index of the profile
          		                                //!< Valid only when
						                        //!< SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
                                                //!< Reset only when start trigger is present
                                                //!< Not available in MGMT Packets
	      public UInt32 DataTriggerNb;		    //!< Data trigger index of the profile
						                        //!< Valid only when
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
                                                //!< Not available in MGMT Packets
	      public UInt32 ProfileNb;			    //!< Profile index of the profile
						                        //!< Valid only when
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
                                                //!< Overflow resistant
                                                //!< Reset only when start trigger is present
                                                //!< Not available in MGMT Packets
          public UInt64 TimeStamp;                //!< Upper 32 bit counter:
                                                //!<   1 count equals 1s
                                                //!< Lower 32 bit counter:
                                                //!<   1 count equals 1/133555200s
                                                //!< Not available in MGMT Packets
          public UInt64 TimeStampSequence;        //!< This originally contained the sequence number, however
                                                //!< we changed it to the systems time as we need exactly
                                                //!< this. The sequence number is replaced by DataTriggerNb.
	      public UInt32 Input_0_State;				//!< Digital input 0 state:
						                        //!<   0 -> Low
						                        //!<   1 -> High
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
          public UInt32 Input_1_State;			//!< Digital input 1 state:
						                        //!<   0 -> Low
						                        //!<   1 -> High
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
          public Int32 QuadStepCountFiltered;        //!< The quadrature encoder count values with 2 EncA cycles for low speed apllications (8Hz to 512Hz)
                                                    //!< with 8 EncA cycles for high speed apllications (512Hz to 32000Hz)
                                                    //!< Only avaiable while QuadStepCounterFilter is enabled
						                            //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
          public Int32 QuadStepCountRaw;             //!< The quadrature encoder count values with 1 cycle of EncA */
                                                    //!< Only avaiable while QuadStepCounterFilter is disabled
                                                    //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
          public UInt32 TriggerOverflow;		    //!< Overflow of the external data trigger.
						                        //!< Valid only when
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
		                                        //!< Reset only when start trigger is present
          public UInt32 OutputStatus;			    //!< Actual status of the outputs:
						                        //!<   Bit 0: Channel 1
						                        //!<   Bit 1: Channel 2
						                        //!<   Bit 2: Channel 3
						                        //!<   Bit 3: Channel 4
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
          public UInt32 DataTriggerOverflowCnt; 	//!< Overflow count of the data triggers. It is counted
						                        //!< how many trigger came while the laser is active.
						                        //!< Valid only when SR_API_acquisitionMode is SR_CALIBRATION_SNAPSHOT (0)
                                                //!< Reset only when start trigger is present
        };
        
        #region Wrapper Functions
        /// <summary>
        /// Keeps the caller's handler and a wrapper delegate in static fields before handing the
        /// wrapper to native code. The static reference stops the delegate from being collected
        /// while the native library holds its function pointer.
        /// </summary>
        public static int Initialize(Callback_StatusMessage callback)
        {
            // Set before the native call, so a status message that arrives during initialization
            // already finds the handler.
            _statusMessageCallback = callback;
            // The method group creates a new delegate object, and this field keeps it alive for as
            // long as the native side may call it.
            _nativeStatusMessageCallback = StatusMessageCallbackWrapper;
            return Api.Initialize_(_nativeStatusMessageCallback);
        }

        /// <summary>
        /// These hold the wrapper delegates given to native code, and each field keeps its delegate
        /// alive after the Register* call returns. Registering again replaces the field, so the
        /// previous delegate becomes collectable.
        /// </summary>
        static Api.NativeCallback_LiveImage _nativeLiveImageCallback;
        static Api.NativeCallback_PilImage _nativePilImageCallback;
        static Api.NativeCallback_PointCloud _nativePointCloudCallback;
        static Api.NativeCallback_ZilImage _nativeZilImageCallback;
        static Api.NativeCallback_MsrPointCloud _nativeMsrPointCloudCallback;
        static Api.Callback_StatusMessage _nativeStatusMessageCallback;

        /// <summary>
        /// The caller's handlers, invoked by the wrappers. Each kind holds one handler, so a second
        /// registration replaces the first.
        /// </summary>
        static Api.Callback_StatusMessage _statusMessageCallback;
        static Api.Callback_LiveImage _liveImageCallback;
        static Api.Callback_PilImage _pilImageCallback;
        static Api.Callback_ZilImage _zilImageCallback;
        static Api.Callback_PointCloud _pointCloudCallback;
        static Api.Callback_MsrImage _msrPointCloudCallback;
        


        /// <summary>
        /// Every Register* method follows this pattern: keep the handler, keep a new wrapper
        /// delegate, then register the wrapper with native code and return its status. The handler
        /// field is set even when the native call fails.
        /// </summary>
        public static int RegisterLiveImageCB(Callback_LiveImage callback)
        {
            _liveImageCallback = callback;
            _nativeLiveImageCallback = LiveImageCallbackWrapper;
            return RegisterLiveImageCB_(_nativeLiveImageCallback);
        }

        public static int RegisterPilImageCB(Callback_PilImage callback)
        {
            _pilImageCallback = callback;
            _nativePilImageCallback = PilImageCallbackWrapper;
            return RegisterPilImageCB_(_nativePilImageCallback);
        }

        /// <summary>
        /// This wrapper turns raw points into Point3d values through CopyPointsUnsafe before the
        /// handler sees them.
        /// </summary>
        public static int RegisterPointCloudCB(Callback_PointCloud callback)
        {
            _pointCloudCallback = callback;
            _nativePointCloudCallback = PointCloudCallbackWrapper;
            return RegisterPointCloudCB_(_nativePointCloudCallback);
        }

        public static int RegisterZilImageCB(Callback_ZilImage callback)
        {
            _zilImageCallback = callback;
            _nativeZilImageCallback = ZilImageCallbackWrapper;
            return RegisterZilImageCB_(_nativeZilImageCallback);
        }

        /// <summary>
        /// The MSR wrapper copies three index arrays and per-point extra data, unlike the
        /// per-profile layout of the point cloud callback.
        /// </summary>
        public static int RegisterMSRPointCloudCB(Callback_MsrImage callback)
        {
            _msrPointCloudCallback = callback;
            _nativeMsrPointCloudCallback = MsrPointCloudCallbackWrapper;
            return RegisterMsrPointCloudCB_(_nativeMsrPointCloudCallback);
        }

        public static int GetSmartXpressConfiguration(Sensor sensor, out string configurationFilePath, int bufferLength)
        {
            // The capacity is at least 512 characters, while bufferLength is passed on unchanged.
            // A bufferLength of 100 gives a 512-character builder and tells the native call 100; a
            // bufferLength of 1024 gives 1024 for both.
            StringBuilder sb = new StringBuilder(Math.Max(bufferLength, 512));
            var res = GetSmartXpressConfiguration_(sensor, sb, bufferLength);
            // The path is filled in from the builder whatever the status, so check res before
            // using it.
            configurationFilePath = sb.ToString();
            return res;
        }

        public static int CreatePointCloudSingleProfile(Sensor sensor, ushort[] profileData, int originX, int width, Point3d[] pointCloud)
        {   
            // Pinning gives the array a fixed address for the native call, so Point3d values can
            // be written straight into it. The handle is freed right after, so that address must
            // not be kept beyond the call.
            var pointCloudHandle = GCHandle.Alloc(pointCloud, GCHandleType.Pinned);
            int status = CreatePointCloudSingleProfile_(sensor, profileData, originX, width, 
                pointCloudHandle.AddrOfPinnedObject() );
            pointCloudHandle.Free();
            return status;
        }

        public static int CreatePointCloudMultipleProfile(Sensor sensor, ushort[] profileData, int originX, int width, int numberOfProfilesToCapture, Point3d[,] pointCloud)
        {
            // A Point3d[,] is one contiguous row-major block, so element [r, c] lies at r ×
            // columns + c from the pinned address. For 2 profiles of width 3 that is 6 points, and
            // [1, 0] is the fourth.
            var pointCloudHandle = GCHandle.Alloc(pointCloud, GCHandleType.Pinned);
            int status = CreatePointCloudMultipleProfile_(sensor, profileData, originX, width, numberOfProfilesToCapture,
                pointCloudHandle.AddrOfPinnedObject());
            pointCloudHandle.Free();
            return status;
        }

        /// <summary>
        /// Uses the same pin, call and free sequence as CreatePointCloudMultipleProfile. width and
        /// height are passed as given and are not checked against the array's dimensions.
        /// </summary>
        public static int ApplyTransportResolution(Sensor sensor, Point3d[,] pointCloud, int width, int height)
        {
            var pointCloudHandle = GCHandle.Alloc(pointCloud, GCHandleType.Pinned);
            int status = ApplyTransportResolution_(sensor, 
                pointCloudHandle.AddrOfPinnedObject(), width, height);
            pointCloudHandle.Free();
            return status;
        }

        /// <summary>
        /// size goes to native code unchanged and is not derived from pointCloud.Length.
        /// </summary>
        public static int ApplyTransportResolutionOffset(float xCoordinateOffset, Point3d[,] pointCloud, int size)
        {
            var pointCloudHandle = GCHandle.Alloc(pointCloud, GCHandleType.Pinned);
            int status = ApplyTransportResolutionOffset_(xCoordinateOffset,
                pointCloudHandle.AddrOfPinnedObject(), size);
            pointCloudHandle.Free();
            return status;
        }

        /// <summary>
        /// Uses two separate 512-character buffers, one for each output string, and assigns both
        /// outputs whatever the status.
        /// </summary>
        public static int GetSensorModelName(Sensor sensor, out string modelName, out string partNumber)
        {
            StringBuilder sb = new StringBuilder(512);
            StringBuilder pn = new StringBuilder(512);
            int status = GetSensorModelName_(sensor, sb, pn);
            modelName = sb.ToString();
            partNumber = pn.ToString();
            return status;
        }
        public static int GetSensorPartNumber(Sensor sensor, out string partNumber)
        {
            StringBuilder pn = new StringBuilder(512);
            int status = GetSensorPartNumber_(sensor, pn);
            partNumber = pn.ToString();
            return status;
        }
        public static int GetSensorSerialNumber(Sensor sensor, out string serialNumber)
        {
            StringBuilder sn = new StringBuilder(512);
            int status = GetSensorSerialNumber_(sensor, sn);
            serialNumber = sn.ToString();
            return status;
        }
        public static int GetSensorFirmwareVersion(Sensor sensor, out string version)
        {
            // The firmware version buffer is 512 × 16 = 8192 characters, much larger than the
            // other string buffers.
            StringBuilder v = new StringBuilder(512*16);
            int status = GetSensorFirmwareVersion_(sensor, v);
            version = v.ToString();
            return status;
        }
        public static int GetSensorMacAddress(Sensor sensor, out string macAddress)
        {
            // Has 25 characters of capacity, while a MAC address in the usual colon-separated form
            // needs 17.
            StringBuilder mac = new StringBuilder(25);
            int status = GetSensorMacAddress_(sensor, mac);
            macAddress = mac.ToString();
            return status;
        }
        public static int GetSensorSubnetMask(Sensor sensor, out string subnetMask)
        {
            StringBuilder sn = new StringBuilder(512);
            int status = GetSensorSubnetMask_(sensor, sn);
            subnetMask = sn.ToString();
            return status;
        }
        public static int GetSensorNetworkGateway(Sensor sensor, out string gateway)
        {
            StringBuilder sb = new StringBuilder(512);
            int status = GetSensorNetworkGateway_(sensor, sb);
            gateway = sb.ToString();
            return status;
        }
        /// <summary>
        /// Makes two native calls. The first returns how many strings there are and how large each
        /// must be; the second fills that many preallocated strings. outFeatures stays null unless
        /// the second call returns SUCCESS, and that includes the case where there are no features.
        /// </summary>
        public static int GetSensorLicenseFeatures(Sensor sensor, out List<string> outFeatures)
        {
            outFeatures = null;
            UInt32 numberOfFeatures = 0;
            UInt32 bufferSize = 0;
            int status = GetSensorNumberOfLicenseFeatures(sensor, out numberOfFeatures, out bufferSize);
            if (status != Api.SUCCESS)
                return status;
            // numberOfFeatures is unsigned, so this test only matches zero, and SUCCESS is then
            // returned with outFeatures still null.
            if (numberOfFeatures <= 0)
                return status;

            string[] features = new string[numberOfFeatures];
            for (int i = 0; i < numberOfFeatures; i++)
            {
                // Each entry is pre-filled with bufferSize zero characters, so its marshaled
                // buffer has room for that many bytes; with a bufferSize of 64, each entry starts
                // as 64 '\0' characters.
                features[i] = new string('\0',(int)bufferSize);
            }
            // Any exception from marshaling or from the native call becomes
            // ERR_SR_API_FUNCTION_NOT_SUCCESSFUL (-5), and the exception itself is dropped.
            try
            {
                status = GetSensorLicenseFeatures_(sensor, features, numberOfFeatures, bufferSize);
                // The List copies the array's elements, so later changes to features do not reach
                // the caller's list.
                if (status == Api.SUCCESS)
                    outFeatures = new List<string>(features);
            }
            catch(Exception)
            {
                return ERR_SR_API_FUNCTION_NOT_SUCCESSFUL;
            }

            return status;
        }

        #endregion Wrapper Functions

        // Wrapper functions to enable easier data handling from within managed code
        static int StatusMessageCallbackWrapper(Sensor sensor,
                                                      MessageType msgType,
                                                      SubMessageType subMsgType,
                                                      int msgData,
                                                      string msg)
        {
            // A null sensor means SensorMarshaler received a null native pointer. Such calls, and
            // calls made while the stored handler is null, return 0 without reaching user code.
            if (sensor == null || _statusMessageCallback == null)
                return 0;

            // The handler's return value goes straight back to the native caller.
            return _statusMessageCallback(sensor, msgType, subMsgType, msgData, msg);
        }
        
        static int LiveImageCallbackWrapper(Sensor sensor,
                                                      ImageDataType imageType,
                                                      int originX,
                                                      int height,
                                                      int width,
                                                      IntPtr liveImagePtr)
        {
            // Uses the same guard as the status wrapper: with no sensor or no handler, it returns
            // 0 without reading the image pointer.
            if (sensor == null || _liveImageCallback == null)
                return 0;
            
            // One byte per pixel: a height of 480 and a width of 640 give 307200 bytes copied into
            // a new array. The handler can therefore keep the array after returning without
            // depending on the native pointer.
            byte[] d = new byte[height * width];
            Marshal.Copy(liveImagePtr, d, 0, height * width);
            return _liveImageCallback(sensor, imageType, originX, height, width, d);
        }

        static int PilImageCallbackWrapper(Sensor sensor,
                                                      ImageDataType imageType,
                                                      int originX,
                                                      int height,
                                                      int width,
                                                      IntPtr profileImagePtr,
                                                      IntPtr intensityImagePtr,
                                                      IntPtr lltImagePtr,
                                                      int numExtData,
                                                      IntPtr extDataPtr)
        {
            if (sensor == null || _pilImageCallback == null)
                return 0;
            
            // Each plane is height × width ushorts. A null pointer leaves that plane all zeros
            // rather than omitting it, so the handler always receives three arrays of the same
            // length.
            UInt16[] p = new UInt16[height * width];
            // Marshal.Copy has no ushort[] overload. Casting through object to short[] is allowed
            // by the runtime for arrays of same-size integers, so the bits land unchanged and
            // 0xFFFF still reads as 65535 through the ushort array.
            if(profileImagePtr.ToInt64()!=0)
                Marshal.Copy(profileImagePtr, (short[])(object)p, 0, height * width);
            
            UInt16[] i = new UInt16[height * width];
            if(intensityImagePtr.ToInt64()!=0)
                Marshal.Copy(intensityImagePtr, (short[])(object)i, 0, height * width);

            UInt16[] l = new UInt16[height * width];
            if(lltImagePtr.ToInt64()!=0)
                Marshal.Copy(lltImagePtr, (short[])(object)l, 0, height * width);

            // The extra data here stays as bytes: numExtData bytes per row for height rows, so 16
            // × 100 gives 1600 bytes. The other wrappers halve the count into ushorts, but this
            // one does not.
            byte[] e = new byte[numExtData * height];
            if (numExtData != 0)
                Marshal.Copy(extDataPtr, e, 0, numExtData * height);
            return _pilImageCallback(sensor, imageType, originX, height, width, p, i, l, numExtData, e);
        }

        /// <summary>
        /// Marshal.Copy has no overload for Point3d[], so the floats are copied one by one through
        /// raw pointers; 4 points mean 12 floats, or 48 bytes. The target is pinned for the loop so
        /// the garbage collector cannot move it mid-copy, and the source must hold at least 3 ×
        /// numPoints floats.
        /// </summary>
        static unsafe void CopyPointsUnsafe(IntPtr source, Point3d[] target, int numPoints)
        {
            // target is pinned and can therefore be accessed directly
            var pin = GCHandle.Alloc(target, GCHandleType.Pinned);
            float* f1 = (float*) source;
            float* f2 = (float*) pin.AddrOfPinnedObject();
            var count = 3*numPoints; // point has 3 floats
            for (int i = 0; i < count; i++)
                *(f2 + i) = *(f1 + i);  // we assume pointer can be read here
            // The pin is released after the loop, and f2 must not be used past this point.
            pin.Free();
        }

        // Wrapper functions to enable easier data handling from within managed code
        static int PointCloudCallbackWrapper(Sensor sensor,
                                                       ImageDataType imageType,
                                                        int numPoints,
                                                        int numProfiles,
                                                        IntPtr pointCloudptr,
                                                        IntPtr intensityptr,
                                                        IntPtr laserlinethicknessptr,
                                                        IntPtr profileIndexptr,
                                                        IntPtr columnIndexptr,
                                                        int numExtData,
                                                        IntPtr extDataptr)
        {
            // Same guard as the other wrappers; nothing is copied when there is no sensor or no
            // handler.
            if (sensor == null || _pointCloudCallback == null)
                return 0;

            // All five per-point arrays have numPoints entries, and each stays zero-filled when
            // its pointer is null.
            Point3d[] p = new Point3d[numPoints];
            if (pointCloudptr != IntPtr.Zero)
                CopyPointsUnsafe(pointCloudptr, p, numPoints);
            
            UInt16[] i = new UInt16[numPoints];
            if (intensityptr != IntPtr.Zero)
                Marshal.Copy(intensityptr, (short[])(object)i, 0, numPoints);
            
            UInt16[] l = new UInt16[numPoints];
            if (laserlinethicknessptr != IntPtr.Zero)
                Marshal.Copy(laserlinethicknessptr, (short[])(object)l, 0, numPoints);
            
            // UInt32 arrays reach Marshal.Copy as int[] through the same cast-through-object step
            // used for the ushort planes, so values above int.MaxValue keep their bits.
            UInt32[] pi = new UInt32[numPoints];
            if (profileIndexptr != IntPtr.Zero)
                Marshal.Copy(profileIndexptr, (int[])(object)pi, 0, numPoints);

            UInt32[] ci = new UInt32[numPoints];
            if (columnIndexptr != IntPtr.Zero)
                Marshal.Copy(columnIndexptr, (int[])(object)ci, 0, numPoints);

            // numExtData is a byte count per profile. Halving it gives ushorts per profile, which
            // is then multiplied by numProfiles: 64 bytes and 10 profiles give 32 × 10 = 320
            // ushorts, and an odd count such as 65 rounds down to 32.
            var totalExtSizeShort = numExtData / 2;
            UInt16[] e = new UInt16[totalExtSizeShort * numProfiles];
            // Copies only when both the count and the pointer are non-zero; otherwise e stays all
            // zeros at the computed length.
            if (numExtData != 0 && extDataptr != IntPtr.Zero)
                Marshal.Copy(extDataptr, (short[])(object)e, 0, totalExtSizeShort * numProfiles);
            // numExtData is forwarded as received, in bytes, not as the length of e.
            return _pointCloudCallback(sensor, imageType, numPoints, numProfiles, p, i, l, pi, ci, numExtData, e);
        }

        static int ZilImageCallbackWrapper(Sensor sensor,
                                                 ImageDataType imageType,
                                                 int height,
                                                 int width,
                                                 float verticalRes,
                                                 float horizontalRes,
                                                 IntPtr zMapPtr,
                                                 IntPtr intensityZmapPtr,
                                                 IntPtr lltZmapPtr,
                                                 float startYPos,
                                                 int numExtData,
                                                 IntPtr extDataPtr)
        {
            if (sensor == null || _zilImageCallback == null)
                return 0;
            
            // Three grids of height × width ushorts, each zero-filled when its pointer is null.
            UInt16[] z = new UInt16[height * width];
            if (zMapPtr.ToInt64() != 0)
                Marshal.Copy(zMapPtr, (short[])(object)z, 0, height * width);

            UInt16[] l = new UInt16[height * width];
            if(intensityZmapPtr.ToInt64()!=0)
                Marshal.Copy(intensityZmapPtr, (short[])(object)l, 0, height * width);

            UInt16[] m = new UInt16[height * width];
            if(lltZmapPtr.ToInt64()!=0)
                Marshal.Copy(lltZmapPtr, (short[])(object)m, 0, height * width);

            // Extra data comes per z-map row: numExtData / 2 ushorts for each of height rows, so
            // 32 bytes and 200 rows give 16 × 200 = 3200 ushorts.
            var totalExtSizeShort = numExtData / 2;
            UInt16[] t = new UInt16[totalExtSizeShort * height];
            if (numExtData != 0 && extDataPtr != IntPtr.Zero)
                Marshal.Copy(extDataPtr, (short[])(object)t, 0, totalExtSizeShort * height);
            // The order matches the handler's parameters: l carries the intensity grid and m the
            // llt grid, despite the short names.
            return _zilImageCallback(sensor, imageType, height, width, verticalRes, horizontalRes, z, l, m, startYPos, numExtData, t);
        }

        static int MsrPointCloudCallbackWrapper(Sensor sensor,
                                                      ImageDataType imageType,
                                                      int numPoints,
                                                      IntPtr pointCloudPtr,
                                                      IntPtr intensityPtr,
                                                      IntPtr laserLineThicknessPtr,
                                                      IntPtr sensorIndexPtr,
                                                      IntPtr profileIndexPtr,
                                                      IntPtr pointIndexPtr,
                                                      int numMSRExtData,
                                                      IntPtr extMSRDataPtr)
        {
            if (sensor == null || _msrPointCloudCallback == null)
                return 0;

            // Follows the same copy rules as PointCloudCallbackWrapper: every per-point array gets
            // numPoints entries and stays zeroed when its pointer is null.
            Point3d[] p = new Point3d[numPoints];
            if (pointCloudPtr != IntPtr.Zero)
                CopyPointsUnsafe(pointCloudPtr, p, numPoints);

            UInt16[] i = new UInt16[numPoints];
            if (intensityPtr != IntPtr.Zero)
                Marshal.Copy(intensityPtr, (short[])(object)i, 0, numPoints);

            UInt16[] l = new UInt16[numPoints];
            if (laserLineThicknessPtr != IntPtr.Zero)
                Marshal.Copy(laserLineThicknessPtr, (short[])(object)l, 0, numPoints);

            UInt32[] si = new UInt32[numPoints];
            if (sensorIndexPtr != IntPtr.Zero)
                Marshal.Copy(sensorIndexPtr, (int[])(object)si, 0, numPoints);

            UInt32[] pi = new UInt32[numPoints];
            if (profileIndexPtr != IntPtr.Zero)
                Marshal.Copy(profileIndexPtr, (int[])(object)pi, 0, numPoints);

            UInt32[] pii = new UInt32[numPoints];
            if (pointIndexPtr != IntPtr.Zero)
                Marshal.Copy(pointIndexPtr, (int[])(object)pii, 0, numPoints);

            // Here the extra data scales with points, not profiles: numMSRExtData / 2 ushorts for
            // each of numPoints, so 8 bytes and 1000 points give 4 × 1000 = 4000 ushorts.
            var totalExtSize = numMSRExtData / 2;
            UInt16[] e = new UInt16[totalExtSize * numPoints];
            if (numMSRExtData != 0 && extMSRDataPtr != IntPtr.Zero)
                Marshal.Copy(extMSRDataPtr, (short[])(object)e, 0, totalExtSize * numPoints);

            // si, pi and pii are passed in the handler's order of sensorIndex, profileIndex and
            // pointIndex, and numMSRExtData is forwarded in bytes.
            return _msrPointCloudCallback(sensor, imageType, numPoints, p, i, l, si, pi, pii, numMSRExtData, e);
        }
    }
}
