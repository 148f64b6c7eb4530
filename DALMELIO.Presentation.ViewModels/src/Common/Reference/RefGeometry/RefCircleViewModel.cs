/*
 * Binds a circle's reference model to an editable circle shape through three item view models for
 * centre X, centre Y and radius. A value typed into an item goes straight onto the shape. A pose
 * change of the shape, reported by the base class, is written back into the custom values of items
 * that have no reference in the atom's setting. A reference on any of the three fields turns off
 * ROI editing of the shape. Per-field flags stop a write from bouncing back into the handler that
 * made it.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry
{
    public class RefCircleViewModel : RefGeometryViewModel
    {
        /// <summary>
        /// Re-entry guards, one per item: each is set while its handler writes that item's value
        /// into the shape, so a nested RefItemChanged for the same item returns at once.
        /// </summary>
        private bool _isRefChangingX = false;
        private bool _isRefChangingY = false;
        private bool _isRefChangingRadius = false;
        /// <summary>
        /// Guards UpdateToRefGeometry, so a call that starts while custom values are being written
        /// does nothing until the first pass ends.
        /// </summary>
        private bool _isGeometryChanging = false;

        public RefCircleViewModel(IAtom atom, DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefCircle refCircle) : base(atom, refCircle)
        {

        }

        /// <summary>
        /// Typed views over the base model and shape; each is null when the underlying object is
        /// not of that type.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefCircle RefCircle => RefGeometry as DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefCircle;
        public VPCircleViewModel CircleVM => GeometryVM as VPCircleViewModel;

        public RefItemControlViewModel CenterXVM { get; private set; }
        public RefItemControlViewModel CenterYVM { get; private set; }
        public RefItemControlViewModel RadiusVM { get; private set; }

        /// <summary>
        /// Runs from the base constructor before GeometryVM exists, so the handlers are only
        /// attached here, not run. Each Tip is fixed once, from the item's reference mode at this
        /// moment.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            CenterXVM = new AtomRefItemControlViewModel(Atom, Setting, RefCircle.CenterX)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.CenterX",
                Tip = RefCircle.CenterX.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            this.CenterXVM.RefItemChanged += CenterXChanged;
            Items.Add(this.CenterXVM);

            CenterYVM = new AtomRefItemControlViewModel(Atom, Setting, RefCircle.CenterY)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.CenterY",
                Tip = RefCircle.CenterY.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            this.CenterYVM.RefItemChanged += CenterYChanged;
            Items.Add(this.CenterYVM);

            // Only the radius gets a lower bound of 0; the centre items have none.
            RadiusVM = new AtomRefItemControlViewModel(Atom, Setting, RefCircle.Radius)
            {
                DecimalDigit = 3,
                MinValue = 0,
                Description = "Atom.Algorithm2D.Radius",
                Tip = RefCircle.Radius.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            this.RadiusVM.RefItemChanged += RadiusChanged;
            Items.Add(this.RadiusVM);
        }

        /// <summary>
        /// A reference-mode change only re-evaluates whether the shape may be edited by mouse; a
        /// value change copies the item's value onto the shape, with a null Value converting to 0.
        /// </summary>
        private void CenterXChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingX) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    // The flag is raised around the write, so if setting CenterX on the shape
                    // leads back here through the shape's events, the nested call returns instead
                    // of writing again.
                    _isRefChangingX = true;
                    this.CircleVM.CenterX = Convert.ToDouble(this.CenterXVM.Value);
                    _isRefChangingX = false;
                    break;
            }
        }

        private void CenterYChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingY) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingY = true;
                    this.CircleVM.CenterY = Convert.ToDouble(this.CenterYVM.Value);
                    _isRefChangingY = false;
                    break;
            }
        }

        private void RadiusChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingRadius) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingRadius = true;
                    this.CircleVM.Radius = Convert.ToDouble(this.RadiusVM.Value);
                    _isRefChangingRadius = false;
                    break;
            }
        }

        /// <summary>
        /// Detaches this class's handlers first; base.OnClean then cleans and clears the items and
        /// the shape.
        /// </summary>
        protected override void OnClean()
        {
            this.CenterXVM.RefItemChanged -= CenterXChanged;
            this.CenterYVM.RefItemChanged -= CenterYChanged;
            this.RadiusVM.RefItemChanged -= RadiusChanged;
            base.OnClean();
        }

        /// <summary>
        /// ROI editing starts disabled when any of the three fields already has a reference.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            return new VPCircleViewModel((RefGeometry.ToGeometry() as VPCircle)) { EnableEditROI = !HasReference() };
        }

        /// <summary>
        /// Copies the shape's centre and radius into each item's custom value, skipping items whose
        /// value comes from a reference in the setting. Example: after the shape moves to centre
        /// (50, 80) with CenterY referenced, CenterX becomes 50, Radius takes the shape's radius
        /// and CenterY keeps its source.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            if (_isGeometryChanging) return;
            _isGeometryChanging = true;
            if (!Setting.ContainsReference(RefCircle.CenterX))
                RefCircle.CenterX.CustomValue = CircleVM.CenterX;
            if (!Setting.ContainsReference(RefCircle.CenterY))
                RefCircle.CenterY.CustomValue = CircleVM.CenterY;
            if (!Setting.ContainsReference(RefCircle.Radius))
                RefCircle.Radius.CustomValue = CircleVM.Radius;
            _isGeometryChanging = false;
        }

        /// <summary>
        /// Pushes all three item values onto the shape with no reference check, the reverse of
        /// UpdateToRefGeometry.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            CircleVM.CenterX = Convert.ToDouble(this.CenterXVM.Value);
            CircleVM.CenterY = Convert.ToDouble(this.CenterYVM.Value);
            CircleVM.Radius = Convert.ToDouble(this.RadiusVM.Value);
        }

        /// <summary>
        /// True when any field is referenced in the setting or merely switched to reference mode;
        /// for example, CenterX in reference mode with no reference chosen yet still counts.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefCircle.CenterX) || RefCircle.CenterX.IsReferenceMode ||
                                      Setting.ContainsReference(RefCircle.CenterY) || RefCircle.CenterY.IsReferenceMode ||
                   Setting.ContainsReference(RefCircle.Radius) || RefCircle.Radius.IsReferenceMode;
        }
    }
}
