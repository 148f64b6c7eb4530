/*
 * Exposes a caliper circular arc to bindings, adding Count, RectWidth, RectHeight and IsInsideOut
 * on top of the circular arc view model. Each setter skips an unchanged value, writes the model,
 * raises its own change and then calls Notify with Pose, so every real edit is followed by a
 * redraw. ExchangeDirectionCommand flips IsInsideOut through that same setter, and FitToRect
 * re-announces every property the refit can touch.
 */
using System.Windows.Input;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPCaliperCircularArcViewModel : VPCircularArcViewModel
    {
        /// <summary>
        /// Bound button whose Description is a translation key; each run toggles IsInsideOut once.
        /// </summary>
        public ICommand ExchangeDirectionCommand { get; }
        public VPCaliperCircularArcViewModel(VPCaliperCircularArc caliperLine) : base(caliperLine) 
        {
            ExchangeDirectionCommand = new ButtonCommand("ExchangeDirection", OnExchangeDirectionExecuted)
            {
                Description = "Atom.Algorithm2D.ExchangeStartEnd"
            };
        }

        /// <summary>
        /// Every property below reads through this cast, so the Geometry given to the base must
        /// stay a VPCaliperCircularArc, or the getters dereference null.
        /// </summary>
        public VPCaliperCircularArc CaliperCircular => Geometry as VPCaliperCircularArc;

        public int Count
        {
            get => CaliperCircular.Count;
            set
            {
                // Exact equality check: assigning the current value raises no change and sends no
                // Notify, so a binding that echoes a value back does not trigger a redraw.
                if (CaliperCircular.Count == value)
                    return;

                CaliperCircular.Count = value;
                RaisePropertyChanged(nameof(Count));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double RectWidth
        {
            get => CaliperCircular.RectWidth;
            set
            {
                if (CaliperCircular.RectWidth == value)
                    return;

                CaliperCircular.RectWidth = value;
                RaisePropertyChanged(nameof(RectWidth));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double RectHeight
        {
            get => CaliperCircular.RectHeight;
            set
            {
                if (CaliperCircular.RectHeight == value)
                    return;

                CaliperCircular.RectHeight = value;
                RaisePropertyChanged(nameof(RectHeight));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public bool IsInsideOut
        {
            get => CaliperCircular.IsInsideOut;
            set
            {
                if (CaliperCircular.IsInsideOut == value)
                    return;

                CaliperCircular.IsInsideOut = value;
                RaisePropertyChanged(nameof(IsInsideOut));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// Goes through the IsInsideOut setter rather than the model so that both the change
        /// notification and the Pose Notify fire; running it twice returns the arc to its first
        /// state.
        /// </summary>
        private void OnExchangeDirectionExecuted(object obj)
        {
            IsInsideOut = !IsInsideOut;
        }

        /// <summary>
        /// The model refits itself through the base, which also re-syncs the cached end angle;
        /// every property it may have changed is re-announced so bindings pick up new values.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged(nameof(CenterX));
            RaisePropertyChanged(nameof(CenterY));
            RaisePropertyChanged(nameof(Radius));
            RaisePropertyChanged(nameof(StartAngle));
            RaisePropertyChanged(nameof(AngleSpan));
            RaisePropertyChanged(nameof(Count));
            RaisePropertyChanged(nameof(RectWidth));
            RaisePropertyChanged(nameof(RectHeight));
            RaisePropertyChanged(nameof(EndAngle));
        }
    }

}
