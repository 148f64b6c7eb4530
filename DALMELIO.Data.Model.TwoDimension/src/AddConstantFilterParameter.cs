/*
 * Carries an integer offset together with the OverflowMode to apply with it.
 */
namespace DALMELIO.Data.Model.TwoDimension
{
    public struct AddConstantFilterParameter
    {
        public int offset;
        public OverflowMode overflowMode;
    }
}
