/*
 * Display cell with a default width of 190 and height of 250.
 */
namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    public class HMIOKNGDisplayCell : HMIDisplayCell
    {
        public HMIOKNGDisplayCell():base()
        {
            Height.Value = 250;
            Width.Value = 190;
        }
    }
}
