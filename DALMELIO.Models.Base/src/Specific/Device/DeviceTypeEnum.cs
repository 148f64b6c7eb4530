namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Device kinds, grouped by value range: 2D cameras 101+, 3D cameras 201+, PLCs 301+,
    /// communication 401+, IO cards 501+, lights 601+, lenses 701. Custom kinds start at 10001 and
    /// use blocks of 100 from 20000. New members must be appended, because a member inserted
    /// mid-range shifts the implicit values after it, and those values are stored in the ToolInfo
    /// table.
    /// </summary>
    public enum DeviceTypeEnum
    {
        /* 这些值都是device type，加入ToolInfo表，不要变更已有的值 */
        Unknown = -1,

        /// <summary>
        /// None is the default value and is kept separate from Unknown (-1).
        /// </summary>
        None = 0,


        #region 相机

        /// <summary>
        /// 迪科相机。
        /// </summary>
        CameraELLEVEL = 101,

        /// <summary>
        /// 巴斯勒相机。
        /// </summary>
        CameraBasler,

        /// <summary>
        /// 康耐视相机
        /// </summary>
        CameraCognex,

        /// <summary>
        /// 镜像康耐视相机.
        /// </summary>
        CameraCognexProxy,

        /// <summary>
        /// 海康机器人相机。
        /// </summary>
        CameraDorderixRobot,

        //海康机器人光纤相机.
        CameraDorderixRobotPCIe,

        /// <summary>
        /// 海康相机。
        /// </summary>
        CameraDorderixVision,

        /// <summary>
        /// 睿铂相机。
        /// </summary>
        CameraTalvoDor,

        /// <summary>
        /// DALSA相机。
        /// </summary>
        CameraDALSA,

        /// <summary>
        /// 凌凰相机。
        /// </summary>
        CameraLinkHou,

        /// <summary>
        /// do3think相机。
        /// </summary>
        CameraDo3Think,

        /// <summary>
        /// FLIR—GigE。
        /// </summary>
        CameraFlir,

        /// <summary>
        /// FLIR-USB3.0
        /// </summary>
        CameraSpinnaker,

        /// <summary>
        /// UVC相机.
        /// </summary>
        CameraUVC,

        /// <summary>
        /// 明视相机.
        /// </summary>
        CameraMindVision,

        /// <summary>
        /// 2d CameraLink 相机.
        /// </summary>
        CameraCameraLink,

        /// <summary>
        /// IKap相机.
        /// </summary>
        CameraIKap,

        /// <summary>
        /// OPT线扫相机.
        /// </summary>
        CameraOPT,

        /// <summary>
        /// IRI2相机（点胶向导），仅支持Mono8像素格式。
        /// </summary>
        Camera2,

        /// <summary>
        /// TalvoDor camera of the TalvoDorCamera plugin, registered under its own key.
        /// </summary>
        CameraTalvoDorCamera,

        #endregion

        #region 三维相机

        /// <summary>
        /// 3D相机德视智能。
        /// </summary>
        Camera3DZendaDex = 201,

        /// <summary>
        /// 3D相机深视智能。
        /// </summary>
        Camera3DSSZN,

        /// <summary>
        /// 3D相机LVM。
        /// </summary>
        Camera3DLVM,

        /// <summary>
        /// 3D相机LMI。
        /// </summary>
        Camera3DLMI,

        /// <summary>
        /// 3D相机美谱峰S系列。
        /// </summary>
        Camera3DObvoToS,

        /// <summary>
        /// 3D相机德视智能（定制）。
        /// </summary>
        Camera3DZendaDexCustomized,

        /// <summary>
        /// 3D相机基恩士。
        /// </summary>
        Camera3DKeyence,

        /// <summary>
        /// 海康3D相机
        /// </summary>
        Camera3DDorderixRobot,

        /// <summary>
        /// 维深相机.
        /// </summary>
        Camera3DWonsor,

        /// <summary>
        /// 维深 SL相机.
        /// </summary>
        Camera3DWonsorSL,

        /// <summary>
        /// 菲司SkyRider相机.
        /// </summary>
        Camera3DPhoskey,

        /// <summary>
        /// RV系列相机.
        /// </summary>
        Camera3DRVC,

        #endregion

        #region PLC

        /// <summary>
        /// 基恩士PLC。
        /// </summary>
        PLCKeyence = 301,

        /// <summary>
        /// 汇川PLC。
        /// </summary>
        PLCInovance,

        /// <summary>
        /// 西门子PLC。
        /// </summary>
        PLCSiemens,

        /// <summary>
        /// 三菱PLC。
        /// </summary>
        PLCMitsubishi,

        /// <summary>
        /// 欧姆龙PLC。
        /// </summary>
        PLCOrmron,

        /// <summary>
        /// 倍福PLC。
        /// </summary>
        PLCBeckhoff,

        /// <summary>
        /// 罗克韦尔PLC.
        /// </summary>
        PLCAllenBradley,

        /// <summary>
        /// Modbus TCPPLC.
        /// </summary>
        PLCModBus,

        /// <summary>
        /// OPC UA PLC.
        /// </summary>
        OpcUA = 350,

        #endregion

        #region 通讯

        /// <summary>
        /// 康耐视CC24通讯。
        /// </summary>
        CommunicationCognexCC24 = 401,

        /// <summary>
        /// 串口通讯。
        /// </summary>
        CommunicationSerialPort,

        /// <summary>
        /// Tcp/ip通讯。
        /// </summary>
        CommunicationTcp,

        /// <summary>
        /// Tcp流式通讯。
        /// </summary>
        CommunicationTcpStream,

        /// <summary>
        /// Modbus Tcp 通讯。
        /// </summary>
        CommunicationModbus,

        /// <summary>
        /// 管道通讯。
        /// </summary>
        CommunicationNamedPipe,

        /// <summary>
        /// 机器人串口通讯.
        /// </summary>
        CommunicationRobot,

        #endregion

        #region IO卡

        /// <summary>
        /// 凌华IO卡.
        /// </summary>
        IOCardAdlink = 501,

        /// <summary>
        /// 研华IO卡。
        /// </summary>
        IOCardAdvantechIO,

        /// <summary>
        /// 泓格IO卡。
        /// </summary>
        IOCardICPNASIO,

        /// <summary>
        /// 科高IO卡。
        /// </summary>
        IOCardKAGO,

        /// <summary>
        /// 通用IO卡.
        /// </summary>
        IOCardPCIOCard,

        /// <summary>
        /// 雷赛IO卡。
        /// </summary>
        IOCardLeadShineIO,

        /// <summary>
        /// 高崎IO卡。
        /// </summary>
        IOCardSybeLor,

        /// <summary>
        /// 楚策IO卡。
        /// </summary>
        IOCardMivoLia,

        #endregion

        #region 光源

        /// <summary>
        /// 迪科光源
        /// </summary>
        LightELLEVEL = 601,

        /// <summary>
        /// 德视光源
        /// </summary>
        LightCST,

        /// <summary>
        /// 凌凰光源
        /// </summary>
        LightLinkHou,

        /// <summary>
        /// OPT光源
        /// </summary>
        LightOPT,

        /// <summary>
        /// 嘉力光源
        /// </summary>
        LightJiaLi,

        /// <summary>
        /// Vision光源.
        /// </summary>
        LightVision,

        /// <summary>
        /// Lux光源.
        /// </summary>
        LightLux,

        #endregion

        #region 镜头。

        /// <summary>
        /// 通用镜头
        /// </summary>
        LensOptics = 701,
        #endregion

        #region 自定义

        #region 假设备

        /// <summary>
        /// 虚拟设备.
        /// </summary>
        FakeDevice = 10001,

        #endregion

        #region 相机

        /// <summary>
        /// 相机DEmo.
        /// </summary>
        CameraDemo = 20000,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom1,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom2,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom3,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom4,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom5,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom6,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom7,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom8,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom9,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom10,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom11,

        /// <summary>
        /// 相机自定义。
        /// </summary>
        CameraUserCustom12,

        #endregion

        #region 三维相机

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom1 = 20100,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom2,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom3,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom4,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom5,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom6,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom7,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom8,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom9,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom10,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom11,

        /// <summary>
        /// 3D相机自定义。
        /// </summary>
        Camera3DUserCustom12,

        #endregion

        #region PLC

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom1 = 20200,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom2,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom3,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom4,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom5,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom6,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom7,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom8,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom9,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom10,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom11,

        /// <summary>
        /// PLC自定义。
        /// </summary>
        PLCUserCustom12,

        #endregion

        #region IO卡

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom1 = 20300,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom2,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom3,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom4,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom5,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom6,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom7,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom8,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom9,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom10,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom11,

        /// <summary>
        /// IO卡自定义。
        /// </summary>
        IOCardUserCustom12,

        #endregion

        #region 光源

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom1 = 20400,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom2,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom3,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom4,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom5,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom6,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom7,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom8,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom9,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom10,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom11,

        /// <summary>
        /// 光源自定义。
        /// </summary>
        LightUserCustom12,

        #endregion

        #region 通讯

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom1 = 20500,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom2,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom3,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom4,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom5,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom6,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom7,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom8,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom9,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom10,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom11,

        /// <summary>
        /// 通讯自定义。
        /// </summary>
        CommunicationUserCustom12,

        #endregion

        #endregion
    }
}
