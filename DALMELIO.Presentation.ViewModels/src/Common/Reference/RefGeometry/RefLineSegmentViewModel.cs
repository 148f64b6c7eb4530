/*
 * Binds a line segment's reference model to an editable segment shape through four item view
 * models for the start and end coordinates. An edit in an item goes straight to the matching shape
 * coordinate. Pose changes of the shape flow back into the items' custom values for each
 * coordinate that has no reference in the setting. A change of reference mode on any item
 * recomputes whether the shape may be edited by mouse. Each coordinate has its own re-entry flag,
 * and the write-back has one shared flag.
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
    public class RefLineSegmentViewModel : RefGeometryViewModel
    {
        /// <summary>
        /// One re-entry flag per coordinate item, set only while that item's handler writes into
        /// the shape.
        /// </summary>
        private bool _isRefChangingStartX = false;
        private bool _isRefChangingStartY = false;
        private bool _isRefChangingEndX = false;
        private bool _isRefChangingEndY = false;
        /// <summary>
        /// Guards UpdateToRefGeometry against a nested call while custom values are being written.
        /// </summary>
        private bool _isGeometryChanging = false;

        public RefLineSegmentViewModel(IAtom atom, DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefLineSegment refLineSegment) : base(atom, refLineSegment)
        {

        }

        /// <summary>
        /// Typed views over the base model and shape; each is null when the object is of another
        /// type.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefLineSegment RefLineSegment => RefGeometry as DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefLineSegment;
        public VPLineSegmentViewModel LineSegmentVM => GeometryVM as VPLineSegmentViewModel;

        public RefItemControlViewModel StartXVM { get; private set; }
        public RefItemControlViewModel StartYVM { get; private set; }
        public RefItemControlViewModel EndXVM { get; private set; }
        public RefItemControlViewModel EndYVM { get; private set; }

        /// <summary>
        /// Called from the base constructor before the shape exists. The four items are added in
        /// the order start X, start Y, end X, end Y, none with a lower bound, and each Tip is
        /// chosen once from the item's reference mode.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            this.StartXVM = new AtomRefItemControlViewModel(Atom, Setting, RefLineSegment.StartX)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.StartX",
                Tip = RefLineSegment.StartX.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
            StartXVM.RefItemChanged += StartXChanged;
            Items.Add(StartXVM);
            this.StartYVM = new AtomRefItemControlViewModel(Atom, Setting, RefLineSegment.StartY)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.StartY",
                Tip = RefLineSegment.StartY.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
            StartYVM.RefItemChanged += StartYChanged;
            Items.Add(StartYVM);
            this.EndXVM = new AtomRefItemControlViewModel(Atom, Setting, RefLineSegment.EndX)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.EndX",
                Tip = RefLineSegment.EndX.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
            EndXVM.RefItemChanged += EndXChanged;
            Items.Add(EndXVM);
            this.EndYVM = new AtomRefItemControlViewModel(Atom, Setting, RefLineSegment.EndY)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.EndY",
                Tip = RefLineSegment.EndY.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
            EndYVM.RefItemChanged += EndYChanged;
            Items.Add(EndYVM);
        }

        /// <summary>
        /// A reference-mode change recomputes EnableEditROI from all four coordinates, so the shape
        /// stays locked while any one is referenced. A value change copies the item value to the
        /// shape's start X, with a null Value becoming 0.
        /// </summary>
        private void StartXChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingStartX) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    // The flag makes a nested StartXChanged raised while the shape updates return
                    // at once instead of writing again.
                    _isRefChangingStartX = true;
                    LineSegmentVM.StartX = Convert.ToDouble(StartXVM.Value);
                    _isRefChangingStartX = false;
                    break;
            }
        }

        /// <summary>
        /// Same as StartXChanged, for the start Y coordinate.
        /// </summary>
        private void StartYChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingStartY) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingStartY = true;
                    LineSegmentVM.StartY = Convert.ToDouble(StartYVM.Value);
                    _isRefChangingStartY = false;
                    break;
            }
        }

        /// <summary>
        /// Same as StartXChanged, for the end X coordinate.
        /// </summary>
        private void EndXChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingEndX) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingEndX = true;
                    LineSegmentVM.EndX = Convert.ToDouble(EndXVM.Value);
                    _isRefChangingEndX = false;
                    break;
            }
        }

        /// <summary>
        /// Same as StartXChanged, for the end Y coordinate.
        /// </summary>
        private void EndYChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingEndY) return;
            switch (mode)
            {
                case RefChangeMode.Reference:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingEndY = true;
                    LineSegmentVM.EndY = Convert.ToDouble(EndYVM.Value);
                    _isRefChangingEndY = false;
                    break;
            }
        }

        /// <summary>
        /// Handlers come off first; base.OnClean then cleans the items and the shape.
        /// </summary>
        protected override void OnClean()
        {
            this.StartXVM.RefItemChanged -= StartXChanged;
            this.StartYVM.RefItemChanged -= StartYChanged;
            this.EndXVM.RefItemChanged -= EndXChanged;
            this.EndYVM.RefItemChanged -= EndYChanged;
            base.OnClean();
        }

         /// <summary>
         /// Builds the shape from the model's geometry; ROI editing is off from the start when any
         /// coordinate has a reference.
         /// </summary>
         protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            VPLineSegmentViewModel lineSegmentVM = new VPLineSegmentViewModel(
                this.RefGeometry.ToGeometry() as VPLineSegment)
            { EnableEditROI = !HasReference() };
            return lineSegmentVM;
        }


        /// <summary>
        /// Runs after each pose change of the shape and after FitToRect. A coordinate with a
        /// reference in the setting keeps it, and the rest take the shape's value. Example: a
        /// segment moved to (10, 20)-(110, 20) with EndX referenced stores 10, 20 and 20 and leaves
        /// EndX to its source.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            if (_isGeometryChanging) return;
            _isGeometryChanging = true;
            if (!Setting.ContainsReference(RefLineSegment.StartX))
                RefLineSegment.StartX.CustomValue = LineSegmentVM.StartX;
            if (!Setting.ContainsReference(RefLineSegment.StartY))
                RefLineSegment.StartY.CustomValue = LineSegmentVM.StartY;
            if (!Setting.ContainsReference(RefLineSegment.EndX))
                RefLineSegment.EndX.CustomValue = LineSegmentVM.EndX;
            if (!Setting.ContainsReference(RefLineSegment.EndY))
                RefLineSegment.EndY.CustomValue = LineSegmentVM.EndY;
            // Reset so the next pose change can write back again.
            _isGeometryChanging = false;
        }

        protected override void UpdateToGeometry()
        {
            LineSegmentVM.StartX = Convert.ToDouble(StartXVM.Value);
            LineSegmentVM.StartY = Convert.ToDouble(StartYVM.Value);
            LineSegmentVM.EndX = Convert.ToDouble(EndXVM.Value);
            LineSegmentVM.EndY = Convert.ToDouble(EndYVM.Value);
        }

        /// <summary>
        /// True when any coordinate is referenced in the setting or is in reference mode;
        /// evaluation stops at the first true.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefLineSegment.StartX) || RefLineSegment.StartX.IsReferenceMode ||
                   Setting.ContainsReference(RefLineSegment.StartY) || RefLineSegment.StartY.IsReferenceMode ||
                   Setting.ContainsReference(RefLineSegment.EndX) || RefLineSegment.EndX.IsReferenceMode ||
                   Setting.ContainsReference(RefLineSegment.EndY) || RefLineSegment.EndY.IsReferenceMode;
        }
    }
}
