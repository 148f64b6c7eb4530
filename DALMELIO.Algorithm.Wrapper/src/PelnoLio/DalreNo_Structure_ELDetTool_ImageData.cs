/*
 * An image together with an object count and detection boxes held as a long value.
 */
using WelmeFen;

namespace PelnoLio
{
    public struct DalreNo_Structure_ELDetTool_ImageData
    {
        public DalreNo_Structure_Image image;

        public int obj_num;

        public long det_boxes;
    }
}
