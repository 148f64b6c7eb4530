/*
 * Plain pair of start and end points; the constructor takes four floats, all defaulting to 0, and
 * writes them straight into both points.
 */
namespace DALMELIO.Data.Model.TwoDimension
{
    // 参考 cv::Vec4f
    public struct Line2f
    {
        public Point2f startPoint;
        public Point2f endPoint;
        public Line2f(float startPointX = 0, float startPointY = 0, float endPointX = 0, float endPointY = 0)
        {
            startPoint.x = startPointX;
            startPoint.y = startPointY;
            endPoint.x = endPointX;
            endPoint.y = endPointY;
        }
    }
}
