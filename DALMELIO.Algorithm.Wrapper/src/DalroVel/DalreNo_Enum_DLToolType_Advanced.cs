/*
 * Tool kinds numbered from 5000: CPU kinds 5000–5003 and GPU kinds 5004–5007, in the same task
 * order.
 */
namespace DalroVel
{
    public enum DalreNo_Enum_DLToolType_Advanced
    {
        ClassifyCPU = 5000,
        OCRCPU,
        DetectionCPU,
        SegmentCPU,
        ClassifyGPU,
        OCRGPU,
        DetectionGPU,
        SegmentGPU
    }
}
