/*
 * Turns one row of pins into bindable pin view models and implements the row's drag behaviour.
 * Each constructor and UpdatePins build a PinRectViewModel per model pin, passing this row, and
 * subscribe to its Resized and Rotated events; UpdatePins and OnClean unsubscribe and clean them
 * again. Corner resizes and rotations arrive through those events, while Translate and the *All
 * methods are called directly. Depending on the dragged pin's position, its own Combined flag and
 * the Ctrl key, an edit is repeated on the other pins whose Combined flag is set. Dragging an end
 * pin pivots the combined pins about the opposite end, stretching and rotating them along.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class PinRowViewModel : ViewModel
    {
        /// <summary>
        /// Rebuilt by UpdatePins; FirstPinVM and LastPinVM read from it, and the drag code relies
        /// on each pin's IndexInRow equalling its position here.
        /// </summary>
        public ObservableCollection<PinRectViewModel> PinVMs { get; private set; } = new ObservableCollection<PinRectViewModel>();
        private VPTransform _mat;
        /// <summary>
        /// Smallest width or height a corner resize may leave; OnPinResized clamps to it, the *All
        /// methods do not.
        /// </summary>
        private double _minSize = 0.1;

        public PinRowViewModel(PinParameterRow row, VPTransform mat)
        {
            // Mat is set while PinVMs is still empty, so its setter's loop updates nothing; each
            // pin then receives it through its constructor.
            Mat = mat;
            Row = row;

            foreach (var p in row.Pins)
            {
                var vm = new PinRectViewModel(p, this, Mat);
                RegisterEvents(vm);

                PinVMs.Add(vm);
            }
        }

        /// <summary>
        /// Shares the source's Row, so both row view models edit the same PinParameter objects, but
        /// builds its own pin view models wired to this instance. Only Row is taken from the
        /// source.
        /// </summary>
        public PinRowViewModel(PinRowViewModel vm)
        {
            Row = vm.Row;

            foreach (var p in vm.Row.Pins)
            {
                var vvm = new PinRectViewModel(p, this, Mat);
                RegisterEvents(vvm);

                PinVMs.Add(vvm);
            }
        }

        public string Name
        {
            get => Row.Name;
            set
            {
                if (Row.Name == value) return;
                Row.Name = value;
                RaisePropertyChanged();
            }
        }

        public int FirstPinIndex
        {
            get => Row.FirstPinIndex;
            set
            {
                if (Row.FirstPinIndex == value) return;
                Row.FirstPinIndex = value;
                RaisePropertyChanged();
            }

        }

        public int Count
        {
            get => Row.Count;
            set
            {
                if (Row.Count == value) return;
                Row.Count = value;
                RaisePropertyChanged();
            }
        }


        public double Spacing
        {
            get => Row.Spacing;
            set
            {
                if (Row.Spacing == value) return;
                Row.Spacing = value;
                RaisePropertyChanged();
            }
        }


        public bool Selected
        {
            get => Row.Selected;
            set
            {
                if (Row.Selected == value) return;
                Row.Selected = value;
                RaisePropertyChanged();
                // Fires only on a real change, after the notification, carrying the new value.
                RowSelectionChanged?.Invoke(this, value);
            }
        }

        public RowResult Status
        {
            get => Row.Status;
        }

        /// <summary>
        /// Both are null for an empty row; being computed, they are re-raised by UpdatePins after a
        /// rebuild.
        /// </summary>
        public PinRectViewModel FirstPinVM { get => PinVMs.FirstOrDefault(); }
        public PinRectViewModel LastPinVM { get => PinVMs.LastOrDefault(); }

        public VPTransform Mat
        {
            get => _mat;
            set
            {
                _mat = value;
                RaisePropertyChanged();

                // Every current pin gets the same transform instance as the row.
                foreach (var p in PinVMs)
                    p.Mat = value;
            }
        }

        public PinParameterRow Row { get; }

        public delegate void PinSelectionChangedDelegate(PinRectViewModel oldSelection, PinRectViewModel newSelection);
        public delegate void RowSelectionChangedDelegate(PinRowViewModel sender, bool selected);
        public event PinSelectionChangedDelegate PinSelectionChanged;
        public event RowSelectionChangedDelegate RowSelectionChanged;

        /// <summary>
        /// The old pin view models are unsubscribed and cleaned before the collection is cleared,
        /// so drags on stale views no longer reach this row. New view models are then built from
        /// Row.Pins as they stand after Row.UpdatePins.
        /// </summary>
        public void UpdatePins()
        {
            Row.UpdatePins();

            foreach (var p in PinVMs)
            {
                UnregisterEvents(p);
                p.Clean();
            }

            PinVMs.Clear();

            foreach (var p in Row.Pins)
            {
                var vm = new PinRectViewModel(p, this, Mat);
                RegisterEvents(vm);
                PinVMs.Add(vm);
            }

            RaisePropertyChanged("FirstPinVM");
            RaisePropertyChanged("LastPinVM");
        }

        /// <summary>
        /// Renumbers Index in collection order starting at FirstPinIndex; e.g. FirstPinIndex 5 with
        /// three pins gives 5, 6, 7, and each setter also raises that pin's Name.
        /// </summary>
        public void UpdatePinNames()
        {
            var idx = FirstPinIndex;
            foreach (var p in PinVMs)
                p.Index = idx++;
        }

        /// <summary>
        /// The dragged pin moves first, so the Stretch methods see its new centre and recover the
        /// old one by subtracting the deltas. A single pin has nothing to pivot. Dragging the first
        /// pin pivots the row about the last pin and dragging the last pivots about the first; a
        /// middle pin drags the other combined pins along by the same offset, and only when it is
        /// combined itself.
        /// </summary>
        public void Translate(PinRectViewModel curPinVM, double deltaX, double deltaY)
        {
            curPinVM.CenterX += deltaX;
            curPinVM.CenterY += deltaY;

            if (PinVMs.Count < 2) return;

            if (curPinVM.IndexInRow == 0)
                StretchMoveToRight(curPinVM, deltaX, deltaY);
            else if (curPinVM.IndexInRow == PinVMs.Count - 1)
                StretchMoveToLeft(curPinVM, deltaX, deltaY);
            else
            {
                if (curPinVM.Combined)
                {
                    foreach (var vm in PinVMs.Where(x => x.RowVM.Name == curPinVM.RowVM.Name).ToList())
                    {
                        if (curPinVM.Name == vm.Name) continue;
                        if (vm.Combined)
                        {
                            vm.CenterX += deltaX;
                            vm.CenterY += deltaY;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every pin with Combined set gets the same delta and the others are left alone; deltas
        /// are added as given, without the _minSize clamp.
        /// </summary>
        public void TranslateAll(double deltaX, double deltaY)
        {
            foreach (var vm in PinVMs)
            {
                if (!vm.Combined)
                    continue;
                vm.CenterX += deltaX;
                vm.CenterY += deltaY;
            }
        }

        public void ResizeAll(double deltaWidth, double deltaHeight)
        {
            foreach (var vm in PinVMs)
            {
                if (!vm.Combined)
                    continue;
                vm.Width += deltaWidth;
                vm.Height += deltaHeight;
            }
        }

        public void RotateAll(double delta)
        {
            foreach (var vm in PinVMs)
            {
                if (!vm.Combined)
                    continue;
                vm.Rotation += delta;
            }
        }

        public void SkewAll(double delta)
        {
            foreach (var vm in PinVMs)
            {
                if (!vm.Combined)
                    continue;
                vm.Skew += delta;
            }
        }

        /// <summary>
        /// The first selected pin is remembered before clearing, so the event can report old and
        /// new selection; either may be null. All pins are cleared before the new one is chosen,
        /// leaving at most one of this row's pins selected. The row is marked selected only when a
        /// pin is given, and the event fires even when the same pin is chosen again.
        /// </summary>
        public void SelectPin(PinRectViewModel curPinVM)
        {
            if (PinVMs == null) return;

            var lastSelected = PinVMs.FirstOrDefault(x => x.Selected);

            foreach (var vm in PinVMs)
                vm.Selected = false;

            if (curPinVM != null)
            {
                Selected = true;
                curPinVM.Selected = true;
            }

            PinSelectionChanged?.Invoke(lastSelected, curPinVM);
        }

        /// <summary>
        /// Raises RowSelectionChanged only if the row was not already selected.
        /// </summary>
        public void SelectRow()
        {
            Selected = true;
        }

        public void NotifySelectedChanged()
        {
            RaisePropertyChanged("Selected");
        }

        /// <summary>
        /// Only forwards to the pins; the row's own Status is not re-raised.
        /// </summary>
        public void NotifyStatusChanged()
        {
            foreach(var p in PinVMs)
                p.NotifyStatusChanged();
        }

        public void NotifyLauoutChanged()
        {
            foreach (var p in PinVMs)
                p.NotifyLayoutChanged();
        }

        /// <summary>
        /// Each pin view model is unsubscribed and cleaned after the base cleanup; the collection
        /// keeps its items.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var vm in PinVMs)
            {
                UnregisterEvents(vm);
                vm.Clean();
            }
        }

        /// <summary>
        /// Removing before adding makes repeated calls harmless: a pin registered twice still has
        /// one subscription, so a drag is not handled twice. Translated is not subscribed here.
        /// </summary>
        private void RegisterEvents(PinRectViewModel vm)
        {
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
        /// Each corner branch turns the raw drag into clamped size changes, maps them through the
        /// pin's skew and rotation into a centre shift, and hands both to the matching Resize
        /// method. In every branch a positive component moves the centre right or down in local
        /// coordinates, half of it is applied, and the corner opposite the handle stays where it
        /// was. A corner is recognised only when both of its side flags are set.
        /// </summary>
        private void OnPinResized(PinRectViewModel curPinVM, ResizeDirection direction, double deltaX, double deltaY)
        {
            if (direction.HasFlag(ResizeDirection.Left) && direction.HasFlag(ResizeDirection.Top))
            {
                // Define resizing values
                var sizeDelX = curPinVM.Width - Math.Max(curPinVM.Width - deltaX, _minSize);
                // E.g. Width 10: deltaX 3 gives sizeDelX 3 (width 7), while deltaX 12 gives 9.9
                // because the new width is clamped to 0.1.
                var sizeDelY = curPinVM.Height - Math.Max(curPinVM.Height - deltaY, _minSize);

                // E.g. with Rotation 90 a shrink of (3, 0) becomes a centre shift of (0, 3), which
                // ResizeLeftTop halves.
                var ptNewDel = curPinVM.GetTransform().Transform(new Vector(sizeDelX, sizeDelY));
                var centerDelX = ptNewDel.X;
                var centerDelY = ptNewDel.Y;

                ResizeLeftTop(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);

            }
            else if (direction.HasFlag(ResizeDirection.Right) && direction.HasFlag(ResizeDirection.Top))
            {
                // Define resizing values
                var sizeDelX = Math.Max(curPinVM.Width + deltaX, _minSize) - curPinVM.Width;
                // Positive deltaX grows the right edge, positive deltaY shrinks from the top; both
                // results are clamped to _minSize.
                var sizeDelY = curPinVM.Height - Math.Max(curPinVM.Height - deltaY, _minSize);

                var ptNewDel = curPinVM.GetTransform().Transform(new Vector(sizeDelX, sizeDelY));
                var centerDelX = ptNewDel.X;
                var centerDelY = ptNewDel.Y;

                ResizeRightTop(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
            else if (direction.HasFlag(ResizeDirection.Right) && direction.HasFlag(ResizeDirection.Bottom))
            {
                var sizeDelX = Math.Max(curPinVM.Width + deltaX, _minSize) - curPinVM.Width;
                var sizeDelY = Math.Max(curPinVM.Height + deltaY, _minSize) - curPinVM.Height;

                var ptNewDel = curPinVM.GetTransform().Transform(new Vector(sizeDelX, sizeDelY));
                var centerDelX = ptNewDel.X;
                var centerDelY = ptNewDel.Y;

                ResizeRightBottom(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
            else if (direction.HasFlag(ResizeDirection.Left) && direction.HasFlag(ResizeDirection.Bottom))
            {
                var sizeDelX = curPinVM.Width - Math.Max(curPinVM.Width - deltaX, _minSize);
                var sizeDelY = Math.Max(curPinVM.Height + deltaY, _minSize) - curPinVM.Height;

                var ptNewDel = curPinVM.GetTransform().Transform(new Vector(sizeDelX, sizeDelY));
                var centerDelX = ptNewDel.X;
                var centerDelY = ptNewDel.Y;

                ResizeLeftBottom(curPinVM, centerDelX, centerDelY, sizeDelX, sizeDelY);
            }
        }

        /// <summary>
        /// The dragged pin always turns; the other combined pins turn by the same angle about their
        /// own centres when the dragged pin is combined or sits at either end. No centre moves.
        /// </summary>
        private void OnPinRotated(PinRectViewModel curPinVM, double deltaRotation)
        {
            curPinVM.Rotation += deltaRotation;

            if (curPinVM.Combined || curPinVM.IndexInRow == 0 || curPinVM.IndexInRow == (PinVMs.Count - 1))
            {
                foreach (var vm in PinVMs)
                {
                    if (curPinVM.Name == vm.Name) continue;
                    if (vm.Combined)
                        vm.Rotation += deltaRotation;
                }
            }

        }

        /// <summary>
        /// Width and height are written before the centre. The differences are measured from the
        /// values actually computed, then the same centre shift and size change are added to every
        /// other combined pin when Ctrl is pressed or the dragged pin is combined. Those pins are
        /// shifted rather than anchored at their own corners, and are not clamped.
        /// </summary>
        private void ResizeLeftTop(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            var centerX = curPinVM.CenterX;
            var centerY = curPinVM.CenterY;
            var width = curPinVM.Width;
            var height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width -= sizeDelX;
            height -= sizeDelY;

            // Calculate deltas
            var centerDelXDiff = centerX - curPinVM.CenterX;
            var centerDelYDiff = centerY - curPinVM.CenterY;
            var sizeDelXDiff = width - curPinVM.Width;
            var sizeDelYDiff = height - curPinVM.Height;

            curPinVM.Width = width;
            curPinVM.Height = height;

            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            // Exact comparison: Ctrl held together with Shift or Alt counts as no Ctrl.
            if (Keyboard.Modifiers != ModifierKeys.Control && !curPinVM.Combined)
                return;

            foreach (var vm in PinVMs)
            {
                if (vm.Name == curPinVM.Name) continue;
                if (vm.Combined)
                {
                    vm.CenterX += centerDelXDiff;
                    vm.CenterY += centerDelYDiff;
                    vm.Width += sizeDelXDiff;
                    vm.Height += sizeDelYDiff;
                }
            }
        }

        /// <summary>
        /// Same steps as ResizeLeftTop, but both sizes grow; e.g. Width 10 with sizeDelX 2 and no
        /// rotation becomes 12 with the centre 1 further right.
        /// </summary>
        private void ResizeRightBottom(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            var centerX = curPinVM.CenterX;
            var centerY = curPinVM.CenterY;
            var width = curPinVM.Width;
            var height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width += sizeDelX;
            height += sizeDelY;

            // Calculate deltas
            var centerDelXDiff = centerX - curPinVM.CenterX;
            var centerDelYDiff = centerY - curPinVM.CenterY;
            var sizeDelXDiff = width - curPinVM.Width;
            var sizeDelYDiff = height - curPinVM.Height;

            curPinVM.Width = width;
            curPinVM.Height = height;

            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            if (Keyboard.Modifiers != ModifierKeys.Control && !curPinVM.Combined)
                return;

            foreach (var vm in PinVMs)
            {
                if (vm.Name == curPinVM.Name) continue;
                if (vm.Combined)
                {
                    vm.CenterX += centerDelXDiff;
                    vm.CenterY += centerDelYDiff;
                    vm.Width += sizeDelXDiff;
                    vm.Height += sizeDelYDiff;
                }
            }
        }

        /// <summary>
        /// Width shrinks from the left and height grows at the bottom; the centre shift arrives
        /// already mapped through the pin's transform.
        /// </summary>
        private void ResizeLeftBottom(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            var centerX = curPinVM.CenterX;
            var centerY = curPinVM.CenterY;
            var width = curPinVM.Width;
            var height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width -= sizeDelX;
            height += sizeDelY;

            // Calculate deltas
            var centerDelXDiff = centerX - curPinVM.CenterX;
            var centerDelYDiff = centerY - curPinVM.CenterY;
            var sizeDelXDiff = width - curPinVM.Width;
            var sizeDelYDiff = height - curPinVM.Height;

            curPinVM.Width = width;
            curPinVM.Height = height;

            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            if (Keyboard.Modifiers != ModifierKeys.Control && !curPinVM.Combined)
                return;

            foreach (var vm in PinVMs)
            {
                if (vm.Name == curPinVM.Name) continue;
                if (vm.Combined)
                {
                    vm.CenterX += centerDelXDiff;
                    vm.CenterY += centerDelYDiff;
                    vm.Width += sizeDelXDiff;
                    vm.Height += sizeDelYDiff;
                }
            }
        }

        /// <summary>
        /// Width grows at the right and height shrinks from the top; otherwise the same as the
        /// other corner methods, propagation rule included.
        /// </summary>
        private void ResizeRightTop(PinRectViewModel curPinVM, double centerDelX, double centerDelY, double sizeDelX, double sizeDelY)
        {
            var centerX = curPinVM.CenterX;
            var centerY = curPinVM.CenterY;
            var width = curPinVM.Width;
            var height = curPinVM.Height;

            centerX += centerDelX * 0.5;
            centerY += centerDelY * 0.5;
            width = width + sizeDelX;
            height = height - sizeDelY;

            // Calculate deltas
            var centerDelXDiff = centerX - curPinVM.CenterX;
            var centerDelYDiff = centerY - curPinVM.CenterY;
            var sizeDelXDiff = width - curPinVM.Width;
            var sizeDelYDiff = height - curPinVM.Height;

            curPinVM.Width = width;
            curPinVM.Height = height;

            curPinVM.CenterX = centerX;
            curPinVM.CenterY = centerY;

            if (Keyboard.Modifiers != ModifierKeys.Control && !curPinVM.Combined)
                return;

            foreach (var vm in PinVMs)
            {
                if (vm.Name == curPinVM.Name) continue;
                if (vm.Combined)
                {
                    vm.CenterX += centerDelXDiff;
                    vm.CenterY += centerDelYDiff;
                    vm.Width += sizeDelXDiff;
                    vm.Height += sizeDelYDiff;
                }
            }
        }

        /// <summary>
        /// Handles a drag of the last pin, with the first pin as pivot. Comparing the pivot-to-pin
        /// vector before and after the drag gives a rotation in degrees (a difference of Atan2
        /// angles, matching the sign of WPF's Rotate) and a new/old length ratio. Each combined pin
        /// in between has its offset from the pivot split into a part along the old axis, which is
        /// stretched by the ratio, and a perpendicular part; both are rotated. E.g. pivot (0,0),
        /// last pin from (10,0) to (20,0): angle 0, ratio 2, so a pin at (5,1) moves to (10,1).
        /// </summary>
        private void StretchMoveToLeft(PinRectViewModel curPinVM, double delX, double delY)
        {
            #region AAA
            #region 첫번째 위치에서 각도

            var d_1Origin_Angle = Math.Atan2(curPinVM.CenterY - FirstPinVM.CenterY, curPinVM.CenterX - FirstPinVM.CenterX) * 180d / Math.PI;

            #endregion

            #region 두번째 위치에서 각도

            // curPinVM was already moved by Translate, so subtracting the deltas recovers its
            // position before this drag.
            var d_2Origin_Angle = Math.Atan2(curPinVM.CenterY - delY - FirstPinVM.CenterY, curPinVM.CenterX - delX - FirstPinVM.CenterX) * 180d / Math.PI;

            #endregion

            // 회전각
            var rotAngle = d_1Origin_Angle - d_2Origin_Angle;

            #region 길이 비
            // 첫번째, 두번째 위치에서 길이
            var d_1Origin = Math.Sqrt(Math.Pow(curPinVM.CenterX - FirstPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - FirstPinVM.CenterY, 2));
            var d_2Origin = Math.Sqrt(Math.Pow(curPinVM.CenterX - delX - FirstPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - delY - FirstPinVM.CenterY, 2));
            // 길이비
            double lengthRatio = d_1Origin / d_2Origin;
            #endregion

            var matrix = Matrix.Identity;
            matrix.Rotate(rotAngle);
            curPinVM.Rotation += rotAngle;

            #endregion

            // Translate other pins

            for (int i = 0; i < curPinVM.IndexInRow; i++)
            {
                var pinVM = PinVMs[i];

                // Non-combined pins are neither moved nor rotated.
                if (!pinVM.Combined)
                    continue;

                // Index 0 is the pivot and keeps its centre, though it still receives the rotation
                // below.
                if (pinVM.IndexInRow > 0 && pinVM.Combined)
                {
                    #region BBB
                    // 방향 벡터 계산
                    Vector xx = new Vector((curPinVM.CenterX - delX) - FirstPinVM.CenterX, (curPinVM.CenterY - delY) - FirstPinVM.CenterY);

                    // 원본 프로젝션 진행
                    Vector oo = new Vector(pinVM.CenterX - FirstPinVM.CenterX, pinVM.CenterY - FirstPinVM.CenterY);

                    // 프로젝션: Ax = A*((A,B)/|A|^2)
                    Vector orgValue = xx * (Vector.Multiply(xx, oo) / xx.LengthSquared); // 프로젝션된 성분(프로젝션되면 선형종속하므로 길이 조절만 되며 방향은 동일함)
                    Vector orgValueDel = oo - orgValue; // 프로젝션에 의해 변환되지 않은 직교성분

                    //프로젝션값 회전
                    orgValue = matrix.Transform(orgValue); // 프로젝션에 의해 선형종속된 성분(이 경우 R2에서 R만 가능하기에 선이 되며, 원본벡터와 동일한 방향이 되기에 직선의 방정식이 발현됨)
                    orgValueDel = matrix.Transform(orgValueDel); //위의 프로젝션에 의해 변환되지 않은 직교성분

                    // Only the along-axis part is stretched, so pins keep their distance from the
                    // axis while their spacing along it scales.
                    orgValue = orgValue * lengthRatio;
                    Vector newVal = orgValue + orgValueDel;

                    // New centres are measured from the pivot, which this loop never moves.
                    pinVM.CenterX = FirstPinVM.CenterX + newVal.X;
                    pinVM.CenterY = FirstPinVM.CenterY + newVal.Y;
                    #endregion
                }

                pinVM.Rotation += rotAngle;
            }
        }

        /// <summary>
        /// Mirror of StretchMoveToLeft for a drag of the first pin: the last pin is the pivot, and
        /// the loop walks the pins after the dragged one, moving the combined ones other than the
        /// pivot by the same rotate-and-stretch of their offsets.
        /// </summary>
        private void StretchMoveToRight(PinRectViewModel curPinVM, double delX, double delY)
        {
            #region AAA
            #region 첫번째 위치에서 각도

            var d_1Origin_Angle = Math.Atan2(curPinVM.CenterY - LastPinVM.CenterY, curPinVM.CenterX - LastPinVM.CenterX) * 180d / Math.PI;

            #endregion

            #region 두번째 위치에서 각도

            var d_2Origin_Angle = Math.Atan2(curPinVM.CenterY - delY - LastPinVM.CenterY, curPinVM.CenterX - delX - LastPinVM.CenterX) * 180d / Math.PI;

            #endregion

            // 회전각
            var rotAngle = d_1Origin_Angle - d_2Origin_Angle;

            #region 길이 비
            // 첫번째, 두번째 위치에서 길이
            var d_1Origin = Math.Sqrt(Math.Pow(curPinVM.CenterX - LastPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - LastPinVM.CenterY, 2));
            var d_2Origin = Math.Sqrt(Math.Pow(curPinVM.CenterX - delX - LastPinVM.CenterX, 2) + Math.Pow(curPinVM.CenterY - delY - LastPinVM.CenterY, 2));
            // 길이비
            double lengthRatio = d_1Origin / d_2Origin;
            #endregion

            var matrix = Matrix.Identity;
            matrix.Rotate(rotAngle);
            curPinVM.Rotation += rotAngle;

            #endregion

            // Translate other pins

            for (int i = curPinVM.IndexInRow + 1; i < PinVMs.Count; i++)
            {
                var pinVM = PinVMs[i];
                // The last index is the pivot and keeps its centre.
                if (pinVM.IndexInRow < (PinVMs.Count - 1) && pinVM.Combined)
                {
                    #region BBB
                    // 방향 벡터 계산
                    Vector xx = new Vector((curPinVM.CenterX - delX) - LastPinVM.CenterX, (curPinVM.CenterY - delY) - LastPinVM.CenterY);

                    // 원본 프로젝션 진행
                    Vector oo = new Vector(pinVM.CenterX - LastPinVM.CenterX, pinVM.CenterY - LastPinVM.CenterY);

                    // 프로젝션: Ax = A*((A,B)/|A|^2)
                    Vector orgValue = xx * (Vector.Multiply(xx, oo) / xx.LengthSquared); // 프로젝션된 성분(프로젝션되면 선형종속하므로 길이 조절만 되며 방향은 동일함)
                    Vector orgValueDel = oo - orgValue; // 프로젝션에 의해 변환되지 않은 직교성분

                    //프로젝션값 회전
                    orgValue = matrix.Transform(orgValue); // 프로젝션에 의해 선형종속된 성분(이 경우 R2에서 R만 가능하기에 선이 되며, 원본벡터와 동일한 방향이 되기에 직선의 방정식이 발현됨)
                    orgValueDel = matrix.Transform(orgValueDel); //위의 프로젝션에 의해 변환되지 않은 직교성분

                    orgValue = orgValue * lengthRatio;
                    Vector newVal = orgValue + orgValueDel;

                    pinVM.CenterX = LastPinVM.CenterX + newVal.X;
                    pinVM.CenterY = LastPinVM.CenterY + newVal.Y;
                    #endregion
                }

                pinVM.Rotation += rotAngle;
            }
        }
    }
}
