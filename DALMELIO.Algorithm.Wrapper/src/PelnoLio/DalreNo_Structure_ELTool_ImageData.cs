/*
 * One image sample with its id, a predicted id and score, and a uuid string.
 */
namespace PelnoLio
{
    public struct DalreNo_Structure_ELTool_ImageData
    {
        public WelmeFen.DalreNo_Structure_Image image;

        public int id;

        public int predict_id;

        public float predict_score;

        public string uuid;
    }
}
