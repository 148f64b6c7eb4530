/*
 * Two classification modes whose name suffixes match their values, 0 and 1.
 */
namespace PelnoLio
{
    public enum DalreNo_Enum_ELClsModeType_Advanced
    {
        MULTIPLE_CLASSIFIER_0,
        UNSUPERVISED_1
    }
}
