/*
 * Adds RadialScale to the circular arc view model for an annulus section and re-announces the
 * refitted shape after FitToRect.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPCircularAnnulusSectionViewModel : VPCircularArcViewModel
    {
        public VPCircularAnnulusSectionViewModel(VPCircularAnnulusSection circularAnnulusSection) : base(circularAnnulusSection) { }

        public VPCircularAnnulusSection CircularAnnulusSection => Geometry as VPCircularAnnulusSection;

        /// <summary>
        /// Same pattern as the other geometry setters: an unchanged value is ignored; otherwise the
        /// model is written, the change is raised and a Pose Notify is sent.
        /// </summary>
        public double RadialScale
        {
            get => CircularAnnulusSection.RadialScale;
            set
            {
                if (CircularAnnulusSection.RadialScale == value)
                    return;

                CircularAnnulusSection.RadialScale = value;
                RaisePropertyChanged(nameof(RadialScale));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// The refit goes to the model, so each raise below tells bindings to re-read a value the
        /// model may have recomputed.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            CircularAnnulusSection.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged(nameof(CenterX));
            RaisePropertyChanged(nameof(CenterY));
            RaisePropertyChanged(nameof(Radius));
            RaisePropertyChanged(nameof(RadialScale));
            RaisePropertyChanged(nameof(AngleSpan));
            RaisePropertyChanged(nameof(EndAngle));
        }
    }
}
