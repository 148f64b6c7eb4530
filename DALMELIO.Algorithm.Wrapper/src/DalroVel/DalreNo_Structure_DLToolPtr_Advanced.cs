/*
 * Pairs a tool kind with a 64-bit handle value stored as a long.
 */
namespace DalroVel
{
    public struct DalreNo_Structure_DLToolPtr_Advanced
    {
        public DalreNo_Enum_DLToolType_Advanced type;

        public long toolHandle;
    }
}
