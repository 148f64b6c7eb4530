/*
 * Declares managed mirrors of native structures for device settings, device state, per-frame
 * headers and depth frames. Each uses Pack=1 so every field sits at the same byte offset as in the
 * unmanaged memory it is marshalled to or from. The settings, state and header structs expose
 * their public fields again through read-only properties with DisplayName and
 * ExpandableObjectConverter attributes, so a property grid can show nested structs as expandable
 * rows that cannot be edited. The three frame structs pair a HeadPackStructType header with raw
 * pointers to a point buffer and optional auxiliary 2D images. They hand that header and those
 * pointers to Utils and Process for bitmaps, saving and copying. Their point buffer is released
 * with Marshal.FreeHGlobal, so a caller copies frame data into a managed frame before calling
 * FreeHGlobalMemory, and nothing reads Data after that.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BraveTro
{
    #region UnmanagedStruct

    /// <summary>
    /// Pack=1 removes padding, so the struct's fields take exactly the sum of their sizes, followed
    /// by the 128-byte Reserve block. Inserting, removing or retyping any field shifts every later
    /// offset and breaks the match with the unmanaged data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct PartialFactorySettingsStructType
    {
        /// <summary>
        /// Field order here is the binary order. The public fields can be written directly, while
        /// the underscore properties below only read them.
        /// </summary>
        public uint MultiHeadConfig;
        public System.Single ExpICoef;
        public System.Single ExpICoefMax;
        public System.Single LED0Coef;
        public System.Single LED1Coef;
        public System.Single LED2Coef;
        public System.Single LED3Coef;
        public uint LEDCoefEN;
        public System.Single PreJudgeExpI_0;
        public System.Single PreJudgeExpI_1;
        public System.Single PreJudgeExpI_2;
        public byte PreJudge_AmpTH;
        public byte PreJudge_AmpRatioTH;
        public System.Single PreJudge_IdealGray;
        public byte PreJudge_RSideWidth_Standard;
        public byte PreJudge_RSideWidth_Precise;
        public byte PreJudge_RSideWidth_SuperPrecise;
        public byte PreJudge_LSideWidth_Standard;
        public byte PreJudge_LSideWidth_Precise;
        public byte PreJudge_LSideWidth_SuperPrecise;
        /// <summary>
        /// ByValArray with SizeConst 128 makes the marshaller treat Reserve as 128 inline bytes
        /// rather than a pointer. It is private and has no property, so it only holds layout space
        /// and is never displayed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128, ArraySubType = UnmanagedType.U1)] 
        byte[] Reserve;
        /// <summary>
        /// Each underscore property returns its field unchanged under the same display name. Having
        /// no setter, a property grid lists these values as read-only, and changes must go through
        /// the public fields instead.
        /// </summary>
        [System.ComponentModel.DisplayName("MultiHeadConfig")]
        public uint _MultiHeadConfig { get { return MultiHeadConfig; } }
        [System.ComponentModel.DisplayName("ExpICoef")]
        public float _ExpICoef { get { return ExpICoef; } }
        [System.ComponentModel.DisplayName("ExpICoefMax")]
        public float _ExpICoefMax { get { return ExpICoefMax; } }
        [System.ComponentModel.DisplayName("LED0Coef")]
        public float _LED0Coef { get { return LED0Coef; } }
        [System.ComponentModel.DisplayName("LED1Coef")]
        public float _LED1Coef { get { return LED1Coef; } }
        [System.ComponentModel.DisplayName("LED2Coef")]
        public float _LED2Coef { get { return LED2Coef; } }
        [System.ComponentModel.DisplayName("LED3Coef")]
        public float _LED3Coef { get { return LED3Coef; } }
        [System.ComponentModel.DisplayName("LEDCoefEN")]
        public uint _LEDCoefEN { get { return LEDCoefEN; } }
        [System.ComponentModel.DisplayName("PreJudgeExpI_0")]
        public float _PreJudgeExpI_0 { get { return PreJudgeExpI_0; } }
        [System.ComponentModel.DisplayName("PreJudgeExpI_1")]
        public float _PreJudgeExpI_1 { get { return PreJudgeExpI_1; } }
        [System.ComponentModel.DisplayName("PreJudgeExpI_2")]
        public float _PreJudgeExpI_2 { get { return PreJudgeExpI_2; } }
        [System.ComponentModel.DisplayName("PreJudge_AmpTH")]
        public byte _PreJudge_AmpTH { get { return PreJudge_AmpTH; } }
        [System.ComponentModel.DisplayName("PreJudge_AmpRatioTH")]
        public byte _PreJudge_AmpRatioTH { get { return PreJudge_AmpRatioTH; } }
        [System.ComponentModel.DisplayName("PreJudge_IdealGray")]
        public float _PreJudge_IdealGray { get { return PreJudge_IdealGray; } }
        [System.ComponentModel.DisplayName("PreJudge_RSideWidth_Standard")]
        public byte _PreJudge_RSideWidth_Standard { get { return PreJudge_RSideWidth_Standard; } }
        [System.ComponentModel.DisplayName("PreJudge_RSideWidth_Precise")]
        public byte _PreJudge_RSideWidth_Precise { get { return PreJudge_RSideWidth_Precise; } }
        [System.ComponentModel.DisplayName("PreJudge_RSideWidth_SuperPrecise")]
        public byte _PreJudge_RSideWidth_SuperPrecise { get { return PreJudge_RSideWidth_SuperPrecise; } }
        [System.ComponentModel.DisplayName("PreJudge_LSideWidth_Standard")]
        public byte _PreJudge_LSideWidth_Standard { get { return PreJudge_LSideWidth_Standard; } }
        [System.ComponentModel.DisplayName("PreJudge_LSideWidth_Precise")]
        public byte _PreJudge_LSideWidth_Precise { get { return PreJudge_LSideWidth_Precise; } }
        [System.ComponentModel.DisplayName("PreJudge_LSideWidth_SuperPrecise")]
        public byte _PreJudge_LSideWidth_SuperPrecise { get { return PreJudge_LSideWidth_SuperPrecise; } }
    }
    
    /// <summary>
    /// M+S settings structure. This structure corresponds to unmanaged structure MS3D_SETTINGS_PACK.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SettingsStructType
    {
        /// <summary>
        /// Nested settings structs are laid out inline one after another in this order, so this
        /// struct's size is the sum of theirs. The field name BasicSetings is used as it stands,
        /// and HeadPackStructType uses the same name.
        /// </summary>
        public BasicSettingsStructType BasicSetings;
        public ExposureSettingsStructType ExposureSettings;
        public ExternalExposureSettingsStructType ExternalExposureSettings;
        public ReconstructionSettingsStructType ReconstructionSettings;
        public MultiHeadSettingsStructType MultiHeadSettings;
        public PostProcessSettingsStructType PostProcessSettings;
        public IOSettingsStructType IOSettings;
        public GeneralSettingsStructType GeneralSettings;
        public ExpertSettingsStructType ExpertSettings;
        /// <summary>
        /// AutoHDRAdvanceSettings, SoftwarePreprocessList and HardwarePreprocessModeList have no
        /// display property here. A property grid over this struct does not list them, though they
        /// are public and writable.
        /// </summary>
        public ObvoToS_AutoHDRAdvanceSettingsStructType AutoHDRAdvanceSettings;
        public SoftwarePreprocessListRegisters SoftwarePreprocessList;
        //Factory Used. Invisible to customer
        public HardwarePreprocessModeListStructType HardwarePreprocessModeList;
        /// <summary>
        /// These two private fields are never read here but still occupy their bytes in the
        /// marshalled layout. Removing them would shrink the struct and misalign it against the
        /// unmanaged buffer it mirrors.
        /// </summary>
        private SoftwarePreprocessPresetParamListStructType SoftwarePreprocessPresetParamList;
        private CompensationStructType CompensationParams;
        /// <summary>
        /// Returning a nested struct yields a copy, so changing a member of what this property
        /// returns leaves BasicSetings itself untouched. ExpandableObjectConverter lets the grid
        /// open that copy to show its members.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Basic Setings")]
        public BasicSettingsStructType _BasicSettings { get { return BasicSetings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Exposure Settings")]
        public ExposureSettingsStructType _ExposureSettings { get { return ExposureSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("External Exposure Settings")]
        public ExternalExposureSettingsStructType _ExternalExposureSettings { get { return ExternalExposureSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Reconstruction Settings")]
        public ReconstructionSettingsStructType _ReconstructionSettings { get { return ReconstructionSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Multi Head Settings")]
        public MultiHeadSettingsStructType _MultiHeadSettings { get { return MultiHeadSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("PostProcess Settings")]
        public PostProcessSettingsStructType _PostProcessSettings { get { return PostProcessSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("IO Settings")]
        public IOSettingsStructType _IOSettings { get { return IOSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("General Settings")]
        public GeneralSettingsStructType _GeneralSettings { get { return GeneralSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Expert Settings")]
        public ExpertSettingsStructType _ExpertSettings { get { return ExpertSettings; } }

        /// <summary>
        /// An empty string keeps a property grid from printing the type name beside an expandable
        /// row, because the default TypeConverter string conversion falls back to ToString.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Bit 0 of ExternalExposureEnable marks an auxiliary white image. For a value of 3, both
        /// this and HasAuxiliaryRGBImage are true; for 2, only the RGB one is.
        /// </summary>
        public bool HasAuxiliaryWhiteImage
        {
            get { return ((this.ExternalExposureSettings.ExternalExposureEnable & 1) != 0) ? true : false; }
        }

        /// <summary>
        /// Tests bit 1 alone, independent of bit 0.
        /// </summary>
        public bool HasAuxiliaryRGBImage
        {
            get { return ((this.ExternalExposureSettings.ExternalExposureEnable & 2) != 0) ? true : false; }
        }

        /// <summary>
        /// Setting ORs in 0x01 and clearing ANDs with 0xFE, so only bit 0 changes: with
        /// ExternalExposureEnable at 3, SetAuxiliaryWhite(false) leaves 2 and the RGB flag stays
        /// set. As a struct method it changes only the instance it is called on, so calling it on a
        /// copy has no effect on the original.
        /// </summary>
        public void SetAuxiliaryWhite(bool enable)
        {
            if (enable) { ExternalExposureSettings.ExternalExposureEnable |= 0x01; }
            else { ExternalExposureSettings.ExternalExposureEnable &= 0xFE; }
        }

        /// <summary>
        /// Same pattern on bit 1: 0x02 sets it and 0xFD clears it, so a value of 3 becomes 1 when
        /// RGB is disabled.
        /// </summary>
        public void SetAuxiliaryRGB(bool enable)
        {
            if (enable) { ExternalExposureSettings.ExternalExposureEnable |= 0x02; }
            else { ExternalExposureSettings.ExternalExposureEnable &= 0xFD; }
        }
    }

    /// <summary>
    /// Structure used in storage of one MS color depth head data frame
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HeadPackStructType
    {
        /// <summary>
        /// The header repeats most of SettingsStructType's blocks, but in a different order and
        /// with extra blocks between them. The two structs therefore cannot be copied onto each
        /// other byte for byte, only field by field.
        /// </summary>
        public DeviceInfoStructType DeviceInfo; //copy of device configuration
        /// <summary>
        /// DataInfo.XPixResolution and YPixResolution give the pixel grid that the frame structs
        /// below use for every bitmap size and copy length.
        /// </summary>
        public HeadPackDataInfoStructType DataInfo; //Info about deta storage

        public BasicSettingsStructType BasicSetings;
        public ExposureSettingsStructType ExposureSettings;
        public ExternalExposureSettingsStructType ExternalExposureSettings;
        public AutoHDRResultStructType AutoHDRResult;

        public ReconstructionSettingsStructType ReconstructionSettings;
        public MultiHeadSettingsStructType MultiHeadSettings;
        public PostProcessSettingsStructType PostProcessSettings;
        public GeneralSettingsStructType GeneralSettings;
        public HeadDebugInfoStructType DebugInfo; //Info about frame opearations
        public ExpertSettingsStructType ExpertSettings;
        public IOSettingsStructType IOSettings;
        public ObvoToS_AutoHDRAdvanceSettingsStructType AutoHDRAdvanceSettings;
        public ObvoToS_ExpICoefSettingsStructType ExpICoefSettings;
        /// <summary>
        /// CorrectDistortionEnable is a single byte, and with Pack=1 Reserved1 starts right after
        /// it with no alignment gap.
        /// </summary>
        public byte CorrectDistortionEnable;
        /// <summary>
        /// Reserved1 (56 bytes) and Reserved2 (416 bytes) are sized by SizeConst. They must keep
        /// those counts so the later fields, including PartialFactorySettings, stay at their
        /// offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56, ArraySubType = UnmanagedType.U1)]
        public byte[] Reserved1;
        public float SettingsVersion;
        public CalibParamStructType CalibParam;
        // Used to refresh SPEn. Invisible to customer
        public SoftwarePreprocessListRegisters SoftwarePreprocessList;
        /// <summary>
        /// These two private fields have no property and are read nowhere here. They sit between
        /// public blocks and must stay so that CompensationParams and the fields after it land at
        /// the right offsets.
        /// </summary>
        private HardwarePreprocessModeListStructType HardwarePreprocessModeList;
        private SoftwarePreprocessPresetParamListStructType SoftwarePreprocessPresetParamList;
        // Factory Used. Invisible to customer
        public CompensationStructType CompensationParams;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 416, ArraySubType = UnmanagedType.U1)] 
        public byte[] Reserved2;
        // Factory Used. Invisible to customer
        public PartialFactorySettingsStructType PartialFactorySettings;//size = 128
        /// <summary>
        /// Same copy-returning, read-only pattern as in SettingsStructType. Here DeviceInfo and
        /// DataInfo are also shown alongside the settings blocks.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Device Info")]
        public DeviceInfoStructType _DeviceInfo { get { return DeviceInfo; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Data Info")]
        public HeadPackDataInfoStructType _DataInfo { get { return DataInfo; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Basic Settings")]
        public BasicSettingsStructType _BasicSettings { get { return BasicSetings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Exposure Settings")]
        public ExposureSettingsStructType _ExposureSettings { get { return ExposureSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("External Exposure Settings")]
        public ExternalExposureSettingsStructType _ExternalExposureSettings { get { return ExternalExposureSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("AutoHDR Result")]
        public AutoHDRResultStructType _AutoHDRResult { get { return AutoHDRResult; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Reconstruction Settings")]
        public ReconstructionSettingsStructType _ReconstructionSettings { get { return ReconstructionSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Multi Head Settings")]
        public MultiHeadSettingsStructType _MultiHeadSettings { get { return MultiHeadSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("PostProcess Settings")]
        public PostProcessSettingsStructType _PostProcessSettings { get { return PostProcessSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("General Settings")]
        public GeneralSettingsStructType _GeneralSettings { get { return GeneralSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Debug Info")]
        public HeadDebugInfoStructType _DebugInfo { get { return DebugInfo; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Expert Settings")]
        public ExpertSettingsStructType _ExpertSettings { get { return ExpertSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Settings Version")]
        public float _SettingsVersion { get { return SettingsVersion; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Calib Param")]
        public CalibParamStructType _CalibParam { get { return CalibParam; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("AutoHDRAdvanceSettings")]
        public ObvoToS_AutoHDRAdvanceSettingsStructType _AutoHDRAdvanceSettings { get { return AutoHDRAdvanceSettings; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("ExpICoefSettings")]
        public ObvoToS_ExpICoefSettingsStructType _ExpICoefSettings { get { return ExpICoefSettings; } }

        [System.ComponentModel.DisplayName("CorrectDistortionEnable")]
        public byte _CorrectDistortionEnable { get { return CorrectDistortionEnable; } }

        /// <summary>
        /// SPEn and SPCnt read straight through to SoftwarePreprocessList.Enable and Number. The
        /// grid shows these two values without exposing the whole list.
        /// </summary>
        [System.ComponentModel.DisplayName("SPEn")]
        public byte _SoftwarePreprocessEnable { get { return SoftwarePreprocessList.Enable; } }

        [System.ComponentModel.DisplayName("SPCnt")]
        public uint _SoftwarePreprocessCnt { get { return SoftwarePreprocessList.Number; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("CompensationParams")]
        public CompensationStructType _CompensationParams { get { return CompensationParams; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("PartialFactorySettings")]
        public PartialFactorySettingsStructType _PartialFactorySettings { get { return PartialFactorySettings; } }

        /// <summary>
        /// Empty for the same reason as SettingsStructType.ToString.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Same bit tests as SettingsStructType, applied to the ExternalExposureSettings stored in
        /// this header rather than to a SettingsStructType.
        /// </summary>
        public bool HasAuxiliaryWhiteImage
        {
            get { return ((this.ExternalExposureSettings.ExternalExposureEnable & 1) != 0) ? true : false; }
        }

        public bool HasAuxiliaryRGBImage
        {
            get { return ((this.ExternalExposureSettings.ExternalExposureEnable & 2) != 0) ? true : false; }
        }
    }

    /// <summary>
    /// Controller state mirror, laid out with Pack=1 like the others. Every property below only
    /// reads, so the grid shows it as a snapshot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StatesStructType
    {
        public byte EXTIOInput; //External IO input states: 0-Exp0Rdy; 1-Exp1Rdy; 2-Exp2Rdy; 3-Exp3Rdy; 4-EXPIN0; 5-EXPIN1; 6-EXPIN2; 7-EXPIN3;
        public TemperatureFeedbackStructType TempCore; //Processor core temperature
        public TemperatureFeedbackStructType Temp0; //Projectors IR sensor temperature
        public TemperatureFeedbackStructType Temp1; //PCB board 1
        public TemperatureFeedbackStructType Temp2; //PCB board 2
        /// <summary>
        /// StartUpTimeMS and ConnectionTimeMS are uint milliseconds, so they wrap to 0 after
        /// 4294967296 ms, about 49.7 days.
        /// </summary>
        public uint StartUpTimeMS; //Controller start up time
        public uint ConnectionTimeMS; //Duration after OpenConnection fucntion called
        public uint SnapCnt; //Total captured color depth frms count
        /// <summary>
        /// Retry counters are ushort and range from 0 to 65535.
        /// </summary>
        public ushort TotalTransferRetryNum; //Total retry count during this connection
        public ushort CurrentTransferRetryNum; //Current retry count SnapTransfer fails
        public ushort TotalCaptureRetryNum; //Total fail capture times this connection
        public TSNStructType CurrentTSN; // Time stamp now
        public TSNStructType SoftwareTSN; //Normal Snap command
        public TSNStructType AutoTSN; //Time stamp of Auto command
        public TSNStructType HardwareTSN; //Time stamp of EXPIN0 command
        public DebugInfoStruct DebugRegisters; //Contains for general purposes debug info

        [System.ComponentModel.DisplayName("IO Input")]
        public byte _EXTIOInput { get { return EXTIOInput; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("TempCore")]
        public TemperatureFeedbackStructType _TempCore { get { return TempCore; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Temp0")]
        public TemperatureFeedbackStructType _Temp0 { get { return Temp0; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Temp1")]
        public TemperatureFeedbackStructType _Temp1 { get { return Temp1; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Temp2")]
        public TemperatureFeedbackStructType _Temp2 { get { return Temp2; } }

        [System.ComponentModel.DisplayName("Start Up Time in ms")]
        public uint _StartUpTimeMS { get { return StartUpTimeMS; } }

        [System.ComponentModel.DisplayName("Connection Time in ms")]
        public uint _ConnectionTimeMS { get { return ConnectionTimeMS; } }

        [System.ComponentModel.DisplayName("Total Snap Count")]
        public uint _SnapCnt { get { return SnapCnt; } }

        [System.ComponentModel.DisplayName("Total Transfer Retry Count")]
        public ushort _TotalTransferRetryNum { get { return TotalTransferRetryNum; } }

        [System.ComponentModel.DisplayName("Current Transfer Retry Count")]
        public ushort _CurrentTransferRetryNum { get { return CurrentTransferRetryNum; } }

        [System.ComponentModel.DisplayName("Total Capture Retry Count")]
        public ushort _TotalCaptureRetryNum { get { return TotalCaptureRetryNum; } }

        /// <summary>
        /// Unlike the temperature and debug properties, the TSN properties carry no
        /// ExpandableObjectConverter attribute.
        /// </summary>
        [System.ComponentModel.DisplayName("Current TSN")]
        public TSNStructType _CurrentTSN { get { return CurrentTSN; } }

        [System.ComponentModel.DisplayName("Software TSN")]
        public TSNStructType _SoftwareTSN { get { return SoftwareTSN; } }

        [System.ComponentModel.DisplayName("Auto TSN")]
        public TSNStructType _AutoTSN { get { return AutoTSN; } }

        [System.ComponentModel.DisplayName("Hardware TSN")]
        public TSNStructType _HardwareTSN { get { return HardwareTSN; } }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.DisplayName("Debug Registers")]
        public DebugInfoStruct _DebugRegisters { get { return DebugRegisters; } }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Color depth data point structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataPointFloat3DStruct 
    {
        /// <summary>
        /// Reflectance value information
        /// </summary>
        public byte Gray;
        /// <summary>
        /// Bit 0 - mask if corespondent point were not validated during reconstruction
        /// Bit 1 - was not reconstructed because the region was not express good enough during previous capturing with good exposure
        /// Bit 2 - Does not have enough pixels around to be validated during reconstruction
        /// </summary>
        public byte Mask;
        /// <summary>
        /// X - coordinate position in measurement volume
        /// </summary>
        public System.Single X;
        /// <summary>
        /// Y - coordinate position in measurement volume
        /// </summary>
        public System.Single Y;
        /// <summary>
        /// Z - coordinate position in measurement volume
        /// </summary>
        public System.Single Z;
        /// <summary>
        /// A point is valid only when none of Mask's low three bits is set: Mask 0x00 or 0x08 gives
        /// true, while 0x01, 0x02 or 0x05 gives false. Higher bits are ignored.
        /// </summary>
        public bool IsValid { get { return (Mask & 0x07) == 0; } }
    }

    /// <summary>
    /// Same Gray and Mask bytes as the float point, but X, Y and Z are 16-bit unsigned values. With
    /// Pack=1 a point therefore takes 8 bytes instead of 14.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataPointFix3DStruct
    {
        /// <summary>
        /// Reflectance value information
        /// </summary>
        public byte Gray;
        /// <summary>
        /// Bit 0 - mask if corespondent point were not validated during reconstruction
        /// Bit 1 - was not reconstructed because the region was not express good enough during previous capturing with good exposure
        /// Bit 2 - Does not have enough pixels around to be validated during reconstruction
        /// </summary>
        public byte Mask;
        /// <summary>
        /// X - coordinate position in measurement volume
        /// </summary>
        public System.UInt16 X;
        /// <summary>
        /// Y - coordinate position in measurement volume
        /// </summary>
        public System.UInt16 Y;
        /// <summary>
        /// Z - coordinate position in measurement volume
        /// </summary>
        public System.UInt16 Z;
        /// <summary>
        /// Same three-bit test as DataPointFloat3DStruct.IsValid.
        /// </summary>
        public bool IsValid { get { return (Mask & 0x07) == 0; } }
    }

    /// <summary>
    /// Holds only Gray, Mask and a 16-bit Z, so with Pack=1 each point is 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataPointFixZMapStruct
    {
        /// <summary>
        /// Reflectance value information
        /// </summary>
        public byte Gray;
        /// <summary>
        /// Bit 0 - mask if corespondent point were not validated during reconstruction
        /// Bit 1 - was not reconstructed because the region was not express good enough during previous capturing with good exposure
        /// Bit 2 - Does not have enough pixels around to be validated during reconstruction
        /// </summary>
        public byte Mask;
        /// <summary>
        /// Z - coordinate position in measurement volume
        /// </summary>
        public System.UInt16 Z;
        /// <summary>
        /// Same three-bit test as the other point types.
        /// </summary>
        public bool IsValid { get { return (Mask & 0x07) == 0; } }
    }

    /// <summary>
    /// Frame with float points. FrameInfo is held inline, while Data, AuxiliaryWhite and
    /// AuxiliaryRGB are raw pointers into unmanaged memory. Copies of this struct share those
    /// pointers, so freeing through one copy invalidates the buffers for all of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedDataFrameFloat3DStruct
    {
        public HeadPackStructType FrameInfo; //Copy of display pack
        /// <summary>
        /// Data points to XPixResolution * YPixResolution points of 14 bytes each.
        /// </summary>
        public unsafe DataPointFloat3DStruct* Data; //DataPoints
        public unsafe byte* AuxiliaryWhite; //W2D image if overlay with CD Wf is selected
        public unsafe byte* AuxiliaryRGB; //RGB2D if overlay with CD RGBf is selected

        /// <summary>
        /// Each bitmap and save method passes FrameInfo by value plus the raw pointer to Utils or
        /// Process. Data must still be allocated when they run.
        /// </summary>
        public unsafe Bitmap GetGrayBitmap() { return Utils.GetGrayBitmap(FrameInfo, Data); }
        /// <summary>
        /// Gray reuses GetGrayBitmap on the point buffer. Any other type uses AuxiliaryWhite when
        /// it is W and AuxiliaryRGB otherwise, sized by the header resolution. A null auxiliary
        /// pointer is passed on unchanged.
        /// </summary>
        public unsafe Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray) return GetGrayBitmap();
            else return Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? AuxiliaryWhite : AuxiliaryRGB, type, (int)FrameInfo.DataInfo.XPixResolution, (int)FrameInfo.DataInfo.YPixResolution);
        }
        /// <summary>
        /// Takes Max before Min, while SaveDataFrame takes Min first.
        /// </summary>
        public unsafe Bitmap GetColorDepthBitmap(float Max, float Min) { return Utils.GetColorDepthBitmap(FrameInfo, Data, Max, Min); }
        public unsafe Bitmap GetValidMaskBitmap() { return Utils.GetValidMaskBitmap(FrameInfo, Data); }
        public unsafe Bitmap GetHDRMaskBitmap() { return Utils.GetHDRMaskBitmap(FrameInfo, Data); }
        /// <summary>
        /// Data is cast to byte* so a single Utils method serves all three point layouts.
        /// ColorDepthMin and ColorDepthMax default to 0 when omitted.
        /// </summary>
        public unsafe bool SaveDataFrame(string FileName, float ColorDepthMin = 0, float ColorDepthMax = 0) { return Utils.InternalSaveDataFrame(FrameInfo, (byte*)Data, FileName, ColorDepthMin, ColorDepthMax); }
        public unsafe bool SaveTextPointCloud(string FileName) { return Process.SaveTextPointCloud(FrameInfo, Data, FileName); }
        /// <summary>
        /// Only the block at Data is released, by Marshal.FreeHGlobal; AuxiliaryWhite and
        /// AuxiliaryRGB are left as they are. Any exception is caught and reported as false. Data
        /// keeps its old address afterwards, so nothing may read or free it again.
        /// </summary>
        public unsafe bool FreeHGlobalMemory()
        {
            try
            {
                Marshal.FreeHGlobal((IntPtr)Data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies this frame's unmanaged buffers into ManagedDataFrame's arrays. Each array is
        /// pinned with fixed so the garbage collector cannot move it during the raw copy. The
        /// arrays must already hold at least the byte counts computed here, since all sizes come
        /// only from this frame's header.
        /// </summary>
        public unsafe void CopyToManagedFloat3D(ManagedDataFrameFloat3DStruct ManagedDataFrame)
        {
            // Example: a 640 x 480 frame gives 307200 pixels.
            UInt32 xyPixelSize = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            // Point bytes are pixels times the packed point size: 307200 x 14 = 4300800 bytes for
            // float points. Data must be non-null here.
            fixed (DataPointFloat3DStruct* pData = ManagedDataFrame.Data) { Utils.CopyMemory((IntPtr)pData, (IntPtr)Data, (UInt32)(xyPixelSize * sizeof(DataPointFloat3DStruct))); }
            // The white image is one byte per pixel (307200 bytes in the example). It is skipped
            // when its pointer is null, which leaves the managed array unchanged.
            if (AuxiliaryWhite != (byte*)0) { fixed (byte* pAuxiliaryWhite = ManagedDataFrame.AuxiliaryWhite) { Utils.CopyMemory((IntPtr)pAuxiliaryWhite, (IntPtr)AuxiliaryWhite, xyPixelSize); } }
            // The RGB image is three bytes per pixel: 307200 x 3 = 921600 bytes.
            if (AuxiliaryRGB != (byte*)0) { fixed (byte* pAuxiliaryRGB = ManagedDataFrame.AuxiliaryRGB) { Utils.CopyMemory((IntPtr)pAuxiliaryRGB, (IntPtr)AuxiliaryRGB, xyPixelSize * 3); } }
        }
    }

    /// <summary>
    /// Same frame shape as the float variant, but with 8-byte DataPointFix3DStruct points. Its
    /// methods hand Utils and Process a pointer of that point type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedDataFrameFix3DStruct
    {
        public HeadPackStructType FrameInfo; //Copy of display pack
        public unsafe DataPointFix3DStruct* Data; //DataPoints
        public unsafe byte* AuxiliaryWhite; //W2D image if overlay with CD Wf is selected
        public unsafe byte* AuxiliaryRGB; //RGB2D if overlay with CD RGBf is selected

        public unsafe Bitmap GetGrayBitmap() { return Utils.GetGrayBitmap(FrameInfo, Data); }
        /// <summary>
        /// Selects the image as the float frame does: Gray from the points, W from AuxiliaryWhite,
        /// anything else from AuxiliaryRGB.
        /// </summary>
        public unsafe Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray) return GetGrayBitmap();
            else return Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? AuxiliaryWhite : AuxiliaryRGB, type, (int)FrameInfo.DataInfo.XPixResolution, (int)FrameInfo.DataInfo.YPixResolution);
        }
        /// <summary>
        /// Max before Min, the reverse of SaveDataFrame's order.
        /// </summary>
        public unsafe Bitmap GetColorDepthBitmap(float Max, float Min) { return Utils.GetColorDepthBitmap(FrameInfo, Data, Max, Min); }
        public unsafe Bitmap GetValidMaskBitmap() { return Utils.GetValidMaskBitmap(FrameInfo, Data); }
        public unsafe Bitmap GetHDRMaskBitmap() { return Utils.GetHDRMaskBitmap(FrameInfo, Data); }
        /// <summary>
        /// The byte* cast lets one save routine take this frame's points too. Min and max default
        /// to 0.
        /// </summary>
        public unsafe bool SaveDataFrame(string FileName, float ColorDepthMin = 0, float ColorDepthMax = 0) { return Utils.InternalSaveDataFrame(FrameInfo, (byte*)Data, FileName, ColorDepthMin, ColorDepthMax); }
        public unsafe bool SaveTextPointCloud(string FileName) { return Process.SaveTextPointCloud(FrameInfo, Data, FileName); }
        /// <summary>
        /// Frees Data only and returns false if FreeHGlobal throws, as in the float frame. The
        /// auxiliary pointers and the stale Data address stay in the struct.
        /// </summary>
        public unsafe bool FreeHGlobalMemory()
        {
            try
            {
                Marshal.FreeHGlobal((IntPtr)Data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same pinned-copy steps as CopyToManagedFloat3D, with a smaller point size.
        /// </summary>
        public unsafe void CopyToManagedFix3D(ManagedDataFrameFix3DStruct ManagedDataFrame)
        {
            UInt32 xyPixelSize = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            // For 1280 x 1024 = 1310720 pixels at 8 bytes each, 10485760 bytes are copied.
            fixed (DataPointFix3DStruct* pData = ManagedDataFrame.Data) { Utils.CopyMemory((IntPtr)pData, (IntPtr)Data, (UInt32)(xyPixelSize * sizeof(DataPointFix3DStruct))); }
            // Auxiliary copies match the float frame: one byte per pixel for white and three for
            // RGB, each skipped on a null pointer.
            if (AuxiliaryWhite != (byte*)0) { fixed (byte* pAuxiliaryWhite = ManagedDataFrame.AuxiliaryWhite) { Utils.CopyMemory((IntPtr)pAuxiliaryWhite, (IntPtr)AuxiliaryWhite, xyPixelSize); } }
            if (AuxiliaryRGB != (byte*)0) { fixed (byte* pAuxiliaryRGB = ManagedDataFrame.AuxiliaryRGB) { Utils.CopyMemory((IntPtr)pAuxiliaryRGB, (IntPtr)AuxiliaryRGB, xyPixelSize * 3); } }
        }
    }

    /// <summary>
    /// Depth-only frame with 4-byte points holding Gray, Mask and a 16-bit Z. Its fields and
    /// methods otherwise match the other two frame structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedDataFrameFixZMapStruct
    {
        public HeadPackStructType FrameInfo; //Copy of display pack
        public unsafe DataPointFixZMapStruct* Data; //DataPoints
        public unsafe byte* AuxiliaryWhite; //W2D image if overlay with CD Wf is selected
        public unsafe byte* AuxiliaryRGB; //RGB2D if overlay with CD RGBf is selected

        public unsafe Bitmap GetGrayBitmap() { return Utils.GetGrayBitmap(FrameInfo, Data); }
        /// <summary>
        /// Gray comes from the points; W and every other non-Gray type read the matching auxiliary
        /// pointer at the header resolution.
        /// </summary>
        public unsafe Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray) return GetGrayBitmap();
            else return Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? AuxiliaryWhite : AuxiliaryRGB, type, (int)FrameInfo.DataInfo.XPixResolution, (int)FrameInfo.DataInfo.YPixResolution);
        }
        public unsafe Bitmap GetColorDepthBitmap(float Max, float Min) { return Utils.GetColorDepthBitmap(FrameInfo, Data, Max, Min); }
        public unsafe Bitmap GetValidMaskBitmap() { return Utils.GetValidMaskBitmap(FrameInfo, Data); }
        public unsafe Bitmap GetHDRMaskBitmap() { return Utils.GetHDRMaskBitmap(FrameInfo, Data); }
        /// <summary>
        /// Min comes before Max, and both default to 0.
        /// </summary>
        public unsafe bool SaveDataFrame(string FileName, float ColorDepthMin = 0, float ColorDepthMax = 0) { return Utils.InternalSaveDataFrame(FrameInfo, (byte*)Data, FileName, ColorDepthMin, ColorDepthMax); }
        public unsafe bool SaveTextPointCloud(string FileName) { return Process.SaveTextPointCloud(FrameInfo, Data, FileName); }
        /// <summary>
        /// Releases only Data and turns any exception into false. Afterwards Data must not be used
        /// or freed again.
        /// </summary>
        public unsafe bool FreeHGlobalMemory()
        {
            try
            {
                Marshal.FreeHGlobal((IntPtr)Data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the ZMap points, then any auxiliary images, into ManagedDataFrame's pinned
        /// arrays, sized from this frame's header.
        /// </summary>
        public unsafe void CopyToManagedFixZMap(ManagedDataFrameFixZMapStruct ManagedDataFrame)
        {
            UInt32 xyPixelSize = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            // For 640 x 480 = 307200 pixels at 4 bytes each, 1228800 bytes are copied, under a
            // third of the float frame's 4300800.
            fixed (DataPointFixZMapStruct* pData = ManagedDataFrame.Data) { Utils.CopyMemory((IntPtr)pData, (IntPtr)Data, (UInt32)(xyPixelSize * sizeof(DataPointFixZMapStruct))); }
            // Copied only when present, as in the other frames: 307200 white bytes in the example,
            // and 921600 RGB bytes on the next line.
            if (AuxiliaryWhite != (byte*)0) { fixed (byte* pAuxiliaryWhite = ManagedDataFrame.AuxiliaryWhite) { Utils.CopyMemory((IntPtr)pAuxiliaryWhite, (IntPtr)AuxiliaryWhite, xyPixelSize); } }
            if (AuxiliaryRGB != (byte*)0) { fixed (byte* pAuxiliaryRGB = ManagedDataFrame.AuxiliaryRGB) { Utils.CopyMemory((IntPtr)pAuxiliaryRGB, (IntPtr)AuxiliaryRGB, xyPixelSize * 3); } }
        }
    }

    #endregion

}
