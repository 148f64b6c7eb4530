/*
 * Edits a point region geometry (position, width, height and a region mode) through
 * reference-aware settings and keeps the settings and the region view model in step.
 * InitializeSettingItems creates and subscribes one control per numeric setting and adds them to
 * Items in X, Y, width, height order. Value changes from a control are copied onto the region view
 * model. For X and Y, a reference change also decides whether the ROI may be edited by hand.
 * UpdateToRefGeometry writes the region back only into unreferenced settings, UpdateToGeometry
 * pushes all values plus the mode onto the region, and OnClean removes the handlers.
 */
using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry
{
    public class RefPointRegionViewModel : RefGeometryViewModel
    {

        #region Members

        /// <summary>
        /// Each flag is set only while that item's value is written onto the region. A repeat
        /// change event for the same item during the write returns immediately.
        /// </summary>
        private bool _isRefChangingX;
        private bool _isRefChangingY;
        private bool _isRefChangingWidth;
        private bool _isRefChangingHeight;

        #endregion


        #region Constructors

        public RefPointRegionViewModel(IAtom atom, RefPointRegion refPoint) : base(atom, refPoint)
        {

        }

        #endregion


        #region Properties

        public RefPointRegion RefPointRegion => RefGeometry as RefPointRegion;

        public VPPointRegionViewModel PointRegionVM => GeometryVM as VPPointRegionViewModel;

        public RefItemControlViewModel XVM { get; private set; }

        public RefItemControlViewModel YVM { get; private set; }

        public RefItemControlViewModel WidthVM { get; private set; }

        public RefItemControlViewModel HeightVM { get; private set; }

        /// <summary>
        /// The mode is stored on the model, not here. Setting the same value again returns before
        /// any notification. Otherwise the model is updated, the region view model follows if it
        /// already exists, and both a property change and a pose change are raised.
        /// </summary>
        public PointRegionMode Mode
        {
            get { return RefPointRegion.Mode; }
            set
            {
                if (RefPointRegion.Mode == value)
                {
                    return;
                }

                RefPointRegion.Mode = value;
                // The geometry view model may not exist yet; UpdateToGeometry also copies Mode
                // onto it.
                if(PointRegionVM != null)
                {
                    PointRegionVM.Mode = value;
                }
                RaisePropertyChanged(nameof(Mode));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Each control shows three decimals and gets the no-drag tip when its own item is in
        /// reference mode at creation time.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            XVM = new AtomRefItemControlViewModel(Atom, Setting, RefPointRegion.X)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.X",
                Tip = RefPointRegion.X.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            XVM.RefItemChanged += XChanged;
            Items.Add(XVM);

            YVM = new AtomRefItemControlViewModel(Atom, Setting, RefPointRegion.Y)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.Y",
                Tip = RefPointRegion.Y.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            YVM.RefItemChanged += YChanged;
            Items.Add(YVM);

            WidthVM = new AtomRefItemControlViewModel(Atom, Setting, RefPointRegion.Width)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.Width",
                Tip = RefPointRegion.Width.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            WidthVM.RefItemChanged += WidthChanged;
            Items.Add(WidthVM);

            HeightVM = new AtomRefItemControlViewModel(Atom, Setting, RefPointRegion.Height)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.Height",
                Tip = RefPointRegion.Height.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            HeightVM.RefItemChanged += HeightChanged;
            Items.Add(HeightVM);
        }

        private void XChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingX)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingX = true;
                        PointRegionVM.X = Convert.ToDouble(XVM.Value);
                        _isRefChangingX = false;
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
        /// Same pattern as XChanged, applied to Y.
        /// </summary>
        private void YChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingY)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingY = true;
                        PointRegionVM.Y = Convert.ToDouble(YVM.Value);
                        _isRefChangingY = false;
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
        /// In Value mode this sets the region width. A reference change falls through to the empty
        /// branch, so ROI editing is not re-evaluated from here.
        /// </summary>
        private void WidthChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingWidth)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingWidth = true;
                        PointRegionVM.Width = Convert.ToDouble(WidthVM.Value);
                        _isRefChangingWidth = false;
                        break;
                    }
                case RefChangeMode.Reference:
                default:
                    {
                        break;
                    }
            }

        }

        /// <summary>
        /// Only value changes are handled, and the region height follows the converted control
        /// value.
        /// </summary>
        private void HeightChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingHeight)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingHeight = true;
                        PointRegionVM.Height = Convert.ToDouble(HeightVM.Value);
                        _isRefChangingHeight = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Detaches the four handlers before the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            XVM.RefItemChanged -= XChanged;
            YVM.RefItemChanged -= YChanged;
            WidthVM.RefItemChanged -= WidthChanged;
            HeightVM.RefItemChanged -= HeightChanged;

            base.OnClean();
        }

        /// <summary>
        /// Builds the region geometry from the model. ROI editing starts locked if any of the four
        /// settings is referenced.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            return new VPPointRegionViewModel(RefGeometry.ToGeometry() as VPPointRegion)
            {
                EnableEditROI = !HasReference(),
            };
        }

        /// <summary>
        /// Referenced settings keep their source. For example, with Width referenced, a resized
        /// region updates X, Y and Height, but Width's custom value is left unchanged. Mode is not
        /// written here because the Mode setter already stores it on the model.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            if (!Setting.ContainsReference(RefPointRegion.X))
            {
                RefPointRegion.X.CustomValue = PointRegionVM.X;
            }

            if (!Setting.ContainsReference(RefPointRegion.Y))
            {
                RefPointRegion.Y.CustomValue = PointRegionVM.Y;
            }

            if (!Setting.ContainsReference(RefPointRegion.Width))
            {
                RefPointRegion.Width.CustomValue = PointRegionVM.Width;
            }

            if (!Setting.ContainsReference(RefPointRegion.Height))
            {
                RefPointRegion.Height.CustomValue = PointRegionVM.Height;
            }

        }

        /// <summary>
        /// Copies the four control values onto the region, then the model's mode. This brings a
        /// region created before a Mode change up to date.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            PointRegionVM.X = Convert.ToDouble(XVM.Value);
            PointRegionVM.Y = Convert.ToDouble(YVM.Value);
            PointRegionVM.Width = Convert.ToDouble(WidthVM.Value);
            PointRegionVM.Height = Convert.ToDouble(HeightVM.Value);

            PointRegionVM.Mode = Mode;
        }

        /// <summary>
        /// Returns true when any of X, Y, Width or Height is bound by a setting reference or is in
        /// reference mode.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefPointRegion.X) || RefPointRegion.X.IsReferenceMode ||
                Setting.ContainsReference(RefPointRegion.Y) || RefPointRegion.Y.IsReferenceMode ||
                Setting.ContainsReference(RefPointRegion.Width) || RefPointRegion.Width.IsReferenceMode ||
                Setting.ContainsReference(RefPointRegion.Height) || RefPointRegion.Height.IsReferenceMode;
        }

        #endregion
    }
}
