/*
 * Classification result: a class index and its float score.
 */
namespace PelnoLio
{
    public struct DalreNo_Structure_ELTool_Result
    {
        public int clsIndex;

        public float clsScore;
    }
}
