/*
 * Pairs a tool kind with a 64-bit handle value stored as a long.
 */
namespace PelnoLio
{
    public struct DalreNo_Structure_ELToolPtr_Advanced
    {
        public DalreNo_Enum_ELToolType_Advanced type;

        public long toolHandle;
    }
}
