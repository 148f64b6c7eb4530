/*
 * Label display cell defaults: width 45, height 20, and vertical alignment set to Center.
 */
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    public class HMILabelDisplayCell : HMIDisplayCell
    {
        public HMILabelDisplayCell() : base()
        {
            Height.Value = 20;
            Width.Value = 45;
            this.VerticalAlignment.Value = VPVerticalAlignment.Center;
        }
    }
}
