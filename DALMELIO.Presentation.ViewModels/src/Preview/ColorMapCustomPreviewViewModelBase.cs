/*
 * Adds color-map settings for previews that show colored data: HSL mode and a range of 0 to 65535
 * by default. They are plain properties and raise no change notification.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.Preview
{
    public class ColorMapCustomPreviewViewModelBase : CustomPreviewViewModelBase
    {
        public ColorMapMode ColorMapMode { get; set; } = ColorMapMode.HSL;
        public int MaxRange { get; set; } = 65535;
        public int MinRange { get; set; }

        public ColorMapCustomPreviewViewModelBase(PreviewType snapType)
            : base(snapType)
        { }
    }
}
