using System;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// The six values of a 2D affine matrix in the row-vector order of VPTransform.
    /// </summary>
    [Serializable]
    public struct DMatrix
    {
        public DMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
    }
}
