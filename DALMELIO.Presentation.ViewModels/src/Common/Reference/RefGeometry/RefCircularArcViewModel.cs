/*
 * Extends the circle binding with start angle and angle span items for a circular arc, keeping the
 * centre and radius handling of the circle class. The item-building, write-back, write-to-shape
 * and reference-check overrides first run the circle version and then handle the two angles. As a
 * result, items appear as centre X, centre Y, radius, start angle, span. A reference on any of the
 * five fields locks ROI editing. The shape is replaced by an arc shape built from the model.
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
    public class RefCircularArcViewModel : RefCircleViewModel
    {
        /// <summary>
        /// Re-entry guards for the two angle items, each set only while its handler writes into the
        /// arc shape.
        /// </summary>
        private bool _isRefChangingStartAngle = false;
        private bool _isRefChangingAngleSpan = false;
        /// <summary>
        /// This class's own write-back guard; the circle class keeps a separate private one, so
        /// each level guards only its own part of UpdateToRefGeometry.
        /// </summary>
        private bool _isGeometryChanging = false;

        public RefCircularArcViewModel(IAtom atom, DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefCircularArc refCircular) : base(atom, refCircular)
        {

        }

        public DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefCircularArc RefCircularArc => RefGeometry as DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefCircularArc;
        public VPCircularArcViewModel CircularArcVM => GeometryVM as VPCircularArcViewModel;

        public RefItemControlViewModel StartAngleVM { get; private set; }
        public RefItemControlViewModel AngleSpanVM { get; private set; }

        /// <summary>
        /// Calling the base first builds the centre and radius items, so the angle items are
        /// appended after them in Items.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            StartAngleVM = new AtomRefItemControlViewModel(Atom, Setting, RefCircularArc.StartAngle)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.StartAngle",
                Tip = RefCircularArc.StartAngle.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
            StartAngleVM.RefItemChanged += StartAngleChanged;
            Items.Add(StartAngleVM);

            AngleSpanVM = new AtomRefItemControlViewModel(Atom, Setting, RefCircularArc.AngleSpan)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.AngleSpan",
                Tip = RefCircularArc.AngleSpan.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
            AngleSpanVM.RefItemChanged += AngleSpanChanged;
            Items.Add(AngleSpanVM);
        }

        /// <summary>
        /// Same scheme as the circle handlers: a reference-mode change re-evaluates ROI editing
        /// across all five fields, and a value change sets the arc's start angle, with a null Value
        /// becoming 0.
        /// </summary>
        private void StartAngleChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingStartAngle) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingStartAngle = true;
                    this.CircularArcVM.StartAngle = Convert.ToDouble(this.StartAngleVM.Value);
                    _isRefChangingStartAngle = false;
                    break;
            }
        }

        /// <summary>
        /// A new span value is written to the arc shape; unlike the radius, the span item is given
        /// no lower bound.
        /// </summary>
        private void AngleSpanChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingAngleSpan) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingAngleSpan = true;
                    this.CircularArcVM.AngleSpan = Convert.ToDouble(this.AngleSpanVM.Value);
                    _isRefChangingAngleSpan = false;
                    break;
            }
        }

        /// <summary>
        /// Detaches the angle handlers, then lets the circle class detach its own and clean up.
        /// </summary>
        protected override void OnClean()
        {
            this.StartAngleVM.RefItemChanged -= StartAngleChanged;
            this.AngleSpanVM.RefItemChanged -= AngleSpanChanged;
            base.OnClean();
        }

        /// <summary>
        /// Overrides the circle shape with an arc shape built from the model, locked for ROI
        /// editing when any of the five fields has a reference.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            VPCircularArcViewModel circularArcVM =
                new VPCircularArcViewModel((this.RefGeometry.ToGeometry() as  VPCircularArc) )
                 { EnableEditROI = !HasReference() };
            return circularArcVM;
        }

        protected override void UpdateToRefGeometry()
        {
            // The circle fields are written back first, under the circle class's guard; the angle
            // fields follow under this class's guard. Example: an unreferenced arc moved to start
            // angle 30 and span 90 stores 30 and 90 as custom values.
            base.UpdateToRefGeometry();
            if (_isGeometryChanging) return;
            _isGeometryChanging = true;
            if (!Setting.ContainsReference(RefCircularArc.StartAngle))
                RefCircularArc.StartAngle.CustomValue = CircularArcVM.StartAngle;
            if (!Setting.ContainsReference(RefCircularArc.AngleSpan))
                RefCircularArc.AngleSpan.CustomValue = CircularArcVM.AngleSpan;
            _isGeometryChanging = false;
        }

        /// <summary>
        /// Same order as the write-back: centre and radius first, then the two angles.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            base.UpdateToGeometry();
            CircularArcVM.StartAngle = Convert.ToDouble(this.StartAngleVM.Value);
            CircularArcVM.AngleSpan = Convert.ToDouble(this.AngleSpanVM.Value);
        }

        /// <summary>
        /// Short-circuits on the circle fields, so the angle fields are checked only when none of
        /// those has a reference.
        /// </summary>
        protected override bool HasReference()
        {
            return base.HasReference() ||
                   Setting.ContainsReference(RefCircularArc.StartAngle) || RefCircularArc.StartAngle.IsReferenceMode ||
                   Setting.ContainsReference(RefCircularArc.AngleSpan) || RefCircularArc.AngleSpan.IsReferenceMode;
        }
    }
}
