/*
 * Binds a point region (a point with Width, Height and a PointRegionMode) directly on the base
 * geometry view model rather than on a point view model. Each setter returns early on an unchanged
 * value; otherwise it writes the model, raises the property and sends a Pose Notify. FitToRect
 * lets the model refit itself and then re-announces all five values, so a view bound to any of
 * them reads them from the model again.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPPointRegionViewModel : VPGeometryViewModel
    {
        public VPPointRegionViewModel(VPPointRegion point) : base(point) { }

        /// <summary>
        /// Every property below reads through this cast, so Geometry must be the VPPointRegion
        /// passed to the constructor.
        /// </summary>
        public VPPointRegion PointRegion => Geometry as VPPointRegion;

        public double X
        {
            get => PointRegion.X;
            set
            {
                if (PointRegion.X == value)
                    return;

                PointRegion.X = value;
                RaisePropertyChanged(nameof(X));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double Y
        {
            get => PointRegion.Y;
            set
            {
                if (PointRegion.Y == value)
                    return;

                PointRegion.Y = value;
                RaisePropertyChanged(nameof(Y));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double Width
        {
            get => PointRegion.Width;
            set
            {
                if (PointRegion.Width == value)
                    return;

                PointRegion.Width = value;
                RaisePropertyChanged(nameof(Width));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double Height
        {
            get => PointRegion.Height;
            set
            {
                if (PointRegion.Height == value)
                    return;

                PointRegion.Height = value;
                RaisePropertyChanged(nameof(Height));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// A mode change is reported as a Pose change, just like the size and position edits.
        /// </summary>
        public PointRegionMode Mode
        {
            get => PointRegion.Mode;
            set
            {
                if (PointRegion.Mode == value)
                    return;

                PointRegion.Mode = value;
                RaisePropertyChanged(nameof(Mode));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            PointRegion.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));
            RaisePropertyChanged(nameof(Mode));
        }
    }
}
