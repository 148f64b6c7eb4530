/*
 * Declares the shared vocabulary the wrapper uses with native vision tools: integer enums that
 * select tools, features, regions, filters and modes, and value-type records whose field order is
 * the memory layout passed across. Blob tool setup nests from the outside in: Parameters holds a
 * BinaryParameter (a method enum plus one block per method), a ClearParameter, and a Filters
 * record with one filter per measured blob property, followed by byte flags that mark which of the
 * three blocks changed. Results come back as BlobTool Result records, each with a pointer to
 * contour points the record does not own. Many enums carry TranslaterDescription keys for display
 * text, which are separate from the numbers that cross the boundary. The file holds no methods and
 * no state, only plain data types.
 */
using static WelmeFen.BasicFunctions;
using System;
using System.Runtime.Remoting.Messaging;
using DALMELIO.Core.Utilities;

namespace WelmeFen
{
    /// <summary>
    /// The numeric values are the ids the native side uses, so existing members must keep their
    /// numbers. Gaps mark separate families: basic tools run 0 to 24, easy tools start at 1000,
    /// deep-learning tools at 5000, and one further tool at 6000.
    /// </summary>
    public enum DalreNo_Enum_ToolType
    {
        /// <summary>
        /// Zero is also this enum's default value, so an unset field or
        /// default(DalreNo_Enum_ToolType) reads as CommonTool, not as an error value.
        /// </summary>
        CommonTool = 0,

        /// <summary>
        /// Basic tools from BlobTool (1) to ToolLineTool (24) are numbered in the alphabetical
        /// order of their names. Placing a new tool by name would renumber the ones after it, while
        /// appending after 24 leaves existing ids unchanged.
        /// </summary>
        BlobTool = 1,
        CaliperTool = 2,
        CheckerboardTool = 3,
        CircleLocationTool = 4,
        ColorExtractTool = 5,
        ColorMatchTool = 6,
        ConvertImageTool = 7,
        CreateFeature2DTool = 8,
        DecoderTool = 9,
        EdgePatternTool = 10,
        FeatureDistanceTool = 11,
        FeatureIntersectionTool = 12,
        FitCircleTool = 13,
        FitEllipseTool = 14,
        FitLineTool = 15,
        FixtureTool = 16,
        HistogramTool = 17,
        ImageFilterTool = 18,        
        ImageRotationTool = 19,
        LineLocationTool= 20,
        NPoint2NPointTool = 21,
        PixelMapTool = 22,
        SegmentSegmentAverageTool = 23,
        ToolLineTool = 24,

        /// <summary>
        /// These two values repeat the advanced tool enum, so both enums must stay in step.
        /// </summary>
        EasyLine = 1000,
        EasyCircle = 1001,

        /// <summary>
        /// DLTool opens the deep-learning block at 5000. The CPU variants follow at 5001 to 5003
        /// and the GPU variants at 5004 to 5007. The GPU group adds a classify entry that has no
        /// CPU counterpart.
        /// </summary>
        DLTool = 5000,
        OCRCPU = 5001,
        DetectionCPU = 5002,
        SegmentCPU = 5003,
        ClassifyGPU = 5004,
        OCRGPU = 5005,
        DetectionGPU = 5006,
        SegmentGPU = 5007,

        /// <summary>
        /// ELTool stands alone at 6000. Because of the gaps between families, an int such as 100 or
        /// 2000 can still be cast to this enum but matches no member.
        /// </summary>
        ELTool = 6000,
    }

    /// <summary>
    /// These names overlap with CreateFeature2D_Type, but the numbers do not all match. Line is 2
    /// here and 1 there, and Point is 1 here and 0 there, so a value cast from one enum to the
    /// other can land on a different shape.
    /// </summary>
    public enum DalreNo_Enum_FeatureType
    {
        Angle = 0,
        Point = 1,
        Line = 2,
        Circle = 3,
        Ellipse = 4,
        Segment = 5,
        Radial = 6,
    }

    public enum DalreNo_Enum_RegionType
    {
        /// <summary>
        /// Invalid holds zero, so a zeroed record or default value carries no region until a shape
        /// is assigned.
        /// </summary>
        Invalid = 0,
        Rectangle = 1,
        RotRectangle = 2,
        Circle = 3,
        ConcentricCircle = 4,
        Ellipse = 5,
        Polygon = 6
    }

    /// <summary>
    /// The enum has a single member at 0, which is also its default value.
    /// </summary>
    public enum DalreNo_Enum_BlobTool_BlobType
    {
        ObjectAndBackground = 0,
    }

    /// <summary>
    /// Each TranslaterDescription key names the display text for the enum or member. Renaming a key
    /// breaks the text lookup, but the numeric value is what crosses to the native side.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.EdgePolarity")]
    public enum DalreNo_Enum_CaliperTool_SingleEdgeTransition
    {
        /// <summary>
        /// Values 0 and 1 each name one edge direction, and SingleAllTransition at 2 covers both of
        /// them.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.EdgePolarity.DarkToLight")]
        SingleDarkToLight = 0,
        [TranslaterDescription("Atom.Algorithm2D.EdgePolarity.LightToDark")]
        SingleLightToDark = 1,
        [TranslaterDescription("Atom.Algorithm2D.EdgePolarity.LightAndDark")]
        SingleAllTransition = 2,
    }

    /// <summary>
    /// The display key for BestPoint ends in StrongerPoint, so the member name and its text key
    /// differ. A search for one will not find the other.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.FindPloy")]
    public enum DalreNo_Enum_CaliperTool_SwitchPoint
    {
        [TranslaterDescription("Atom.Algorithm2D.FindPloy.FirstPoint")]
        FirstPoint = 0,
        [TranslaterDescription("Atom.Algorithm2D.FindPloy.LastPoint")]
        LastPoint = 1,
        [TranslaterDescription("Atom.Algorithm2D.FindPloy.StrongerPoint")]
        BestPoint = 2,
    }

    /// <summary>
    /// RGB is 0, so a field left unset reads as RGB.
    /// </summary>
    public enum DalreNo_Enum_ColorMatch_ColorSpace
    {
        RGB = 0, HSI = 1
    }

    /// <summary>
    /// Four automatic mapping choices, numbered 0 to 3, with MinMax as the zero default.
    /// </summary>
    public enum DalreNo_Enum_PixelMapTool_AutoMapAlgorithm
    {
        MinMax = 0,
        Tails = 1,
        MeanStdDev = 2,
        TypeRange = 3,
    }

    /// <summary>
    /// Full is 0 and the default, and FullInvert and CustomRelative follow at 1 and 2.
    /// </summary>
    public enum DalreNo_Enum_PixelMapTool_OutputRangeType
    {
        Full = 0,
        FullInvert = 1,
        CustomRelative = 2,
    }

    /// <summary>
    /// Circle and Ellipse share the values 3 and 4 with the feature type enum, but Point, Line and
    /// Segment have different numbers there.
    /// </summary>
    public enum DalreNo_Enum_CreateFeature2D_Type
    {
        Point = 0,
        Line = 1,
        Segment = 2,
        Circle = 3,
        Ellipse = 4,
    }

    /// <summary>
    /// Operation and kernel shape are separate here, and the shape has its own enum further down.
    /// The blob tool's morphology enum instead folds direction into each value.
    /// </summary>
    public enum DalreNo_Enum_ImageFilterTool_MorphologyType
    {
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.Dilate")]
        Dilate = 0,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.Erode")]
        Erode = 1,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.Open")]
        Open = 2,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.Close")]
        Close = 3,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.Gradient")]
        Gradient = 4,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.TopHat")]
        TopHat = 5,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.BlackHat")]
        BlackHat = 6,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.HITMISS")]
        HITMISS = 7,
    }

    /// <summary>
    /// Constant, at 0, is the value a zeroed field holds.
    /// </summary>
    public enum DalreNo_Enum_ImageFilter_ConvMarginMode
    {
        Constant = 0,
        Replicate = 1,
        Reflected = 2,
        Wrap = 3,
    }

    /// <summary>
    /// Maximum, at 0, is what a zeroed field selects, and Remainder at 1 is the only other mode.
    /// </summary>
    public enum DalreNo_Enum_ImageFilterTool_OverflowMode
    {
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.OverflowMode.Maximum")]
        Maximum = 0,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.OverflowMode.Remainder")]
        Remainder = 1
    }

    /// <summary>
    /// InsideOut is 0, so an unset direction reads as InsideOut.
    /// </summary>
    public enum DalreNo_Enum_CircleLocation_EdgeDirection
    {
        InsideOut = 0,
        OutsideIn = 1
    }

    /// <summary>
    /// DATAMATRIX is 0, so an unset code type reads as DATAMATRIX, and QR must be chosen
    /// explicitly.
    /// </summary>
    public enum DalreNo_Enum_DecoderTool_CodeType
    {
        DATAMATRIX = 0,
        QR = 1
    }

    /// <summary>
    /// Each value is one combined step. A flip plus a 180-degree turn is the single value
    /// FlipAndRot180 (5), not two values. No member means no rotation: value 0 already means Rot90.
    /// </summary>
    public enum DalreNo_Enum_ImageFilter_FlipAndRotateMethod
    {
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.Rot90")]
        Rot90 = 0, 
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.Rot180")] 
        Rot180 = 1, 
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.Rot270")] 
        Rot270 = 2, 
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.Flip")] 
        Flip = 3, 
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.FlipAndRot90")] 
        FlipAndRot90 = 4, 
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.FlipAndRot180")] 
        FlipAndRot180 = 5,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FlipAndRotate.FlipAndRot270")] 
        FlipAndRot270 = 6,
    }

    /// <summary>
    /// The level count is 2 raised to (value + 1). Q32 is 4, giving 2^5 = 32 levels, and Q2 is 0,
    /// giving 2^1 = 2.
    /// </summary>
    public enum DalreNo_Enum_ImageFilter_QuantizationLevel
    {
        /// <summary>
        /// Enum values are level indices, not level counts. For example, Q16 is 3, so passing the
        /// count 16 would mean something else.
        /// </summary>
        Q2 = 0, Q4 = 1, Q8 = 2, Q16 = 3, Q32 = 4, Q64 = 5, Q128 = 6
    }

    /// <summary>
    /// Pairs are not grouped by first shape. LineCircle sits at 6, after the ellipse pairs, and not
    /// next to LineLine.
    /// </summary>
    public enum DalreNo_Enum_FeatureIntersection_Type
    {
        LineLine = 0,
        SegmentLine = 1,
        SegmentSegment = 2,
        CircleCircle = 3,
        LineEllipse = 4,
        SegmentEllipse = 5,
        LineCircle = 6,
    }

    /// <summary>
    /// The members are laid out in sequence as the native side reads them, so field order and types
    /// must not change. Every flag and threshold here is a single byte.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_ResultFilter_Bool
    {
        /// <summary>
        /// The record is five consecutive bytes and has no wider field, so it takes five bytes with
        /// no padding inside it.
        /// </summary>
        public byte MinThreshold;
        public byte MaxThreshold;
        public byte WhetherFilter;
        public byte WhetherDetect;
        public byte Include;
    }

    /// <summary>
    /// The filters follow the same order as the result fields, one filter per measured property.
    /// Inserting or reordering members shifts the whole layout seen by native code.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Filters
    {
        #region original
        /// <summary>
        /// The filters pair one to one with the result record's fields, 41 of each, starting with
        /// AreaFilter for Area. Adding a measure means adding a field at the same position in both
        /// structs.
        /// </summary>
        public DalreNo_Structure_BlobTool_ResultFilter_Float AreaFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int PerimeterFilter;
        /// <summary>
        /// BlobTypeFilter uses the byte-based filter record, and the result's BlobType is also a
        /// byte.
        /// </summary>
        public DalreNo_Structure_BlobTool_ResultFilter_Bool BlobTypeFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float CircularityFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int ChildNumberFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ExtentFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float MassCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float MassCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaMinFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaMaxFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int MedianXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int MedianYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMinXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMaxXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMinYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMaxYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxWidthFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxHeightFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxAspectFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMinXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMaxXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMinYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMaxYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxWidthFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxHeightFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxAspectFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMinXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMaxXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMinYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMaxYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxWidthFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxHeightFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxAspectFilter;
        #endregion
    }

    /// <summary>
    /// One record per blob, filled by the native side. Field order fixes the memory layout, so
    /// nothing may be inserted or reordered.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Result
    {
        /// <summary>
        /// Except for BlobType (a byte) and ChildNumber (an int), every measure from Area to
        /// PrincipleBoundingBoxAspect is a float.
        /// </summary>
        public float Area;
        public float Perimeter;
        /// <summary>
        /// A single byte sits between two floats. Under the default sequential layout the next
        /// float is aligned to four bytes, so three padding bytes follow, and they are part of the
        /// layout both sides must agree on.
        /// </summary>
        public byte BlobType;
        public float Circularity;
        public int ChildNumber;
        public float Extent;
        public float MassCenterX;
        public float MassCenterY;
        public float InertiaMin;
        public float InertiaMax;
        public float InertiaX;
        public float InertiaY;
        public float MedianX;
        public float MedianY;
        public float ImageBoundingBoxCenterX;
        public float ImageBoundingBoxCenterY;
        public float ImageBoundingBoxMinX;
        public float ImageBoundingBoxMaxX;
        public float ImageBoundingBoxMinY;
        public float ImageBoundingBoxMaxY;
        public float ImageBoundingBoxWidth;
        public float ImageBoundingBoxHeight;
        public float ImageBoundingBoxAspect;
        public float BoundingBoxCenterX;
        public float BoundingBoxCenterY;
        public float BoundingBoxMinX;
        public float BoundingBoxMaxX;
        public float BoundingBoxMinY;
        public float BoundingBoxMaxY;
        public float BoundingBoxWidth;
        public float BoundingBoxHeight;
        public float BoundingBoxAspect;
        public float PrincipleBoundingBoxCenterX;
        public float PrincipleBoundingBoxCenterY;
        public float PrincipleBoundingBoxMinX;
        public float PrincipleBoundingBoxMaxX;
        public float PrincipleBoundingBoxMinY;
        public float PrincipleBoundingBoxMaxY;
        public float PrincipleBoundingBoxWidth;
        public float PrincipleBoundingBoxHeight;
        public float PrincipleBoundingBoxAspect;

        /// <summary>
        /// Points into native memory holding PointSize contour points. The record does not own this
        /// memory, and the pointer is only valid as long as the native side keeps the result alive.
        /// </summary>
        public unsafe DalreNo_Structure_Point *ContourPonitsPtr;
        /// <summary>
        /// PointSize counts points, not bytes. ContourPonitsPtr[i] is in range only for i from 0 to
        /// PointSize - 1, and when PointSize is 0 nothing may be read through the pointer. The
        /// pointer field before it takes 4 or 8 bytes depending on process bitness, so this
        /// record's size and the offset of PointSize differ between 32-bit and 64-bit builds.
        /// </summary>
        public int PointSize;
    }

    /// <summary>
    /// Hard modes run 0 to 2 and soft modes 3 and 4. The parameter blocks in BinaryParameter are
    /// declared in the same order: HardFixed, HardRelative, HardDynamic, SoftFixed, SoftRelative.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.Blob.ThresholdMode")]
    public enum DalreNo_Enum_BlobTool_ImageBinaryMethod
    {
        [TranslaterDescription("Atom.Algorithm2D.Blob.ThresholdMode.FixedHardThreshold")]
        HardFixed = 0,
        [TranslaterDescription("Atom.Algorithm2D.Blob.ThresholdMode.RelativeHardThreshold")]
        HardRelative = 1,
        [TranslaterDescription("Atom.Algorithm2D.Blob.ThresholdMode.DynamicHardThreshold")]
        HardDynamic = 2,
        [TranslaterDescription("Atom.Algorithm2D.Blob.ThresholdMode.FixedSoftThreshold")]
        SoftFixed = 3,
        [TranslaterDescription("Atom.Algorithm2D.Blob.ThresholdMode.RelativeSoftThreshold")]
        SoftRelative = 4,
    }

    /// <summary>
    /// The block is one byte, so it does not keep the next int-based block aligned on its own.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_HardFixedParameter
    {
        /// <summary>
        /// A byte, so the fixed threshold ranges from 0 to 255.
        /// </summary>
        public byte Threshold;
    }

    public struct DalreNo_Structure_BlobTool_HardRelativeParameter
    {
        /// <summary>
        /// Percentages given as whole integers. For example, LowTailPercent 5 and HighTailPercent 5
        /// would cut 5 percent from each end of the histogram.
        /// </summary>
        public int LowTailPercent;
        /// <summary>
        /// HighTailPercent trims the upper end in the same whole-number form as the low tail.
        /// </summary>
        public int HighTailPercent;
        /// <summary>
        /// ThresholdPercent is also a whole-number percent, and no member here limits it to 0
        /// through 100.
        /// </summary>
        public int ThresholdPercent;
    }

    /// <summary>
    /// This block has the same two tail fields as the relative block but no threshold percent, so
    /// it is eight bytes in all.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_HardDynamicParameter
    {
        public int LowTailPercent;
        public int HighTailPercent;
    }

    /// <summary>
    /// All five parameter blocks are always present. BinaryType decides which one is used, so the
    /// unused blocks still take up space in the layout.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_BinaryParameter
    {
        /// <summary>
        /// BinaryType is an int-sized enum and takes the first four bytes of the block.
        /// </summary>
        public DalreNo_Enum_BlobTool_ImageBinaryMethod BinaryType;
        /// <summary>
        /// A byte flag that picks whether objects are white or dark, as 0 or 1.
        /// </summary>
        public byte WhiteObject;
        /// <summary>
        /// The offsets work out as follows: BinaryType at 0, WhiteObject at 4, HardFixedParam at 5,
        /// then two padding bytes, so HardRelativeParam's first int starts at offset 8.
        /// </summary>
        public DalreNo_Structure_BlobTool_HardFixedParameter HardFixedParam;
        public DalreNo_Structure_BlobTool_HardRelativeParameter HardRelativeParam;
        public DalreNo_Structure_BlobTool_HardDynamicParameter HardDynamicParam;
        public DalreNo_Structure_BlobTool_SoftFixedParameter SoftFixedParam;
        public DalreNo_Structure_BlobTool_SoftRelativeParameter SoftRelativeParam;
    }

    /// <summary>
    /// None is 0, so a zeroed ClearParameter selects None.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.Blob.ClearOperation")]
    public enum DalreNo_Enum_BlobTool_ClearOperation
    {
        [TranslaterDescription("Atom.Algorithm2D.Blob.ClearOperation.None")]
        None = 0,
        [TranslaterDescription("Atom.Algorithm2D.Blob.ClearOperation.Pruning")]
        Pruning = 1,
        [TranslaterDescription("Atom.Algorithm2D.Blob.ClearOperation.Filling")]
        Filling = 2,
    }

    public struct DalreNo_Structure_BlobTool_ClearParameter
    {
        public DalreNo_Enum_BlobTool_ClearOperation ClearType;
        /// <summary>
        /// This float follows the four-byte ClearType, so the pair takes eight bytes with no
        /// padding.
        /// </summary>
        public float MinAreaThreshold;
    }

    /// <summary>
    /// The Changed bytes tell the native side which of the three blocks to re-apply. The caller
    /// sets each one to 1 after editing the matching block, so unchanged stages can be skipped.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Parameters
    {
        public DalreNo_Structure_BlobTool_BinaryParameter BinaryParam;
        public DalreNo_Structure_BlobTool_ClearParameter ClearParam;
        public DalreNo_Structure_BlobTool_Filters FilterParam;
        /// <summary>
        /// RefineBinaryImage has no Changed flag of its own among the three bytes that follow it.
        /// </summary>
        public byte RefineBinaryImage;
        /// <summary>
        /// A value of 0 means unchanged, so a zeroed Parameters record marks all three blocks as
        /// unchanged until the flags are set.
        /// </summary>
        public byte BinaryParamChanged;
        public byte ClearParamChanged;
        public byte FilterParamChanged;
    }

    public enum DalreNo_Enum_ImageType
    {
        /// <summary>
        /// The numeric values match the native image type codes, with Grey16 at 2 after RGB8.
        /// </summary>
        Grey8 = 0, RGB8 = 1, Grey16 = 2
    }

    /// <summary>
    /// Plane0 to Plane2 sit at 2 to 4. HSI2RGB, at 5, reverses RGB2HSI at 1 but is not next to it.
    /// WeightedRGB is last, at 6.
    /// </summary>
    [TranslaterDescription("Atom.ConvertImage.ConvertImageType")]
    public enum DalreNo_Enum_ConvertImageType
    {
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.Grey")]
        Grey = 0,
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.RGB2HSI")]
        RGB2HSI = 1,
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.Plane0")]
        Plane0 = 2,
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.Plane1")]
        Plane1 = 3,
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.Plane2")]
        Plane2 = 4,
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.HSI2RGB")]
        HSI2RGB = 5,
        [TranslaterDescription("Atom.ConvertImage.ConvertImageType.WeightedRGB")]
        WeightedRGB = 6
    }

    /// <summary>
    /// Mirrors EasyLine and EasyCircle in the main tool type enum, with the same numbers.
    /// </summary>
    public enum DalreNo_Enum_ToolType_Advanced
    {
        EasyLine = 1000,
        EasyCircle = 1001,
    }

    public enum DalreNo_Enum_Checkerboard_BoardType
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a valid board type.
        /// </summary>
        CheckerBoard_DataMatrix = 1,
        /// <summary>
        /// A zeroed field of this type holds 0, which matches neither member, so the board type
        /// must be assigned before use.
        /// </summary>
        CheckerBoard_NoSymbol = 2,
    }

    /// <summary>
    /// Fill0 is the zero default, and FillConstant at 1 is the only alternative.
    /// </summary>
    public enum DalreNo_Enum_ImageRotation_cropMode
    {
        [TranslaterDescription("Atom.Algorithm2D.ImageRotation.CropMode.Fill0")]
        Fill0 = 0,
        [TranslaterDescription("Atom.Algorithm2D.ImageRotation.CropMode.FillConstant")]
        FillConstant = 1,
    }

    /// <summary>
    /// SingleEdge is 0, the mode a zeroed field holds.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.EdgeMode")]
    public enum DalreNo_Enum_LineLocationTool_EdgeMode
    {
        [TranslaterDescription("Atom.Algorithm2D.EdgeMode.Single")]
        SingleEdge = 0,
        [TranslaterDescription("Atom.Algorithm2D.EdgeMode.Pair")]
        EdgePair = 1
    }

    /// <summary>
    /// Values come in groups of three by operation (erode, dilate, open, close), each ordered
    /// horizontal, vertical, square. So value = 3 × operation index + shape index. For example,
    /// Open_Square = 3 × 2 + 2 = 8 and Close_Vertical = 3 × 3 + 1 = 10.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology")]
    public enum DalreNo_Enum_BlobTool_MorphologyOperatorType
    {
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.ErodeHorizontal")]
        Erode_Horizontal = 0, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.ErodeVertical")]
        Erode_Vertical = 1,
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.ErodeSquare")]
        Erode_Square = 2,
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.DilateHorizontal")]
        Dilate_Horizontal = 3, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.DilateVertical")]
        Dilate_Vertical = 4, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.DilateSquare")]
        Dilate_Square = 5, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.OpenHorizontal")]
        Open_Horizontal = 6, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.OpenVertical")]
        Open_Vertical = 7, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.OpenSquare")]
        Open_Square = 8, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.CloseHorizontal")]
        Close_Horizontal = 9, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.CloseVertical")]
        Close_Vertical = 10, 
        [TranslaterDescription("Atom.Algorithm2D.Blob.Morphology.CloseSquare")]
        Close_Square = 11, 
    }

    /// <summary>
    /// Rectangle is 0 and so is the shape a zeroed field holds. Cross and Ellipse follow at 1 and
    /// 2.
    /// </summary>
    public enum DalreNo_Enum_ImageFilterTool_MorphologyKernelShape
    {
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.KernelShape.Rectangle")]
        Rectangle = 0,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.KernelShape.Cross")]
        Cross = 1,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.Morphology.KernelShape.Ellipse")]
        Ellipse = 2,
    }

    /// <summary>
    /// SegmentSegmentAverage here is 4, while the tool type with the same name is 23. These are
    /// separate enums, and their numbers must not be mixed.
    /// </summary>
    public enum DalreNo_Enum_ToolLine_LineType
    {
        PerpendicularLine = 0,
        ParallelLine = 1,
        AngleBisectorLine = 2,
        VerticalBisectorLine = 3,
        SegmentSegmentAverage = 4
    }

    /// <summary>
    /// Each pair of shapes appears once, in a single direction, such as Point2Segment with no
    /// Segment2Point. There is no Line2Line, Circle2Ellipse or Ellipse2Ellipse member.
    /// </summary>
    public enum DalreNo_Enum_FeatureDistanceTool_Type
    {
        Point2Point = 0,
        Point2Segment = 1,
        Point2Line = 2,
        Point2Circle = 3,
        Point2Ellipse = 4,
        Segment2Segment = 5,
        Segment2Line = 6,
        Segment2Circle = 7,
        Segment2Ellipse = 8,
        Line2Circle = 9,
        Line2Ellipse = 10,
        Circle2Circle = 11,
    }

    /// <summary>
    /// Member names and display keys often differ. Middle uses the MedianFilter key, Binary uses
    /// GraphBinarization, and AddConstant uses AddSubtractConstant, so a lookup by member name will
    /// not find the display key.
    /// </summary>
    public enum DalreNo_Enum_ImageFilterTool_FilterType
    {
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.MorphologyAdjustment")]
        Morphology = 0,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.MedianFilter")]
        Middle = 1,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.GraphBinarization")]
        Binary = 2,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.GaussianSmoothingFilter")]
        Gauss = 3,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.AddSubtractConstant")]
        AddConstant = 4,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.Conv")]
        Conv = 5,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.HistEqu")]
        HistEqu = 6,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.Upsample")]
        Upsample = 7,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.Subsample")]
        Subsample = 8,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.FlipAndRotate")]
        FlipAndRotate = 9,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.MultiplyConstant")]
        MulConstant = 10,
        [TranslaterDescription("Atom.Algorithm2D.ImageFilter.FilterMode.Quantization")]
        Quantization = 11,
    }

    /// <summary>
    /// Result record of the NPoint2NPoint tool, holding a single float.
    /// </summary>
    public struct DalreNo_NPoint2NPointTool_Result
    {
        /// <summary>
        /// Rms is the record's only field, so the struct is exactly four bytes with no padding.
        /// </summary>
        public float Rms;
    }
}
