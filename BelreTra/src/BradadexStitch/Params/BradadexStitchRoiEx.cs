/*
 * ROI corner arrays that the stitch call copies into 100-entry native arrays.
 */
namespace BradadexStitch.Params
{
    public class BradadexStitchRoiEx
    {
    public  int[] x1;
    public  int[] y1;
    public  int[] x2;
    public  int[] y2;
    }
}
