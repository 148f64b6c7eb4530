using System;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// A displacement in 2D, the difference of two DPoints.
    /// </summary>
    [Serializable]
    public struct DVector
    {
        internal double _x;
        internal double _y;

        public DVector(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", _x, _y);
        }
    }
}
