/*
 * Exposes one pin's model values for data binding: each property reads and writes straight through
 * to the PinParameter, its ROI or its Params, and raises a change notification. Most setters
 * return early when the value is unchanged, so an equal write raises no notification. Drag
 * gestures enter through the three DragDelta methods, which only raise events; the owning row view
 * model handles Resized and Rotated and edits the geometry back through these setters.
 * GetTransform turns the pin's skew and rotation into a matrix the row uses to map resize deltas,
 * and the Notify methods re-raise notifications after the model changed elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class PinRectViewModel : ViewModel
    {
        /// <summary>
        /// Stores the model pin, the owning row and the transform; PinRowViewModel's constructors
        /// and UpdatePins pass the row itself as rowVM.
        /// </summary>
        public PinRectViewModel(PinParameter pin, PinRowViewModel rowVM, VPTransform mat)
        {
            Mat = mat;
            Pin = pin;
            RowVM = rowVM;
        }

        public string Name => Pin.Name;

        public int Index
        {
            get => Pin.Index;
            set
            {
                if (Pin.Index == value) return;
                Pin.Index = value;
                RaisePropertyChanged();
                // Name is raised too, so bindings to it re-read Pin.Name after the index changes.
                RaisePropertyChanged("Name");
            }
        }

        public double CenterX
        {
            get => Pin.ROI.CenterX;
            set
            {
                // The geometry setters write into Pin.ROI, so each change from the row's drag
                // handlers lands in the model at once; a zero delta leaves the value equal and
                // raises nothing.
                if (Pin.ROI.CenterX == value) return;
                Pin.ROI.CenterX = value;
                RaisePropertyChanged();
            }
        }

        public double CenterY
        {
            get => Pin.ROI.CenterY;
            set
            {
                if (Pin.ROI.CenterY == value) return;
                Pin.ROI.CenterY = value;
                RaisePropertyChanged();
            }
        }

        public double Width
        {
            get => Pin.ROI.Width;
            set
            {
                if (Pin.ROI.Width == value) return;
                Pin.ROI.Width = value;
                RaisePropertyChanged();
            }
        }

        public double Height
        {
            get => Pin.ROI.Height;
            set
            {
                if (Pin.ROI.Height == value) return;
                Pin.ROI.Height = value;
                RaisePropertyChanged();
            }
        }

        public double Rotation
        {
            get => Pin.ROI.Rotation;
            set
            {
                if (Pin.ROI.Rotation == value) return;
                Pin.ROI.Rotation = value;
                RaisePropertyChanged();
            }
        }

        public double Skew
        {
            get => Pin.ROI.Skew;
            set
            {
                if (Pin.ROI.Skew == value) return;
                Pin.ROI.Skew = value;
                RaisePropertyChanged();
            }
        }

        public bool Selected
        {
            get => Pin.Selected;
            set
            {
                if (Pin.Selected == value) return;
                Pin.Selected = value;
                RowVM.Selected = true;
                RaisePropertyChanged();
            }
        }

        public bool Locked
        {
            get => Pin.Locked;
            set
            {
                if (Pin.Locked == value) return;
                Pin.Locked = value;
                RaisePropertyChanged();
            }
        }

        public bool Combined
        {
            get => Pin.Combined;
            set
            {
                if (Pin.Combined == value) return;
                Pin.Combined = value;
                RaisePropertyChanged();
            }
        }

        public int IndexInRow
        {
            get => Pin.IndexInRow;
            set
            {
                if (Pin.IndexInRow == value) return;
                Pin.IndexInRow = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the model-backed properties, Mat lives only in this view model and always raises
        /// a notification, even for the same instance; PinRowViewModel.Mat pushes its value to
        /// every pin.
        /// </summary>
        private VPTransform _mat;
        public VPTransform Mat
        {
            get => _mat;
            set
            {
                _mat = value;
                RaisePropertyChanged();
            }
        }

        public PinParameter Pin { get; }
        public PinRowViewModel RowVM { get; }

        public PinResult Status
        {
            get => Pin.Status;
            set
            {
                if (Pin.Status == value) return;
                Pin.Status = value;
                RaisePropertyChanged();
            }
        }

        public SearchParam Params
        {
            get => Pin.Params;
            set
            {
                // Replacing the whole Params object has no equality check and also raises Method
                // and BlobResult, which read through Params; the two pattern-name properties are
                // not re-raised.
                Pin.Params = value;
                RaisePropertyChanged();
                RaisePropertyChanged("Method");
                RaisePropertyChanged("BlobResult");
            }
        }

        public string PMAlignPatternName
        {
            get => Pin.Params.PMAlignPatternName;
            set
            {
                if (Pin.Params.PMAlignPatternName == value) return;

                Pin.Params.PMAlignPatternName = value;
                RaisePropertyChanged();
            }
        }

        public string SearchMaxPatternName
        {
            get => Pin.Params.SearchMaxPatternName;
            set
            {
                if (Pin.Params.SearchMaxPatternName == value) return;

                Pin.Params.SearchMaxPatternName = value;
                RaisePropertyChanged();
            }
        }

        public SearchPinMethod Method
        {
            get => Pin.Params.Method;
            set
            {
                if (Pin.Params.Method == value) return;
                Pin.Params.Method = value;
                RaisePropertyChanged();
            }
        }

        public BlobResult BlobResult
        {
            get => Pin.Params.BlobResult;
            set
            {
                if (Pin.Params.BlobResult == value) return;
                Pin.Params.BlobResult = value;
                RaisePropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => Pin.ErrorMessage;
            set
            {
                if (Pin.ErrorMessage == value) return;
                Pin.ErrorMessage = value;
                RaisePropertyChanged();
            }
        }

        public Dictionary<SearchPinMethod, string> ProcessMethodDic
        {
            get
            {
                // A new dictionary is built on every read: each enum value maps to the text
                // Translate returns for the key Atom.SetPin.{value}, so a member named X looks up
                // Atom.SetPin.X.
                return (System.Enum.GetValues(typeof(SearchPinMethod)) as SearchPinMethod[])
                    .ToDictionary(x => x, x => string.Format("Atom.SetPin.{0}", x).Translate());
            }
        }

        public Dictionary<BlobResult, string> BlobResultDic
        {
            get
            {
                return (System.Enum.GetValues(typeof(BlobResult)) as BlobResult[])
                    .ToDictionary(x => x, x => string.Format("Atom.SetPin.{0}", x).Translate());
            }
        }



        public delegate void ResizeRectDelegate(PinRectViewModel sender, ResizeDirection direction, double deltaX, double deltaY);
        public event ResizeRectDelegate Resized;

        /// <summary>
        /// Only raises Resized with the raw drag deltas; with no subscriber nothing changes, and
        /// the row's handler does the clamping and centre shift.
        /// </summary>
        public void ResizeDragDelta(ResizeDirection direction, double deltaX, double deltaY)
        {
            Resized?.Invoke(this, direction, deltaX, deltaY);
        }

        public delegate void TranslateDelegate(PinRectViewModel sender, double deltaX, double deltaY);
        public event TranslateDelegate Translated;

        public delegate void RotateDelegate(PinRectViewModel sender, double deltaRotation);
        public event RotateDelegate Rotated;

        public void RotateDragDelta(double deltaRotation)
        {
            Rotated?.Invoke(this, deltaRotation);
        }

        /// <summary>
        /// Raises Translated without touching the geometry; a subscriber has to apply the move.
        /// </summary>
        public void TranslateDragDelta(double deltaX, double deltaY)
        {
            Translated?.Invoke(this, deltaX, deltaY);
        }

        public void SetROI()
        {

        }

        /// <summary>
        /// WPF appends each operation, so the skew is applied first, then the scale, then the
        /// rotation about the local centre (Width/2, Height/2). For Skew in (-90, 90] the x-skew
        /// angle is negated and the scale is identity; outside that range the skew keeps its sign
        /// and the y axis is flipped. Transforming a Vector ignores the matrix offset, so only skew
        /// and rotation shape the resize deltas the row maps through it; e.g. Skew 0 and Rotation
        /// 90 map (2, 0) to (0, 2).
        /// </summary>
        public Matrix GetTransform()
        {
            var transform = Matrix.Identity;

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
            transform.RotateAt(Rotation, Width / 2, Height / 2);
            return transform;
        }

        /// <summary>
        /// The Notify methods raise notifications without changing any value, for when the model
        /// was edited directly; PinRowViewModel calls NotifyStatusChanged and NotifyLayoutChanged
        /// on each of its pins.
        /// </summary>
        public void NotifySelectedChanged()
        {
            RaisePropertyChanged("Selected");
        }

        public void NotifyStatusChanged()
        {
            RaisePropertyChanged("Status");
        }

        /// <summary>
        /// Re-raises the index, transform and ROI properties, but not Selected, Status or the
        /// Params members.
        /// </summary>
        public void NotifyLayoutChanged()
        {
            RaisePropertyChanged("Index");
            RaisePropertyChanged("IndexInRow");
            RaisePropertyChanged("Mat");
            RaisePropertyChanged("CenterX");
            RaisePropertyChanged("CenterY");
            RaisePropertyChanged("Width");
            RaisePropertyChanged("Height");
            RaisePropertyChanged("Rotation");
            RaisePropertyChanged("Skew");
        }
    }

}
