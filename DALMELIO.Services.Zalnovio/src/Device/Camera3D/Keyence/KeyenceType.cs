using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence
{
    public enum KeyenceCameraType
    {
        LJ_X,
        LJ_S
    }

    public enum KeyenceTriggerModeEnum
    {
        [Core.Utilities.TranslaterDescription("Camera3D.Keyence.TriggerMode.Continues")]
        Continues,
        [Core.Utilities.TranslaterDescription("Camera3D.Keyence.TriggerMode.External")]
        External,
        [Core.Utilities.TranslaterDescription("Camera3D.Keyence.TriggerMode.Encoder")]
        Encoder,
    }

    /// <summary>
    /// Layout is 4 address bytes, a 2-byte port and 2 reserved bytes, 8 bytes in total; the arrays
    /// must hold exactly SizeConst elements before marshalling.
    /// </summary>
    public struct LJX8IF_ETHERNET_CONFIG
    {
        // コントローラのIPアドレス
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyIpAddress;  // コントローラのIPアドレス
        public ushort wPortNo;     // ポート番号
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve;  // 予約
    }

    public struct LJS8IF_ETHERNET_CONFIG
    {
        // コントローラのIPアドレス
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyIpAddress;  // コントローラのIPアドレス
        public ushort wPortNo;     // ポート番号
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve;  // 予約
    }

    /// <summary>
    /// Sequential layout totals 24 bytes: three 4-byte fields followed by three reserved uints;
    /// field order must not change.
    /// </summary>
    public struct LJX8IF_PROFILE_HEADER
    {
        // 予約
        public uint reserve;
        // トリガカウント
        public uint dwTriggerCount;
        // エンコーダカウント
        public int lEncoderCount;
        // 予約
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] reserve2;       // 予約
    }


    /// <summary>
    /// Same 24-byte layout as the LJX8IF header, but the second and third fields carry the height
    /// image and profile numbers.
    /// </summary>
    public struct LJS8IF_PROFILE_HEADER
    {
        // 予約
        public uint reserve;
        // ハイトイメージNo
        public uint dwHeightImageNo;
        // プロファイルNo
        public int dwProfileNo;
        // 予約
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] reserve2;       // 予約
    }

    public struct LJX8IF_PROFILE_FOOTER
    {
        public uint reserve;          // 予約
    }

    public struct LJS8IF_PROFILE_FOOTER
    {
        public uint reserve;          // 予約
    }

    /// <summary>
    /// Fields are ordered to match the native structure byte for byte, with reserved bytes keeping
    /// the ints aligned on 4-byte boundaries.
    /// </summary>
    public struct LJX8IF_PROFILE_INFO
    {
        public byte byProfileCount;       // プロファイル数
        public byte reserve1;             // 予約
        public byte byLuminanceOutput;    // 輝度画像出力の有無
        public byte reserve2;             // 予約
        public short nProfileDataCount;    // プロファイルデータ数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve3;            // 予約
        public int lXStart;       //プロファイルの始点Ｘ座標
        public int lXPitch;       //プロファイルのX間隔
    }

    /// <summary>
    /// The reserved arrays must be allocated with their SizeConst length, or marshalling throws.
    /// </summary>
    public struct LJX8IF_GET_PROFILE_REQUEST
    {
        // 取得するバンク番号
        // (enum LJX8IF_PROFILE_BANKのいずれかを指定)
        public byte byTargetBank;
        // 取得するプロファイルの位置
        // (enum LJX8IF_PROFILE_POSITIONのいずれかを指定)
        public byte byPositionMode;
        // 予約
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve;
        // byPositionModeがLJX8IF_PROFILE_POSITION_SPECの場合,
        // ここで指定した番号(No.)から取得
        // それ以外はセットしても効果なし
        public uint dwGetProfileNo;
        // 取得プロファイル数
        public byte byGetProfileCount;
        // ビジー時の取得指定
        public byte byErase;
        // 予約
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve2;
    }

    public struct LJX8IF_GET_PROFILE_RESPONSE
    {
        public uint dwCurrentProfileNo;   // 現在のプロファイルNo
        public uint dwOldestProfileNo;    // 最古のプロファイルNo
        public uint dwGetTopProfileNo;    // 取得した先頭プロファイルNo
        public byte byGetProfileCount;    // 取得プロファイル数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserve;            // 予約
    }

    /// <summary>
    /// bySendPosition takes a position enum value cast to byte; the 3 reserved bytes pad the struct
    /// to 4 bytes.
    /// </summary>
    public struct LJS8IF_HIGH_SPEED_PRE_START_REQUEST
    {
        public byte bySendPosition;       // 取得するプロファイルの位置 (enum LJS8IF_PROFILE_POSITIONのいずれかを指定)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserve;            // 予約
    }

    public struct LJX8IF_HIGH_SPEED_PRE_START_REQUEST
    {
        public byte bySendPosition;       // 取得するプロファイルの位置 (enum LJX8IF_PROFILE_POSITIONのいずれかを指定)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserve;            // 予約
    }

    /// <summary>
    /// The reserved fields keep the uints aligned; wGetProfileCount is 16-bit here, unlike the byte
    /// count in the LJX8IF request.
    /// </summary>
    public struct LJS8IF_GET_HEIGHT_IMAGE_PROFILE_REQUEST
    {
        public byte reserve;          //予約
        public byte byPositionMode;       // プロファイルの取得方法(enum LJS8IF_HEIGHT_IMAGE_POSITIONのいずれかを指定)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve2;           //予約
        public uint dwGetHeightImageNo;   // Hightimage指定取得位置
        public uint dwGetProfileNo;       // プロファイル取得Noシーク位置
        public ushort wGetProfileCount;    // プロファイル取得数
        public byte byErase;              // ビジー時取得指定
        public byte reserve3;             //予約
    }

    public struct LJS8IF_GET_HEIGHT_IMAGE_PROFILE_RESPONSE
    {
        public uint dwCurrentHeightImageNo;           // 現在のハイトイメージNo
        public uint dwCurrentHeightImageProfileCount; // 現在のHeitimage内プロファイル数
        public uint dwOldestHeightImageNo;            // 最古のHeightimageNo
        public uint dwOldestHeightImageProfileCount;  // 最古のHeightimage内プロファイル数
        public uint dwGetHeightImageNo;               // 取得プロファイルのHeightimageNo
        public uint dwGetHeightImageProfileCount;     // 取得プロファイルのHeightimage内プロファイル数
        public uint dwGetHeightImageTopProfileNo;     // 取得プロファイルのHeightimage内先頭プロファイルNo
        public ushort wGetProfileCount;                // 取得プロファイル数
        public byte byCurrentHeightImageCommitted;    // Currentでの取得が可能かを表す
        public byte reserve;                          //予約
    }
    /// <summary>
    /// Value 1 is not defined, so these values cannot be used as a contiguous index.
    /// </summary>
    public enum LJS8IF_HEIGHT_IMAGE_POSITION : byte    // ハイトイメージのシーク時の位置
    {
        LJS8IF_HEIGHT_IMAGE_POSITION_CURRENT = 0,
        LJS8IF_HEIGHT_IMAGE_POSITION_SPEC = 2,
        LJS8IF_HEIGHT_IMAGE_POSITION_COMMITTED = 3
    }


    /// <summary>
    /// The pitch fields are unsigned while the start coordinates are signed, so start positions may
    /// be negative.
    /// </summary>
    public struct LJS8IF_HEIGHT_IMAGE_INFO
    {
        public ushort wXPointNum;          // 生成したハイトイメージのX方向要素数
        public ushort wYLineNum;          // 生成したハイトイメージのY方向要素数
        public byte byLuminanceOutput;    // 輝度画像の有無
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserve;            //予約
        public int lXStart;               // ハイトイメージの左上X座標
        public uint dwPitchX;             // ハイトイメージのX方向のピッチ
        public int lYStart;               // ハイトイメージの左上Y座標
        public uint dwPitchY;             // ハイトイメージのY方向のピッチ
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] reserve2;           //予約
        public uint dwPitchZ;             //ハイトイメージのZ方向ピッチ
    }

    public enum LJX8IF_PROFILE_BANK : byte    //プロファイルバンク情報
    {
        LJX8IF_PROFILE_BANK_ACTIVE = 0,  // アクティブ
        LJX8IF_PROFILE_BANK_INACTIVE = 1,  // インアクティブ
    }

    public enum LJX8IF_PROFILE_POSITION : byte    // プロファイルシークポジション
    {
        LJX8IF_PROFILE_POSITION_CURRENT = 0,  // カレント
        LJX8IF_PROFILE_POSITION_OLDEST = 1,  // 最古
        LJX8IF_PROFILE_POSITION_SPEC = 2,  // 指定位置
    }

    public enum LJS8IF_SETTING_DEPTH : byte    // 設定項目取得位置
    {
        LJS8IF_SETTING_DEPTH_WRITE = 0,  // 書込値
        LJS8IF_SETTING_DEPTH_RUNNING = 1,  // 動作値(IF側が保持している値)
        LJS8IF_SETTING_DEPTH_SAVE = 2,  // 保存値(iniファイル)
    }


    public enum LJX8IF_SETTING_DEPTH : byte    // 設定項目取得位置
    {
        LJX8IF_SETTING_DEPTH_WRITE = 0,  // 書込値
        LJX8IF_SETTING_DEPTH_RUNNING = 1,  // 動作値(IF側が保持している値)
        LJX8IF_SETTING_DEPTH_SAVE = 2,  // 保存値(iniファイル)
    }

    /// <summary>
    /// Value 1 is skipped; the values are passed through to the driver as they stand.
    /// </summary>
    public enum LJX8IF_BATCH_POSITION : byte    // バッチシークポジション
    {
        LJX8IF_BATCH_POSITION_CURRENT = 0,  // カレント
        LJX8IF_BATCH_POSITION_SPEC = 2,           // 指定位置
        LJX8IF_BATCH_POSITION_COMMITED = 3,       // 現在のバッチ生成中の画像(取得完了) lj-x8000のみ対象
        LJX8IF_BATCH_POSITION_CURRENT_ONLY = 4    // カレントのみ lj-x8000のみ対象
    }


    /// <summary>
    /// Program slots map 0 to 15 onto 0x10 to 0x1F, so slot n is 0x10 plus n, for example slot 10
    /// is 0x1A.
    /// </summary>
    public enum SettingType : byte
    {
        Environment = 1, // 環境設定
        Common = 2, // システム共通設定
        Program00 = 0x10, // 第0プログラム設定
        Program01 = 0x11, // 第1プログラム設定
        Program02 = 0x12, // 第2プログラム設定
        Program03 = 0x13, // 第3プログラム設定
        Program04 = 0x14, // 第4プログラム設定
        Program05 = 0x15, // 第5プログラム設定
        Program06 = 0x16, // 第6プログラム設定
        Program07 = 0x17, // 第7プログラム設定
        Program08 = 0x18, // 第8プログラム設定
        Program09 = 0x19, // 第9プログラム設定
        Program10 = 0x1A, // 第10プログラム設定
        Program11 = 0x1B, // 第11プログラム設定
        Program12 = 0x1C, // 第12プログラム設定
        Program13 = 0x1D, // 第13プログラム設定
        Program14 = 0x1E, // 第14プログラム設定
        Program15 = 0x1F // 第15プログラム設定
    }



    public struct LJX8IF_VERSION_INFO
    {
        //メジャー番号
        public int nMajorNumber;
        //マイナー番号
        public int nMinorNumber;
        //リビジョン番号
        public int nRevisionNumber;
        //ビルド番号
        public int nBuildNumber;
    }


    /// <summary>
    /// The values are driver item codes and are not in declaration order; for example BatchPointNum
    /// is 0x0A but is listed before 0x04.
    /// </summary>
    public enum LJX8IF_Program_SettingItem
    {
        TriggerMode = 0x01,//トリガモード
        SampleCycle = 0x02,//サンプリング周期
        BatchOnOff = 0x03,//バッチ処理On/Off
        BatchPointNum = 0x0A,//バッチ要素数
        TriggerPitchOnOff = 0x04,//ラインピッチ設定
        TriggerPitch = 0x05,//ラインピッチ
        EncodeInputType = 0x07,//エンコーダ入力方法
        EncodeTriggerPitchOnOff = 0x08,//エンコーダ4逓倍入力使用設定
        EncodeTriggerPitchPointNum = 0x09,//エンコーダ4逓倍入力使用設定
        BinningOnOff = 0x0101,//ビニング
        MeasureRangeXDirection = 0x0102,//X方向測定範囲
        MeasureRangeZDirection = 0x0103,//Z方向測定範囲
        DynamicRange = 0x0105,//受光量
        Exposure = 0x0106,//露光量 (LJX8XXXX の場合)
        ExposureType = 0x0107,//露光種類
        MultipleExposureOptimizationDetail = 0x0108,//: 多重露光制御  露光量
        MultipleExposureSynthesisDetail = 0x0109,//: 多重露光制御  合成方法
        LightControl = 0x010B,//発光制御
        LightMax = 0x010C,//発光量(MAX)
        LightMin = 0x010D,//発光量(MIN)
        LightControlObjectRegion = 0x010E,//発光量制御対象
        PeakSensitivity = 0x010F,//ピーク感度
        InvalidDataInterpolationPoint = 0x0110,//無効データ補完点数
        PeakSelect = 0x0111,//反射率差による補完
        XSampling = 0x0202,//X方向間引き設定

        /// <summary>
        /// This code applies only to the LJS8 series; LJX8 uses Exposure 0x0106.
        /// </summary>
        Expsure_LS=0x0400,//露光量(LJS8XXXXのみ)
    }

    /// <summary>
    /// Addresses one setting item: byType selects the program (16 + program number), byCategory
    /// and byItem come from the LJX8IF_Program_SettingItem code.
    /// </summary>
    public struct LJX8IF_TARGET_SETTING
    {
        public byte byType;
        public byte byCategory;
        public byte byItem;
    }

    /// <summary>
    /// Request and response of the batch profile reads; no caller fills or reads a field yet.
    /// </summary>
    public struct LJX8IF_GET_BATCH_PROFILE_REQUEST
    {
    }

    public struct LJX8IF_GET_BATCH_PROFILE_RESPONSE
    {
    }

    /// <summary>
    /// Return codes of the LJ-X/LJ-S calls. Ok (0) is success; the error codes are told apart only
    /// for the message text in Keyence3DDevice.GetErrorMessage.
    /// </summary>
    public enum Rc
    {
        Ok = 0,
        ErrOpenDevice,
        ErrNoDevice,
        ErrSend,
        ErrReceive,
        ErrTimeout,
        ErrNomemory,
        ErrParameter,
        ErrRecvFmt,
        ErrHispeedNoDevice,
        ErrHispeedOpenYet,
        ErrHispeedRecvYet,
        ErrBufferShort,
    }

    /// <summary>
    /// Exposure indices of the LJ-S table (Keyence3DParams.Exposures_LJ_S).
    /// </summary>
    public enum KeyenceExposureEnum
    {
        us4800 = 14,
    }
}
