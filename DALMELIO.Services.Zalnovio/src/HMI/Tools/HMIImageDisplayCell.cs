/*
 * Image display cell defaults: a set background, border thickness 1, corner radius 4, width 350
 * and height 280.
 */
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    public class HMIImageDisplayCell : HMIDisplayCell
    {
        public HMIImageDisplayCell():base()
        {
            Background.Value = "#343434";
            BorderThickness.Value = 1;
            CornerRadius.Value = 4;
            Height.Value = 280;
            Width.Value = 350;
        }
    }
}
