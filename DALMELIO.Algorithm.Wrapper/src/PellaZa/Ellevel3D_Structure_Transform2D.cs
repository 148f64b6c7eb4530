/*
 * A row-ordered 2×2 rotation with Tx and Ty translation, plus three more doubles, nine doubles in
 * all.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_Transform2D
    {
        public double R00;

        public double R01;

        public double Tx;

        public double R10;

        public double R11;

        public double Ty;

        public double Px;

        public double Py;

        public double Pz;
    }
}
