/*
 * Turns edits in the number boxes of a pin-rectangle editor window into relative moves, resizes
 * and rotations applied through the rectangle's row view model. Each handler drops the event if
 * the old or new value is NaN or infinite, then passes only the difference NewValue - OldValue.
 * Center X and Y translate the bound pin alone, while width, height and rotation go to row-wide
 * calls. A flag raised around each translate call makes the rotation handler ignore rotation value
 * changes that fire while a translation is running.
 */
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;
using System.Windows;
using DALMELIO.Presentation.Controls.CustomControls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Interaction logic for EditPinROIWindow.xaml
    /// </summary>
    public partial class EditPinROIWindow : Window
    {
        /// <summary>
        /// True only while a Translate call from a center handler is running, so
        /// numRotation_ValueChanged can tell those changes apart from user edits.
        /// </summary>
        private bool _isChangedFromTranslate;

        public EditPinROIWindow()
        {
            InitializeComponent();
        }

        private void numCenterX_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            // A non-finite old or new value gives no usable difference, so the edit is dropped
            // rather than passing NaN or infinity into the row.
            if (double.IsNaN(e.OldValue) || double.IsInfinity(e.OldValue) || double.IsNaN(e.NewValue) || double.IsInfinity(e.NewValue))
            {
                return;
            }
            _isChangedFromTranslate = true;
            if (DataContext is PinRectViewModel pinRect)
            {
                // The move is relative: if center X goes from 10 to 12.5, the pin is translated by
                // (2.5, 0).
                pinRect.RowVM.Translate(pinRect, e.NewValue - e.OldValue, 0);
            }
            else
            {
                // Only the center X handler also accepts the PinRectViewModel type from the
                // Presentation namespace, and it moves that pin the same way.
                if (DataContext is DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin.PinRectViewModel pinRectVm)
                {
                    pinRectVm.RowVM.Translate(pinRectVm, e.NewValue - e.OldValue, 0);
                }

            }
            _isChangedFromTranslate = false;
        }

        private void numCenterY_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            if (double.IsNaN(e.OldValue) || double.IsInfinity(e.OldValue) || double.IsNaN(e.NewValue) || double.IsInfinity(e.NewValue))
            {
                return;
            }
            _isChangedFromTranslate = true;
            if (DataContext is PinRectViewModel pinRect)
            {
                // Only the vertical delta is passed, for example 4 to 1 gives (0, -3).
                pinRect.RowVM.Translate(pinRect, 0, e.NewValue - e.OldValue);
            }
            _isChangedFromTranslate = false;
        }

        private void numWidth_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            if (double.IsNaN(e.OldValue) || double.IsInfinity(e.OldValue) || double.IsNaN(e.NewValue) || double.IsInfinity(e.NewValue))
            {
                return;
            }
            if (DataContext is PinRectViewModel pinRect)
            {
                // Width changes go to ResizeAll on the row, so the same width delta is applied
                // through the row and not to this pin alone.
                pinRect.RowVM.ResizeAll(e.NewValue - e.OldValue, 0);
            }
        }

        private void numHeight_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            if (double.IsNaN(e.OldValue) || double.IsInfinity(e.OldValue) || double.IsNaN(e.NewValue) || double.IsInfinity(e.NewValue))
            {
                return;
            }
            if (DataContext is PinRectViewModel pinRect)
            {
                pinRect.RowVM.ResizeAll(0, e.NewValue - e.OldValue);
            }
        }

        private void numRotation_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            if (double.IsNaN(e.OldValue) || double.IsInfinity(e.OldValue) || double.IsNaN(e.NewValue) || double.IsInfinity(e.NewValue))
            {
                return;
            }
            // A rotation value change raised during a center translation must not be fed back as a
            // second rotation.
            if (_isChangedFromTranslate)
            {
                return;
            }
            if (DataContext is PinRectViewModel pinRect)
            {
                pinRect.RowVM.RotateAll(e.NewValue - e.OldValue);
            }
        }
    }
}
