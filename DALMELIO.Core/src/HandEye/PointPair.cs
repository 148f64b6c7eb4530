/*
 * Plain data records with no logic: a point with an angle, a pair linking an image position to a
 * robot position and angle, and a pair tagged with a step name instead of an ignore flag.
 */
namespace DALMELIO.Core.HandEye
{
    public class PointData
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double R { get; set; }

        /// <summary>
        /// 标记是否应该忽略，true - 忽略
        /// </summary>
        public bool NeedIgnore { get; set; }
    }

    public class PointPair
    {
        public double ImageX { get; set; }
        public double ImageY { get; set; }
        public double RobotX { get; set; }
        public double RobotY { get; set; }
        public double RobotR { get; set; }
        /// <summary>
        /// This flag has the same meaning as PointData.NeedIgnore: true marks the pair to be
        /// skipped.
        /// </summary>
        public bool NeedIgnore { get; set; }
    }

    public class NPointPair
    {
        public string StepName { get; set; }
        public double ImageX { get; set; }
        public double ImageY { get; set; }
        public double RobotX { get; set; }
        public double RobotY { get; set; }
        public double RobotR { get; set; }
    }
}
