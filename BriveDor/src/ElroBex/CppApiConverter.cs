using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ElroBex
{
    using System.Runtime.InteropServices;
    using static CameraModel;
    internal class CppApiConverter
    {
        #region constant

        /// <summary>
        /// The name is resolved by the Windows loader search order on the first call to any entry
        /// point, not when the assembly loads. A missing file or a process-bitness mismatch with
        /// the native library therefore surfaces as DllNotFoundException or BadImageFormatException
        /// at that first call. It must stay a compile-time constant because every DllImport
        /// attribute below refers to it.
        /// </summary>
        public const String DLL_NAME = "elrobex.dll";
        #endregion


        #region SDK基础接口


        /**
         * 获取SDK版本信息
         * @return 返回SDK的版本信息
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_sdk_version", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lvm_get_sdk_version();

        /**
         * 获取相机信息列表
         * @return 返回连接的相机信息链表
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_cam_info", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_cam_info(ref IntPtr cam_info, ref int cam_num);

        /**
        * 注册SDK设备事件回调接口
        * @param dev 设备指针
        * @param cb 用户回调函数地址,需提前申请回调函数内存
        * @return 注册成功或失败
        */
        [DllImport(DLL_NAME, EntryPoint = "register_event_cb", CallingConvention = CallingConvention.Cdecl)]
        public static extern int register_event_cb(IntPtr dev, lvm_event_cb_t cb);


        /**
         * 设备使用权限授权
         * @param dev 设备指针
         * @param authorize_code 授权码（16 Bytes）
         * @return 验证成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_authorize_dev_use", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_authorize_dev_use(IntPtr dev, string authorize_code);

        /**
         * 设备授权码验证
         * @param dev 设备指针
         * @param status 授权状态
         * @param times 已使用次数
         * @param exp_date 设备过期日期（7 年，xxxx/xx/xx）
         * @return 操作成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_authorize_check", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_authorize_check(IntPtr dev, ref int status, ref uint times, ref int exp_date);

        /**
         * 设备型号授权
         * @param dev 设备指针
         * @param model_key 型号授权码（16 Bytes）
         * @return 操作成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_register_model_key", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_register_model_key(IntPtr dev, string model_key);

        /**
         * 初始化SDK,在调用所有SDK功能之前调用.本接口将监听网络中所有的设备
         * @param cb 用户回调函数地址
         * @param log_path 日志存储路径，为空表示日志输出到控制台。
         * @return 初始化成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_init_sdk", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_init_sdk(lvm_device_change_cb_t cb, string log_path);


        /**
         * 创建设备,指定IP的设备下线后会上线重连
         * @param ip 设备IP(IPV4/IPV6)
         * @param dev_type 设备类型
         * @return 返回创建成功的设备句柄
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_create_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lvm_create_dev(string ip, int dev_type);


        /**
         * 连接设备
         * @param dev 设备指针
         * @return 连接成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_connect_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_connect_dev(IntPtr dev);

        /**
         * 断开设备连接
         * @param dev 设备指针
         * @return 断开成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_disconnect_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_disconnect_dev(IntPtr dev);

        /**
         * 销毁设备
         * @param dev 设备指针
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_destroy_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern void lvm_destroy_dev(IntPtr dev);

        /**
         * 反初始化SDK,在调用所有SDK功能之前调用
         * @return 反初始化成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_deinit_sdk", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_deinit_sdk();

        /**
         * 为原始数据申请内存
         * @param dev 设备指针
         * @param frame_num 被申请的内存块个数
         * @return 返回原始数据内存块的地址
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_alloc_image_buf", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lvm_alloc_image_buf(IntPtr dev, int frame_num);


        /**
         * 为点云数据申请内存
         * @param dev 设备指针
         * @param intensity_enable 点云强度数据开关，1-使能，0-关闭
         * @param uniformity_enable 点云一致性数据开关，1-使能，0-关闭
         * @param height 点云高度
         * @param frame_num 被申请的内存块个数
         * @return 返回点云数据内存块的地址
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_alloc_pcld_buf", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lvm_alloc_pcld_buf(IntPtr dev, int intensity_enable, int uniformity_enable, int height, int frame_num);

        /**
         * 为深度图申请内存
         * @param dev 设备指针
         * @param data_mode 1 = data_mode_xyzd 输出深度图的 xyz 、深度、反射率、RGB 数据
            2 = data_mode_d 输出深度图的深度数据
            3 = data_mode_xyz 输出深度图的 xyz 数据
            4 = data_mode_xyzi 输出深度图的 xyz 、深度、反射率数据
         * @param width 深度图宽度
         * @param height 深度图高度
         * @param frame_num 被申请的内存块个数
         * @return 返回深度图内存块的地址
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_alloc_depth_map_buf", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lvm_alloc_depth_map_buf(IntPtr dev, int data_mode, int width, int height, int frame_num);

        /**
         * 绑定指定的内存区用于存放视频流数据
         * @param dev 设备指针
         * @param buf 被绑定的内存块地址
         * @return 绑定成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_bind_buf", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_bind_buf(IntPtr dev, IntPtr buf);


        /**
         * 使能异步回调模式,工作模式为自动模式,抓图后自动调用用户回调函数
         * @param dev 设备指针
         * @param hs HS：网络传输模式开关；0-关闭，1-使能
         * @param async_cb 用户回调函数地址
         * @return 使能成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_enable_async_mode", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_enable_async_mode(IntPtr dev, int hs, lvm_frame_cb_t async_cb);

        /**
         * 使用同步模式主动采集图像时,调用该函数会阻塞到图像数据同步帧被采集和传输完成,
         * 如果在时限内未获取到数据,将返回timeout(当timeout_ms为0,函数将阻塞到数据返回)
         * @param dev 设备指针
         * @param timeout_ms 接口超时时间
         * @return 采集成功的标准格式数据内存块地址
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_grab_frame", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lvm_grab_frame(IntPtr dev, int timeout_ms);

        /**
         * 释放缓存区内存块,释放后,该内存块将不可用
         * @param buf 内存块地址
         * @return 释放成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_free_buf", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_free_buf(IntPtr buf);

        /**
         * 触发同步模式采图
         * @param dev 设备指针
         * @param enable true
         * @return 触发成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_trigger_en_ctrl", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_trigger_en_ctrl(IntPtr dev, bool enable);

        /**
         * 影响回调接口异步回调的数据,如果发送时没有get_stop则会造成异步回调一直回调这一次数据.
         * @param dev 设备指针
         * @return 停止成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_grab_stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_grab_stop(IntPtr dev);

        /**
         * 加载外参文件,固件计算9轴矩阵后转化为4轴矩阵,对外为4轴矩阵
         * @param dev 设备指针
         * @param file_path 矩阵参数文件路径
         * @return 加载成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_load_calib_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_calib_param(IntPtr dev, string file_path);


        /**
         * 设置摄像头参数,设备端参数，包括:曝光时间、曝光增益、抓图帧率、图像格式
         * @param dev 设备指针
         * @param type 类型：1-曝光时间，2-曝光增益，3-保存曝光值，4-保存增益，5-恢复出厂设置，6-抓图帧率，7-图像格式
         * @return 设置成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param(IntPtr dev, lvm_param_type_t type);

        /**
         * 异常掉电后保存参数开关，打开后相机更新参数即自动保存至相机
         * @param dev 设备指针
         * @return 保存成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_param_to_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_param_to_dev(IntPtr dev);

        /**
         * 获取固件支持的最大抓图帧率
         *
         * @param dev 设备索引
         * @param type 网络传输模式
         * @return 设备支持的最大抓图帧率
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_dev_max_frame_rate", CallingConvention = CallingConvention.Cdecl)]
        public static extern float lvm_get_dev_max_frame_rate(IntPtr dev, grab_mode_t type);

        /**
         * 保存点云数据
         * @param dev 设备指针
         * @param file_path 保存的文件路径
         * @param pc 点云数据
         * @return 保存成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_pcld", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_pcld(IntPtr dev, string file_path, IntPtr pc);

        /// <summary>
        /// Saves point data from a raw pointer p, with its dimensions passed separately as width,
        /// height and point_num. The native side receives only the address and cannot check it
        /// against a managed length. All three numbers must describe the buffer p actually points
        /// at, or the save reads past its end. The status return follows the other save calls.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_pt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_pt(IntPtr dev, string file_path, IntPtr p, int width, int height, int point_num);

        /**
         * 保存深度图数据
         * @param dev 设备指针
         * @param file_path 保存的文件路径
         * @param depth_map 深度图数据
         * @return 保存成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_depth_map", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_depth_map(IntPtr dev, string file_path, IntPtr depth_map);

        /**
         * 深度数据保存csv文件
         * @param file_path 保存的文件路径
         * @param depth_map 深度图数据
         * @return 保存成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_csv_file", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_csv_file(IntPtr dev, string file_path, IntPtr depth_map);

        /**
         * 保存图像数据,Bigray数据保存at12文件格式，支持数据格式:YUYV422/UYVY422/16BL14/Bigray
         * @param file_path 图像文件保存路径
         * @param data 原始图像数据
         * @param width 图像宽度
         * @param height 图像高度
         * @param format 图像格式
         * @return 保存成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_img", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_img(string file_path, IntPtr data, Int32 width, Int32 height, lvm_image_format_t format);

        /**
         * 深度图转点云数据接口
         * @param depth_map 深度图数据
         * @param pc 输出点云数据
         * @param point_num 点云个数
         * @return 转换成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_convert_depth_map_to_pcld", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_convert_depth_map_to_pcld(IntPtr depth_map, IntPtr pc, Int32 point_num);

        /**
         * 设备重启接口
         * @param dev 设备指针
         * @return 重启成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_reboot_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_reboot_dev(IntPtr dev);

        /**
         * 设置设备网速
         * @param dev 设备指针
         * @param net_mode 传输方式：1-USB,2-千兆网,3-200M
         * @return 设置成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_dev_net_mode", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_dev_net_mode(IntPtr dev, int net_mode);

        /**
         * 重置编码器状态
         * @param dev 设备指针
         * @param state 状态
         * @return 设置成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_reset_encoder_state", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_reset_encoder_state(IntPtr dev, int state);

        /**
         * 保存设备参数至主机,用于备份出厂设置.
         * @param dev 设备指针
         * @return 保存成功或失败
         * 保存的参数包括：
        "dev_type",	/*机型
        "dev_mac",	/*设备 MAC 地址
        "dev_sn",	/*设备序列号
        "hw_ver",	/*硬件版本
        "fw_ver",	/*固件版本
        "file_ver",	/*文件版本
        "port_cfg",	/*端口配置
        "protect_parameter",	/*保护参数（掉电保护开关，用于保存/恢复属性参数)
        "fw_crc",	/*固件 offsetbin 文件 CRC 值
        "algo_crc",	/*算法包 EX 文件 CRC 值
        "compile_time",	/*固件编译时间
        "sensor_model",	/*Sensor 型号
        "export_dll_time",	/*动态库(SDK)导出时间
        "result_type",	/*输出结果的类型(1-depth，2-X/Y/Z，3-depth+I，4-XYZ+I)
        "current_work_mode",	/*当前设备工作模式
        "alg_cfg",	/*算法配置参数
        "ip_mode",	/*IP 模式
        "ip_addr",	/*IP 地址
        "subnet_mask",	/*子网掩码
        "gateway",	/*网关
        "filter_switch",	/*滤波开关（保留）
        "rm_floating_pc",	/*浮点滤波开关（保留）
        "rm_edge_noise",	/*边缘噪声滤波开关（保留）
        "distance_range",	/*测量范围(0:短距离；1:长距离；2:超长距离)
        "depth_clip_type",	/*clip 类型(0:输出无穷大，1:输出无效值，2:截断模式)
        "depth_clip_near",	/*clip 近距离
        "depth_clip_far",	/*clip 远距离
        "pcld_sample",	/*等间采样(目前默认输出为 60320 个点)
        "pcld_fill_mode",	/*填充模式(1-输出原始深度；2-单点填充；3-片上 8 邻域均值；4-片外 8 邻域均值)
        "pcld_clip_mode",	/*点云 clip 模式
        "pcld_implies_mode",	/*涵义模式(1-深度图；2-真实 X-Y-Z-强度；3-场景浮点 X-Y-Z-强度；4-场景定点 X-Y-Z-强度；5-UVD-反射率)
        "view_mode",	/*视角模式(1-广角模式；2-窄角模式)
        "wdr_en",	/*宽动态开关
        "frame_correct_en",	/*补帧开关
        "frame_correct_depth",	/*补帧距离
        "asw_en",	/*自动白平衡开关
        "asw_r_g",	/*偏色校正(R/G)
        "asw_b_g",	/*偏色校正(B/G)
        "dlsw_en",	/*动态流明开关
        "tone_mapping_en",	/*色调映射开关
        "cie_illuminant",	/*量化因子索引(0:A;1:D50;2:D65;3:D75;4:F10;5:F11;6:F12)
        "manual_exposure",	/*自动曝光模式(0:曝光自动;1:曝光手动)
        "current_exposure_time",	/*当前曝光时间
        "exposure_level",	/*曝光水平
        "auto_exp_roi_enable",	/*自动曝光 roi 开关
        "auto_exp_roi",	/*自动曝光 roi 区域
        "manual_gain",	/*增益手动开关
        "current_sensor_gain",	/*传感器增益
        "anti_bg_en",	/*主动背景光抑制开关
        "ao_en",	/*自适应增益算法开关
        "eff_compensation",	/*工频补偿方法
        "distance_cali",	/*距离校准
        "max_frame_rate",	/*最大抓图帧率
        "current_frame_rate",	/*当前抓图帧率
        "segment_noise_filter_enable",	/*AI 分块自适应滤波
        "depth_noise_filter_enable",	/*深度噪声插点滤波
        "depth_linear_filter_enable",	/*深度噪声线性滤波
        "multi_noise_filter_enable",	/*深度噪声多径滤波
        "calibXq_enable",	/*X 方向校正矩阵开关
        "I_calibXq",	/*X 方向矩阵
        "I_calibZq",	/*Z 方向矩阵
        "temporal_noise_filter_enable",	/*时域滤波
        "fgBgIgModeSelector",	/*AI 场景判断模式（0-自动判断，1-强制场景 0，2-强制场景 1，3-强制场景
         * 2）
        "coring_enable"
         * "Scene_0_gain", /*场景 0 增益值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_dev_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_dev_param(IntPtr dev, string file_path);

        /**
         * 从主机加载设备参数，参数文件的制作可以借助lvm_save_dev_param进行.
         * @param dev 设备指针
         * @return 加载成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_load_dev_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_dev_param(IntPtr dev, string file_path);

        /**
         * 保存当前参数到场景
         * @param dev 设备指针
         * @param scene 场景结构体数据，name-场景名称，index-场景序号0或1，取值 0 或 1，params-场景自定义参数
         * @return 加载成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_scene_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_scene_param(IntPtr dev, IntPtr scene);

        /**
         * 恢复设备至某场景
         * @param dev 设备指针
         * @param scene_name 场景名称
         * @return 加载成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_apply_scene_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_apply_scene_param(IntPtr dev, string scene_name);

        /**
         * 删除场景
         * @param dev 设备指针
         * @param scene_name 场景名称
         * @return 操作成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_delete_scene_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_delete_scene_param(IntPtr dev, string scene_name);

        /**
         * 保存场景至设备，注意，保存前请使用 lvm_load_dev_scene_list 加载设备数据
         * @param dev 设备指针
         * @return 操作成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_save_scene_param_to_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_scene_param_to_dev(IntPtr dev);

        /**
         * 升级 FPGA 固件
         * @param dev 设备指针
         * @param fw_path FPGA 固件路径
         * @param cb 进度条回调函数
         * @return 升级成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_upgrade_dev_start", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_upgrade_dev_start(IntPtr dev, string fw_path, lvm_query_upgrade_progress_cb_t cb);

        /**
         * 激活设备
         * @param dev 设备指针
         * @return 激活成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_activate_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_activate_dev(IntPtr dev);

        /**
         * 恢复参数到固件出厂默认值
         * @param dev 设备指针
         * @return 恢复成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_recovery_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_recovery_param(IntPtr dev);

        /**
         * 设置设备的ROI参数(文件路径)
         * @param dev 设备指针
         * @param roi_path ROI参数配置文件
         * @return 设置成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_roi_param", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_roi_param(IntPtr dev, string roi_path);

        /**
         * 设置设备的ROI参数(直接输入参数)
         * @param dev 设备指针
         * @param roi_enable ROI功能开关，1:开启，0:关闭
         * @param roi_table ROI参数表格
         * @param index_val ROI参数索引，分别对应5个自适应场景，取值范围0~31
         * @param static_roi_index 静态场景(即非自适应)场景的设置，取值范围0~32，32为开启自适应功能
         * @return 设置成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_roi_param_direct", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_roi_param_direct(IntPtr dev, int roi_enable, IntPtr roi_table, UInt32[] index_val, int static_roi_index);

        /**
         * 功能拓展插件配置(加载设备端功能拓展配置参数)
         * @param dev 设备指针
         * @param file_path 功能拓展参数文件
         * @return 加载成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_load_plugin_config", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_plugin_config(IntPtr dev, string file_path);

        /**
         * 功能拓展插件配置(设置功能拓展插件是否使用)
         * @param dev 设备指针
         * @param enable 是否使用 0 不使用，1 使用
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_dev_plugins_enable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void lvm_set_dev_plugins_enable(IntPtr dev, int enable);

        /**
         * 加载 pcd 文件
         * @param file 文件路径
         * @param points 文件参数数据内容
          */
        [DllImport(DLL_NAME, EntryPoint = "lvm_load_pcd", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool lvm_load_pcd(string file, IntPtr points);

        /**
        * 获取深度图的宽度
        *
        * @param dev 设备指针
        * @param height 深度图高度
        * @return 深度图宽度
        */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_depth_map_width", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_depth_map_width(IntPtr dev, int height);

        /**
         * 抓取点云模式
         *
         * @param dev 设备指针
         * @param mode 模式 0 横坐标 Y 模式，1 纵坐标 X 模式
         * @return 函数执行成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_capture_pcld_mode", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_capture_pcld_mode(IntPtr dev, int mode);

        /**
         * 产线注册流程接口
         *
         * @param dev 设备指针
         * @param code 注册码
         * @return 函数执行成功或失败
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_register_dev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_register_dev(IntPtr dev, string code);


        //	/*********************************
        //	* depth map stitce interface
        //	*
        //	*	dm_main_depthMap		-[IN] Depth map A data[A camera's axis direction in the same direction as the target's coordinate system axis direction.]
        //	*	dm_other_depthMap		-[IN] Depth map B data[B camera's axis direction in the same direction as the target's coordinate system axis direction.]
        //	*	dm_stitched_depthMap	-[OUT] A and B stitching depth map data，the axis direction is same as the A.
        //	*	R						-[IN] Rotation matrix from B to A (calibration value)
        //	*	T						-[IN] Translate matrix from B to A(calibration value)
        //	*	flag					-[IN] 0:Main camera and B camera is normal,1:Main camera is upside down, 2: B camera is upside down 3:Both the main camera and B camera are inverted//Corresponding rotation matrix required
        //	*
        //*********************************
        [DllImport(DLL_NAME, EntryPoint = "lvm_depthMap_stitch", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_depthMap_stitch(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_other_depthMap, System.IntPtr dm_stitched_depthMap, double[] R, double[] T, Int32 flag = 0);

        //	/***********************************************************************
        //	* depth map head by head stitce interface
        //	*Notes:Available for both 90 degree and 180 degree docking ends
        //	*	dm_main_depthMap		-[IN] Depth map A data[A camera's axis direction in the same direction as the target's coordinate system axis direction.]
        //	*	dm_other_depthMap		-[IN] Depth map B data[B camera's axis direction in the same direction as the target's coordinate system axis direction.]
        //	*	dm_stitched_depthMap	-[OUT] A and B stitching depth map data，the axis direction is same as the A.
        //	*	R1						-[IN] Rotation matrix from Line 1's B to A (calibration value)
        //	*	T1						-[IN] Translate matrix from Line 1's B to A(calibration value)
        //	*	R2						-[IN] Rotation matrix from Line 2's B to A (calibration value)
        //	*	T2						-[IN] Translate matrix from Line 2's B to A(calibration value)
        //	*	type					-[IN] 0:90 deg dock head , 1:180 deg dock head
        //	*	flag					-[IN] 0:Main camera and B camera is normal,1:Main camera is upside down, 2: B camera is upside down 3:Both the main camera and B camera are inverted//Corresponding rotation matrix required
        //	**************************************************************************/
        [DllImport(DLL_NAME, EntryPoint = "lvm_depthMap_stitch_headbyhead", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_depthMap_stitch_headbyhead(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_other_depthMap, System.IntPtr dm_stitched_depthMap, double[] R1, double[] T1, double[] R2, double[] T2, Int32 type, Int32 flag);

        // <function>grab section</function>
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_grab_section", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_grab_section(IntPtr dev, int section_enable, uint[] section, byte section_len);


        //*********************************
        //*	一键计算空间灵动各种模式曝光和增益偏移接口
        //*Notes: 可能会耗时几分钟，调用接口前需重启空间灵动设备设备
        //*	返回值为1报错无响应，-1报错衍射比成像有强曝光
        //*********************************
        [DllImport(DLL_NAME, EntryPoint = "lvm_gain_offset_auto_calculate", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_gain_offset_auto_calculate(IntPtr dev, ref Int32 gain_offset);

        /**
         * 设置int型键值
         * @param dev 设备句柄
         * @param strKey 参数名称，参考face2_camera.h中的定义
         ** @param nValue 参数值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_param_int_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param_int_value(IntPtr dev, string strKey, int nValue);


        /**
         * 获取int型键值
         * @param dev 设备句柄
         * @param strKey 参数名称
         ** @param nValue 参数值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_param_int_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_int_value(IntPtr dev, string strKey, ref int nValue);

        /**
         * 设置float型键值, 参考face2_camera.h中的定义
         * @param dev 设备句柄
         * @param strKey 参数名称
         ** @param fValue 参数值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_param_float_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param_float_value(IntPtr dev, string strKey, float fValue);

        /**
         * 获取float型键值
         * @param dev 设备句柄
         * @param strKey 参数名称
         ** @param fValue 参数值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_param_float_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_float_value(IntPtr dev, string strKey, ref float fValue);

        /**
         * 获取string型键值
         * @param dev 设备句柄
         * @param strKey 参数名称
         ** @param fValue 参数值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_param_string_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_string_value(IntPtr dev, string strKey, ref string fValue);

        /**
         * 设置结构型键值
         * @param dev 设备句柄
         * @param strKey 参数名称
         ** @param value 参数值
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_set_param_void_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param_void_value(IntPtr dev, string strKey, IntPtr value);

        /**
         * 获取结构型键值
         * @param dev 设备句柄
         * @param strKey 参数名称
         ** @param value 参数指针
         */
        [DllImport(DLL_NAME, EntryPoint = "lvm_get_param_void_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_void_value(IntPtr dev, string strKey, IntPtr value);


        #endregion //SDK基础接口
    }
}
