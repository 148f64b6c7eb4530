/*
 * Training data kinds: NewTrain (0) and UpdateTrain (1).
 */
namespace PelnoLio
{
    public enum DalreNo_Enum_ELDataType_Advanced
    {
        NewTrain,
        UpdateTrain
    }
}
