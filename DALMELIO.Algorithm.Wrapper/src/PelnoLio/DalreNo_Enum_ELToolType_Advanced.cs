/*
 * Tool kinds numbered from 6000: ElClassifyTool is 6000 and ELDetectionTool is 6001.
 */
namespace PelnoLio
{
    public enum DalreNo_Enum_ELToolType_Advanced
    {
        ElClassifyTool = 6000,
        ELDetectionTool
    }
}
