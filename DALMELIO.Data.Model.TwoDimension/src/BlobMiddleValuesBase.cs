/*
 * Groups three byte-valued settings records, each with low and high tail values and a grey
 * threshold; the soft-relative record holds a low and a high threshold instead of one. Every field
 * is a byte, so each ranges from 0 to 255.
 */
namespace DALMELIO.Data.Model.TwoDimension
{
    public struct BlobMiddleValuesBase
    {
        public BlobMiddleValue_HardRelative hardRelativeValue;
        public BlobMiddleValue_HardDynamic hardDynamicValue;
        public BlobMiddleValue_SoftRelative softRelativeValue;
    }

    public struct BlobMiddleValue_HardRelative
    {
        public byte lowTailValue;
        public byte highTailValue;
        public byte grayThreshold;
    }

    public struct BlobMiddleValue_HardDynamic
    {
        public byte lowTailValue;
        public byte highTailValue;
        public byte grayThreshold;
    }

    public struct BlobMiddleValue_SoftRelative
    {
        public byte lowTailValue;
        public byte highTailValue;
        public byte grayThresholdLow;
        public byte grayThresholdHigh;
    }

}
