/*
 * Declares the managed side of a native camera library: enums and constants that mirror native
 * values, structs laid out for marshalling, cdecl callback delegate types, and static P/Invoke
 * imports into one DLL. A caller passes an int camera handle with structs either by ref, for the
 * native side to fill, or by value, for it to read. Status comes back as CAMERROR_CODE or a plain
 * int. Asynchronous results arrive through delegates registered as raw function pointers with
 * LS_CBK_RegCallback, and those callbacks receive pointers to the parameter structs declared here.
 * Two small wrappers turn the version pointers into managed strings; nothing else holds state.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace Wonsor
{
    /// <summary>
    /// The class has no fields apart from constants, and every import is static, so nothing here
    /// needs an instance. Its nested types are reached as WSWrapper.TypeName.
    /// </summary>
    public class WSWrapper
    {
        #region Enums

        /// <summary>
        /// Every import below that returns this enum receives a native int reinterpreted as its
        /// underlying int type. A number not listed here still arrives unchanged as
        /// (CAMERROR_CODE)n, and Enum.IsDefined tells whether it is one of the named codes.
        /// </summary>
        public enum CAMERROR_CODE
        {
            // General
            CAMERR_OK = 0,
            /// <summary>
            /// CAMERR_OK is the only zero member and every other member is negative, including
            /// CAMERR_UPLOAD_FILE_OK, so testing for a name ending in OK is not the same as testing
            /// for zero.
            /// </summary>
            CAMERR_FAILED = -1,
            CAMERR_INVALID_PARAM = -2,
            CAMERR_SETCFG_FAILED = -3,
            CAMERR_NOTINIT = -4,
            CAMERR_READ_TIMEOUT = -5,
            CAMERR_WRITE_TIMEOUT = -6,
            CAMERR_OUTMEMORY = -7,
            CAMERR_NO_CAMERA_RES = -8,
            CAMERR_SEND_REQUEST_FAILED = -9,
            CAMERR_PROTOCL_VER_ERROR = -10,
            CAMERR_CAM_RETURN_ERROR = -11,
            CAMERR_CAM_NOT_SURPORT = -12,
            CAMERR_CAM_NOT_CONNECT = -13,
            CAMERR_VERSION_NOT_MATCH = -14,
            CAMERR_DISCONNECT = -15,
            CAMERR_LOSTPACKET = -16,
            CAMERR_TLV_ERROR = -17,
            CAMERR_READFILE_FAILED = -18,
            CAMERR_GET_CALIBRATION_FILE_FAILED = -19,
            CAMERR_ANALYZE_CALIBRATION_FILE_FAILED = -20,
            CAMERR_CREATEFILE_FAILED = -21,
            CAMERR_FILE_EXIST = -22,
            CAMERR_CREATEFOLDER_FAILED = -23,
            CAMERR_MALLOC_MEMORY_FAILED = -24,
            CAMERR_UPLOAD_FILE_FAILED = -25,
            CAMERR_ALG_NOT_SUPPORT = -26,
            CAMERR_CALIBRATIONFILE_ERROR = -27,
            CAMERR_CALIBRATIONFILE_WRONG_SERIAL = -28,
            CAMERR_THREAD_NOT_ALLOW_CALL_SEND = -29,        //多线程禁止发命令
            CAMERR_HAVE_CMD_TODO = -30,     //目前有命令没有执行完成

            CAMERR_FILE_NOT_FOUND = -31,    //尝试查找文件目录没有找到目标文件

            CAMERR_NO_MATCH_IN_SCALING = -32,//尝试查找对应的缩放倍数，但是没有匹配，外部可以导入新的标定文件
            CAMERR_CALIBRATION_ID_ERROR = -33,  //导入标定文件时候发现当前使用ID和导入的文件ID不匹配
            CAMERR_MEASURE_AREA_PARAM_ERROR = -34,         //测量区域相关命令格式或者数目出错
            CAMERR_QUERY_MEASURE_REGION_FAILED = -35,        //查询标定用的区域失败
            CAMERR_PROCESS_MODE_FAILED = -36,                //当前模式不支持某类命令格式
            CAMERR_NO_CLOUD_DATA = -37,                     //没有点云数据，有可能已经不在取数据状态了
            CAMERR_HEIGHT_CAL_WRONG_TRUE_HEIGHT = -38,              //高度自标定实测值错误（过接近0)
            CAMERR_GET_MD5_ERROR = -39,                     // 出现错误获取MD5校验值
            CAMERR_MD5_NOT_MATCH = -40,                      //校验MD5值不一致

            CAMERR_NO_CALIBRATION_FILE_IN_CAMERA = -41,     //相机端没有标定文件，需要导入
            CAMERR_PROFILE_NUM_LESS = -42,                  //相机参数获取计算的点云数量小于当前输出轮廓数目
            CAMERR_POINTNUM_NOT_EQUAL = -43,                //提示取数据用的的点数与想要取的点数不等
            CAMERR_INVALID_PARAMS_IN_CAMERA = -44,         // 相机参数有错
            CAMERR_RECT_EXCEED_SCALE = -45,                 //矩形区域不在标定范围内
            CAMERR_TRACE_ERROR = -46,                       //位置跟随的指令发送不成功，有可能是设置过程中有错误
            CAMERR_DISCARD_API = -47,                       //废弃掉的API
            CAMERR_TCP_CONNECT_FAILED = -48,                //TCP连接失败

            CAMERR_CAMERA_STATE_EXCEPTION = -49,                    //相机处于非期望状态下
    
            /// <summary>
            /// This group jumps from -49 to -10000 rather than continuing the first sequence. A
            /// code added to the first group can take -50 onward without colliding with it.
            /// </summary>
            CAMERR_FAILED_LIMIT = -10000,//Failed limit
            CAMERR_NO_SETTING_CHANGE = -10001,//No changed. Do not need to change
            CAMERR_UPLOAD_FILE_OK = -10002, //for upload file while return to UI, a process
            CAMERR_PROGRAM_DUPLICATED_CREATE = -10003,
        };


        public enum CAM_CAPMODE
        {
            /// <summary>
            /// When this -1 member is stored in a byte field such as
            /// CAM_EXPORT_MODE._ucCaptureMode, an unchecked cast yields 255. Casting that byte back
            /// gives (CAM_CAPMODE)255, not CAM_CAPMODE_NONE, because the enum's underlying type is
            /// int.
            /// </summary>
            CAM_CAPMODE_NONE = -1,
            CAM_CAPMODE_ENC = 0,
            CAM_CAPMODE_PULSE = 1,
            CAM_CAPMODE_AUTO = 2,
        }

        public enum CAM_DATAMODE
        {
            CAM_DATAMODE_NONE = -1,
            /// <summary>
            /// The three real modes, 128 to 130, fit in a byte. NONE = -1 wraps to 255 in the same
            /// way as in CAM_CAPMODE.
            /// </summary>
            CAM_DATAMODE_GRAB = 128,
            CAM_DATAMODE_PROFILE_DEBUG = 129,
            CAM_DATAMODE_PROFILE_NOIMG = 130,
        }

        public enum CAM_DATATYPE
        {
            /// <summary>
            /// Numerically PROFILE_GRAY (3) equals PROFILE | GRAY (1 | 2), while CMOS_IMG (8) uses
            /// a bit that neither of them sets.
            /// </summary>
            CAM_DATATYPE_PROFILE = 1,
            CAM_DATATYPE_GRAY = 2,
            CAM_DATATYPE_PROFILE_GRAY = 3,
            CAM_DATATYPE_CMOS_IMG = 8,  ///< cmos图
        }

        public enum CAM_TRANSMODE
        {
            /// <summary>
            /// The three modes are numbered 0 to 2 and fit the byte field _ucTransMode in
            /// CAM_EXPORT_MODE.
            /// </summary>
            CAM_TRANSMODE_CONTINOUS = 0,    //连续扫描
            CAM_TRANSMODE_BATCH_SW = 1, //软件批次扫描
            CAM_TRANSMODE_BATCH_HW = 2,  //硬件批次扫描
        }

        ///选择光条中心提取算法
        public enum CAM_ALGTYPE
        {
            /// <summary>
            /// Members run from 0 to 5 without gaps, so each fits in a byte.
            /// </summary>
            CAM_ALGTYPE_MAX = 0,            // 有某个点大于 threshold 的中心算法
            CAM_ALGTYPE_CONTINUOUS = 1,     // 阈值内的连续点
            CAM_ALGTYPE_MAX_TOP_LINE = 2,     // 有某个点大于 threshold 的中心算法
            CAM_ALGTYPE_MAX_BOTTOM_LINE = 3,     // 有某个点大于 threshold 的中心算法
            CAM_ALGTYPE_TOP_PREFER = 4,     // 最上面任意一个
            CAM_ALGTYPE_BOTTOM_PREFER = 5,     // 最下面任意一个
        }

        ///用来选择中心提取算法的 搜索长度
        public enum CAM_ALGSIZE
        {
            /// <summary>
            /// The numeric values are 5, 9, 11 and 13, not 1 to 4. Converting a member to int
            /// yields that number, so code that needs a position index has to map members itself.
            /// </summary>
            CAM_ALGSIZE_1 = 5,
            CAM_ALGSIZE_2 = 9,
            CAM_ALGSIZE_3 = 11,
            CAM_ALGSIZE_4 = 13,
        }

        public enum CAM_BLOCK_MASK
        {
            /// <summary>
            /// Each member is a distinct power of two from 1 to 128, so any combination of the
            /// eight fits in one byte, e.g. MASK_1 | MASK_3 = 1 | 4 = 5.
            /// </summary>
            CAM_BLOCK_MASK_1 = 1,
            CAM_BLOCK_MASK_2 = 2,
            CAM_BLOCK_MASK_3 = 4,
            CAM_BLOCK_MASK_4 = 8,
            CAM_BLOCK_MASK_5 = 16,
            CAM_BLOCK_MASK_6 = 32,
            CAM_BLOCK_MASK_7 = 64,
            CAM_BLOCK_MASK_8 = 128
        }

        /// 存取相机配置参数时的选项
        public enum CAM_EXPORT_PARAM_OPTION
        {
            /// <summary>
            /// The options are numbered 0 to 9 consecutively.
            /// </summary>
            CAM_PARAM_OPTION_GET_MODE = 0,          ///获取工作模式
            CAM_PARAM_OPTION_GET_CONFIG = 1,        ///获取配置
            CAM_PARAM_OPTION_GET_BLOCKS = 2,        ///设置分块
            CAM_PARAM_OPTION_GET_TEMP = 3,          ///获取温度，注：这个选项无法通过SetCamConfig设置
            CAM_PARAM_OPTION_GET_PRODINFO = 4,      ///获取生产信息
            CAM_PARAM_OPTION_GET_ROI = 5,           ///获取Roi信息
            CAM_PARAM_OPTION_GET_ENCODERCOUNT = 6,  ///获取相机当前编码器计数
            CAM_PARAM_OPTION_GET_MIN_ENCODER_PULSEINTERVAL = 7,  ///获取当前编码器模式下的最快脉冲时间 单位us
            CAM_PARAM_OPTION_GET_PULSECOUNT = 8,  ///获取脉冲模式计数值     270这条协议
            CAM_PARAM_OPTION_GET_MAXFRAME = 9,  ///获取相机上限频率
        }

        ///一个轮廓线图的使用
        public enum CAM_FILL_POINT_TYPE
        {
            /// <summary>
            /// Each value equals the number in the member name divided by two, plus one: TYPE_8 →
            /// 5, TYPE_512 → 257, and TYPE_0 → 1. The suffix therefore cannot be passed directly as
            /// the value.
            /// </summary>
            CAM_FILL_POINT_TYPE_0 = 1,
            CAM_FILL_POINT_TYPE_8 = 5,
            CAM_FILL_POINT_TYPE_12 = 7,
            CAM_FILL_POINT_TYPE_16 = 9,
            CAM_FILL_POINT_TYPE_32 = 17,
            CAM_FILL_POINT_TYPE_64 = 33,
            CAM_FILL_POINT_TYPE_128 = 65,
            CAM_FILL_POINT_TYPE_256 = 129,
            CAM_FILL_POINT_TYPE_512 = 257,
        }

        public enum CAM_FILTER_OPTION
        {
            /// <summary>
            /// The three filter options are consecutive integers 0 to 2.
            /// </summary>
            CAM_FILTER_OPTION_0 = 0,
            CAM_FILTER_OPTION_1 = 1,
            CAM_FILTER_OPTION_2 = 2,
        }
        #endregion

        #region Nested Classes and Delegates

        /// <summary>
        /// These constants fix the lengths of inline arrays in native layouts.
        /// CAM_STRUCT_BLOCKS_SIZE, CAM_STRUCT_ROI_OPTIONS_MAXSIZE and
        /// CAM_STRUCT_ZOOM_OPTIONS_MAXSIZE feed MarshalAs SizeConst below, so changing one changes
        /// the struct size and field offsets that the native side sees.
        /// </summary>
        public const int CAM_STRUCT_BLOCKS_SIZE = 3;
        public const int CAM_STRUCT_SERIALNUM_SIZE = 8;
        public const int CAM_STRUCT_FPGA_VER_SIZE = 8;
        public const int CAM_STRUCT_MAC_SIZE = 6;
        public const int CAM_STRUCT_REGPAGE_LEN = 16;
        /// <summary>
        /// This is a compile-time constant expression: 16 * 16 = 256, the same value as
        /// CAM_STRUCT_WRITEREG_MAXSIZE on the next line.
        /// </summary>
        public const int CAM_STRUCT_REGPAGE_SIZE = CAM_STRUCT_REGPAGE_LEN * 16;
        public const int CAM_STRUCT_WRITEREG_MAXSIZE = 16 * 16;
        public const int CAM_STRUCT_ROI_OPTIONS_MAXSIZE = 10;
        public const int CAM_STRUCT_ZOOM_OPTIONS_MAXSIZE = 7;
        public const int CAM_STRUCT_SENSOR_SIZE = 2;
        public const int CAM_STRUCT_MD5_SIZE = 32;
        public const int CAM_STRUCT_MODEL_SIZE = 24;        ///设备型号
        public const int CAM_STRUCT_NICKNAME_SIZE = 16;
        public const int CAM_STRUCT_FACTORYFILE_INFO_SIZE = 32;
        public const int CAM_STRUCT_DEPTH_SUBPACK_SIZE = 1448;
        public const int CAM_STRUCT_IMG_PACK_SIZE = 1024;
        public const int CAM_STRUCT_FILE_DATA_SIZE = 1400;
        public const int CAM_STRUCT_TIME_STR_SIZE = 24;
        public const int CAM_STRUCT_FILE_EXINFO_SIZE = 256;


        public enum CAM_EXPORT_DIRECTORY_TYPE
        {
            /// <summary>
            /// The directory kinds are numbered 0 to 11 consecutively.
            /// </summary>
            CAM_DIRECTORY_EXE = 0,                  ///DLL目录
            CAM_DIRECTORY_RESTORE_FACTORY = 1,      ///导入相机工厂文件的目录
            CAM_DIRECTORY_RESTORE_ORIGINAL_FACTORY = 2,  ///恢复导入上一个工厂文件目录（原始备份目录)
            CAM_DIRECTORY_CALIBRATION = 3,          ///标定文件导入导出目录
            CAM_DIRECTORY_LOGS = 4,                 ///日志文件目录
            CAM_DIRECTORY_SOFTSETTINGS = 5,         ///软件设置目录，如果设置会覆盖EXE目录
            CAM_DIRECTORY_MEASURE_CFGS = 6,         ///测量参数目录，如果设置会覆盖EXE目录
            CAM_DIRECTORY_TIFF_IMG = 7,             ///保存原始图像点云等tiff图像目录
            CAM_DIRECTORY_GRAY_BMP = 8,             ///保存灰度图像bmp或者jpg图像目录
            CAM_DIRECTORY_ENCODER = 9,              ///保存时间码目录
            CAM_DIRECTORY_MEASURE_RESULT = 10,      ///保存测量结果目录
            CAM_DIRECTORY_MEASURE_WRONG_COLLECT = 11,       ///保存测量异常
        }

        /// <summary>
        /// Members fall into two numeric ranges, 1 to 41 and 10001 upward. Code that walks them has
        /// to enumerate the defined values rather than count up from 1.
        /// </summary>
        public enum CAM_SOFTWARE_PARAM
        {
            CAM_PARAM_INT_TEMP_REPORT_DURATION = 1,     ///报告温度的周期
            CAM_PARAM_INT_DEPTH_MAX_PROFILE_NUM = 2,    ///手动设置相机输出帧数，如果设置的比根据相机参数计算的小，则导出参数时候可能会覆盖之前初始化时候的
            CAM_PARAM_INT_DEPTH_FILTER_OPTION = 3,      ///是否启动滤波，设置之前，请先设置好滤波参数
            CAM_PARAM_INT_PROFILE_MODE = 4,             ///纯轮廓线数据
            CAM_PARAM_DOUBLES_THICKNESS_CALIBRATION = 5,///厚度标定
            CAM_PARAM_DOUBLES_THICKNESS_MEASURE = 6,    ///厚度实测
            CAM_PARAM_DOUBLES_SLANT_CALIBRATION = 7,    ///倾角标定
            CAM_PARAM_INT_SET_PAIR_MODE = 8,            ///单机双机模式
            CAM_PARAM_INT_ENABLE_CAMERA_SLANT = 9,            ///启用单边点云
            CAM_PARAM_INT_DISABLE_CAMERA_SLANT = 10,            ///停用单边点云
            CAM_PARAM_DOUBLES_HEIGHT_MEASURE = 11,    ///高度测量
            CAM_PARAM_BEGIN_RECV = 12,  ///开始收取数据 测量模式
            CAM_PARAM_END_RECV = 13,  ///停止收取数据  测量模式
            CAM_PARAM_SAVE_LAST_DATAS = 14,  ///上一组收取的数据文件保存
            CAM_PARAM_DOUBLES_HEIGHT_DIFF_MEASURE = 15,    ///厚度差分实测
            CAM_PARAM_DOUBLES_HEIGHT_CALIBRATION = 16,////高度自标定
            CAM_PARAM_INT_TRIGGER_PAIR = 17,    ///需要一对相机找边界时候开启这个选项 单双机模式
            CAM_PARAMS_SET_TRACK = 18,      ///根据坐标创建轨迹跟随
            CAM_PARAMS_GET_TRACK = 19,     ///获取位置跟随区域相关参数
            CAM_PARAM_INT_ENABLE_TRACK = 20,    ///启动位置跟随  此前设置了位置跟随参数
            CAM_PARAMS_APPEND_SEL_RECT = 21,    ///创建用户选择区域参数
            CAM_PARAMS_MODIFY_SEL_RECT = 22,    ///修改用户选择区域参数
            CAM_PARAMS_DEL_SEL_RECT = 23,       ///删除用户选择区域参数
            CAM_PARAMS_GET_SEL_RECTS = 24,      ///获取当前设置所有用户选择区域参数
            CAM_PARAM_INT_ENABLE_CAMERA_CALIBRATION_HEIGHT = 25,        ///标定模式下高度自标定
            CAM_PARAM_INT_DISABLE_CAMERA_CALIBRATION_HEIGHT = 26,       ///标定模式下高度自标定
            CAM_PARAM_DOUBLES_GET_CALIBRATION_SLANT_REGION = 27,
            CAM_PARAM_DOUBLES_GET_CALIBRATION_HEIGHT_REGION = 28,
            CAM_PARAM_DOUBLES_GET_PROFILE_INFO = 29,        //取想要输出的原始截面线的信息

            CAM_PARAM_INT_FILTER_MEDIAN_X_WINDOW = 30,         //当前中值滤波x方向窗口
            CAM_PARAM_INT_FILTER_MEDIAN_Y_WINDOW = 31,         //当前中值滤波y方向窗口
            CAM_PARAM_INT_FILTER_MEAN_X_WINDOW = 32,           //当前均值滤波x方向窗口
            CAM_PARAM_INT_FILTER_MEAN_Y_WINDOW = 33,           //当前均值滤波y方向窗口
            CAM_PARAM_INT_FILTER_BILATERAL_X_WINDOW = 34,      //当前双边滤波x方向窗口
            CAM_PARAM_INT_FILTER_BILATERAL_Y_WINDOW = 35,      //当前双边滤波y方向窗口
            CAM_PARAM_INTS_GET_MEADIAN_WINDOW = 36,             //取中值滤波约束及类型
            CAM_PARAM_INTS_GET_MEAN_WINDOW = 37,             //取均值滤波约束及类型
            CAM_PARAM_DOUBLES_GET_BILATERAL_WINDOW = 38,         //取双边滤波约束及类型
            CAM_PARAM_INT_SET_THICK_CALBRATION_FILE_ID = 39,                   //根据客户还需要保存在相机里面的标定文件Id

            CAM_PARAM_DOUBLES_LOCATION_MEASURE = 40,            //坐标偏移的测量

            CAM_PARAM_DOUBLES_LOCATION_MEASURE_EDGE = 41,       //坐标偏移基于表面边缘检测的测量



            //工作最后考虑的值类型从10000开始
            CAM_PARAM_STRING_LUT_FILE_PATH = 10001,                      //设置查找表路径
            CAM_PARAM_INT_SOFT_RELOAD_INI = 10002,                     //重新加载配置文件
            CAM_PARAM_INT_RUNTIMEINFO_OP = 10003,                       //实时使用信息控制码， 1：开启并且传出相关参数； 2：结束
            CAM_PARAM_INT_SYNC_GET_SETTINGS = 10004,            //同步设置查询返回的参数
            CAM_PARAM_INT_GRAB_IMAGEANDPROFILE = 10005,                 //DLSGRAB SetCustomValue
            CAM_PARAM_STRING_FILTER_WEIGHT_FILE_PATH = 10006,           //深度滤波权重文件路径 让用户手动控制
            CAM_PARAM_INT_SYNC_SET_CAP_NUM = 10007,                     //DLSGRAB 设置了相机的输出行数
            CAM_PARAM_INT_USE_WHITE_IMGDATA = 10008,                    //4月12号对应备忘录的条目 2
            CAM_PARAM_INT_SAVE_IMGBMP = 10009,                          //每一个grayData一定会保存png或者jpg
            CAM_PARAM_INT_USE_CALIBRATION = 10010,                      //重标定过程点数移位也是点数校正
            CAM_PARAM_INT_USE_UNIFORM = 10011,                          //注意图片单位
            CAM_PARAM_INT_USE_FILTERZERO = 10012,                       //不滤波用0
            CAM_PARAM_STRING_CAMERA_FPGA_FILE_PATH = 10013,             //相机定制文件路径，用于升级客户的相机
            CAM_PARAM_INT_RESTORE_FACTORY = 10014,                      //导出相机原厂文件
            CAM_PARAM_INT_RESTORE_ORIG_FACTORY = 10015,                 //还原上一次设置工厂的备份
            CAM_PARAM_INT_LOAD_SCALING = 10016,                         //传入的参数是倍数或者是寄存器值，然后库里面会计算X，Y，Z倍数
            CAM_PARAM_STRING_CAMERA_BIN_FILE_PATH = 10017,              //相机升级文件路径，用于升级客户的相机
            CAM_PARAM_STRING_CAMERA_FACTORY_FILE_PATH = 10018,          //SaveFactory需要的文件路径

            CAM_PARAM_INT_SET_USER_ROLE = 10019,                        //设置用户角色，然后对于需要操作的句柄有对应的反应
            CAM_PARAM_STRING_BADPOINTS_FILE_PATH = 10020,               //坏点去除算法，需要结合标定文件         

            CAM_PARAM_INT_GET_ISNEED_EXTEND_SDCARD = 10021,             //是否需要扩展，支付重力的算法
            CAM_PARAM_INT_USE_SEND_ARP_BEFORE_CONNECT = 10022,          //是否使用发送arp信息连接 arp_sample.dll

            CAM_PARAM_INT_SAVE_IMGBMP_OPTION = 10023,                   //兼容之前的方式，还有先裁剪在save图像，灰度图保存
            CAM_PARAM_INT_SET_EXTEND_SDCARD = 10024,                    //SD卡扩展，设置自动删除旧文件的阈值
            CAM_PARAM_INT_USE_RESEND_LOSTPACKET = 10025,                //processData阶段检查丢包重传的逻辑标志
            CAM_PARAM_FLOAT_MEASURE_HEIGHT = 10026,                     //厚度测量2.0  --C#
            CAM_PARAM_INT_CAMERA_ID = 10027,                     //多机联合测量中的Camera ID
            CAM_PARAM_INT_GET_CAMERA_LOG_LEVEL = 10028,         //取相机的日志等级
            CAM_PARAM_INT_SET_CAMERA_LOG_LEVEL = 10029,         //设置相机的日志等级


            CAM_PARAM_FLOAT_UNIFORM_H = 10030,                  //厚度标定反馈距离
            CAM_PARAM_FLOAT_UNIFORM_RANGE = 10031,              //厚度标定反馈区间//废弃掉

            /// <summary>
            /// 10032 is not assigned, so the upper range jumps from 10031 to 10033 at this member.
            /// </summary>
            CAM_PARAM_INT_RELOAD_CAL_FILE = 10033,              //根据相机Id找到标定文件然后重新导入
            CAM_PARAM_INT_IMG_2_DEPTH = 10034,                  //传原图和原始数据过来计算点云，单机模式
            CAM_PARAM_INT_IMG_2_DEPTH_SAVE_POINTSCLOUD = 10035,  //传原图和原始数据过来计算点云，单机模式，保存点云
            CAM_PARAM_STRING_DOWNLOAD_CAL_FILE = 10036,              //C#想根据相机Id找到标定文件然后下载到回这个路径pointer文件
            CAM_PARAM_INT_PRINT_CAL_TABLE_PARAMS = 10037,            //是否打印计算出来的表格对应的相关参数

            ///保存图像。原始点云 有什么后缀 BIN就多少字节 单机双机都可用
            CAM_PARAM_INT_SAVE_DEPTH_IMG_TYPE = 10038,          //保存灰度图像的后缀，png jpg
            CAM_PARAM_INT_SAVE_GRAY_IMG_TYPE = 10039,           //保存灰度图像的后缀 raw btye_1448 原始点云 (编码器也会定制余量空间 10倍的标记点，标记点自己填1)
            CAM_PARAM_INT_AUTO_SAVE_IMAGE = 10040,              //是否自动的保存图像
        }

        /// <summary>
        /// With no StructLayout attribute, a C# struct gets sequential layout by default, so
        /// declaration order here is the field order the native side reads. Nested structs and
        /// fixed buffers are embedded inline. The struct is taken as a raw pointer in
        /// CAM_GET_CONFIG_RSP_CB, which requires an unmanaged type, so adding a string, array or
        /// other reference field would stop that delegate from compiling.
        /// </summary>
        public struct CAM_EXPORT_CAMCONFIG
        {
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
            public uint _uiExpo;        ///曝光时间
            public ushort _usFrame;
            public ushort _usGain;
            public byte _ucGainCount;
            public ushort _usThreshold;
            public byte _ucAlgorithm;
            public byte _ucAlgorithmSize;
            public uint _uiIp;
            public ushort _usPWM;   ///点云的输出频率 0.1~50
            public byte _ucTriggerFrequencyDouble;  //采用双倍频率触发
            public byte _ucStepTH;
            public byte _ucFitZONE; //亚像素算法参数 0 1 2 默认2
            public byte _ucFilterOption;    //点云过滤选项
            public byte _ucFillPointType;    //输出点云轮廓线线点数方式
            public float _fXScaling;
            public float _fYScaling;
            public float _fZScaling;
            /// <summary>
            /// These three nested structs are stored by value inside this one, so their whole
            /// layouts occupy this position in the native block.
            /// </summary>
            public CAM_EXPORT_ENCODER_PARAM _encParam;
            public CAM_EXPORT_PULSE_PARAM _pulseParam;
            /// <summary>
            /// CAM_EXPORT_DEPTH_FILTER_WEIGHT is 1 + 5 + 7 + 9 = 22 bytes of inline data, all fixed
            /// buffers with no references.
            /// </summary>
            public CAM_EXPORT_DEPTH_FILTER_WEIGHT _depthFilterWeight;
            ///激光功率
            public byte _ucLaserPower;//(0~100)

            ///编码器技术值辅助设置方式
            public byte _ucEncoderAssistSetMethod;
            public ushort _usEncoderExpectationFrame;
            /// <summary>
            /// Private fields can be set only from inside the struct, so outside code cannot assign
            /// them. A new CAM_EXPORT_CAMCONFIG leaves them zero, while a copy filled by
            /// LS_GET_CamConfig carries whatever the native side wrote, and those values travel
            /// back unchanged when that copy is passed to LS_SET_CamConfig. They still occupy their
            /// place in the layout.
            /// </summary>
            private float _fEncoderLenPerPulse;
            private float _fEncoderThirdParam;

            ///脉冲技术值辅助设置方式
            public byte _ucPulseAssistSetMethod;
            public ushort _usPulseExpectationFrame;
            private float _fPulseLenPerPulse;
            private float _fPulseThirdParam;

            ///光条1，正文基底1阈值 光条2，正文扩展阈值 保护像素数 使能自动批次采集
            public byte _ucLightBaseThreshold;
            public byte _ucLightSpotThreshold;
            public byte _ucFilterNoisyPointNum;
            public byte _ucEnableBatchPulse;

            ///光条饱和阈值
            public ushort _usThresholdMaxValue;

            ///外部IO消抖阈值
            public ushort _usDebounceExtIO;

            ///预留扩展函数输出1应对自动计算编码器脉冲间隔后的头部输出空点，输出1将输出空点归零
            public uint _uiDebounceBatchIO;

            public byte _ucLightBandMin;
            public byte _ucLightBandMax;
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        }

        /// <summary>
        /// One block is a byte followed by six ushorts in sequential layout. CAM_GET_BLOCK_RSP_CB
        /// hands it over as a raw pointer, which works because the struct holds no references.
        /// </summary>
        public struct CAM_EXPORT_BLOCK
        {
            public byte _ucBlockType;
            public ushort _usPnt1X;
            public ushort _usPnt1Y;
            public ushort _usPnt2X;
            public ushort _usPnt2Y;
            public ushort _usPnt3X;
            public ushort _usPnt3Y;
        }

        public struct CAM_EXPORT_BLOCKS
        {
            /// <summary>
            /// Because _blocks is a managed array, this struct cannot be used through a pointer and
            /// always goes through the marshaller. LS_GET_Blocks takes it by ref and
            /// LS_SET_CamBlocks by value. A new instance has _blocks null, and the native layout
            /// always holds CAM_STRUCT_BLOCKS_SIZE (3) inline blocks, so the array's length should
            /// match that count.
            /// </summary>
            public byte _ucBlockCount;

            //config里没有 blockmask，正式使用时需要算掩码,重启要参考base block
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CAM_STRUCT_BLOCKS_SIZE, ArraySubType = UnmanagedType.Struct)]
            public CAM_EXPORT_BLOCK[] _blocks;
        }

        /// <summary>
        /// Each byte field carries an enum value cast to byte, so a -1 NONE member becomes 255. The
        /// struct is passed by pointer to CAM_GET_MODE_RSP_CB, by ref to LS_GET_CamMode and by
        /// value to LS_SET_CamMode.
        /// </summary>
        public struct CAM_EXPORT_MODE
        {
            public byte _ucCaptureMode;         //CAM_CAPMODE
            public byte _ucUserOperatorMode;
            public byte _ucDataType;            //CAM_DATATYPE
            public byte _ucTransMode;           //CAM_TRANSMODE
            public uint _uiGrabNumber;          //如果是纯轮廓线。代表需要提取的轮廓线数
            public uint _usProfileExtractNumber;//可能是原始图像抓图的个数
        }

        public struct CAM_EXPORT_CFG
        {
            public string _uiExpo;
            public string _usThreshold;
            public float _fXScaling;
            public float _fYScaling;
            public float _fZScaling;
            public uint _uiIp;
            public byte _ucDummyFilter;
        }

        /// <summary>
        /// Wrapping a single ushort in a struct lets the ROI struct declare arrays of it with a
        /// fixed inline length.
        /// </summary>
        public struct CAM_EXPORT_PROTOCL_ROI_SIZE_OPTION
        {
            public ushort _usSize;
        }

        //当前单机双机写死了只支持采集设备的0不支持采集设备的第1通道
        public struct CAM_EXPORT_ROI
        {
            /// <summary>
            /// Passed by ref to LS_GET_RoiAndMedia, by value to LS_SET_ROI, and by value into
            /// CAM_GET_ROI_RSP_CB. It mixes ushorts, bytes and three fixed-length inline arrays.
            /// </summary>
            public ushort _usRoiStartX;
            public ushort _usRoiStartY;
            public ushort _usRoiEndX;
            public ushort _usRoiEndY;
            public ushort _usImgWidth;
            public ushort _usImgHeight;
            public byte _ucZoom;                //imgData包内保存的zoom值但不是zoom值因为兼容原来发送字节保存图像规定是0,1,2,3,4,5,6 分别代表(1,2,4,8,16,32,64)但是相机iPr要设置的值根据相机固件来设定
            public byte _ucCMOSImageDepth;
            public byte _ucGrayImageDepth;
            public byte _ucCmosImageCompress;
            public byte _ucRoiWidthMoveStep;
            public byte _ucRoiHeightMoveStep;
            public byte _ucRoiWidthOptionCount;
            public byte _ucRoiHeightOptionCount;
            public byte _bRoiWidthSymmetry;
            public byte _bRoiHeightSymmetry;
            /// <summary>
            /// ByValArray with SizeConst 10 makes the native layout hold exactly ten entries for
            /// width and ten for height, and the zoom list below holds seven bytes. These lengths
            /// hold whatever the count fields say; the arrays are references, null in a new
            /// instance, and their length should equal SizeConst.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CAM_STRUCT_ROI_OPTIONS_MAXSIZE)]
            public CAM_EXPORT_PROTOCL_ROI_SIZE_OPTION[] _roiWidthOption;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CAM_STRUCT_ROI_OPTIONS_MAXSIZE)]
            public CAM_EXPORT_PROTOCL_ROI_SIZE_OPTION[] _roiHeightOption;
            public byte _ucZoomOptionCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CAM_STRUCT_ZOOM_OPTIONS_MAXSIZE)]
            public byte[] _ucZoomOptions;
        };

        /// <summary>
        /// Embedded by value in CAM_EXPORT_CAMCONFIG as _encParam, so its field order is part of
        /// that struct's layout.
        /// </summary>
        public struct CAM_EXPORT_ENCODER_PARAM
        {
            public uint _uiPulseNumber;
            public byte _isLowPrecisionEncoder;
            public byte _ucEncFilter;

            ///是否差分输出模式(正交差分编码器模式)
            public byte _isDifferential;

            ///差分输出编码器模式下的过滤时间
            public uint _uiEncDiffJugdly;
        }

        /// <summary>
        /// Embedded by value in CAM_EXPORT_CAMCONFIG as _pulseParam, directly after the encoder
        /// parameters.
        /// </summary>
        public struct CAM_EXPORT_PULSE_PARAM
        {
            public uint _uiPulseNumber;
            public byte _ucFilter;
        }

        public struct CAM_EXPORT_OPTIMIZE_PROFILE
        {
            public ushort _usTracXTransverseLine;
            public ushort _usTraceXCrosspointX;
            public ushort _usTraceXCrosspointY;
            public ushort _usTracZTransverseLine;
            public byte _ucTraceZOption;
            public byte _ucBlockType;
            public byte _ucTrackOrder;
            public byte _ucIsUsed;
            public ushort _usDeltaX;
            public ushort _usDeltaZ;
        }

        /// <summary>
        /// Fixed buffers need the unsafe keyword and are read through a pointer or a fixed
        /// statement. Their indexing is not bounds-checked, so valid indexes are 0 to 4, 0 to 6 and
        /// 0 to 8 for the three buffers.
        /// </summary>
        public unsafe struct CAM_EXPORT_DEPTH_FILTER_WEIGHT
        {
            public byte _usFilterStep;

            public fixed byte _szStep5Weights[5];

            public fixed byte _szStep7Weights[7];

            public fixed byte _szStep9Weights[9];
        }

        /// <summary>
        /// Every field is a 4-byte int, ten in all, and the struct reaches managed code as the
        /// CAM_IMGDATA_PARAM* argument of CAM_CAP_IMAGE_CB.
        /// </summary>
        public struct CAM_IMGDATA_PARAM
        {
            public int _iBufSize;
            public int _iWidth;
            public int _iHeight;
            public int _iRoiStartX;
            public int _iRoiStartY;
            public int _iRoiEndX;
            public int _iRoiEndY;
            public int _iZoom;
            public int _iLostPacketNum;
            public int _iReserve;
        }

        /// <summary>
        /// Ints followed by four single bytes, in sequential layout.
        /// </summary>
        public struct CAM_IMG_ENCODER_PARAM
        {
            //编码器技术-图像尺寸 用于CmosImage BitPerPixel为8，GrayImage BitPerPixel为16/64
            public int _iGrayWidth;

            public int _iGrayHeight;
            public int _iWantPacketNum;
            public int _iHaveGrabedPacketNum;

            //编码器技术-15帧差分策略debug参数
            public byte _ucDebugByte1;
            public byte _ucDebugByte2;
            public byte _ucDebugByte3;
            public byte _ucDebugByte4;
        }

        /// <summary>
        /// All eleven fields are 4 bytes wide, giving a 44-byte block that CAM_CAP_DEPTH_CB
        /// receives as a pointer. _bProfile is an int rather than a bool, so it is tested against
        /// zero.
        /// </summary>
        public struct CAM_DEPTHDATA_PARAM
        {
            public int _iBufSize;
            public int _iCapturedProfileLineNum;
            public int _iWantCaptureProfileLineNum;
            public int _iFilterType;
            public int _iPointNumPerLine;
            public int _iLostPacketCount;
            public float _fXSpace;
            public float _fYSpace;
            public int _iDataFormatType;
            public int _bProfile;
            public uint _uiEncoderCount;
        }

#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
        /// <summary>
        /// The Cdecl attribute makes Marshal.GetFunctionPointerForDelegate produce a cdecl entry
        /// point, which is the IntPtr that LS_CBK_RegCallback takes. The pointer does not keep the
        /// delegate alive, so the delegate instance must stay referenced for as long as the native
        /// side may call it. pOwner is an opaque pointer handed to each call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void CAM_CAP_DEPTH_CB(void* pBuf, void* pGrayBuf, CAM_DEPTHDATA_PARAM* pParam, IntPtr pOwner);

        /// <summary>
        /// The image buffer arrives as an untyped void*, and nothing in the signature gives its
        /// length. Reading it safely depends on the sizes carried in the CAM_IMGDATA_PARAM pointed
        /// to by pParam.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void CAM_CAP_IMAGE_CB(void* pBuf, CAM_IMGDATA_PARAM* pParam, IntPtr pOwner);

        /// <summary>
        /// The CAM_COMMAND_TYPE parameter crosses the boundary as its underlying int, so any int
        /// the native side passes appears here even if no member matches.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void CAM_COMMON_RSP_CB(CAM_COMMAND_TYPE iCmdType, int iErrorCode, IntPtr pOwner);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void CAM_CONNECT_RSP_CB(int iStatus, int iErrorCode, IntPtr pOwner);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void CAM_ERROR_REPORT_CB(int iErrorCode, IntPtr pOwner);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void CAM_FRAMEPERIOD_REPORT_CB(ushort usCommendFramePeriod, IntPtr pOwner);

        /// <summary>
        /// bEnabled, as a bool delegate parameter, is marshalled by default as a 4-byte Win32 BOOL,
        /// and any nonzero value reads as true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected unsafe delegate void CAM_GET_BLOCK_RSP_CB(int iIndex, bool bEnabled, CAM_EXPORT_BLOCK* pBlocks, int iErrorCode, IntPtr pOwner);

        /// <summary>
        /// Because the config arrives as a raw pointer, the callback reads native memory directly
        /// instead of a marshalled copy, and the delegate must be declared unsafe.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected unsafe delegate void CAM_GET_CONFIG_RSP_CB(CAM_EXPORT_CAMCONFIG* pCfg, int iErrorCode, IntPtr pOwner);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected unsafe delegate void CAM_GET_MODE_RSP_CB(CAM_EXPORT_MODE* pMode, int iErrorCode, IntPtr pOwner);

        /// <summary>
        /// Unlike the pointer-based callbacks, this one receives the ROI by value. The marshaller
        /// builds a managed copy, including its three arrays, and changes to that copy do not reach
        /// native memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void CAM_GET_ROI_RSP_CB(CAM_EXPORT_ROI pRoi, int iErrorCode, IntPtr pOwner);

        /// <summary>
        /// The report types use two blocks, 100 to 106 and 400 to 401, with nothing between them.
        /// </summary>
        public enum REPORT_COMMON_DATA_TYPE
        {
            REPORT_COMMON_DATA_TYPE_ENCODER_COUNT = 100,                ///上报数据的类型是编码器计数
            REPORT_COMMON_DATA_TYPE_HEIGHT = 101,                       ///上报数据的类型是实测厚度数据
            REPORT_COMMON_DATA_TYPE_CALIBRATE_SLANT = 102,              ///上报数据的类型是倾角标定数据
            REPORT_COMMON_DATA_TYPE_DIFF = 103,                         ///上报数据类型是厚度差分数据
            REPORT_COMMON_DATA_TYPE_TRACK_REGION = 104,                 ///上报数据类型是位置跟随实测数据
            REPORT_COMMON_DATA_TYPE_PREPARE_PROC_RESULT = 105,          ///上报数据类型是准备实测数据的结果 保存真实模式下数据以及图像
            REPORT_COMMON_DATA_TYPE_CALIBRATE_HEIGHT = 106,            ///上报数据类型高度标定成功的点
            ///上传非公共消息码
            REPORT_COMMON_DATA_TYPE_LOSTPACKETS_DETAIL = 400,          ///相机丢包上报
            REPORT_COMMON_DATA_TYPE_PROTOCL_VER = 401,                  ///报告相机协议版本
        }

        public enum CAM_CBTYPE             //回调函数类型定义
        {
            CAM_CBTYPE_COMMON = 0,            //命令响应消息回调函数
            CAM_CBTYPE_CONNECT = 1,           //连接响应消息回调函数
            CAM_CBTYPE_GET_MODE = 2,          //获取模式响应消息回调函数
            CAM_CBTYPE_GET_CONFIG = 3,        //获取设置参数响应消息回调函数
            CAM_CBTYPE_GET_BLOCKS = 4,        //获取分块信息
            CAM_CBTYPE_GET_BLOCK = 5,        //获取单一分块信息
            CAM_CBTYPE_GET_PRODINFO = 6,      //获取生产信息响应消息回调函数
            CAM_CBTYPE_GET_ROI = 7,      //获取生产信息响应消息回调函数
            CAM_CBTYPE_REPORT_MAX_FRAME = 9,    ///最大帧率状态报告回调函数
            CAM_CBTYPE_REPORT_TEMP = 10,    ///温度报告回调函数
            CAM_CBTYPE_CAP_IMG = 11,    ///获取图像回调函数
            CAM_CBTYPE_CAP_DEPTH = 12,   ///获取深度图回调函数
            CAM_CBTYPE_REPORT_ERROR = 14,   ///上报相机错误代码
            CAM_CBTYPE_REPORT_MINPULSEINTERVAL = 20,///编码器模式最快脉冲间隔

            /// <summary>
            /// An implicit enum value is the previous member plus one, so this equals 21, not the
            /// fourteen callback kinds listed above, because values 8, 13 and 15 to 19 are skipped.
            /// </summary>
            CAM_CBTYPE_COUNT,
        }

        /// <summary>
        /// Commands are numbered 0 to 15 without gaps, and this type is what CAM_COMMON_RSP_CB
        /// receives as iCmdType.
        /// </summary>
        public enum CAM_COMMAND_TYPE
        {
            CAM_CMD_NONE = 0,                 //该命令格式不符合设计
            CAM_CMD_SET_CAM_MODE = 1,         //设置相机模式
            CAM_CMD_SET_CAM__CONFIG = 2,      //配置相机参数
            CAM_CMD_SET_CAM_BLOCKS = 3,       //设置分块信息
            CAM_CMD_SET_CAM_ROI = 4,          //设置相机ROI区域
            CAM_CMD_SET_SPECIFIED_REGMAP = 5, //通过快捷按钮设置寄存器，比如设置标定文件等
            CAM_CMD_START_CAMERA = 6,         //相机开始
            CAM_CMD_STOP_CAMERA = 7,          //相机停止

            CAM_CMD_SET_PRODUCT = 8,          //设置生产信息
            CAM_CMD_DEPTH_CONTINUOUS_START = 9,     //连续采集开始
            CAM_CMD_DEPTH_CONTINUOUS_END = 10,       //连续采集结束
            CAM_CMD_DEPTH_BATCH_START = 11,     //批次切片采集开始
            CAM_CMD_DEPTH_BATCH_END = 12,       //批次切片采集结束
            CAM_CMD_GET_CALIBRATIONTABLE = 13,      //获取或上传标定文件
            CAM_CMD_UPLOADFILE = 14,             //上传文件，通过DoSet CustomValue
            CAM_CMD_GET_FIRST_DATA_SERIAL = 15,   //获取相机第一个采集点序列号
        }

        public enum CAM_CONNECT_STATE
        {
            CAM_CONNECT_STATE_UDP_DISCONNECTED = 0,
            CAM_CONNECT_STATE_UDP_CONNECTED = 1,
            CAM_CONNECT_STATE_TCP_DISCONNECTED = 2,
            CAM_CONNECT_STATE_TCP_CONNECTED = 3,
        }

        public enum CAM_STATE
        {
            CAM_STATE_NONE = 0,         ///开启会话接口，或者断开后处于这种状态
            CAM_STATE_CONNECTED = 1,    ///连接后，由相机会自动触发的状态
            CAM_STATE_STARTED = 2,      ///相机启动，不要用EXPORT_MODE去设置
        }
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        #endregion

        #region DLL Imports

        /// <summary>
        /// The loader resolves this name on the first call to any import below. If the DLL cannot
        /// be found, that call throws DllNotFoundException rather than returning an error code.
        /// </summary>
        private const string DLL_FILE_NAME = "WonsorLS_H.dll";

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr LS_INIT_DetectNetCams();

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LS_INIT_CreateCam();

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LS_LibINIT();

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LS_LibUnINIT();

        /// <summary>
        /// pCallback should come from Marshal.GetFunctionPointerForDelegate on a delegate of one of
        /// the types declared above. Keep that delegate in a field so it is not collected while
        /// registered.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_CBK_RegCallback(int hCamera, CAM_CBTYPE iCallbackType,
            IntPtr pCallback);

        /// <summary>
        /// With no CharSet given, both IP strings are marshalled as null-terminated ANSI copies for
        /// the duration of the call.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_INIT_Connect(int hCamera, string pLocalIp, string pRemoteIp);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_ERA_CloseCamera(int hCamera);

        ///获取一些场景下的相机参数
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_RoiAndMedia(int hCamera, ref CAM_EXPORT_ROI roi, int iTimeout = 500);

        /// <summary>
        /// The ref struct is copied in before the call and back out after it, so fields the native
        /// side does not write keep their incoming values. iTimeout defaults to 500, a value
        /// compiled into each call site that omits it.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_CamMode(int hCamera, ref CAM_EXPORT_MODE mod,
            int iTimeout = 500);

        ///获取一些场景下的相机参数
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_CamConfig(int hCamera, ref CAM_EXPORT_CAMCONFIG cfg, int iTimeout = 500);

        /// <summary>
        /// These three return raw pointers, not strings, so the caller decides how to read them;
        /// LS_GET_Version below shows the ANSI conversion pattern.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr LS_GET_ModelType(int hCamera, int iTimeout = 500);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr LS_GET_SerialNumStr(int hCamera, int iTimeout = 500);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr LS_GET_szNickName(int hCamera, int iTimeout = 500);

        /// <summary>
        /// This one returns a plain int rather than CAMERROR_CODE, so cast it before comparing with
        /// the named codes.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LS_GET_CAMProductInofs(int hCamera, ref CAM_EXPORT_PRODUCTINFO infos, int iTimeout = 500);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_Blocks(int hCamera, ref CAM_EXPORT_BLOCKS blocks, int iTimeout = 500);

        /// <summary>
        /// isPulseCount is marshalled as a 4-byte BOOL, and num receives the count through the ref
        /// parameter.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_EncoderCount(int hCamera, ref uint num, bool isPulseCount, int iTimeout = 500);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_Temperature(int hCamera, ref float temp, int iTimeout = 500);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_MaxFrame(int hCamera, ref uint uiMaxFrame, int iTimeout = 500);

        /// <summary>
        /// Passing by value sends a copy, so nothing the native side does to it comes back. Reading
        /// with LS_GET_CamMode, changing fields and passing the result here keeps the fields that
        /// were left untouched.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_CamMode(int hCamera, CAM_EXPORT_MODE mode,
            int iTimeout = 500);

        /// <summary>
        /// The config is passed by value, so its private fields go out exactly as held by this
        /// copy, which is zero unless the copy came from LS_GET_CamConfig.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_CamConfig(int hCamera, CAM_EXPORT_CAMCONFIG cfg,
            int iTimeout = 500);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_CamBlocks(int hCamera, CAM_EXPORT_BLOCKS blocks,
            int iTimeout = 500);
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_ROI(int hCamera, CAM_EXPORT_ROI roi,
            int iTimeout = 500);

        /// <summary>
        /// Start and stop take only the handle, with no timeout parameter.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_ERA_StartCapture(int hCamera);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_ERA_StopCapture(int hCamera);

        /// <summary>
        /// Both optional values are compile-time defaults: bEndGrab false, sent as a 4-byte BOOL,
        /// and iTimeout 0.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_ERA_SendGrabSignalToCam(int hCamera, bool bEndGrab = false

            , int iTimeout = 0);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_PrepareDatasSyn(int hCamera);

        /// <summary>
        /// szZBuf and szGrayBuf are blittable arrays, so the marshaller pins them and passes
        /// pointers to their first elements. The native side gets no array lengths, so iBufSize is
        /// the only size it sees and must not exceed either array.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_Get_DatasSyn(int hCamera, float[] szZBuf, byte[] szGrayBuf, int iBufSize, ref float fXSpace, ref float fYSpace, ref int iPointNumPerLine, int iTimeout = 0);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_ERA_ReleaseImageBuffer(int hCamera, IntPtr pBuf);

        /// <summary>
        /// EntryPoint binds this private import to the native symbol LS_GET_Version, which leaves
        /// that name free for the public string wrapper.
        /// </summary>
        [DllImport(DLL_FILE_NAME, EntryPoint = "LS_GET_Version", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LS_GET_VersionPtr();

        /// <summary>
        /// PtrToStringAnsi copies bytes up to the first null into a new managed string and returns
        /// null when the pointer is IntPtr.Zero. The native memory is not released here.
        /// </summary>
        public static string LS_GET_Version()
        {
            return Marshal.PtrToStringAnsi(LS_GET_VersionPtr());
        }

        [DllImport(DLL_FILE_NAME, EntryPoint = "LS_GET_SdkVersion", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LS_GET_SdkVersionPtr();

        /// <summary>
        /// This follows the same pattern as LS_GET_Version: a private pointer import plus an ANSI
        /// copy, with null for a zero pointer.
        /// </summary>
        public static string LS_GET_SdkVersion()
        {
            return Marshal.PtrToStringAnsi(LS_GET_SdkVersionPtr());
        }

        /// <summary>
        /// A StringBuilder is marshalled in both directions as an ANSI character buffer whose size
        /// comes from its Capacity.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_SaveLastGrayData(int hCamera, StringBuilder pFullPath);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_SaveLastDepthData(int hCamera, StringBuilder pFullPath);

        /// <summary>
        /// fAngle is the only output parameter; the five values before it go in by value.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_SlantCalibrate(int hCamera, int iRegionNum, float fBegin1, float fEnd1, float fBegin2, float fEnd2, ref float fAngle);

        /// <summary>
        /// Both range values come back through ref floats.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_CamRange(int hCamera, ref float fWidth, ref float fHeight);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_RestoreFactory(int hCamera);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_PointCloudCallBackNum(int hCamera, int iNum);

        /// <summary>
        /// Parameter order is not grouped by axis: MedianX, MedianY, MeanX, KeepShapeTypeX,
        /// EdgeThresholdX, MeanY, KeepShapeTypeY, EdgeThresholdY. Marshalling matches arguments by
        /// position, so swapping two arguments of the same type still compiles.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_GET_FilterParams(int hCamera, ref int iMedianX
            , ref int iMedianY
            , ref int iMeanX
            , ref int iKeepShapeTypeX
            , ref float fEdgeThresholdX
            , ref int iMeanY
            , ref int iKeepShapeTypeY
            , ref float fEdgeThresholdY);

        /// <summary>
        /// This uses the same parameter order as LS_GET_FilterParams, so values read there can be
        /// passed back position for position after changing some of them.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern CAMERROR_CODE LS_SET_FilterParams(int hCamera, int iMedianX
            , int iMedianY
            , int iMeanX
            , int iKeepShapeTypeX
            , float fEdgeThresholdX
            , int iMeanY
            , int iKeepShapeTypeY
            , float fEdgeThresholdY);
        #endregion
    }

}
