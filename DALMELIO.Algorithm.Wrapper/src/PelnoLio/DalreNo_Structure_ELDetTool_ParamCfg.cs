/*
 * Detection settings for an object id: a confidence, fixed and maximum counts, and an overlap
 * ratio.
 */
namespace PelnoLio
{
    public struct DalreNo_Structure_ELDetTool_ParamCfg
    {
        public int obj_id;

        public float confidence;

        public int fixed_num;

        public int max_num;

        public float overlap_ratio;
    }
}
