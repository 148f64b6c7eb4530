/*
 * Exposes a caliper elliptical arc to bindings, adding Count, RectWidth, RectHeight and
 * IsInsideOut on top of the elliptical arc view model. Each setter ignores an unchanged value,
 * writes the model, raises its own change and sends a Pose Notify. ExchangeDirectionCommand
 * toggles IsInsideOut through its setter, and FitToRect refits the model before re-announcing the
 * shape and caliper values.
 */
using System.Windows.Input;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPCaliperEllipticalArcViewModel : VPEllipticalArcViewModel
    {
        public ICommand ExchangeDirectionCommand { get; }
        public VPCaliperEllipticalArcViewModel(VPCaliperEllipticalArc caliperLine) : base(caliperLine)
        {
            ExchangeDirectionCommand = new ButtonCommand("ExchangeDirection", OnExchangeDirectionExecuted)
            {
                Description = "Atom.Algorithm2D.ExchangeStartEnd"
            };
        }

        /// <summary>
        /// All properties read through this cast, so Geometry must remain the
        /// VPCaliperEllipticalArc passed to the constructor, or the getters dereference null.
        /// </summary>
        public VPCaliperEllipticalArc CaliperElliptical => Geometry as VPCaliperEllipticalArc;

        public int Count
        {
            get => CaliperElliptical.Count;
            set
            {
                // An assignment equal to the stored value returns here, so no change is raised and
                // no Notify is sent.
                if (CaliperElliptical.Count == value)
                    return;

                CaliperElliptical.Count = value;
                RaisePropertyChanged(nameof(Count));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double RectWidth
        {
            get => CaliperElliptical.RectWidth;
            set
            {
                if (CaliperElliptical.RectWidth == value)
                    return;

                CaliperElliptical.RectWidth = value;
                RaisePropertyChanged(nameof(RectWidth));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double RectHeight
        {
            get => CaliperElliptical.RectHeight;
            set
            {
                if (CaliperElliptical.RectHeight == value)
                    return;

                CaliperElliptical.RectHeight = value;
                RaisePropertyChanged(nameof(RectHeight));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public bool IsInsideOut
        {
            get => CaliperElliptical.IsInsideOut;
            set
            {
                if (CaliperElliptical.IsInsideOut == value)
                    return;

                CaliperElliptical.IsInsideOut = value;
                RaisePropertyChanged(nameof(IsInsideOut));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// Uses the property rather than the model so that bindings and the Pose Notify both see
        /// the flip.
        /// </summary>
        private void OnExchangeDirectionExecuted(object obj)
        {
            IsInsideOut = !IsInsideOut;
        }

        /// <summary>
        /// This refit calls the model's FitToRect directly instead of the base view model. The
        /// raises that follow make bindings re-read the centre, axes, rotation, angles and caliper
        /// sizes.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            CaliperElliptical.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged(nameof(CenterX));
            RaisePropertyChanged(nameof(CenterY));
            RaisePropertyChanged(nameof(MinorAxis));
            RaisePropertyChanged(nameof(MajorAxis));
            RaisePropertyChanged(nameof(Rotation));
            RaisePropertyChanged(nameof(StartAngle));
            RaisePropertyChanged(nameof(AngleSpan));
            RaisePropertyChanged(nameof(Count));
            RaisePropertyChanged(nameof(RectWidth));
            RaisePropertyChanged(nameof(RectHeight));
        }
    }
}
