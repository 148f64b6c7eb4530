/*
 * Extends the point-with-rotation reference editor with three more numeric settings (X scale, Y
 * scale and skew) and keeps them in step with a coordinate geometry view model.
 * InitializeSettingItems builds one item control per setting, subscribes to its change event and
 * adds it to Items after the base items. A value change in an item is pushed onto the coordinate
 * geometry, and a reference change recomputes whether the drawn ROI may still be edited by hand.
 * In the other direction, UpdateToRefGeometry copies geometry values back only into settings not
 * bound by a reference, and OnClean detaches the three handlers.
 */
using System;
using System.Xml.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry
{
    public class RefCoordinateViewModel : RefPointRViewModel
    {

        #region Members

        /// <summary>
        /// Each of these flags is set only while one item's value is pushed onto the geometry. A
        /// change event raised again for the same item during that assignment returns at once
        /// instead of recursing.
        /// </summary>
        private bool _isRefChangingScaleX;
        private bool _isRefChangingScaleY;
        private bool _isRefChangingSkew;
        /// <summary>
        /// Guards UpdateToGeometry against nested calls while it copies the three values onto the
        /// geometry.
        /// </summary>
        private bool _isGeometryChanging;

        /// <summary>
        /// Visibility of the scale and skew rows is kept in fields so that items created later in
        /// InitializeSettingItems start with the current choice.
        /// </summary>
        private bool _showScale = true;
        private bool _showSkew = true;

        #endregion


        #region Constructors

        public RefCoordinateViewModel(IAtom atom, RefCoordinate refCoordinate) : base(atom, refCoordinate)
        {

        }

        #endregion


        #region Properties

        public RefCoordinate RefCoordinate => RefGeometry as RefCoordinate;

        public VPCoordinateViewModel CoordinateVM => GeometryVM as VPCoordinateViewModel;

        public RefItemControlViewModel ScaleXVM { get; private set; }

        public RefItemControlViewModel ScaleYVM { get; private set; }

        public RefItemControlViewModel SkewVM { get; private set; }

        /// <summary>
        /// Stores the flag and applies it to both scale rows at once. The setter dereferences
        /// ScaleXVM and ScaleYVM, so InitializeSettingItems must have run first.
        /// </summary>
        public bool ShowScale
        {
            get
            {
                return _showScale;
            }
            set
            {
                _showScale = value;
                ScaleXVM.IsVisible = value;
                ScaleYVM.IsVisible = value;
            }
        }

        /// <summary>
        /// Stores the flag and applies it to the skew row, which must already exist.
        /// </summary>
        public bool ShowSkew
        {
            get
            {
                return _showSkew;
            }
            set
            {
                _showSkew = value;
                SkewVM.IsVisible = value;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// The base items come first, so the scale and skew rows appear after them in Items. Each
        /// row shows three decimals and gets the no-drag tip when the inherited rotation item is in
        /// reference mode at creation time.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            ScaleXVM = new AtomRefItemControlViewModel(Atom, Setting, RefCoordinate.ScaleX)
            {
                IsVisible = _showScale,
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.ScaleX",
                Tip = RefPointR.Rotation.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            ScaleXVM.RefItemChanged += ScaleXChanged;
            Items.Add(ScaleXVM);

            ScaleYVM = new AtomRefItemControlViewModel(Atom, Setting, RefCoordinate.ScaleY)
            {
                IsVisible = _showScale,
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.ScaleY",
                Tip = RefPointR.Rotation.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            ScaleYVM.RefItemChanged += ScaleYChanged;
            Items.Add(ScaleYVM);

            SkewVM = new AtomRefItemControlViewModel(Atom, Setting, RefCoordinate.Skew)
            {
                IsVisible = _showSkew,
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.Skew",
                Tip = RefPointR.Rotation.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            SkewVM.RefItemChanged += SkewChanged;
            Items.Add(SkewVM);
        }

        private void ScaleXChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingScaleX)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingScaleX = true;
                        CoordinateVM.ScaleX = Convert.ToDouble(ScaleXVM.Value);
                        _isRefChangingScaleX = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        /// <summary>
        /// Same pattern as ScaleXChanged, applied to the Y scale.
        /// </summary>
        private void ScaleYChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingScaleY)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingScaleY = true;
                        CoordinateVM.ScaleY = Convert.ToDouble(ScaleYVM.Value);
                        _isRefChangingScaleY = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        /// <summary>
        /// Same pattern as ScaleXChanged, applied to the skew.
        /// </summary>
        private void SkewChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingSkew)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingSkew = true;
                        CoordinateVM.Skew = Convert.ToDouble(SkewVM.Value);
                        _isRefChangingSkew = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        /// <summary>
        /// Detaches the handlers attached in InitializeSettingItems before the base cleanup, so the
        /// item controls no longer call into this view model.
        /// </summary>
        protected override void OnClean()
        {
            ScaleXVM.RefItemChanged -= ScaleXChanged;
            ScaleYVM.RefItemChanged -= ScaleYChanged;
            SkewVM.RefItemChanged -= SkewChanged;

            base.OnClean();
        }

        /// <summary>
        /// Builds the coordinate geometry from the model, with editing disabled from the start when
        /// any setting is already referenced.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            return new VPCoordinateViewModel(RefGeometry.ToGeometry() as Core.Geometry.VPCoordinate)
            {
                EnableEditROI = !HasReference(),
            };
        }

        /// <summary>
        /// The base copies the inherited values first. Only settings with no reference take the
        /// geometry's current value. For example, with Skew referenced, dragging updates ScaleX and
        /// ScaleY but leaves Skew's custom value as it was.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            base.UpdateToRefGeometry();

            if (!Setting.ContainsReference(RefCoordinate.ScaleX))
            {
                RefCoordinate.ScaleX.CustomValue = CoordinateVM.ScaleX;
            }

            if (!Setting.ContainsReference(RefCoordinate.ScaleY))
            {
                RefCoordinate.ScaleY.CustomValue = CoordinateVM.ScaleY;
            }

            if (!Setting.ContainsReference(RefCoordinate.Skew))
            {
                RefCoordinate.Skew.CustomValue = CoordinateVM.Skew;
            }
        }

        /// <summary>
        /// Runs the base copy first, then pushes all three item values onto the geometry under the
        /// guard flag.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            base.UpdateToGeometry();

            if (_isGeometryChanging)
            {
                return;
            }

            _isGeometryChanging = true;
            CoordinateVM.ScaleX = Convert.ToDouble(ScaleXVM.Value);
            CoordinateVM.ScaleY = Convert.ToDouble(ScaleYVM.Value);
            CoordinateVM.Skew = Convert.ToDouble(SkewVM.Value);
            _isGeometryChanging = false;
        }

        /// <summary>
        /// Returns true when any of the six settings is bound by a setting reference or is in
        /// reference mode. For example, Rotation alone in reference mode is enough to return true
        /// and lock ROI editing.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefCoordinate.X) || RefCoordinate.X.IsReferenceMode ||
                Setting.ContainsReference(RefCoordinate.Y) || RefCoordinate.Y.IsReferenceMode ||
                Setting.ContainsReference(RefCoordinate.Rotation) || RefCoordinate.Rotation.IsReferenceMode ||
                Setting.ContainsReference(RefCoordinate.ScaleX) || RefCoordinate.ScaleX.IsReferenceMode ||
                Setting.ContainsReference(RefCoordinate.ScaleY) || RefCoordinate.ScaleY.IsReferenceMode ||
                Setting.ContainsReference(RefCoordinate.Skew) || RefCoordinate.Skew.IsReferenceMode;

        }

        #endregion
    }
}
