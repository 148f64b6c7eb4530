/*
 * Names the numeric result codes used with the WonsorSL SDK, grouped by their high bits: 0x7 for
 * algorithm-side failures, 0x80 and 0x82 for camera and GPU processing, 0x343 for errors passed up
 * from the camera plugin, and small values for fitting and calibration. The fields are static uint
 * rather than const, so they cannot appear as switch case labels and are read at run time.
 */
#region

#endregion


namespace DALMELIO.WonsorSL
{
    public class WSERROR
    {
        //*CPU算法错误码
        public static uint WSSUCCESS = 0x0000;
        public static uint WSPRODUCTTYPE_FAIL = 0x70010000;
        public static uint SOFTDOG_FAIL = 0x70020000;

        //*相机错误码
        public static uint WSC1P_ERROR_EXPOSURE_NUMBER  = 0x80010000; //曝光时间个数错误
        public static uint WSC1P_ERROR_CUDA_COMPUTE3D = 0x80020000; //调用CUDA GPU计算类错误
        public static uint WSC1P_ERROR_CUDA_COMPUTE3D_HDR = 0x80030000; //调用CUDA GPU计算HDR类错误
        public static uint WSC1P_ERROR_METADATA_NONE = 0x80040000; //调用CUDA GPU计算集合类METADATA数量为0错误
        public static uint WSC1P_ERROR_DEVICEINITIAL_REPEAT = 0x80050000; //初始化重复错误
        public static uint WSC1P_ERROR_REGISTER = 0x80060000; //初始化读取授权码错误
        public static uint WSC1P_ERROR_GRIDDATA_INVALID = 0x80070000; //GRIDX 与GRIDY 大于格网数量错误
        public static uint WSC1P_ERROR_REGISTED = 0x80080000;  //初始化时无授权码表现形式
        public static uint WSC1P_ERROR_LOADPARAMS = 0x80090000; //全局结构体默认参数读取失败
        /// <summary>
        /// Most codes from here on step in the third hex digit (0x80011000, 0x80012000, and so on)
        /// instead of the fourth.
        /// </summary>
        public static uint WSC1P_ERROR_LOADFUNC = 0x80011000; //运行函数资源加载失败
        public static uint WSC1P_ERROR_OVERCAMERANUM = 0x80012000; //相机数量超出范围
        public static uint WSC1P_ERROR_OVERRECONTHRERANGE = 0x80013000; //条纹对比度阈值超出范围
        public static uint WSC1P_ERROR_OVERDENOISERANGE = 0x80014000;  //MinGrayThre,MaxGrayThre,N值超出范围
        public static uint WSC1P_ERROR_HEIGHTRANGE = 0x80015000;               //高度范围参数设置异常
        public static uint WSC1P_ERROR_METADATAERODE = 0x80016000;             //调用CUDA GPU计算集合类METADATA数腐蚀参数设置异常
        public static uint WSC1P_ERROR_OVERGRIDSEARCHRANGE = 0x80017000; //搜索范围超出范围
        public static uint WSC1P_ERROR_EXPOSURE_TIME = 0x80018000; //曝光时间为0或负数
        public static uint WSC1P_ERROR_GAIN = 0x80019000; //增益为0或负数
        public static uint WSC1P_ERROR_CUDAMEMERROR = 0x80020000; //保存HDR数据失败
        public static uint WSC1P_ERROR_DEVICEOPEN_REPEAT = 0x80021000;
        public static uint WSC1P_ERROR_DEVICENOTOPEN = 0x80022000; //相机不在线的时候拍照
        public static uint WSC1P_ERROR_OVERHEARTBEATTIME = 0x80023000; //心跳时间超出范围
        public static uint WSC1P_ERROR_LOADCONFIG= 0x80024000; //读取配置修改出错
        public static uint WSC1P_ERROR_PROJECT_TRIGER = 0x82010000; //相机没连接上的时候杀频

        // 相机端plugin传过来的error
        public static uint WSC1P_CAM_CONNECT_FAIL = 0x34300000; //1.连接相机失败
        public static uint WSC1P_CAM_LIB_FAIL = 0x34310000; //2.加载相机库失败
        public static uint WSC1P_CAM_INIT_FAIL = 0x34320000; //3.初始化相机库失败
        public static uint WSC1P_ERROR_CAMERA_FRAME = 0x34330000; //5.camera读取图像超时
        public static uint WSC1P_ERROR_CAMERA_NUM = 0x34340000;
        public static uint WSC1P_ERROR_CAMERA_OPENED = 0x34350000;

        /// <summary>
        /// These small values keep the upper 16 bits at zero, so they cannot equal any other code
        /// in the class, since every other code is either zero or sets those bits.
        /// </summary>
        public static uint WSALGORITHM_FITPLANE_FAIL = 0x00009001; //平面拟合失败！
        public static uint WSALGORITHM_FITSPHERE_FAIL = 0x00009002; //球体拟合失败！
        public static uint WSALGORITHM_FITCIRCLE_FAIL = 0x00009003; //圆拟合失败！
        public static uint WSRGS_CALIBRATE_NUM_FAIL = 0x00009004; //标定序号数不匹配
        public static uint WSRGS_CALIBRATE_TYPE_FAIL = 0x00009005; //标定类型数不匹配
    }
}
