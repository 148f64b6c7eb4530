/*
 * Block-inspection settings. The tool copies the thresholds and grid counts and marshals the four
 * percent arrays to unmanaged memory.
 */
namespace BelreTra.BradadexStitch.Params
{
    public class BradadexMTStitchBlockParamTEx
    {
        public int graydiffWithPanelTh;
        public int graydiffWithRowTh;
        public int nx;
        public int ny;
        public float[] ybPercents;
        public float[] ybPercente;
        public float[] xbPercents;
        public float[] xbPercente;
    }
}
