/*
 * Row-major 3×4 matrix of twelve doubles: each row holds three rotation terms and then its
 * translation, so Tx, Ty and Tz end the rows.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_Transform3D
    {
        public double R00;

        public double R01;

        public double R02;

        public double Tx;

        public double R10;

        public double R11;

        public double R12;

        public double Ty;

        public double R20;

        public double R21;

        public double R22;

        public double Tz;
    }
}
