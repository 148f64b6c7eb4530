/*
 * Defines the settings, result and debug records exchanged with a device, laid out so the interop
 * marshaller can map each one onto a fixed byte layout. In each record the raw public fields hold
 * the data and are what gets marshalled. Beside each field, a read-only property with a leading
 * underscore and a DisplayName attribute exposes the same value under a readable label, which is
 * how System.ComponentModel-based property grids present it. Properties take no storage, so only
 * the fields shape the layout. Records nest by value and are shown through
 * ExpandableObjectConverter. Layout is either explicit FieldOffset or the default sequential
 * layout with natural alignment, and the trailing number comments record the byte offsets each
 * field is expected to land on.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;


namespace BraveTro
{
    /// <summary>
    /// Explicit layout pins every field to its FieldOffset. Bytes 10 and 11 are mapped to no field,
    /// and TriggerSource starts at 12, so moving or inserting a field here changes what every later
    /// byte means.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct BasicSettingsStructType
    {
        /// <summary>
        /// HoldState is pinned at 4, so bytes 0 to 3 belong to WorkingMode alone; nothing else may
        /// be mapped there.
        /// </summary>
        [FieldOffset(0)]

        public WorkingModeType WorkingMode;//0


        /// <summary>
        /// Getter only, so a property grid shows the value read-only; edits must be made on the
        /// WorkingMode field.
        /// </summary>
        [DisplayName("Working Mode")]
        public WorkingModeType _WorkingMode
        {
            get { return WorkingMode; }
        }
        [FieldOffset(4)]
        public byte HoldState;//4

        [DisplayName("Hold State")]
        public byte _HoldState
        {
            get { return HoldState; }
        }

        [FieldOffset(5)]
        public byte BinningState;//5

        [DisplayName("Binning State")]
        public byte _BinningState
        {
            get { return BinningState; }
        }

        /// <summary>
        /// The four ROI bytes sit back to back at 6 to 9 with no padding, since each is one byte
        /// wide.
        /// </summary>
        [FieldOffset(6)]
        public byte ROIX0Ratio;//6

        [DisplayName("ROI X0 Ratio")]
        public byte _ROIX0Ratio
        {
            get { return ROIX0Ratio; }
        }

        [FieldOffset(7)]
        public byte ROIY0Ratio;//7

        [DisplayName("ROI Y0 Ratio")]
        public byte _ROIY0Ratio
        {
            get { return ROIY0Ratio; }
        }

        [FieldOffset(8)]
        public byte ROIWidthRatio;//8

        [DisplayName("ROI Width Ratio")]
        public byte _ROIWidthRatio
        {
            get { return ROIWidthRatio; }
        }

        [FieldOffset(9)]
        public byte ROIHeightRatio;//9

        [DisplayName("ROI Height Ratio")]
        public byte _ROIHeightRatio
        {
            get { return ROIHeightRatio; }
        }

        /// <summary>
        /// Offset 12 rather than 10 puts TriggerSource on a four-byte boundary after the ROI bytes
        /// end at 9.
        /// </summary>
        [FieldOffset(12)]
        public TriggerSourceType TriggerSource;//12

        [DisplayName("Trigger Source")]
        public TriggerSourceType _TriggerSource
        {
            get { return TriggerSource; }
        }

        /// <summary>
        /// An empty string leaves the collapsed row of this record blank in a property grid,
        /// because the expandable converter shows ToString as the row text; the other overrides
        /// returning "" below do the same.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }




    /// <summary>
    /// No StructLayout attribute, so the C# default of sequential layout applies: fields follow
    /// declaration order with natural alignment. ExposureMode takes 0 to 3 and three single bytes
    /// follow at 4, 5 and 6. The size then rounds up to 8, which is why ExposureSettingsStructType
    /// puts UserGain at 8.
    /// </summary>
    public struct ExposureBasicSettingStructType
    {
        public ExposureModeType ExposureMode;//0
        [DisplayName("Exposure Mode")]
        public ExposureModeType _ExposureMode
        {
            get { return ExposureMode; }
        }

        public byte ExposureNumber;//4
        [DisplayName("Exposure Number")]
        public byte _ExposureNumber
        {
            get { return ExposureNumber; }
        }

        public byte AutoHDRPriority;//5=AutoHDRResult|AutoPHDRResult
        [DisplayName("Auto HDR Priority")]
        public byte _AutoHDRPriority
        {
            get { return AutoHDRPriority; }
        }

        public byte AutoPHDRQuality;//6
        [DisplayName("Auto PHDR Quality")]
        public byte _AutoPHDRQuality
        {
            get { return AutoPHDRQuality; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Embeds ExposureBasicSettingStructType by value at 0. Its 8-byte size puts UserGain at 8, and
    /// three padding bytes then move the first float to 12 so every float sits on a four-byte
    /// boundary.
    /// </summary>
    public struct ExposureSettingsStructType
    {
        public ExposureBasicSettingStructType ExposureBasicSetting;//0
        /// <summary>
        /// ExpandableObjectConverter lets the grid open this nested record and list its own
        /// DisplayName properties as child rows.
        /// </summary>
        [DisplayName("Exposure Basic Setting")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ExposureBasicSettingStructType _ExposureBasicSetting
        {
            get { return ExposureBasicSetting; }
        }

        public byte UserGain;//8
        [DisplayName("User Gain")]
        public  byte _UserGain
        {
            get { return UserGain;}
        }

        /// <summary>
        /// The three 3D intensities and the 2D intensity fill 12 to 27. The two bytes at 28 and 29
        /// are then padded so the struct is 32 bytes long.
        /// </summary>
        public float ExposureIntensity3D_1st;//12
        [DisplayName("Exp. Intensity 3D 1st")]
        public float _ExposureIntensity3D_1st
        {
            get { return ExposureIntensity3D_1st; }
        }

        public float ExposureIntensity3D_2nd;//16
        [DisplayName("Exp. Intensity 3D 2nd")]
        public float _ExposureIntensity3D_2nd
        {
            get { return ExposureIntensity3D_2nd; }
        }

        public float ExposureIntensity3D_3rd;//20
        [DisplayName("Exp. Intensity 3D 3rd")]
        public float _ExposureIntensity3D_3rd
        {
            get { return ExposureIntensity3D_3rd; }
        }

        public float ExposureIntensity2D;//24
        [DisplayName("Exp. Intensity 2D")]
        public float _ExposureIntensity2D
        {
            get { return ExposureIntensity2D; }
        }

        public byte MultiHeadExpoVarMode;//28
        [DisplayName("Exp. MHExpoVarMode")]
        public byte _MultiHeadExpoVarMode
        {
            get { return MultiHeadExpoVarMode; }
        }

        public byte MultiHeadExpoVarRatio;//29
        [DisplayName("Exp. MHExpoVarRatio")]
        public byte _MultiHeadExpoVarRatio
        {
            get { return MultiHeadExpoVarRatio; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Sequential layout: one padding byte after the enable byte at 0 keeps the five ushorts at
    /// even offsets 2 to 10, 12 bytes in all.
    /// </summary>
    public struct ExternalExposureSettingsStructType
    {
        public byte ExternalExposureEnable;//0
        [DisplayName("External Exp. Enable")]
        public byte _ExternalExposureEnable
        {
            get { return ExternalExposureEnable; }
        }

        public ushort ExternalExposureGain;//2
        /// <summary>
        /// Stored as ushort but shown as float. The implicit widening is exact for every ushort
        /// value, so a stored 1500 displays as 1500.
        /// </summary>
        [DisplayName("External Exp. Gain")]
        public float _ExternalExposureGain
        {
            get { return ExternalExposureGain; }
        }

        public ushort ExternalExposureTimeWhite_us;//4
        [DisplayName("External Exp. Time White")]
        public float _ExternalExposureTimeWhite_us
        {
            get { return ExternalExposureTimeWhite_us; }
        }

        public ushort ExternalExposureTimeRed_us;//6
        [DisplayName("External Exp. Time Red")]
        public float _ExternalExposureTimeRed_us
        {
            get { return ExternalExposureTimeRed_us; }
        }

        public ushort ExternalExposureTimeGreen_us;//8
        [DisplayName("External Exp. Time Green")]
        public float _ExternalExposureTimeGreen_us
        {
            get { return ExternalExposureTimeGreen_us; }
        }

        public ushort ExternalExposureTimeBlue_us;//10
        [DisplayName("External Exp. Time Blue")]
        public float _ExternalExposureTimeBlue_us
        {
            get { return ExternalExposureTimeBlue_us; }
        }

        public override string ToString()
        {
            return "";
        }
    }


    /// <summary>
    /// The two bytes at 0 and 1 are followed by two padding bytes so the first float starts at 4.
    /// Score has no offset comment; sequential layout places it at 16 and pads the struct to 20.
    /// </summary>
    public struct AutoHDRResultStructType
    {
        public byte IsUsingAutoHDRResult;//0
        [DisplayName("Is Using AutoHDR Result")]
        public byte _IsUsingAutoHDRResult
        {
            get { return IsUsingAutoHDRResult; }
        }

        public byte ExposureNum;//1
        [DisplayName("Exposure Num")]
        public byte _ExposureNum
        {
            get { return ExposureNum; }
        }


        public float AutoHDR_ExposureIntensity3D_1st;//4
        [DisplayName("AutoHDR Exp.I. 1st")]
        public float _AutoHDR_ExposureIntensity3D_1st
        {
            get { return AutoHDR_ExposureIntensity3D_1st; }
        }

        public float AutoHDR_ExposureIntensity3D_2nd;//8
        [DisplayName("AutoHDR Exp.I. 2nd")]
        public float _AutoHDR_ExposureIntensity3D_2nd
        {
            get { return AutoHDR_ExposureIntensity3D_2nd; }
        }


        public float AutoHDR_ExposureIntensity3D_3rd;//12
        [DisplayName("AutoHDR Exp.I. 3rd")]
        public float _AutoHDR_ExposureIntensity3D_3rd
        {
            get { return AutoHDR_ExposureIntensity3D_3rd; }
        }

        /// <summary>
        /// Score has no offset comment. Under the sequential rules it follows the third float
        /// directly at 16.
        /// </summary>
        public byte Score;
        [DisplayName("Score")]
        public byte _Score
        {
            get { return Score; }
        }


        public override string ToString()
        {
            return "";
        }
    }



    /// <summary>
    /// Seven consecutive bytes at 0 to 6 with no padding between them, so the struct is 7 bytes
    /// long.
    /// </summary>
    public struct ReconstructionSettingsStructType
    {
        public byte OverExposureFilterThreshold;//0
        [DisplayName("Over Exposure Threshold")]
        public byte _OverExposureFilterThreshold
        {
            get { return OverExposureFilterThreshold; }
        }

        public byte ValidPointThreshold0;//1
        [DisplayName("Valid Point Threshold 0")]
        public byte _ValidPointThreshold0
        {
            get { return ValidPointThreshold0; }
        }

        public byte ValidPointThreshold1;//2
        [DisplayName("Valid Point Threshold 1")]
        public byte _ValidPointThreshold1
        {
            get { return ValidPointThreshold1; }
        }

        public byte BurrFilterThreshold0;//3
        [DisplayName("Burr Filter Threshold 0")]
        public byte _BurrFilterThreshold0
        {
            get { return BurrFilterThreshold0; }
        }

        public byte BurrFilterThreshold1;//4
        [DisplayName("Burr Filter Threshold 1")]
        public byte _BurrFilterThreshold1
        {
            get { return BurrFilterThreshold1; }
        }



        public byte PreProcessLoopNum;//5
        [DisplayName("Pre Process Loop Num")]
        public byte _PreProcessLoopNum
        {
            get { return PreProcessLoopNum; }
        }

        public byte PreProcessThreshold;//6
        [DisplayName("Pre Process Threshold")]
        public byte _PreProcessThreshold
        {
            get { return PreProcessThreshold; }
        }

        public override string ToString()
        {
            return "";
        }
    }






    /// <summary>
    /// Five bytes at 0 to 4 with no padding. ProjectionNumber is computed from ProjectionMode and
    /// has no storage of its own.
    /// </summary>
    public struct MultiHeadSettingsStructType
    {
        public byte ProjectionMode;//0
        [DisplayName("Projection Mode")]
        public byte _ProjectionMode
        {
            get { return ProjectionMode; }
        }

        public byte MergeParam0;//1
        [DisplayName("Merge Parameter 0")]
        public byte _MergeParam0
        {
            get { return MergeParam0; }
        }

        public byte MergeParam1;//2
        [DisplayName("Merge Parameter 1")]
        public byte _MergeParam1
        {
            get { return MergeParam1; }
        }

        public byte MergeParam2;//3
        [DisplayName("Merge Parameter 2")]
        public byte _MergeParam2
        {
            get { return MergeParam2; }
        }

        public byte MergeThreshold;//4
        [DisplayName("Merge Threshold")]
        public byte _MergeThreshold
        {
            get { return MergeThreshold; }
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Counts how many of the low four bits of ProjectionMode are set, ignores bits 4 to 7, and
        /// never returns less than 1. Example: 0x0B, binary 1011, gives 1 + 1 + 0 + 1 = 3. 0x0F
        /// gives 4, and both 0x00 and 0x30 have none of those bits set, so they return 1.
        /// </summary>
        public int ProjectionNumber
        {
            get
            {
                // Each term masks a single bit and shifts it down to 0 or 1, so ret lies between 0
                // and 4.
                int ret =
                    (ProjectionMode & 0x01) +
                    ((ProjectionMode & 0x02) >> 1) +
                    ((ProjectionMode & 0x04) >> 2) +
                    ((ProjectionMode & 0x08) >> 3);

                // When none of the four bits are set, the count is reported as 1 rather than 0, so
                // callers always get at least one projection.
                if (ret == 0)
                {
                    return 1;
                }
                else
                {
                    return ret;
                }
            }

        }
    }

    /// <summary>
    /// Nine R terms named by row and column digit, then three T terms. The twelve floats pack into
    /// 48 bytes with no padding.
    /// </summary>
    public struct RTMatrixStructType
    {
        public float R00;//0
        [DisplayName("R00")]
        public float _R00
        {
            get { return R00; }
        }

        public float R01;//4
        [DisplayName("R01")]
        public float _R01
        {
            get { return R01; }
        }

        public float R02;//8
        [DisplayName("R02")]
        public float _R02
        {
            get { return R02; }
        }

        public float R10;//12
        [DisplayName("R10")]
        public float _R10
        {
            get { return R10; }
        }

        public float R11;//16
        [DisplayName("R11")]
        public float _R11
        {
            get { return R11; }
        }

        public float R12;//20
        [DisplayName("R12")]
        public float _R12
        {
            get { return R12; }
        }

        public float R20;//24
        [DisplayName("R20")]
        public float _R20
        {
            get { return R20; }
        }

        public float R21;//28
        [DisplayName("R21")]
        public float _R21
        {
            get { return R21; }
        }

        public float R22;//32
        [DisplayName("R22")]
        public float _R22
        {
            get { return R22; }
        }

        public float T0;//36
        [DisplayName("T0")]
        public float _T0
        {
            get { return T0; }
        }

        public float T1;//40
        [DisplayName("T1")]
        public float _T1
        {
            get { return T1; }
        }

        public float T2;//44
        [DisplayName("T2")]
        public float _T2
        {
            get { return T2; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Eight floats with no padding, 32 bytes. This matches the span from 56 to 88 that
    /// PostProcessSettingsStructType gives it.
    /// </summary>
    public struct PointScaleSettingStructType
    {
        public float X0Pos;//0
        [DisplayName("X0 Position")]
        public float _X0Pos
        {
            get { return X0Pos; }
        }

        public float XIncrement;//4
        [DisplayName("X Increment")]
        public float _XIncrement
        {
            get { return XIncrement; }
        }

        /// <summary>
        /// XReserved has no display property, so the grid hides it. The field must stay anyway to
        /// keep Y0Pos at 12.
        /// </summary>
        public float XReserved;//8!!!!

        public float Y0Pos;//12
        [DisplayName("Y0 Position")]
        public float _Y0Pos
        {
            get { return Y0Pos; }
        }

        public float YIncrement;//16
        [DisplayName("Y Increment")]
        public float _YIncrement
        {
            get { return YIncrement; }
        }

        /// <summary>
        /// YReserved is hidden the same way and keeps Z0Pos at 24.
        /// </summary>
        public float YReserved;//20!!!
        public float Z0Pos;//24
        [DisplayName("Z0 Position")]
        public float _Z0Pos
        {
            get { return Z0Pos; }
        }

        public float ZIncrement;//28
        [DisplayName("Z Increment")]
        public float _ZIncrement
        {
            get { return ZIncrement; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Each axis stores max before min; six floats, 24 bytes.
    /// </summary>
    public struct RangeCheckSettingStructType
    {
        public float UXmax;//0
        [DisplayName("User Xmax")]
        public float _UXmax
        {
            get { return UXmax; }
        }

        public float UXmin;//4
        [DisplayName("User Xmin")]
        public float _UXmin
        {
            get { return UXmin; }
        }

        public float UYmax;//8
        [DisplayName("User Ymax")]
        public float _UYmax
        {
            get { return UYmax; }
        }

        public float UYmin;//12
        [DisplayName("User Ymin")]
        public float _UYmin
        {
            get { return UYmin; }
        }

        public float UZmax;//16
        [DisplayName("User Zmax")]
        public float _UZmax
        {
            get { return UZmax; }
        }

        public float UZmin;//20
        [DisplayName("User Zmin")]
        public float _UZmin
        {
            get { return UZmin; }
        }

        public override string ToString()
        {
            return "";
        }
    }




    /// <summary>
    /// Sequential layout traced through the offset comments: DataOutMode takes 0 to 3 and the
    /// enable byte sits at 4. Three padding bytes then align the nested float records.
    /// </summary>
    public struct PostProcessSettingsStructType
    {
        public DataOutModeType DataOutMode;//0
        [DisplayName("Data Output Mode")]
        public DataOutModeType _DataOutMode
        {
            get { return DataOutMode; }
        }
        public byte UserRTMatrixEnableState;//4
        [DisplayName("User RT Matrix Enable")]
        public byte _UserRTMatrixEnableState
        {
            get { return UserRTMatrixEnableState; }
        }
        /// <summary>
        /// UserRTMatrix starts at 8 and is 48 bytes, so PointScaleSetting begins at 56. Adding its
        /// 32 bytes gives 88 for RangeCheckEnableState. Three padding bytes put RangeCheckSetting
        /// at 92, and 92 + 24 ends the struct at 116 bytes.
        /// </summary>
        public RTMatrixStructType UserRTMatrix;//8
        [DisplayName("User RT Matrix")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RTMatrixStructType _UserRTMatrix
        {
            get { return UserRTMatrix; }
        }

        public PointScaleSettingStructType PointScaleSetting;//56
        [DisplayName("Point Scale Setting")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PointScaleSettingStructType _PointScaleSetting
        {
            get { return PointScaleSetting; }
        }

        /// <summary>
        /// A single byte at 88; the float-aligned record after it forces the gap up to 92.
        /// </summary>
        public byte RangeCheckEnableState;//88
        [DisplayName("Range Check Enable")]
        public byte _RangeCheckEnableState
        {
            get { return RangeCheckEnableState; }
        }

        public RangeCheckSettingStructType RangeCheckSetting;//92
        [DisplayName("Range Check Setting")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RangeCheckSettingStructType _RangeCheckSetting
        {
            get { return RangeCheckSetting; }
        }


        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// No offset comments. Sequential layout puts the byte straight after PinMode, and the total
    /// size depends on the underlying type of OutputPinModeType.
    /// </summary>
    public struct OutputPinSettingStructType
    {
        public OutputPinModeType PinMode;
        [DisplayName("Pin Mode")]
        public OutputPinModeType _PinMode
        {
            get { return PinMode; }
        }

        public byte IsReversedForSpecialFunction;
        [DisplayName("Reversed For Special Function")]
        public byte _IsReversedForSpecialFunction
        {
            get { return IsReversedForSpecialFunction; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Explicit offsets leave byte 1 unmapped, so the UInt16 sits on an even boundary at 2 and the
    /// struct is 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct HWTriggerSettingStructType
    {
        [FieldOffset(0)]
        public byte IsReversed;
        [DisplayName("Polarity Reversed")]
        public byte _IsReversed
        {
            get { return IsReversed; }
        }

        [FieldOffset(2)]
        public UInt16 DelayIn100us;
        [DisplayName("Delay In 100us")]
        public UInt16 _DelayIn100us
        {
            get { return DelayIn100us; }
        }

        public override string ToString()
        {
            return "";
        }
    }

        
    /// <summary>
    /// A sequential composite of the output byte, two output-pin records and the trigger record.
    /// Its offsets follow from the sizes of those nested records, in this order.
    /// </summary>
    public  struct IOSettingsStructType
    {
        public byte EXTIOOutput;
        [DisplayName("IO Output")]
        public byte _EXTIOOutput
        {
            get { return EXTIOOutput; }
        }

        public OutputPinSettingStructType EXTIOO0Setting;
        [DisplayName("IO O0Setting")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public OutputPinSettingStructType _EXTIOO0Setting
        {
            get { return EXTIOO0Setting; }
        }

        public OutputPinSettingStructType EXTIOO1Setting;
        [DisplayName("IO O1Setting")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public OutputPinSettingStructType _EXTIOO1Setting
        {
            get { return EXTIOO1Setting; }
        }

        /// <summary>
        /// The field is spelled HWTriggerSeting, and code that reads it must use that spelling.
        /// </summary>
        public HWTriggerSettingStructType HWTriggerSeting;
        [DisplayName("HW Trigger Seting")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public HWTriggerSettingStructType _HWTriggerSeting
        {
            get { return HWTriggerSeting; }
        }


        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// One padding byte after the enable flag puts AutoSleepDelayMS at 2, so the struct is 4 bytes.
    /// </summary>
    public struct GeneralSettingsStructType
    {
        public byte AutoSleepEnableState;//0
        [DisplayName("Auto Sleep Enable")]
        public byte _AutoSleepEnableState
        {
            get { return AutoSleepEnableState; }
        }

        public ushort AutoSleepDelayMS;//2
        [DisplayName("Auto Sleep Delay")]
        public ushort _AutoSleepDelayMS
        {
            get { return AutoSleepDelayMS; }
        }

        public override string ToString()
        {
            return "";
        }
    }




    /// <summary>
    /// SensorValid sits at 0 and the reading at 1. The reading is an sbyte, so it ranges from -128
    /// to 127 and can be negative. Bytes 2 and 3 are unmapped and State starts at 4. With a
    /// four-byte State the struct is 8 bytes, which matches the 8-byte steps between the four
    /// temperature records in HeadDebugInfoStructType.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct TemperatureFeedbackStructType
    {
        [FieldOffset(0)]
        public Byte SensorValid;//0
        [DisplayName("Sensor Valid")]
        public byte _SensorValid
        {
            get { return SensorValid; }
        }

        [FieldOffset(1)]
        public sbyte TempValueC;//1
        [DisplayName("Temperature Reading")]
        public sbyte _TempValueC
        {
            get { return TempValueC; }
        }

        [FieldOffset(4)]
        public TemperatureFeedBackStateType State;//4
        [DisplayName("State")]
        public TemperatureFeedBackStateType _State
        {
            get { return State; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Two UInt32 counters and three UInt16 counters end at 14, so two padding bytes put TempCore
    /// at 16. The four 8-byte temperature records then run to 48, where InitStates follows, with
    /// EXTIOInput and SettingValidation after it.
    /// </summary>
    public struct HeadDebugInfoStructType
    {
        public UInt32 ConnectionTimeMS;//0
        [DisplayName("Connection Time in ms")]
        public UInt32 _ConnectionTimeMS
        {
            get { return ConnectionTimeMS; }
        }

        public UInt32 SnapCnt;//4
        [DisplayName("Total Snap Count")]
        public UInt32 _SnapCnt
        {
            get { return SnapCnt; }
        }

        public UInt16 TotalTransferRetryNum;//8
        [DisplayName("Total Transfer Retry Count")]
        public UInt16 _TotalTransferRetryNum
        {
            get { return TotalTransferRetryNum; }
        }

        public UInt16 CurrentTransferRetryNum;//10
        [DisplayName("Current Transfer Retry Count")]
        public UInt16 _CurrentTransferRetryNum
        {
            get { return CurrentTransferRetryNum; }
        }

        public UInt16 TotalCaptureRetryNum;//12
        [DisplayName("Total Capture Retry Count")]
        public UInt16 _TotalCaptureRetryNum
        {
            get { return TotalCaptureRetryNum; }
        }

        public TemperatureFeedbackStructType TempCore;//16
        [DisplayName("Prossesor Temperature")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TemperatureFeedbackStructType _TempCore
        {
            get { return TempCore; }
        }

        public TemperatureFeedbackStructType Temp0;//24
        [DisplayName("Light Source Temperature")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TemperatureFeedbackStructType _Temp0
        {
            get { return Temp0; }
        }

        /// <summary>
        /// Temp1 and Temp2 have no display properties, so the grid shows only the two labelled
        /// readings. Both fields must remain so that InitStates keeps its offset.
        /// </summary>
        public TemperatureFeedbackStructType Temp1;//32
        public TemperatureFeedbackStructType Temp2;//40

        public UInt32 InitStates;
        [DisplayName("Init States")]
        public UInt32 _InitStates
        {
            get { return InitStates; }
        }

        public byte EXTIOInput;
        [DisplayName("IO Input")]
        public byte _EXTIOInput
        {
            get { return EXTIOInput; }
        }

        public byte SettingValidation;
        [DisplayName("Setting Validation")]
        public byte _SettingValidation
        {
            get { return SettingValidation; }
        }


        public override string ToString()
        {
            return "";
        }
    }



    /// <summary>
    /// Four ushorts fill 0 to 7, then shapeType, the IsBase byte and Polarity follow in declaration
    /// order. How far the struct extends past 8 depends on the two enum types.
    /// </summary>
    public struct ExpROIStructType
    {
        public ushort ExpROIXCenter;//0
        [DisplayName("ExpROIXCenter")]
        public ushort _ExpROIXCenter
        {
            get { return ExpROIXCenter; }
        }

        public ushort ExpROIYCenter;
        [DisplayName("ExpROIYCenter")]
        public ushort _ExpROIYCenter
        {
            get { return ExpROIYCenter; }
        }

        public ushort ExpROIWidth;
        [DisplayName("ExpROIWidth")]
        public ushort _ExpROIWidth
        {
            get { return ExpROIWidth; }
        }

        public ushort ExpROIHeight;//6
        [DisplayName("ExpROIHeight")]
        public ushort _ExpROIHeight
        {
            get { return ExpROIHeight; }
        }

        public ExpROIShapeType shapeType;
        [DisplayName("shapeType")]
        public ExpROIShapeType _shapeType
        {
            get { return shapeType; }
        }

        public byte IsBase;
        [DisplayName("IsBase")]
        public byte _IsBase
        {
            get { return IsBase; }
        }

        public ExpROIPropertyType Polarity;
        [DisplayName("Polarity")]
        public ExpROIPropertyType _Polarity
        {
            get { return Polarity; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Three enable bytes at 0 to 2 with no padding.
    /// </summary>
    public struct SuppressExpParamsEnableStructType
    {
        public byte SuppressExpParam1Enable;//0
        [DisplayName("SuppressExpParam1Enable")]
        public byte _SuppressExpParam1Enable
        {
            get { return SuppressExpParam1Enable; }
        }

        public byte SuppressExpParam2Enable;//1
        [DisplayName("SuppressExpParam2Enable")]
        public byte _SuppressExpParam2Enable
        {
            get { return SuppressExpParam2Enable; }
        }
        public byte SuppressExpParam3Enable;
        [DisplayName("SuppressExpParam3Enable")]
        public byte _SuppressExpParam3Enable
        {
            get { return SuppressExpParam3Enable; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Two single-byte flags, 2 bytes in all.
    /// </summary>
    public struct FlipEnableStructType
    {
        public byte FlipXEnable;//0
        [DisplayName("FlipXEnable")]
        public byte _FlipXEnable
        {
            get { return FlipXEnable; }
        }

        public byte FlipYEnable;//1
        [DisplayName("FlipYEnable")]
        public byte _FlipYEnable
        {
            get { return FlipYEnable; }
        }

        public override string ToString()
        {
            return "";
        }
    }
    /// <summary>
    /// Two ushorts at 0 and 2, 4 bytes per position.
    /// </summary>
    public struct MonitorPositionStructType
    {
        public ushort MonitorPositionX;//0
        [DisplayName("MonitorPositionX")]
        public ushort _MonitorPositionX
        {
            get { return MonitorPositionX; }
        }

        public ushort MonitorPositionY;//2
        [DisplayName("MonitorPositionY")]
        public ushort _MonitorPositionY
        {
            get { return MonitorPositionY; }
        }

        public override string ToString()
        {
            return "";
        }
    }
        
    /// <summary>
    /// Four floats, 16 bytes per entry.
    /// </summary>
    public struct MonitorZStructType
    {
        public float Z0;//0
        [DisplayName("Z0")]
        public float _Z0
        {
            get { return Z0; }
        }

        public float Z1;//4
        [DisplayName("Z1")]
        public float _Z1
        {
            get { return Z1; }
        }

        public float Z2;//8
        [DisplayName("Z2")]
        public float _Z2
        {
            get { return Z2; }
        }

        public float Z3;//12
        [DisplayName("Z3")]
        public float _Z3
        {
            get { return Z3; }
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Each ByValArray field with SizeConst 4 is marshalled inline as four consecutive elements
    /// rather than as a pointer. That makes these arrays part of the struct's byte layout, yet the
    /// grid is given only element 0 of each.
    /// </summary>
    public struct ExpertSettingsStructType
    {
        public byte ExpROINum;//0
        [DisplayName("Exp ROI Num")]
        public byte _ExpROINum
        {
            get { return ExpROINum; }
        }

        /// <summary>
        /// Reading the struct from unmanaged memory fills ExpROIs with four entries. When the
        /// struct is built in managed code, the array must be allocated before _ExpROI0 is read or
        /// the struct is marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public ExpROIStructType[] ExpROIs;
        [DisplayName("Exp ROI Region0")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ExpROIStructType _ExpROI0
        {
            // Returns a copy of entry 0; entries 1 to 3 have no display property.
            get { return ExpROIs[0]; }
        }

        /// <summary>
        /// Reserved has no display property and serves only as layout between the ROI array and
        /// SuppressExpParamsEnable.
        /// </summary>
        public byte Reserved;

        public SuppressExpParamsEnableStructType SuppressExpParamsEnable;
        [DisplayName("Suppress Exp Params Enable")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SuppressExpParamsEnableStructType _SuppressExpParamsEnable
        {
            get { return SuppressExpParamsEnable; }
        }

        public FlipEnableStructType FlipEnable;

        [DisplayName("Flip Enable")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public FlipEnableStructType _FlipEnable
        {
            get { return FlipEnable; }
        }

        public AntiLampFlickerModeType AntiLampFlickerMode;
        [DisplayName("AntiLampFlicker Mode")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AntiLampFlickerModeType _AntiLampFlickerMode
        {
            get { return AntiLampFlickerMode; }
        }

        /// <summary>
        /// Four monitor positions laid out inline like ExpROIs, with the same need to allocate the
        /// array when the struct is built in managed code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public MonitorPositionStructType[] MonitorPositions;
        [DisplayName("Monitor Position0")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public MonitorPositionStructType _MonitorPosition0
        {
            // Only entry 0 of the four positions is exposed.
            get { return MonitorPositions[0]; }
        }

        /// <summary>
        /// Four MonitorZ entries of 16 bytes each, 64 bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public MonitorZStructType[] MonitorZArr;
        [DisplayName("Monitor ZArr0")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public MonitorZStructType _MonitorZArr0
        {
            // Only entry 0 is exposed; the other three entries are still marshalled.
            get { return MonitorZArr[0]; }
        }




        public override string ToString()
        {
            return "";
        }
    }


    /// <summary>
    /// This struct and the three after it do not override ToString. An expandable grid row for one
    /// of them therefore shows the type's full name instead of a blank.
    /// </summary>
    public struct ObvoToS_AutoHDRAdvanceSettingsStructType
    {
        public byte AutoHDRAdvanceSettingsEnable;
        [DisplayName("AutoHDRAdvanceSettingsEnable")]
        public byte _AutoHDRAdvanceSettingsEnable
        {
            get { return AutoHDRAdvanceSettingsEnable; }
        }

        public byte DiffPrejudgePatternEnable;
        [DisplayName("DiffPrejudgePatternEnable")]
        public byte _DiffPrejudgePatternEnable
        {
            get { return DiffPrejudgePatternEnable; }
        }

        public byte PrejudgePatternGain;
        [DisplayName("PrejudgePatternGain")]
        public byte _PrejudgePatternGain
        {
            get { return PrejudgePatternGain; }
        }

    }

    /// <summary>
    /// Two floats, 8 bytes with no padding.
    /// </summary>
    public struct ObvoToS_ExpICoefSettingsStructType
    {
        public float ExpICoef;
        [DisplayName("ExpICoef")]
        public float _ExpICoef
        {
            get { return ExpICoef; }
        }

        public float ExpICoefMax;
        [DisplayName("ExpICoefMax")]
        public float _ExpICoefMax
        {
            get { return ExpICoefMax; }
        }
    }

    /// <summary>
    /// The enable byte is followed by three padding bytes, so float K aligns to offset 4 and the
    /// struct is 8 bytes.
    /// </summary>
    public struct LinearTemperatureDriftCompensationStructType
    {
        public byte Enable;
        [DisplayName("Enable")]
        public byte _Enable
        {
            get { return Enable; }
        }

        public float K;
        [DisplayName("K")]
        public float _K
        {
            get { return K; }
        }
    }


    /// <summary>
    /// Wraps only the linear drift record, so its layout is exactly that record's 8 bytes.
    /// </summary>
    public struct CompensationStructType
    {
        public LinearTemperatureDriftCompensationStructType LinearTemperatureDriftCompensationParam;
        [DisplayName("LinearTemperatureDriftCompensationParam")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public LinearTemperatureDriftCompensationStructType _LinearTemperatureDriftCompensationParam
        {
            get { return LinearTemperatureDriftCompensationParam; }
        }

    }



}
