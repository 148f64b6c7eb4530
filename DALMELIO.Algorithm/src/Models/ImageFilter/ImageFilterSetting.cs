/*
 * Holds the settings of one image filter as typed properties that read and write straight through
 * to nested members of a single Parameter object, and stores them as attributes of one XML
 * element. The constructor fills in starting values and a generated name, Serialize writes every
 * property under a Seg key, and Deserialize reads the same keys back, so the two stay in step only
 * while they share those constants. Apart from FilterName and EnableParamSetting, no value is held
 * in this class itself; everything else lives in Parameter. Nothing in this class checks ranges or
 * the relation between paired values such as low and high thresholds.
 */
using WelmeFen;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.ImageFilter
{
    /// <summary>
    /// Each instance describes one filter. FilterMode picks the kind, and the other groups of
    /// properties keep their values whichever kind is chosen, so switching FilterMode back and
    /// forth does not lose earlier settings.
    /// </summary>
    public class ImageFilterSetting
    {
        /// <summary>
        /// Element name of the XElement that Serialize returns; unlike the attribute keys below, it
        /// is public.
        /// </summary>
        public const string segFilterSetting = "FilterSetting";
        /// <summary>
        /// Attribute keys for the XML form. Keys built with nameof follow the property names, so
        /// renaming one of those properties also renames its attribute, and XML written before the
        /// rename would no longer match the key that Deserialize reads.
        /// </summary>
        private const string SegFilterName = nameof(FilterName);
        private const string SegEnableParamSetting = nameof(EnableParamSetting);
        private const string SegFilterMode = nameof(FilterMode);
        private const string SegMorphology = nameof(Morphology);

        /// <summary>
        /// These two keys are literals that differ from the properties they store,
        /// MorphologyKernelWidth and MorphologyKernelHeight, so the XML uses the
        /// MorphologyAdjustment names and renaming those properties leaves the format unchanged.
        /// </summary>
        private const string SegMorphologyAdjustmentKernelWidth = "MorphologyAdjustmentKernelWidth";
        private const string SegMorphologyAdjustmentKernelHeight = "MorphologyAdjustmentKernelHeight";
        private const string SegMorphologyKernelShape = nameof(MorphologyKernelShape);
        private const string SegMiddleFilterKernelSize = nameof(MiddleFilterKernelSize);
        private const string SegGaussFilterKernelWidth = nameof(GaussFilterKernelWidth);
        private const string SegGaussFilterKernelHeight = nameof(GaussFilterKernelHeight);
        private const string SegGaussFilterSigmaX = nameof(GaussFilterSigmaX);
        private const string SegGaussFilterSigmaY = nameof(GaussFilterSigmaY);
        private const string SegAddConstantOffset = nameof(AddConstantOffset);
        private const string SegAddConstantOverflowMode = nameof(AddConstantOverflowMode);
        private const string SegMulConstantScale = nameof(MulConstantScale);
        private const string SegMulConstantOverflowMode = nameof(MulConstantOverflowMode);
        private const string SegUpsampleScaleX = nameof(UpsampleScaleX);
        private const string SegUpsampleScaleY = nameof(UpsampleScaleY);
        private const string SegSubsampleScaleX = nameof(SubsampleScaleX);
        private const string SegSubsampleScaleY = nameof(SubsampleScaleY);
        private const string SegSubsampleIsAveraged = nameof(SubsampleIsAveraged);
        private const string SegFlipAndRotateMethod = nameof(FlipAndRotateMethod);
        private const string SegQuantizationLevel = nameof(QuantizationLevel);
        private const string SegBinaryThreshold = "BinaryThreshold";
        private const string SegBinaryType = nameof(BinaryType);
        private const string SegWhiteObject = nameof(WhiteObject);

        /// <summary>
        /// Binarization keys, grouped by method: hard fixed, hard relative and hard dynamic here,
        /// then soft fixed and soft relative.
        /// </summary>
        private const string SegHardFixedParam_Threshold = nameof(HardFixedParam_Threshold);
        private const string SegHardRelativeParam_LowTailPercent = nameof(HardRelativeParam_LowTailPercent);
        private const string SegHardRelativeParam_HighTailPercent = nameof(HardRelativeParam_HighTailPercent);
        private const string SegHardRelativeParam_ThresholdPercent = nameof(HardRelativeParam_ThresholdPercent);
        private const string SegHardDynamicParam_LowTailPercent = nameof(HardDynamicParam_LowTailPercent);
        private const string SegHardDynamicParam_HighTailPercent = nameof(HardDynamicParam_HighTailPercent);

        private const string SegSoftFixedParam_LowThreshold = nameof(SoftFixedParam_LowThreshold);
        private const string SegSoftFixedParam_HighThreshold = nameof(SoftFixedParam_HighThreshold);
        private const string SegSoftFixedParam_Steps = nameof(SoftFixedParam_Steps);

        private const string SegSoftRelativeParam_LowTailPercent = nameof(SoftRelativeParam_LowTailPercent);
        private const string SegSoftRelativeParam_HighTailPercent = nameof(SoftRelativeParam_HighTailPercent);
        private const string SegSoftRelativeParam_LowThresholdPercent = nameof(SoftRelativeParam_LowThresholdPercent);
        private const string SegSoftRelativeParam_HighThresholdPercent = nameof(SoftRelativeParam_HighThresholdPercent);
        private const string SegSoftRelativeParam_Steps = nameof(SoftRelativeParam_Steps);
        /// <summary>
        /// Parameter block that every pass-through property below reads and writes. Because it is a
        /// public field, the accessors assign into its nested members in place, and a change made
        /// directly on Parameter is seen at once through the properties.
        /// </summary>
        public DalreNo_Structure_ImageFilterTool_Parameter Parameter;

        /// <summary>
        /// Selects the filter kind. The constructor leaves it as Parameter holds it, and
        /// Deserialize passes Middle as its fallback.
        /// </summary>
        public DalreNo_Enum_ImageFilterTool_FilterType FilterMode
        {
            get => Parameter.FilterType;
            set => Parameter.FilterType = value;
        }



        /// <summary>
        /// Kept in this class, not in Parameter. If it is null, Serialize writes no name attribute,
        /// because XElement.SetAttributeValue removes an attribute when given a null value.
        /// </summary>
        public string FilterName { get; set; }

        public DalreNo_Enum_ImageFilterTool_MorphologyType Morphology
        {
            get => Parameter.MorphologyParam.OperateType;
            set => Parameter.MorphologyParam.OperateType = value;
        }

        public DalreNo_Enum_ImageFilterTool_MorphologyKernelShape MorphologyKernelShape
        {
            get => Parameter.MorphologyParam.KernelShape;
            set => Parameter.MorphologyParam.KernelShape = value;
        }

        public int MorphologyKernelWidth
        {
            get => Parameter.MorphologyParam.KernelWidth;
            set => Parameter.MorphologyParam.KernelWidth = value;
        }



        public int MorphologyKernelHeight
        {
            get => Parameter.MorphologyParam.KernelHeight;
            set => Parameter.MorphologyParam.KernelHeight = value;
        }



        /// <summary>
        /// A single size serves both dimensions, unlike the Gauss kernel, which has separate width
        /// and height.
        /// </summary>
        public int MiddleFilterKernelSize
        {
            get => Parameter.MiddleParam.KernelSize;
            set => Parameter.MiddleParam.KernelSize = value;
        }



        public int GaussFilterKernelWidth
        {
            get => Parameter.GaussParam.KernelWidth;
            set => Parameter.GaussParam.KernelWidth = value;
        }



        public int GaussFilterKernelHeight
        {
            get => Parameter.GaussParam.KernelHeight;
            set => Parameter.GaussParam.KernelHeight = value;
        }



        public double GaussFilterSigmaX
        {
            get => Parameter.GaussParam.SigmaX;
            set => Parameter.GaussParam.SigmaX = value;
        }

        public double GaussFilterSigmaY
        {
            get => Parameter.GaussParam.SigmaY;
            set => Parameter.GaussParam.SigmaY = value;
        }

        /// <summary>
        /// The constructor sets neither this offset nor AddConstantOverflowMode, so both keep
        /// whatever Parameter holds until a caller or Deserialize assigns them.
        /// </summary>
        public int AddConstantOffset
        {
            get => Parameter.AddConstantParam.Offset;
            set => Parameter.AddConstantParam.Offset = value;
        }

        public DalreNo_Enum_ImageFilterTool_OverflowMode AddConstantOverflowMode
        {
            get => Parameter.AddConstantParam.OverflowMode;
            set => Parameter.AddConstantParam.OverflowMode = value;
        }

        public double MulConstantScale
        {
            get => Parameter.MulConstantParam.Scale;
            set => Parameter.MulConstantParam.Scale = value;
        }

        public DalreNo_Enum_ImageFilterTool_OverflowMode MulConstantOverflowMode
        {
            get => Parameter.MulConstantParam.OverflowMode;
            set => Parameter.MulConstantParam.OverflowMode = value;
        }

        public int UpsampleScaleX
        {
            get => Parameter.UpsampleParam.ScaleX;
            set => Parameter.UpsampleParam.ScaleX = value;
        }

        public int UpsampleScaleY
        {
            get => Parameter.UpsampleParam.ScaleY;
            set => Parameter.UpsampleParam.ScaleY = value;
        }

        public int SubsampleScaleX
        {
            get => Parameter.SubsampleParam.ScaleX;
            set => Parameter.SubsampleParam.ScaleX = value;
        }

        public int SubsampleScaleY
        {
            get => Parameter.SubsampleParam.ScaleY;
            set => Parameter.SubsampleParam.ScaleY = value;
        }

        /// <summary>
        /// An int used as a flag rather than a bool; it is passed through unchanged, the
        /// constructor does not set it, and Serialize writes it as a number, not as true or false.
        /// </summary>
        public int SubsampleIsAveraged
        {
            get => Parameter.SubsampleParam.IsAveraged;
            set => Parameter.SubsampleParam.IsAveraged = value;
        }

        public DalreNo_Enum_ImageFilter_FlipAndRotateMethod FlipAndRotateMethod
        {
            get => Parameter.FlipAndRotParam.Method;
            set => Parameter.FlipAndRotParam.Method = value;
        }

        public DalreNo_Enum_ImageFilter_QuantizationLevel QuantizationLevel
        {
            get => Parameter.QuantizationParam.Level;

            set => Parameter.QuantizationParam.Level = value;
        }

        public DalreNo_Enum_BlobTool_ImageBinaryMethod BinaryType
        {
            get => Parameter.BinaryParam.BinaryType;
            set => Parameter.BinaryParam.BinaryType = value;
        }
        /// <summary>
        /// Converts between ImagePolarity and the byte kept in Parameter. Reading maps 0 to
        /// WhiteBackground and every other byte to BlackBackground; writing stores 0 for
        /// WhiteBackground and 1 for any other value. A stored byte of 2 therefore reads as
        /// BlackBackground and, once written back through this setter, becomes 1.
        /// </summary>
        public ImagePolarity WhiteObject
        {
            get => Parameter.BinaryParam.WhiteObject == 0 ? ImagePolarity.WhiteBackground : ImagePolarity.BlackBackground;
            set => Parameter.BinaryParam.WhiteObject = (byte)(value == ImagePolarity.WhiteBackground ? 0 : 1);
        }

        /// <summary>
        /// Byte type limits the fixed threshold to 0 through 255; the constructor's 128 sits in the
        /// middle of that range.
        /// </summary>
        public byte HardFixedParam_Threshold
        {
            get => Parameter.BinaryParam.HardFixedParam.Threshold;
            set => Parameter.BinaryParam.HardFixedParam.Threshold = value;
        }

        /// <summary>
        /// Percent values are plain ints passed through as given; no limit to 0 through 100 is
        /// applied in this class.
        /// </summary>
        public int HardRelativeParam_LowTailPercent
        {
            get => Parameter.BinaryParam.HardRelativeParam.LowTailPercent;
            set => Parameter.BinaryParam.HardRelativeParam.LowTailPercent = value;
        }

        public int HardRelativeParam_HighTailPercent
        {
            get => Parameter.BinaryParam.HardRelativeParam.HighTailPercent;
            set => Parameter.BinaryParam.HardRelativeParam.HighTailPercent = value;
        }

        public int HardRelativeParam_ThresholdPercent
        {
            get => Parameter.BinaryParam.HardRelativeParam.ThresholdPercent;
            set => Parameter.BinaryParam.HardRelativeParam.ThresholdPercent = value;
        }

        public int HardDynamicParam_LowTailPercent
        {
            get => Parameter.BinaryParam.HardDynamicParam.LowTailPercent;
            set => Parameter.BinaryParam.HardDynamicParam.LowTailPercent = value;
        }

        public int HardDynamicParam_HighTailPercent
        {
            get => Parameter.BinaryParam.HardDynamicParam.HighTailPercent;
            set => Parameter.BinaryParam.HardDynamicParam.HighTailPercent = value;
        }

        /// <summary>
        /// Low and high soft thresholds are separate bytes; the constructor sets 128 and 150, and
        /// this class does not keep low at or below high.
        /// </summary>
        public byte SoftFixedParam_LowThreshold
        {
            get => Parameter.BinaryParam.SoftFixedParam.LowThreshold;
            set => Parameter.BinaryParam.SoftFixedParam.LowThreshold = value;
        }

        public byte SoftFixedParam_HighThreshold
        {
            get => Parameter.BinaryParam.SoftFixedParam.HighThreshold;
            set => Parameter.BinaryParam.SoftFixedParam.HighThreshold = value;
        }

        public byte SoftFixedParam_Steps
        {
            get => Parameter.BinaryParam.SoftFixedParam.Steps;
            set => Parameter.BinaryParam.SoftFixedParam.Steps = value;
        }

        public int SoftRelativeParam_LowTailPercent
        {
            get => Parameter.BinaryParam.SoftRelativeParam.LowTailPercent;
            set => Parameter.BinaryParam.SoftRelativeParam.LowTailPercent = value;
        }

        public int SoftRelativeParam_HighTailPercent
        {
            get => Parameter.BinaryParam.SoftRelativeParam.HighTailPercent;
            set => Parameter.BinaryParam.SoftRelativeParam.HighTailPercent = value;
        }

        public int SoftRelativeParam_LowThresholdPercent
        {
            get => Parameter.BinaryParam.SoftRelativeParam.LowThresholdPercent;
            set => Parameter.BinaryParam.SoftRelativeParam.LowThresholdPercent = value;
        }

        public int SoftRelativeParam_HighThresholdPercent
        {
            get => Parameter.BinaryParam.SoftRelativeParam.HighThresholdPercent;
            set => Parameter.BinaryParam.SoftRelativeParam.HighThresholdPercent = value;
        }

        public byte SoftRelativeParam_Steps
        {
            get => Parameter.BinaryParam.SoftRelativeParam.Steps;
            set => Parameter.BinaryParam.SoftRelativeParam.Steps = value;
        }


        /// <summary>
        /// Initialized to true before the constructor body runs, and kept outside Parameter like
        /// FilterName.
        /// </summary>
        public bool EnableParamSetting { get; set; } = true;

        /// <summary>
        /// Sets starting values through the properties, so they land in Parameter. For example, new
        /// ImageFilterSetting(3) is named Filter_3 and uses HardFixed binarization at threshold 128
        /// with a white background, 3 by 3 kernels, sigma 1, multiply scale 1 and a factor of 2 for
        /// up- and subsampling. FilterMode, Morphology, MorphologyKernelShape, AddConstantOffset,
        /// AddConstantOverflowMode and SubsampleIsAveraged are not assigned here and keep what
        /// Parameter holds.
        /// </summary>
        public ImageFilterSetting(int nameIndex)
        {
            // Binarization defaults come first; each method's parameters are filled in, not only
            // those of HardFixed, so switching BinaryType later finds usable values.
            BinaryType = DalreNo_Enum_BlobTool_ImageBinaryMethod.HardFixed;
            WhiteObject = ImagePolarity.WhiteBackground;
            HardFixedParam_Threshold = 128;
            HardRelativeParam_LowTailPercent = 5;
            HardRelativeParam_HighTailPercent = 5;
            HardRelativeParam_ThresholdPercent = 50;
            HardDynamicParam_LowTailPercent = 5;
            HardDynamicParam_HighTailPercent = 5;
            SoftFixedParam_LowThreshold = 128;
            SoftFixedParam_HighThreshold = 150;
            SoftFixedParam_Steps = 0;
            SoftRelativeParam_LowTailPercent = 5;
            SoftRelativeParam_HighTailPercent = 5;
            SoftRelativeParam_LowThresholdPercent = 40;
            SoftRelativeParam_HighThresholdPercent = 60;
            SoftRelativeParam_Steps = 0;
            // Kernel sizes of 3 are the smallest odd size with a center pixel.
            MorphologyKernelWidth = 3;
            MorphologyKernelHeight = 3;
            MiddleFilterKernelSize = 3;
            GaussFilterKernelWidth = 3;
            GaussFilterKernelHeight = 3;
            GaussFilterSigmaX = 1;
            GaussFilterSigmaY = 1;
            MulConstantScale = 1;
            MulConstantOverflowMode = DalreNo_Enum_ImageFilterTool_OverflowMode.Maximum;
            UpsampleScaleX = 2;
            UpsampleScaleY = 2;
            SubsampleScaleX = 2;
            SubsampleScaleY = 2;
            FlipAndRotateMethod = DalreNo_Enum_ImageFilter_FlipAndRotateMethod.Flip;
            QuantizationLevel = DalreNo_Enum_ImageFilter_QuantizationLevel.Q2;
            // Uses the index exactly as given, so two settings built with the same index get the
            // same name.
            FilterName = $"Filter_{nameIndex}";
        }
        /// <summary>
        /// Reads every property from an attribute of ele under the same keys Serialize writes,
        /// passing a fallback as the third argument of XmlHelper.GetAttributeValue. Most fallbacks
        /// are fixed literals, not the constructor's values: kernel sizes, scales and sigmas get 0
        /// instead of 3, 2 or 1, MulConstantScale gets 0.0 instead of 1, and the fixed, relative
        /// and soft thresholds get 0. Assignments go through the property setters, so every value
        /// ends up in Parameter.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            // FilterName passes its current value as the fallback, so the constructor's Filter_n
            // name is what is passed.
            FilterName = XmlHelper.GetAttributeValue(ele, SegFilterName, FilterName);
            EnableParamSetting = XmlHelper.GetAttributeValue(ele, SegEnableParamSetting, true);
            FilterMode = XmlHelper.GetAttributeValue(ele, SegFilterMode, DalreNo_Enum_ImageFilterTool_FilterType.Middle);
            Morphology = XmlHelper.GetAttributeValue(ele, SegMorphology, DalreNo_Enum_ImageFilterTool_MorphologyType.Dilate);
            MorphologyKernelShape = XmlHelper.GetAttributeValue(ele, SegMorphologyKernelShape, DalreNo_Enum_ImageFilterTool_MorphologyKernelShape.Rectangle);
            // Reads the literal MorphologyAdjustment keys, matching what Serialize writes for
            // these two properties.
            MorphologyKernelWidth = XmlHelper.GetAttributeValue(ele, SegMorphologyAdjustmentKernelWidth, 0);
            MorphologyKernelHeight = XmlHelper.GetAttributeValue(ele, SegMorphologyAdjustmentKernelHeight, 0);
            MiddleFilterKernelSize = XmlHelper.GetAttributeValue(ele, SegMiddleFilterKernelSize, 0);
            GaussFilterKernelWidth = XmlHelper.GetAttributeValue(ele, SegGaussFilterKernelWidth, 0);
            GaussFilterKernelHeight = XmlHelper.GetAttributeValue(ele, SegGaussFilterKernelHeight, 0);
            GaussFilterSigmaX = XmlHelper.GetAttributeValue(ele, SegGaussFilterSigmaX, 0.0);
            GaussFilterSigmaY = XmlHelper.GetAttributeValue(ele, SegGaussFilterSigmaY, 0.0);
            AddConstantOffset = XmlHelper.GetAttributeValue(ele, SegAddConstantOffset, 0);
            AddConstantOverflowMode = XmlHelper.GetAttributeValue(ele, SegAddConstantOverflowMode, DalreNo_Enum_ImageFilterTool_OverflowMode.Maximum);
            MulConstantScale = XmlHelper.GetAttributeValue(ele, SegMulConstantScale, 0.0);
            MulConstantOverflowMode = XmlHelper.GetAttributeValue(ele, SegMulConstantOverflowMode, DalreNo_Enum_ImageFilterTool_OverflowMode.Maximum);
            UpsampleScaleX = XmlHelper.GetAttributeValue(ele, SegUpsampleScaleX, 0);
            UpsampleScaleY = XmlHelper.GetAttributeValue(ele, SegUpsampleScaleY, 0);
            SubsampleScaleX = XmlHelper.GetAttributeValue(ele, SegSubsampleScaleX, 0);
            SubsampleScaleY = XmlHelper.GetAttributeValue(ele, SegSubsampleScaleY, 0);
            // Read as an int with fallback 0, matching the integer that Serialize writes.
            SubsampleIsAveraged = XmlHelper.GetAttributeValue(ele, SegSubsampleIsAveraged, 0);
            FlipAndRotateMethod = XmlHelper.GetAttributeValue(ele, SegFlipAndRotateMethod, DalreNo_Enum_ImageFilter_FlipAndRotateMethod.Flip);
            QuantizationLevel = XmlHelper.GetAttributeValue(ele, SegQuantizationLevel, DalreNo_Enum_ImageFilter_QuantizationLevel.Q2);
            BinaryType = XmlHelper.GetAttributeValue(ele, SegBinaryType, DalreNo_Enum_BlobTool_ImageBinaryMethod.HardFixed);
            // The value comes back as an ImagePolarity and goes through the WhiteObject setter, so
            // Parameter ends up holding byte 0 or 1.
            WhiteObject = XmlHelper.GetAttributeValue(ele, SegWhiteObject, ImagePolarity.WhiteBackground);
            HardFixedParam_Threshold = XmlHelper.GetAttributeValue(ele, SegHardFixedParam_Threshold, (byte)0);
            HardRelativeParam_LowTailPercent = XmlHelper.GetAttributeValue(ele, SegHardRelativeParam_LowTailPercent, 0);
            HardRelativeParam_HighTailPercent = XmlHelper.GetAttributeValue(ele, SegHardRelativeParam_HighTailPercent, 0);
            HardRelativeParam_ThresholdPercent = XmlHelper.GetAttributeValue(ele, SegHardRelativeParam_ThresholdPercent, 0);
            // Unlike the neighbouring lines, these two pass their current values as fallbacks, so
            // the constructor's 5 is passed rather than 0.
            HardDynamicParam_LowTailPercent = XmlHelper.GetAttributeValue(ele, SegHardDynamicParam_LowTailPercent, HardDynamicParam_LowTailPercent);
            HardDynamicParam_HighTailPercent = XmlHelper.GetAttributeValue(ele, SegHardDynamicParam_HighTailPercent, HardDynamicParam_HighTailPercent);
            SoftFixedParam_LowThreshold = XmlHelper.GetAttributeValue(ele, SegSoftFixedParam_LowThreshold, (byte)0);
            SoftFixedParam_HighThreshold = XmlHelper.GetAttributeValue(ele, SegSoftFixedParam_HighThreshold, (byte)0);
            SoftFixedParam_Steps = XmlHelper.GetAttributeValue(ele, SegSoftFixedParam_Steps, (byte)0);
            SoftRelativeParam_LowTailPercent = XmlHelper.GetAttributeValue(ele, SegSoftRelativeParam_LowTailPercent, 0);
            SoftRelativeParam_HighTailPercent = XmlHelper.GetAttributeValue(ele, SegSoftRelativeParam_HighTailPercent, 0);
            SoftRelativeParam_LowThresholdPercent = XmlHelper.GetAttributeValue(ele, SegSoftRelativeParam_LowThresholdPercent, 0);
            SoftRelativeParam_HighThresholdPercent = XmlHelper.GetAttributeValue(ele, SegSoftRelativeParam_HighThresholdPercent, 0);
            SoftRelativeParam_Steps = XmlHelper.GetAttributeValue(ele, SegSoftRelativeParam_Steps, (byte)0);
        }

        /// <summary>
        /// 序列化图像滤波器参数
        /// </summary>
        /// <returns>XML元素</returns>
        public XElement Serialize()
        {
            // Builds a new element on each call. LINQ to XML turns each value into text: bool as
            // true or false, double in culture-invariant form, and enums and other values through
            // ToString.
            XElement root = new XElement(segFilterSetting);

            // 基本参数
            root.SetAttributeValue(SegFilterName, FilterName);
            // Written in the same groups Deserialize reads, so the XML shows related settings
            // together.
            root.SetAttributeValue(SegEnableParamSetting, EnableParamSetting);
            root.SetAttributeValue(SegFilterMode, FilterMode);

            // 形态学参数
            root.SetAttributeValue(SegMorphology, Morphology);
            root.SetAttributeValue(SegMorphologyKernelShape, MorphologyKernelShape);
            // Written under the MorphologyAdjustment keys, not under the property names.
            root.SetAttributeValue(SegMorphologyAdjustmentKernelWidth, MorphologyKernelWidth);
            root.SetAttributeValue(SegMorphologyAdjustmentKernelHeight, MorphologyKernelHeight);

            // 滤波器参数
            root.SetAttributeValue(SegMiddleFilterKernelSize, MiddleFilterKernelSize);
            root.SetAttributeValue(SegGaussFilterKernelWidth, GaussFilterKernelWidth);
            root.SetAttributeValue(SegGaussFilterKernelHeight, GaussFilterKernelHeight);
            // Sigmas are doubles, so they are written in the invariant format and are not affected
            // by the current culture's decimal separator.
            root.SetAttributeValue(SegGaussFilterSigmaX, GaussFilterSigmaX);
            root.SetAttributeValue(SegGaussFilterSigmaY, GaussFilterSigmaY);

            // 常数运算参数
            root.SetAttributeValue(SegAddConstantOffset, AddConstantOffset);
            root.SetAttributeValue(SegAddConstantOverflowMode, AddConstantOverflowMode);
            // Scale is a double and is written in the same invariant form as the sigmas.
            root.SetAttributeValue(SegMulConstantScale, MulConstantScale);
            root.SetAttributeValue(SegMulConstantOverflowMode, MulConstantOverflowMode);

            // 变换参数
            root.SetAttributeValue(SegUpsampleScaleX, UpsampleScaleX);
            root.SetAttributeValue(SegUpsampleScaleY, UpsampleScaleY);
            root.SetAttributeValue(SegSubsampleScaleX, SubsampleScaleX);
            root.SetAttributeValue(SegSubsampleScaleY, SubsampleScaleY);
            // Written as its integer value, since the property is an int.
            root.SetAttributeValue(SegSubsampleIsAveraged, SubsampleIsAveraged);
            root.SetAttributeValue(SegFlipAndRotateMethod, FlipAndRotateMethod);
            root.SetAttributeValue(SegQuantizationLevel, QuantizationLevel);

            // 二值化参数
            root.SetAttributeValue(SegBinaryType, BinaryType);
            // Written as the ImagePolarity value's ToString text, not as the byte held in
            // Parameter.
            root.SetAttributeValue(SegWhiteObject, WhiteObject);

            // 硬阈值参数
            root.SetAttributeValue(SegHardFixedParam_Threshold, HardFixedParam_Threshold);
            root.SetAttributeValue(SegHardRelativeParam_LowTailPercent, HardRelativeParam_LowTailPercent);
            root.SetAttributeValue(SegHardRelativeParam_HighTailPercent, HardRelativeParam_HighTailPercent);
            root.SetAttributeValue(SegHardRelativeParam_ThresholdPercent, HardRelativeParam_ThresholdPercent);
            root.SetAttributeValue(SegHardDynamicParam_LowTailPercent, HardDynamicParam_LowTailPercent);
            root.SetAttributeValue(SegHardDynamicParam_HighTailPercent, HardDynamicParam_HighTailPercent);

            // 软阈值参数
            root.SetAttributeValue(SegSoftFixedParam_LowThreshold, SoftFixedParam_LowThreshold);
            root.SetAttributeValue(SegSoftFixedParam_HighThreshold, SoftFixedParam_HighThreshold);
            root.SetAttributeValue(SegSoftFixedParam_Steps, SoftFixedParam_Steps);

            // Soft relative parameters close the list; like the soft fixed ones they include a
            // Steps byte.
            root.SetAttributeValue(SegSoftRelativeParam_LowTailPercent, SoftRelativeParam_LowTailPercent);
            root.SetAttributeValue(SegSoftRelativeParam_HighTailPercent, SoftRelativeParam_HighTailPercent);
            root.SetAttributeValue(SegSoftRelativeParam_LowThresholdPercent, SoftRelativeParam_LowThresholdPercent);
            root.SetAttributeValue(SegSoftRelativeParam_HighThresholdPercent, SoftRelativeParam_HighThresholdPercent);
            root.SetAttributeValue(SegSoftRelativeParam_Steps, SoftRelativeParam_Steps);

            // The element is not attached to any parent; the caller places it. Every key written
            // here is also read by Deserialize.
            return root;
        }

    }
}
