/*
 * Extends the circular-arc reference view model with four caliper settings: count, rectangle
 * width, rectangle height and the inside-out flag. Each setting is an AtomRefItemControlViewModel
 * bound to the matching item of RefCaliperCircularArc. Edits flow both ways. A value change in a
 * control is pushed into the VPCaliperCircularArcViewModel. UpdateToRefGeometry copies geometry
 * values back into items that Setting does not reference, and UpdateToGeometry copies control
 * values into the geometry. Per-item flags and a shared _isGeometryChanging flag stop these paths
 * from re-entering each other, and HasReference decides whether the ROI may be edited.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;

using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

public class RefCaliperCircularArcViewModel:RefCircularArcViewModel
{
    /// <summary>
    /// Each _isRefChanging flag is true only while its handler writes into the geometry view model,
    /// so a nested change for the same item during that write returns early.
    /// </summary>
    private bool _isRefChangingCount;
    private bool _isRefChangingRectWidth;
    private bool _isRefChangingRectHeight;
    private bool _isRefChangingIsInsideOut;
    /// <summary>
    /// Shared by UpdateToRefGeometry and UpdateToGeometry: while either is copying, a nested call
    /// to either still runs its base step but then returns without copying.
    /// </summary>
    private bool _isGeometryChanging;

    public RefCaliperCircularArcViewModel(IAtom atom, RefCaliperCircularArc refCaliperCircularArc)
        : base(atom, refCaliperCircularArc)
    {}

    public RefCaliperCircularArc? RefCaliperCircularArc => RefGeometry as RefCaliperCircularArc;
    public VPCaliperCircularArcViewModel? CaliperCircularArcVM => GeometryVM as VPCaliperCircularArcViewModel;
    /// <summary>
    /// Assigned in InitializeSettingItems; null! only silences the nullable warning, so OnClean or
    /// the handlers must not run before initialization.
    /// </summary>
    public RefItemControlViewModel CountVM { get; private set; } = null!;
    public RefItemControlViewModel RectWidthVM { get; private set; } = null!;
    public RefItemControlViewModel RectHeightVM { get; private set; } = null!;
    public RefItemControlViewModel IsInsideOutVM { get; private set; } = null!;

    protected override void InitializeSettingItems()
    {
        // Base setup runs first, so anything it adds to Items comes before the caliper entries.
        base.InitializeSettingItems();
        // Count is configured as a whole number of at least 3. The Tip key is chosen once here
        // from the item's current reference mode, and the change handlers below never recompute
        // it.
        CountVM = new AtomRefItemControlViewModel(Atom, Setting, RefCaliperCircularArc!.Count)
        {
            DecimalDigit = 0, MinValue = 3,
            Description = "Atom.Algorithm2D.CaliperCount",
            Tip = RefCaliperCircularArc.Count.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        CountVM.RefItemChanged += CountChanged;
        Items.Add(CountVM);

        RectWidthVM = new AtomRefItemControlViewModel(Atom, Setting, RefCaliperCircularArc.RectWidth)
        {
            DecimalDigit = 3,MinValue = 0, Description = "Atom.Algorithm2D.CaliperWidth",
            Tip = RefCaliperCircularArc.RectWidth.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        RectWidthVM.RefItemChanged += RectWidthChanged;
        Items.Add(RectWidthVM);

        RectHeightVM = new AtomRefItemControlViewModel(Atom, Setting, RefCaliperCircularArc.RectHeight)
        {
            DecimalDigit = 3, MinValue = 0,Description = "Atom.Algorithm2D.SearchLength",
            Tip = RefCaliperCircularArc.RectHeight.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        RectHeightVM.RefItemChanged += RectHeightChanged;
        Items.Add(RectHeightVM);

        IsInsideOutVM = new AtomRefItemControlViewModel(Atom, Setting, RefCaliperCircularArc.IsInsideOut)
        {
            Description = "Atom.Algorithm2D.IsInsideOut",
            Tip = RefCaliperCircularArc.IsInsideOut.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty,
        };
        IsInsideOutVM.RefItemChanged += IsInsideOutChanged;
    }

    /// <summary>
    /// A Reference-mode change only recomputes whether the ROI may be edited. A Value change
    /// converts the control's Value to int and assigns it to the geometry with the guard raised;
    /// other modes are ignored. Convert.ToInt32 rounds a double to nearest with ties to even, so
    /// 4.5 gives 4 and 5.5 gives 6.
    /// </summary>
    private void CountChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingCount)
        {
            return;
        }
        switch (mode)
        {
            case RefChangeMode.Reference:
            {
                GeometryVM.EnableEditROI = !HasReference();
                break;
            }
            case RefChangeMode.Value:
            {
                _isRefChangingCount = true;
                CaliperCircularArcVM!.Count = Convert.ToInt32(CountVM.Value);
                _isRefChangingCount = false;
                break;
            }
        }
    }
    private void RectWidthChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingRectWidth)
        {
            return;
        }
        switch (mode)
        {
            case RefChangeMode.Reference:
            {
                GeometryVM.EnableEditROI = !HasReference();
                break;
            }
            case RefChangeMode.Value:
            {
                _isRefChangingRectWidth = true;
                CaliperCircularArcVM!.RectWidth = Convert.ToDouble(RectWidthVM.Value);
                _isRefChangingRectWidth = false;
                break;
            }
        }
    }
    /// <summary>
    /// Same pattern for the search rectangle height; a boxed int such as 20 converts to 20.0.
    /// </summary>
    private void RectHeightChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingRectHeight)
        {
            return;
        }
        switch (mode)
        {
            case RefChangeMode.Reference:
            {
                GeometryVM.EnableEditROI = !HasReference();
                break;
            }
            case RefChangeMode.Value:
            {
                _isRefChangingRectHeight = true;
                CaliperCircularArcVM!.RectHeight = Convert.ToDouble(RectHeightVM.Value);
                _isRefChangingRectHeight = false;
                break;
            }
        }
    }

    /// <summary>
    /// Same pattern for the inside-out flag; Convert.ToBoolean accepts a bool or a string such as
    /// "True", and turns null into false.
    /// </summary>
    private void IsInsideOutChanged(object sender, RefChangeMode mode,
        DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingIsInsideOut)
        {
            return;
        }
        switch (mode)
        {
            case RefChangeMode.Reference:
            {
                GeometryVM.EnableEditROI = !HasReference();
                break;
            }
            case RefChangeMode.Value:
            {
                _isRefChangingIsInsideOut = true;
                CaliperCircularArcVM!.IsInsideOut = Convert.ToBoolean(IsInsideOutVM.Value);
                _isRefChangingIsInsideOut = false;
                break;
            }
        }
    }
    /// <summary>
    /// Detaches the four handlers before base cleanup, so later changes on the item controls no
    /// longer reach this view model.
    /// </summary>
    protected override void OnClean()
    {
        CountVM.RefItemChanged -= CountChanged;
        RectWidthVM.RefItemChanged -= RectWidthChanged;
        RectHeightVM.RefItemChanged -= RectHeightChanged;
        IsInsideOutVM.RefItemChanged -= IsInsideOutChanged;
        base.OnClean();
    }
    /// <summary>
    /// EnableEditROI starts from HasReference, so an arc whose base or caliper items are already
    /// referenced opens with ROI editing off.
    /// </summary>
    protected override VPGeometryViewModel CreateGeometryViewModel()
    {
        return new VPCaliperCircularArcViewModel((RefGeometry.ToGeometry() as VPCaliperCircularArc)!)
        {
            EnableEditROI = !HasReference()
        };
    }
    /// <summary>
    /// Writes the geometry's caliper values into CustomValue only for items that Setting does not
    /// reference, so referenced items keep their source. Example: if only RectWidth is referenced,
    /// Count, RectHeight and IsInsideOut take the geometry's values and RectWidth is left as it is.
    /// </summary>
    protected override void UpdateToRefGeometry()
    {
        base.UpdateToRefGeometry();
        if (_isGeometryChanging)
        {
            return;
        }

        _isGeometryChanging = true;

        if (!Setting!.ContainsReference(RefCaliperCircularArc!.Count))
        {
            RefCaliperCircularArc.Count.CustomValue = CaliperCircularArcVM!.Count;
        }
        if (!Setting.ContainsReference(RefCaliperCircularArc.RectWidth))
        {
            RefCaliperCircularArc.RectWidth.CustomValue = CaliperCircularArcVM!.RectWidth;
        }
        if (!Setting.ContainsReference(RefCaliperCircularArc.RectHeight))
        {
            RefCaliperCircularArc.RectHeight.CustomValue = CaliperCircularArcVM!.RectHeight;
        }
        if (!Setting.ContainsReference(RefCaliperCircularArc.IsInsideOut))
        {
            RefCaliperCircularArc.IsInsideOut.CustomValue = CaliperCircularArcVM!.IsInsideOut;
        }
        _isGeometryChanging = false;
    }
    /// <summary>
    /// Reads Value from all four controls regardless of reference state and assigns them to the
    /// geometry in order: count, width, height, inside-out.
    /// </summary>
    protected override void UpdateToGeometry()
    {
        base.UpdateToGeometry();
        if (_isGeometryChanging)
        {
            return;
        }

        _isGeometryChanging = true;
        CaliperCircularArcVM!.Count = Convert.ToInt32(CountVM.Value);
        CaliperCircularArcVM.RectWidth = Convert.ToDouble(RectWidthVM.Value);
        CaliperCircularArcVM.RectHeight = Convert.ToDouble(RectHeightVM.Value);
        CaliperCircularArcVM.IsInsideOut = Convert.ToBoolean(IsInsideOutVM.Value);
        _isGeometryChanging = false;
    }
    /// <summary>
    /// True if the base arc reports a reference, or if any caliper item is in reference mode or
    /// listed as a reference in Setting. The chain stops at the first true term.
    /// </summary>
    protected override bool HasReference()
    {
        return base.HasReference() ||
               RefCaliperCircularArc!.Count.IsReferenceMode ||
               Setting!.ContainsReference(RefCaliperCircularArc.Count) ||
               RefCaliperCircularArc.RectWidth.IsReferenceMode ||
               Setting.ContainsReference(RefCaliperCircularArc.RectWidth) ||
               RefCaliperCircularArc.RectHeight.IsReferenceMode ||
               Setting.ContainsReference(RefCaliperCircularArc.RectHeight) ||
               RefCaliperCircularArc.IsInsideOut.IsReferenceMode ||
               Setting.ContainsReference(RefCaliperCircularArc.IsInsideOut);
    }
}
