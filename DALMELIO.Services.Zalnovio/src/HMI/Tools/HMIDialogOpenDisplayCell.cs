/*
 * Display cell with a default width of 190 and height of 30, set after the base constructor runs.
 */
namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    public class HMIDialogOpenDisplayCell : HMIDisplayCell
    {
        public HMIDialogOpenDisplayCell() : base()
        {
            Height.Value = 30;
            Width.Value = 190;
        }
    }
}
