/*
 * Keeps the view model for one row of pins in step with its PinParameterRow model and coordinates
 * edits across the row. Each pin in Row.Pins gets a PinRectViewModel that shares the row's Mat
 * transform and reports resizes and rotations back here. The handlers apply each change to that
 * pin and then copy the same deltas to the other pins marked Combined. Dragging an end pin instead
 * pivots and stretches the combined pins around the opposite end. Whenever the row model's pins
 * change, UpdatePins must run to rebuild the pin view models; Clean unhooks them.
 */
using System.Linq;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.Infrastructure.ViewModels;
using System.Collections.ObjectModel;
using System;
using System.Windows.Input;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Presentation.ViewModels;
using RowResult = DALMELIO.Models.Base.Specific.DLSetPin.RowResult;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    public class PinRowViewModel : ViewModel
    {
        #region ... Events ...

        /// <summary>
        /// Raised by SelectPin with the pin selected before the call (null if none) and the pin
        /// passed in, which may itself be null.
        /// </summary>
        public delegate void PinSelectionChangedDelegate(PinRectViewModel oldSelection, PinRectViewModel newSelection);
        public delegate void RowSelectionChangedDelegate(PinRowViewModel sender, bool selected);

        /// <summary>
        /// Notify pin selection has been chanegd.
        /// UI can use this to respond to change
        /// </summary>
        public event PinSelectionChangedDelegate PinSelectionChanged;

        /// <summary>
        /// Notify row selection has been chanegd.
        /// UI can use this to respond to change
        /// </summary>
        public event RowSelectionChangedDelegate RowSelectionChanged;

        #endregion ===== Events ====


        #region ... Properties ...
        /// <summary>
        /// Pin view models of this row.
        /// </summary>
        public ObservableCollection<PinRectViewModel> PinVMs { get; private set; } = new ObservableCollection<PinRectViewModel>();

        /// <summary>
        /// Transform handed to every pin view model; assigning it through Mat also updates existing
        /// pins.
        /// </summary>
        private ICogTransform2D _mat;
        /// <summary>
        /// Smallest width or height a corner drag can shrink a pin to; the resize deltas are
        /// clamped against it.
        /// </summary>
        private double _minSize = 0.1;


        /// <summary>
        /// Constructor
        /// </summary>
        public PinRowViewModel(PinParameterRow row, ICogTransform2D mat)
        {
            // Mat is assigned while PinVMs is still empty, so each pin gets the transform through
            // its constructor rather than through the setter's loop.
            Mat = mat;
            Row = row;
            foreach (var pin in row.Pins)
            {
                var pinVM = new PinRectViewModel(pin, this, Mat);
                RegisterEvents(pinVM);
                PinVMs.Add(pinVM);
            }
        }

        /// <summary>
        /// Make a duplicated row vm
        /// </summary>
        /// <param name="vm"></param>
        public PinRowViewModel(PinRowViewModel vm)
        {
            // The copy shares the same Row model, so edits made through either view model change
            // the same row; only the pin view models are new.
            Row = vm.Row;
            foreach (var pin in vm.Row.Pins)
            {
                var pinVM = new PinRectViewModel(pin, this, Mat);
                RegisterEvents(pinVM);
                PinVMs.Add(pinVM);
            }
        }
        #endregion ===== Constructors ====



        #region ... Properties ...

        public string Name
        {
            get => Row.Name;
            set
            {
                if (Row.Name == value)
                    return;
                Row.Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// First pin index
        /// </summary>
        public int FirstPinIndex
        {
            get => Row.FirstPinIndex;
            set
            {
                if (Row.FirstPinIndex == value)
                    return;
                Row.FirstPinIndex = value;
                RaisePropertyChanged(nameof(FirstPinIndex));
            }
        }
        /// <summary>
        /// Row pin count
        /// </summary>
        public int Count
        {
            get => Row.Count;
            set
            {
                if (Row.Count == value)
                    return;
                Row.Count = value;
                RaisePropertyChanged(nameof(Count));
            }
        }

        /// <summary>
        /// Pin spacing
        /// </summary>
        public double Spacing
        {
            get => Row.Spacing;
            set
            {
                if (Row.Spacing == value)
                    return;
                Row.Spacing = value;
                RaisePropertyChanged(nameof(Spacing));
            }
        }

        public bool Selected
        {
            get => Row.Selected;
            set
            {
                if (Row.Selected == value)
                    return;
                Row.Selected = value;
                RaisePropertyChanged(nameof(Selected));
                // The event fires after the property change, and only when the value actually
                // differs.
                RowSelectionChanged?.Invoke(this, value);
            }
        }

        public RowResult Status => Row.Status;

        /// <summary>
        /// Null when the row has no pins.
        /// </summary>
        public PinRectViewModel FirstPinVM => PinVMs.FirstOrDefault();

        public PinRectViewModel LastPinVM => PinVMs.LastOrDefault();

        /// <summary>
        /// Set Mat, update all
        /// </summary>
        public ICogTransform2D Mat
        {
            get => _mat;
            set
            {
                // There is no equality check: every assignment notifies and pushes the value to
                // all current pin view models.
                _mat = value;
                RaisePropertyChanged(nameof(Mat));
                foreach (var pinVM in PinVMs)
                    pinVM.Mat = value;
            }
        }

        public PinParameterRow Row { get; }
        #endregion ===== Properties ====


        #region ... Methods ... 

        public void UpdatePins()
        {
            // The model's pins are refreshed first, and the view models below are rebuilt from the
            // resulting Row.Pins.
            Row.UpdatePins();
            //Clean old pin vm
            foreach (var pinVM in PinVMs)
            {
                // Each old pin is unhooked and cleaned before the clear, so a discarded pin can no
                // longer feed resize or rotate events into this row.
                UnregisterEvents(pinVM);
                pinVM.Clean();
            }
            PinVMs.Clear();

            //Add new pin vm
            foreach (var pin in Row.Pins)
            {
                var pinVM = new PinRectViewModel(pin, this, Mat);
                RegisterEvents(pinVM);
                PinVMs.Add(pinVM);
            }
            // FirstPinVM and LastPinVM are computed from PinVMs and raise nothing themselves, so
            // bindings learn of the new end pins only through these calls.
            RaisePropertyChanged(nameof(FirstPinVM));
            RaisePropertyChanged(nameof(LastPinVM));
        }

        public void UpdatePinNames()
        {
            // Numbers pins consecutively from FirstPinIndex in collection order; for example,
            // FirstPinIndex 5 with three pins gives 5, 6 and 7.
            var index = FirstPinIndex;
            foreach (var pinVM in PinVMs)
                pinVM.Index = index++;
        }

        /// <summary>
        /// Moves the dragged pin first and then decides how the rest of the row follows. The
        /// stretch helpers depend on this order, because they recover the old position as the
        /// current centre minus the delta.
        /// </summary>
        public void Translate(PinRectViewModel curPinVM, double deltaX, double deltaY)
        {
            curPinVM.CenterX += deltaX;
            curPinVM.CenterY += deltaY;
            // A row of zero or one pin has nothing to drag along.
            if (PinVMs.Count < 2)
                return;

            // Dragging the first pin pivots the row about the last pin; dragging the last pin
            // pivots it about the first.
            if (curPinVM.IndexInRow == 0)
            {
                StretchMoveToRight(curPinVM, deltaX, deltaY);
                return;
            }
            if (curPinVM.IndexInRow == PinVMs.Count - 1)
            {
                StretchMoveToLeft(curPinVM, deltaX, deltaY);
                return;
            }
            // A combined middle pin carries the other combined pins with the same row name along
            // by the same offset. A middle pin that is not combined moves alone.
            if (curPinVM.Combined)
            {
                var pinVMs = PinVMs.Where(x => x.RowVM.Name == curPinVM.RowVM.Name).ToList();
                foreach (var curPinVM_ in pinVMs)
                {
                    // Pins are matched by Name, so any pin sharing the dragged pin's name is
                    // skipped, not just the dragged one.
                    if (curPinVM.Name == curPinVM_.Name)
                        continue;
                    if (curPinVM_.Combined == true)
                    {
                        curPinVM_.CenterX += deltaX;
                        curPinVM_.CenterY += deltaY;
                    }
                }
            }
        }
        /// <summary>
        /// This method and the bulk edits below change only pins marked Combined, applying the same
        /// delta to each.
        /// </summary>
        public void TranslateAll(double deltaX, double deltaY)
        {
            foreach (var curPinVM in PinVMs)
            {
                if (curPinVM.Combined == false)
                    continue;
                curPinVM.CenterX += deltaX;
                curPinVM.CenterY += deltaY;
            }
        }

        public void ResizeAll(double deltaWidth, double deltaHeight)
        {
            foreach (var curPinVM in PinVMs)
            {
                if (curPinVM.Combined == false)
                    continue;
                curPinVM.Width += deltaWidth;
                curPinVM.Height += deltaHeight;
            }
        }

        public void RotateAll(double delta)
        {
            foreach (var curPinVM in PinVMs)
            {
                if (curPinVM.Combined == false)
                    continue;
                curPinVM.Rotation += delta;
            }
        }

        public void SkewAll(double delta)
        {
            foreach (var curPinVM in PinVMs)
            {
                if (curPinVM.Combined == false)
                    continue;
                curPinVM.Skew += delta;
            }
        }

        public void SelectPin(PinRectViewModel curPinVM)
        {
            if (PinVMs == null)
                return;
            // The previous selection is captured before clearing, so it can be reported in
            // PinSelectionChanged.
            var oldPinVM = PinVMs.FirstOrDefault(x => x.Selected);

            //De-selected current
            foreach (var pinVM in PinVMs)
                pinVM.Selected = false;

            // Passing null clears every pin's selection but leaves the row's Selected flag as it
            // was.
            if (curPinVM != null)
            {
                // Selecting a pin also selects its row, which raises RowSelectionChanged if the
                // row was not already selected.
                this.Selected = true;
                curPinVM.Selected = true;
            }
            PinSelectionChanged?.Invoke(oldPinVM, curPinVM); //Notify event
        }

        public void SelectRow()
        {
            Selected = true;
        }

        /// <summary>
        /// Raises the change for Selected without touching the model, so RowSelectionChanged does
        /// not fire.
        /// </summary>
        public void NotifySelectedChanged()
        {
            RaisePropertyChanged(nameof(Selected));
        }

        public void NotifyStatusChanged()
        {
            foreach (var pinVM in PinVMs)
                pinVM.NotifyStatusChanged();
        }

        public void NotifyLauoutChanged()
        {
            foreach (var pinVM in PinVMs)
                pinVM.NotifyLayoutChanged();
        }

        /// <summary>
        /// Pins are unhooked and cleaned but remain in PinVMs.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var pinVM in PinVMs)
            {
                UnregisterEvents(pinVM);
                pinVM.Clean();
            }
        }

        private void RegisterEvents(PinRectViewModel vm)
        {
            // Removing before adding keeps each handler attached at most once, even if a pin is
            // registered twice.
            vm.Resized -= OnPinResized;
            vm.Resized += OnPinResized;
            vm.Rotated -= OnPinRotated;
            vm.Rotated += OnPinRotated;
        }

        private void UnregisterEvents(PinRectViewModel vm)
        {
            vm.Resized -= OnPinResized;
            vm.Rotated -= OnPinRotated;
        }

        /// <summary>
        /// Only the four corner directions are handled, tested in the order left-top, right-top,
        /// right-bottom, left-bottom; a direction carrying a single edge flag does nothing. For
        /// each corner, the dragged edges change the size and the centre moves by half that change,
        /// turned into pixel space by the pin's transform.
        /// </summary>
        private void OnPinResized(PinRectViewModel curPinVM, ResizeDirection direction, double deltaX, double deltaY)
        {
            if ((direction & ResizeDirection.Left) > 0 && (direction & ResizeDirection.Top) > 0)
            {
                // delX and delY are how much the width and height shrink, clamped by _minSize.
                // With Width 10 and deltaX 12, Math.Max(-2, 0.1) is 0.1, so delX is 9.9 and the
                // width ends at 0.1.
                double delX = curPinVM.Width - Math.Max(curPinVM.Width - deltaX, _minSize);
                double delY = curPinVM.Height - Math.Max(curPinVM.Height - deltaY, _minSize);
                //Transform the rectangle to pixel space first.
                var ptDel = curPinVM.GetTransform().Transform(new System.Windows.Vector(delX, delY));

                double centerDelX = ptDel.X;
                double centerDelY = ptDel.Y;
                double sizeDelX = delX;
                double sizeDelY = delY;
                // The centre delta is the transformed vector, while the size deltas stay in the
                // pin's own axes.
                ResizeLeftTop(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
            else if ((direction & ResizeDirection.Right) > 0 && (direction & ResizeDirection.Top) > 0)
            {
                // On the right side, delX is the growth in width, still clamped so the width stays
                // at least _minSize; delY is the shrink of height from the top.
                double delX = Math.Max(curPinVM.Width + deltaX, _minSize) - curPinVM.Width;
                double delY = curPinVM.Height - Math.Max(curPinVM.Height - deltaY, _minSize);
                //Transform the rectangle to pixel space first.
                var ptDel = curPinVM.GetTransform().Transform(new System.Windows.Vector(delX, delY));

                double centerDelX = ptDel.X;
                double centerDelY = ptDel.Y;
                double sizeDelX = delX;
                double sizeDelY = delY;
                ResizeRightTop(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
            else if ((direction & ResizeDirection.Right) > 0 && (direction & ResizeDirection.Bottom) > 0)
            {
                double delX = Math.Max(curPinVM.Width + deltaX, _minSize) - curPinVM.Width, delY = Math.Max(curPinVM.Height + deltaY, _minSize) - curPinVM.Height;
                //Transform the rectangle to pixel space first.
                var ptDel = curPinVM.GetTransform().Transform(new System.Windows.Vector(delX, delY));

                double centerDelX = ptDel.X;
                double centerDelY = ptDel.Y;
                double sizeDelX = delX;
                double sizeDelY = delY;
                ResizeRightBottom(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
            else if ((direction & ResizeDirection.Left) > 0 && (direction & ResizeDirection.Bottom) > 0)
            {
                double delX = curPinVM.Width - Math.Max(curPinVM.Width - deltaX, _minSize);
                double delY = Math.Max(curPinVM.Height + deltaY, _minSize) - curPinVM.Height;
                //Transform the rectangle to pixel space first.
                var ptDel = curPinVM.GetTransform().Transform(new System.Windows.Vector(delX, delY));

                double centerDelX = ptDel.X;
                double centerDelY = ptDel.Y;
                double sizeDelX = delX;
                double sizeDelY = delY;
                ResizeLeftBottom(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
        }

        /// <summary>
        /// The dragged pin always turns. Others follow only when it is combined or sits at either
        /// end of the row, and then only the combined ones.
        /// </summary>
        private void OnPinRotated(PinRectViewModel curPinVM, double deltaRotation)
        {
            curPinVM.Rotation = curPinVM.Rotation + deltaRotation;
            if (curPinVM.Combined || curPinVM.IndexInRow == 0 || curPinVM.IndexInRow == PinVMs.Count - 1)
            {
                foreach (var othPinVM in PinVMs)
                {
                    if (curPinVM.Name == othPinVM.Name)
                        continue;
                    if (othPinVM.Combined == true)
                    {
                        othPinVM.Rotation += deltaRotation;
                    }
                }
            }
        }

        /// <summary>
        /// Shared pattern of the four resize helpers: compute the new centre and size, measure the
        /// deltas against the pin's current values before assigning them, then apply the same
        /// deltas to the other combined pins.
        /// </summary>
        private void ResizeLeftTop(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            double centerX = curPinVM.CenterX;
            double centerY = curPinVM.CenterY;
            double width = curPinVM.Width;
            double height = curPinVM.Height;

            // Half the transformed vector moves the centre. With an identity transform, Width 10,
            // Height 6, delX 2 and delY 1, the centre moves by (1, 0.5) and the size becomes 8 by
            // 5, so the right-bottom corner stays where it was.
            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width -= sizeDelX;
            height -= sizeDelY;

            var deltaCenterX = centerX - curPinVM.CenterX;
            var deltaCenterY = centerY - curPinVM.CenterY;
            var deltaWidth = width - curPinVM.Width;
            var deltaHeight = height - curPinVM.Height;
            curPinVM.Width = width;
            curPinVM.Height = height;
            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            //If ctrl key pressed or the pin is combined, resize all combined pins, or just resize the pin.
            if (Keyboard.Modifiers == ModifierKeys.Control || curPinVM.Combined)
            {
                // Keyboard.Modifiers must equal Control exactly, so Ctrl held with another
                // modifier does not propagate. When propagating, only combined pins follow, even
                // if the dragged pin itself is not combined.
                foreach (var othPinVM in PinVMs)
                {
                    if (curPinVM.Name == othPinVM.Name)
                        continue;
                    if (othPinVM.Combined == true)
                    {
                        othPinVM.CenterX += deltaCenterX;
                        othPinVM.CenterY += deltaCenterY;
                        othPinVM.Width += deltaWidth;
                        othPinVM.Height += deltaHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as ResizeLeftTop with both sizes growing; under an identity transform, the
        /// half shift of the centre keeps the left-top corner fixed.
        /// </summary>
        private void ResizeRightBottom(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            double centerX = curPinVM.CenterX;
            double centerY = curPinVM.CenterY;
            double width = curPinVM.Width;
            double height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width += sizeDelX;
            height += sizeDelY;

            var deltaCenterX = centerX - curPinVM.CenterX;
            var deltaCenterY = centerY - curPinVM.CenterY;
            var deltaWidth = width - curPinVM.Width;
            var deltaHeight = height - curPinVM.Height;
            curPinVM.Width = width;
            curPinVM.Height = height;
            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            //If ctrl key pressed or the pin is combined, resize all combined pins, or just resize the pin.
            if (Keyboard.Modifiers == ModifierKeys.Control || curPinVM.Combined)
            {
                foreach (var othPinVM in PinVMs)
                {
                    if (curPinVM.Name == othPinVM.Name)
                        continue;
                    if (othPinVM.Combined == true)
                    {
                        othPinVM.CenterX += deltaCenterX;
                        othPinVM.CenterY += deltaCenterY;
                        othPinVM.Width += deltaWidth;
                        othPinVM.Height += deltaHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Width shrinks from the left and height grows at the bottom; under an identity transform,
        /// the centre shift keeps the right-top corner fixed.
        /// </summary>
        private void ResizeLeftBottom(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            double centerX = curPinVM.CenterX;
            double centerY = curPinVM.CenterY;
            double width = curPinVM.Width;
            double height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width -= sizeDelX;
            height += sizeDelY;

            var deltaCenterX = centerX - curPinVM.CenterX;
            var deltaCenterY = centerY - curPinVM.CenterY;
            var deltaWidth = width - curPinVM.Width;
            var deltaHeight = height - curPinVM.Height;
            curPinVM.Width = width;
            curPinVM.Height = height;
            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            //If ctrl key pressed or the pin is combined, resize all combined pins, or just resize the pin.
            if (Keyboard.Modifiers == ModifierKeys.Control || curPinVM.Combined)
            {
                foreach (var othPinVM in PinVMs)
                {
                    if (curPinVM.Name == othPinVM.Name)
                        continue;
                    if (othPinVM.Combined == true)
                    {
                        othPinVM.CenterX += deltaCenterX;
                        othPinVM.CenterY += deltaCenterY;
                        othPinVM.Width += deltaWidth;
                        othPinVM.Height += deltaHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Width grows at the right and height shrinks from the top; under an identity transform,
        /// the centre shift keeps the left-bottom corner fixed.
        /// </summary>
        private void ResizeRightTop(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            double centerX = curPinVM.CenterX;
            double centerY = curPinVM.CenterY;
            double width = curPinVM.Width;
            double height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width += sizeDelX;
            height -= sizeDelY;

            var deltaCenterX = centerX - curPinVM.CenterX;
            var deltaCenterY = centerY - curPinVM.CenterY;
            var deltaWidth = width - curPinVM.Width;
            var deltaHeight = height - curPinVM.Height;
            curPinVM.Width = width;
            curPinVM.Height = height;
            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            //If ctrl key pressed or the pin is combined, resize all combined pins, or just resize the pin.
            if (Keyboard.Modifiers == ModifierKeys.Control || curPinVM.Combined)
            {
                foreach (var othPinVM in PinVMs)
                {
                    if (curPinVM.Name == othPinVM.Name)
                        continue;
                    if (othPinVM.Combined == true)
                    {
                        othPinVM.CenterX += deltaCenterX;
                        othPinVM.CenterY += deltaCenterY;
                        othPinVM.Width += deltaWidth;
                        othPinVM.Height += deltaHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the last pin is dragged. The first pin is the pivot, and the pins before the
        /// dragged one are turned and stretched so the row follows its new end. The dragged pin's
        /// old centre is its current centre minus the delta.
        /// </summary>
        private void StretchMoveToLeft(PinRectViewModel curPinVM, double delX, double delY)
        {
            // v_a0 is the old angle of the dragged pin around the pivot, in degrees, and
            // v_delta_angle is how far that angle has turned.
            double v_a0 = Math.Atan2(curPinVM.CenterY - delY - FirstPinVM.CenterY, curPinVM.CenterX - delX - FirstPinVM.CenterX) * 180.0 / Math.PI;
            double v_delta_angle = Math.Atan2(curPinVM.CenterY - FirstPinVM.CenterY, curPinVM.CenterX - FirstPinVM.CenterX) * 180.0 / Math.PI - v_a0;
            double v_radius2 = Math.Sqrt(Math.Pow(curPinVM.CenterX - delX - FirstPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - delY - FirstPinVM.CenterY, 2));

            // v_radius1 is the ratio of new to old distance from the pivot, which is the factor by
            // which the row stretches along its axis.
            double v_radius1 = Math.Sqrt(Math.Pow(curPinVM.CenterX - FirstPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - FirstPinVM.CenterY, 2)) / v_radius2;


            System.Windows.Media.Matrix v_my_rot_mx = System.Windows.Media.Matrix.Identity;
            v_my_rot_mx.Rotate(v_delta_angle);
            curPinVM.Rotation += v_delta_angle;
            // The loop walks collection positions below the dragged pin's IndexInRow; pins that
            // are not combined are left alone entirely.
            for (int i = 0; i < curPinVM.IndexInRow; i++)
            {
                var pinVM = PinVMs[i];
                if (pinVM.Combined == false)
                    continue;
                // The pivot at index 0 is not moved, but if it is combined it still turns by the
                // angle below.
                if (pinVM.IndexInRow > 0 && pinVM.Combined == true)
                {
                    var p0 = new System.Windows.Vector(curPinVM.CenterX - delX - FirstPinVM.CenterX, curPinVM.CenterY - delY - FirstPinVM.CenterY);
                    var p1 = new System.Windows.Vector(pinVM.CenterX - FirstPinVM.CenterX, pinVM.CenterY - FirstPinVM.CenterY);

                    // Each pin's offset from the pivot is split into a part along the old row axis
                    // and a part across it. Only the along part is scaled, so pins keep their
                    // sideways offset. Example: with the pivot at (0,0) and the dragged pin moving
                    // from (10,0) to (20,0), there is no turn and the scale is 2. A pin at (5,1)
                    // splits into (5,0) and (0,1) and lands at (10,1).
                    System.Windows.Vector parallel = p0 * (System.Windows.Vector.Multiply(p0, p1) / p0.LengthSquared);
                    System.Windows.Vector normal = p1 - parallel;

                    parallel = v_my_rot_mx.Transform(parallel) * v_radius1;
                    normal = v_my_rot_mx.Transform(normal);

                    System.Windows.Vector vv = parallel + normal;

                    pinVM.CenterX = FirstPinVM.CenterX + vv.X;
                    pinVM.CenterY = FirstPinVM.CenterY + vv.Y;
                }
                pinVM.Rotation += v_delta_angle;
            }
        }

        /// <summary>
        /// Called when the first pin is dragged. The last pin is the pivot, and the pins after the
        /// dragged one follow, using the same split, turn and stretch as StretchMoveToLeft.
        /// </summary>
        private void StretchMoveToRight(PinRectViewModel curPinVM, double delX, double delY)
        {
            double v_a0 = Math.Atan2(curPinVM.CenterY - delY - LastPinVM.CenterY, curPinVM.CenterX - delX - LastPinVM.CenterX) * 180.0 / Math.PI;
            double v_delta_angle = Math.Atan2(curPinVM.CenterY - LastPinVM.CenterY, curPinVM.CenterX - LastPinVM.CenterX) * 180.0 / Math.PI - v_a0;
            double v_radius2 = Math.Sqrt(Math.Pow(curPinVM.CenterX - delX - LastPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - delY - LastPinVM.CenterY, 2));

            double v_radius1 = Math.Sqrt(Math.Pow(curPinVM.CenterX - LastPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - LastPinVM.CenterY, 2)) / v_radius2;


            System.Windows.Media.Matrix v_my_rot_mx = System.Windows.Media.Matrix.Identity;
            v_my_rot_mx.Rotate(v_delta_angle);

            curPinVM.Rotation += v_delta_angle;
            for (int i = curPinVM.IndexInRow + 1; i < PinVMs.Count; i++)
            {
                var pinVM = PinVMs[i];

                // Pins that are not combined, and the pivot in the last position, keep their
                // centres here.
                if (pinVM.IndexInRow < PinVMs.Count - 1 && pinVM.Combined == true)
                {
                    var p0 = new System.Windows.Vector(curPinVM.CenterX - delX - LastPinVM.CenterX, curPinVM.CenterY - delY - LastPinVM.CenterY);
                    var p1 = new System.Windows.Vector(pinVM.CenterX - LastPinVM.CenterX, pinVM.CenterY - LastPinVM.CenterY);

                    System.Windows.Vector parallel = p0 * (System.Windows.Vector.Multiply(p0, p1) / p0.LengthSquared);
                    System.Windows.Vector normal = p1 - parallel;

                    parallel = v_my_rot_mx.Transform(parallel) * v_radius1;
                    normal = v_my_rot_mx.Transform(normal);

                    System.Windows.Vector vv = parallel + normal;

                    pinVM.CenterX = LastPinVM.CenterX + vv.X;
                    pinVM.CenterY = LastPinVM.CenterY + vv.Y;
                }
                // Unlike StretchMoveToLeft, every pin after the dragged one turns here, combined
                // or not, including the pivot.
                pinVM.Rotation += v_delta_angle;
            }
        }
        #endregion ===== Methods ====
    }
}
