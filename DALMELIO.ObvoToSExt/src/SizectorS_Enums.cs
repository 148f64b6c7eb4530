/*
 * Declares the numeric codes and categories that tag log entries, and the trigger-source and
 * exposure-mode choices for the camera. Log codes are grouped by their leading hex digits. Every
 * trigger and exposure member carries a translation key that supplies its display text.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.ObvoToSExt
{
    //LOG内容
    public enum MPLogTittleType : int
    {
        // 16进制3字符
        // 0xxx表示侦错信息
        // 外部调用
        DISCONNECTED = 0,
        /// <summary>
        /// Values 0 to 4 read the same in decimal and hex, and the list carries on at 0x05 with
        /// command and recovery codes.
        /// </summary>
        UNDER_INIT = 1,
        STAND_BY = 2,
        UNDER_EXPOSURE = 3,
        UNDER_TRANSFER = 4,

        CMD_TEST_FAIL = 0x05,
        RECOVER_SENT = 0x06,
        RECOVER_FAIL = 0x07,
        DEVICE_CNT = 0x08,
        OPEN_DEVICE = 0x09,
        /// <summary>
        /// Hex 0x10 follows 0x09 directly, so CLASS_CONSTRUCTED through LOG_LEVEL_SET are 16 to 33
        /// in decimal.
        /// </summary>
        CLASS_CONSTRUCTED = 0x10,
        CLASS_DISPOSE = 0x11,
        OPEN_DEVICE_SUCCESS = 0x12,
        SET_WORKINGMODE_SUCCESS = 0x13,
        SET_BINNINGSTATE_SUCCESS = 0x14,
        SET_TRIGGERSOURCETYPE_SUCCESS = 0x15,
        SET_EXPOSUREBASICSETTING_SUCCESS = 0x16,
        SET_USERGAIN_SUCCESS = 0x18,
        SET_EXPOSUREINTENSITY_SUCCESS = 0x19,
        SET_OTHER_SETTING_SUCCESS = 0x20,
        LOG_LEVEL_SET = 0x21,

        // 30～4F
        XFER_TH_ABORT = 0x30,
        XFER_TH_INIT_FAIL = 0x31,
        XFER_TH_WAIT_XFER_TIMEOUT = 0x32,
        XFER_TH_FINISH_XFER_FAIL = 0x33,

        /// <summary>
        /// CORE_CMD_FAIL at 0x40 still falls within the 0x30–0x4F block, and the 0x50 codes after
        /// it start a new range.
        /// </summary>
        CORE_CMD_FAIL = 0x40,
        GET_INSTANCE_ID_FAIL = 0x50,
        DEVICE_OCCUPIED = 0x51,
        GET_INIT_STATE_FAIL = 0x52,

        // 6、TRIGGER_
        TRIGGER_SEND_SUCCESS = 0x60,
        TRIGGER_SEND_COM_FAIL = 0x61,
        TRIGGER_CHECK_COM_FAIL = 0x62,
        TRIGGER_CHECK_DIFFER = 0x63,

        // 7、SNAP_
        SNAP_ENTER = 0x70,
        SNAP_FAIL = 0x71,
        SNAP_OK = 0x72,

        // 8、C_HD_RST
        C_HD_RESET_ENA = 0x0130,//304
        /// <summary>
        /// Reset codes widen to four hex digits; 0x0131 is 305, one past the 304 noted above.
        /// </summary>
        C_HD_RESET_DIS = 0x0131,
        C_HD_RESET_SUCCESS = 0x0132,
        C_HD_RESET_FAIL = 0x0133,

        // 9、CHK_ACQ_STATE
        CHK_STATE_XFER_FAIL = 0x0140,
        CHK_STATE_XPOSE_FAIL = 0x0141,
        CHK_STATE_INIT_ERR_FAIL = 0x0142,

        // A、CHK_HEADPACK_
        CHK_HEADPACK_TEMPERATURE_FAIL = 0x0160,
        CHK_HEADPACK_INIT_STATES_FAIL = 0x0161,
        CHK_HEADPACK_SETTING_VALIDATION_FAIL = 0x0162,

        // E、DATA_CALL-BACK回调
        DATA_CALLBACK_ENTER = 0x2000,
        DATA_CALLBACK_EXIT = 0x2001,

        // F、RECIEVE
        RECIEVE_ZLP = 0x1000,
        RECIEVE_NZLP = 0x1001,
        RECIEVE_PACK_UNDER_INIT = 0x1010,
        RECIEVE_PACK_STANDBY = 0x1011,
        RECIEVE_PACK_SNAP_START = 0x1012,
        RECIEVE_PACK_UNDER_SNAP = 0x1013,
        RECIEVE_PACK_TRANSFER_START = 0x1014,
        RECIEVE_PACK_DATA_HEAD = 0x1015,
        RECIEVE_PACK_ACK_REQ = 0x1016,
        /// <summary>
        /// Receive codes skip from 0x1016 to 0x1022, so 0x1017 to 0x1021 have no name in this enum.
        /// </summary>
        RECIEVE_DATA = 0x1022,
        COMMIT_DATA = 0x1023,
        DATA_TOO_BIG = 0x1024,
        READ_OFFLINE_DATA = 0x1025,
        READ_OFFLINE_DATA_FAIL = 0x1026,
        RECIEVE_INVALID_HEAD = 0x1027,
        ACK_SENT = 0x1028,
        NAK_SENT = 0x1029,
        RECIEVE_FRAME_FAIL = 0x1030,

        /// <summary>
        /// GET_HARD_TIMES takes 0x0143, the value right after the 0x0140–0x0142 state-check codes,
        /// despite being declared last.
        /// </summary>
        GET_HARD_TIMES = 0x0143,
        /// <summary>
        /// USER_LOG at 0xFF00, 65280 in decimal, is the largest code and fits the int backing type.
        /// </summary>
        USER_LOG = 0xFF00,
    }

    //LOG层级
    public enum MPLogImportanceType
    {
        System = 0,
        Operation = 1,
        /// <summary>
        /// Levels run 0 to 2 in declaration order, which are the same numbers the implicit defaults
        /// would give.
        /// </summary>
        Detail = 2,
    }

    //LOG类型
    public enum MPLogTypeType
    {
        Info = 0,
        Notic = 1,
        Success = 2,
        /// <summary>
        /// Only four types exist, 0 to 3; a cast from any other integer still compiles but matches
        /// no named member.
        /// </summary>
        Failure = 3,
    }

    /// <summary>
    /// 触发源
    /// </summary>
    public enum ObvoToSTriggerSource : int
    {
        /// <summary>
        /// 只接受软触发
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.TriggerSource.SoftTriggerOnly")]
        SoftTriggerOnly = 0,

        /// <summary>
        /// 不停地采集模式(软触发有效)，未确认
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.TriggerSource.KeepRunning")]
        KeepRunning = 0x01,

        /// <summary>
        /// 硬触发信号0
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.TriggerSource.HardTriggerI0")]
        HardTriggerI0 = 0x02,

        /// <summary>
        /// 硬触发信号1
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.TriggerSource.HardTriggerI1")]
        HardTriggerI1 = 0x03,
    }

    /// <summary>
    /// 曝光模式
    /// </summary>
    public enum MPExposureModeType : int
    {
        /// <summary>
        /// 手动设置 每次采集均可调整曝光时间。
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.ExposureMode.Manual")]
        Manual = 0,

        /// <summary>
        /// 重复使用手动设置的值 每次采集可修改曝光时间，
        /// 采集完成后恢复到设置值。用于临时设置。
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.ExposureMode.ManualRepeat")]
        ManualRepeat = 0x01,

        /// <summary>
        /// 自动NHDR
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.ExposureMode.AutoNHDR")]
        AutoNHDR = 0x02,

        /// <summary>
        /// 自动PHDR
        /// </summary>
        [TranslaterDescription("Camera3D.ObvoToS.ExposureMode.AutoPHDR")]
        AutoPHDR = 0x03,
    }
}
