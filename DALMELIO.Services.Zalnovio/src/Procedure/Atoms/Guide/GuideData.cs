/*
 * Holds three image values and three robot values as plain settable doubles; the two empty
 * subclasses give the same six values under separate types.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide
{
    public class GuideData
    {
        /// <summary>
        /// Each field starts at zero, because new double() yields the default value 0.0.
        /// </summary>
        private double _imageX = new double();
        private double _imageY = new double();
        private double _imageR = new double();
        private double _robotX = new double();
        private double _robotY = new double();
        private double _robotR = new double();

        public double ImageX { get => _imageX; set => _imageX = value; }
        public double ImageY { get => _imageY; set => _imageY = value; }
        public double ImageR { get => _imageR; set => _imageR = value; }
        public double RobotX { get => _robotX; set => _robotX = value; }
        public double RobotY { get => _robotY; set => _robotY = value; }
        public double RobotR { get => _robotR; set => _robotR = value; }

    }
    /// <summary>
    /// Adds no members of its own; it is only a distinct type carrying GuideData's six values.
    /// </summary>
    public class TrainData : GuideData
    {
    }
    public class WorkpieceData : GuideData
    {
    }
}
