/*
 * Wraps a caliper line segment for binding, adding Count, RectWidth, RectHeight and CaliperMirror
 * to the line segment view model. Each setter ignores an unchanged value, writes the model, raises
 * its own change and calls Notify with Pose. FitToRect refits the model and then re-announces the
 * end points and caliper sizes.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPCaliperLineSegmentViewModel : VPLineSegmentViewModel
    {
        public VPCaliperLineSegmentViewModel(VPCaliperLineSegment caliperLine) : base(caliperLine) { }

        /// <summary>
        /// Every property reads through this cast, so it relies on Geometry being the
        /// VPCaliperLineSegment passed to the constructor.
        /// </summary>
        public VPCaliperLineSegment CaliperLine => Geometry as VPCaliperLineSegment;

        public int Count
        {
            get => CaliperLine.Count;
            set
            {
                // An equal value returns early, so setting the current count sends neither a
                // change nor a Notify.
                if (CaliperLine.Count == value)
                    return;

                CaliperLine.Count = value;
                RaisePropertyChanged(nameof(Count));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double RectWidth
        {
            get => CaliperLine.RectWidth;
            set
            {
                if (CaliperLine.RectWidth == value)
                    return;

                CaliperLine.RectWidth = value;
                RaisePropertyChanged(nameof(RectWidth));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double RectHeight
        {
            get => CaliperLine.RectHeight;
            set
            {
                if (CaliperLine.RectHeight == value)
                    return;

                CaliperLine.RectHeight = value;
                RaisePropertyChanged(nameof(RectHeight));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// Unlike the arc calipers, this flag has no toggling command here and changes only through
        /// this setter.
        /// </summary>
        public bool CaliperMirror
        {
            get => CaliperLine.CaliperMirror;
            set
            {
                if (CaliperLine.CaliperMirror == value)
                    return;

                CaliperLine.CaliperMirror = value;
                RaisePropertyChanged(nameof(CaliperMirror));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// Refits the model directly, then raises StartX, StartY, EndX and EndY together with the
        /// caliper sizes, because the refit can move both ends.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            CaliperLine.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged(nameof(StartX));
            RaisePropertyChanged(nameof(StartY));
            RaisePropertyChanged(nameof(EndX));
            RaisePropertyChanged(nameof(EndY));
            RaisePropertyChanged(nameof(Count));
            RaisePropertyChanged(nameof(RectWidth));
            RaisePropertyChanged(nameof(RectHeight));
        }
    }
}
