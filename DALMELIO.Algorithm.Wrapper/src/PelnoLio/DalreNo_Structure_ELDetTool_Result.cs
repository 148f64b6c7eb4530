/*
 * Detection result: a box count and the boxes held as a long value.
 */
namespace PelnoLio
{
    public struct DalreNo_Structure_ELDetTool_Result
    {
        public int count;

        public long det_boxed;
    }
}
