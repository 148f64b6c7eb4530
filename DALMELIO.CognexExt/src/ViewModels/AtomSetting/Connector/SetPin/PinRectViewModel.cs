/*
 * View model for one pin's rectangular region in the set-pin editor. Its bindable properties read
 * and write straight through to the wrapped PinParameter, its ROI and its search parameters, and
 * most setters raise a change notification only when the value really changes. Drag gestures are
 * not applied here; they are raised as Resized, Translated and Rotated events for a subscriber to
 * act on. GetTransform builds the WPF matrix that draws the rectangle, and the Notify methods
 * refresh bindings after Pin has been changed without going through the setters.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using BlobResult = DALMELIO.Models.Base.Specific.DLSetPin.BlobResult;
using PinResult = DALMELIO.Models.Base.Specific.DLSetPin.PinResult;
using SearchPinMethod = DALMELIO.Models.Base.Specific.DLSetPin.SearchPinMethod;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    public class PinRectViewModel : ViewModel
    {
        private ICogTransform2D _mat;
        #region [Ctor]
        public PinRectViewModel(PinParameter pin, PinRowViewModel rowVM, ICogTransform2D mat)
        {
            Mat = mat;
            Pin = pin;
            RowVM = rowVM;
        }
        #endregion

        #region Property
        #region Binding
        public string Name => Pin.Name;
        /// <summary>
        /// Also raises Name so that bindings reread Pin.Name after the index changes.
        /// </summary>
        public int Index { get => Pin.Index; set { if (Pin.Index == value) return; Pin.Index = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(Name)); } }
        public double CenterX { get => Pin.ROI.CenterX; set { if (Pin.ROI.CenterX == value) return; Pin.ROI.CenterX = value; RaisePropertyChanged(); } }
        public double CenterY { get => Pin.ROI.CenterY; set { if (Pin.ROI.CenterY == value) return; Pin.ROI.CenterY = value; RaisePropertyChanged(); } }
        public double Width { get => Pin.ROI.Width; set { if (Pin.ROI.Width == value) return; Pin.ROI.Width = value; RaisePropertyChanged(); } }
        public double Height { get => Pin.ROI.Height; set { if (Pin.ROI.Height == value) return; Pin.ROI.Height = value; RaisePropertyChanged(); } }
        public double Rotation { get => Pin.ROI.Rotation; set { if (Pin.ROI.Rotation == value) return; Pin.ROI.Rotation = value; RaisePropertyChanged(); } }
        public double Skew { get => Pin.ROI.Skew; set { if (Pin.ROI.Skew == value) return; Pin.ROI.Skew = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Any change to a pin's selection, whether selecting or deselecting, sets the owning row's
        /// Selected to true.
        /// </summary>
        public bool Selected { get => Pin.Selected; set { if (Pin.Selected == value) return; Pin.Selected = value; RowVM.Selected = true; RaisePropertyChanged(); } }
        public bool Locked { get => Pin.Locked; set { if (Pin.Locked == value) return; Pin.Locked = value; RaisePropertyChanged(); } }
        public bool Combined { get => Pin.Combined; set { if (Pin.Combined == value) return; Pin.Combined = value; RaisePropertyChanged(); } }
        public int IndexInRow { get => Pin.IndexInRow; set { if (Pin.IndexInRow == value) return; Pin.IndexInRow = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Has no equality check, so every assignment raises a notification, even with the same
        /// transform.
        /// </summary>
        public ICogTransform2D Mat { get => _mat; set { _mat = value; RaisePropertyChanged(); } }

        public PinParameter Pin { get; }
        public PinRowViewModel RowVM { get; }
        public PinResult Status { get => Pin.Status; set { if (Pin.Status == value) return; Pin.Status = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Replaces the whole SearchParam object, so Method and BlobResult, which read from it, are
        /// raised too; PMAlignPatternName and SearchMaxPatternName are not.
        /// </summary>
        public SearchParam Params { get => Pin.Params; set { Pin.Params = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(Method)); RaisePropertyChanged(nameof(BlobResult)); } }
        public string PMAlignPatternName { get => Pin.Params.PMAlignPatternName; set { if (Pin.Params.PMAlignPatternName == value) return; Pin.Params.PMAlignPatternName = value; RaisePropertyChanged(); } }
        public string SearchMaxPatternName { get => Pin.Params.SearchMaxPatternName; set { if (Pin.Params.SearchMaxPatternName == value) return; Pin.Params.SearchMaxPatternName = value; RaisePropertyChanged(); } }
        public SearchPinMethod Method { get => Pin.Params.Method; set { if (Pin.Params.Method == value) return; Pin.Params.Method = value; RaisePropertyChanged(); } }
        public BlobResult BlobResult { get => Pin.Params.BlobResult; set { if (Pin.Params.BlobResult == value) return; Pin.Params.BlobResult = value; RaisePropertyChanged(); } }
        public string ErrorMessage { get => Pin.ErrorMessage; set { if (Pin.ErrorMessage == value) return; Pin.ErrorMessage = value; RaisePropertyChanged(); } }
        #endregion

        #region Binding Source
        /// <summary>
        /// Rebuilt on every read, with one entry per enum value, each labelled by the translation
        /// key Atom.SetPin. followed by the value's name.
        /// </summary>
        public Dictionary<SearchPinMethod, string> ProcessMethodDic => Enum.GetValues(typeof(SearchPinMethod)).Cast<SearchPinMethod>()
        .ToDictionary(x => x, x => TranslateHelper.Translate($"Atom.SetPin.{x}"));
        public Dictionary<BlobResult, string> BlobResultDic => Enum.GetValues(typeof(BlobResult)).Cast<BlobResult>()
        .ToDictionary(x => x, x => TranslateHelper.Translate($"Atom.SetPin.{x}"));
        #endregion
        #endregion

        #region Event
        public delegate void ResizeRectDelegate(PinRectViewModel sender, ResizeDirection direction, double deltaX, double deltaY);
        public event ResizeRectDelegate Resized;
        public delegate void TranslateDelegate(PinRectViewModel sender, double deltaX, double deltaY);
        public event TranslateDelegate Translated;
        public delegate void RotateDelegate(PinRectViewModel sender, double deltaRotation);
        public event RotateDelegate Rotated;
        #endregion

        #region Public Method
        /// <summary>
        /// These only raise events; with no subscriber the drag is ignored and the ROI stays as it
        /// is.
        /// </summary>
        public void ResizeDragDelta(ResizeDirection direction, double deltaX, double deltaY) => Resized?.Invoke(this, direction, deltaX, deltaY);
        public void RotateDragDelta(double deltaRotation) => Rotated?.Invoke(this, deltaRotation);
        public void TranslateDragDelta(double deltaX, double deltaY) => Translated?.Invoke(this, deltaX, deltaY);

        public void SetROI()
        {
            // The window is bound to this view model and registered with the interop service only
            // while the popup service shows it; both links are cleared as soon as ShowWindow
            // returns.
            EditPinROIWindow window = new EditPinROIWindow();

            window.DataContext = this;
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorEditPinROIWindow = window;
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            popupService.ShowWindow(WindowType.ConnectorEditPinROIWindow);
            service.ConnectorEditPinROIWindow = null;
            window.DataContext = null;
        }

        public Matrix GetTransform()
        {
            // Starts from identity; each WPF Matrix call appends a step, so the skew and flip
            // apply before the rotation.
            Matrix transform = Matrix.Identity;
            // A Skew in (-90, 90] is drawn as a shear by its negation with no flip; for example,
            // Skew 30 shears by -30 degrees. Any value outside that range, such as 120 or exactly
            // -90, shears by the value itself and mirrors Y.
            if (Skew > -90 && Skew <= 90)
            {
                transform.Skew(-Skew, 0);
                transform.Scale(1, 1);
            }
            else
            {
                transform.Skew(Skew, 0);
                transform.Scale(1, -1);
            }
            // Rotation is about (Width/2, Height/2), the rectangle's own centre in its local
            // coordinates; a 40 by 20 rectangle with Rotation 15 turns 15 degrees about (20, 10).
            transform.RotateAt(Rotation, Width / 2, Height / 2);
            return transform;
        }
        /// <summary>
        /// These two methods and NotifyLayoutChanged only raise PropertyChanged; they are for when
        /// Pin was changed directly and bindings must reread it.
        /// </summary>
        public void NotifySelectedChanged() => RaisePropertyChanged(nameof(Selected));
        public void NotifyStatusChanged() => RaisePropertyChanged(nameof(Status));
        public void NotifyLayoutChanged()
        {
            // Covers the indices, Mat and the ROI geometry; Name, Selected, Status and the search
            // parameters are not refreshed here.
            RaisePropertyChanged(nameof(Index));
            RaisePropertyChanged(nameof(IndexInRow));
            RaisePropertyChanged(nameof(Mat));
            RaisePropertyChanged(nameof(CenterX));
            RaisePropertyChanged(nameof(CenterY));
            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));
            RaisePropertyChanged(nameof(Rotation));
            RaisePropertyChanged(nameof(Skew));
        }
        #endregion
    }
}
