/*
 * Drives the settings panel for a caliper line segment, adding a caliper count, a rectangle width,
 * a search length and a mirror flag to the base line segment fields. Each field editor raises
 * RefItemChanged, and its handler either re-checks the drag lock (a link changed) or pushes the
 * typed value into the on-screen shape. UpdateToRefGeometry copies shape values back into the
 * stored settings, and UpdateToGeometry copies field values into the shape. Both share one
 * re-entry guard. InitializeSettingItems must run before any handler, UpdateToGeometry or OnClean,
 * because those read the editors it creates.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;

using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
/// <summary>
/// Adds caliper fields to the line segment panel. The mirror flag is a plain property and cannot be
/// linked.
/// </summary>
public class RefCaliperLineSegmentViewModel : RefLineSegmentViewModel
{
    /// <summary>
    /// Per-field guards are raised only around the write into the shape, so that field's handler
    /// ignores the shape's echo of the same value.
    /// </summary>
    private bool _isRefChangingCount;
    private bool _isRefChangingRectWidth;
    private bool _isRefChangingRectHeight;

    /// <summary>
    /// Shared by both update directions, so a shape write made inside one direction cannot start
    /// the other half-way.
    /// </summary>
    private bool _isGeometryChanging;

    public RefCaliperLineSegmentViewModel(IAtom atom, RefCaliperLineSegment refCaliperLine) : base(atom, refCaliperLine)
    {
    }

    public RefCaliperLineSegment? RefCaliperLineSegment => RefGeometry as RefCaliperLineSegment;
    public VPCaliperLineSegmentViewModel? CaliperLineSegmentVM => GeometryVM as VPCaliperLineSegmentViewModel;
    /// <summary>
    /// These start as null! and are only assigned in InitializeSettingItems; OnClean and
    /// UpdateToGeometry dereference them without a check.
    /// </summary>
    public RefItemControlViewModel CountVM { get; private set; } = null!;
    public RefItemControlViewModel RectWidthVM { get; private set; } = null!;
    public RefItemControlViewModel RectHeightVM { get; private set; } = null!;

    /// <summary>
    /// The flag is stored first, then listeners are told the pose changed, and only then is the
    /// shape updated. The equality check stops the shape's echo from raising these events again.
    /// </summary>
    public bool CaliperMirror
    {
        get => RefCaliperLineSegment!.CaliperMirror;
        set
        {
            if (RefCaliperLineSegment!.CaliperMirror == value)
            {
                return;
            }

            RefCaliperLineSegment.CaliperMirror = value;
            RaisePropertyChanged(nameof(CaliperMirror));
            Notify(VPGemoetryChangeMode.Pose);
            CaliperLineSegmentVM!.CaliperMirror = value;
        }
    }

    protected override void InitializeSettingItems()
    {
        // The base fields are added first, so the caliper fields appear after them in Items.
        base.InitializeSettingItems();
        // At least 2 calipers on a segment, compared with 3 on an arc.
        CountVM = new AtomRefItemControlViewModel(Atom, Setting, RefCaliperLineSegment!.Count)
        {
            DecimalDigit = 0, MinValue = 2,
            Description = "Atom.Algorithm2D.CaliperCount",
            Tip = RefCaliperLineSegment.Count.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
        };
        // The tip is fixed when the editor is built; a later link change only alters the drag
        // lock, not this text.
        CountVM.RefItemChanged += CountChanged;
        Items.Add(CountVM);

        // Width and search length allow three decimals and no negative typed value, while count
        // allows whole numbers only.
        RectWidthVM =
            new AtomRefItemControlViewModel(Atom, Setting, RefCaliperLineSegment.RectWidth)
            {
                DecimalDigit = 3, MinValue = 0,
                Description = "Atom.Algorithm2D.CaliperWidth",
                Tip = RefCaliperLineSegment.RectWidth.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
        RectWidthVM.RefItemChanged += RectWidthChanged;
        Items.Add(RectWidthVM);

        RectHeightVM =
            new AtomRefItemControlViewModel(Atom, Setting, RefCaliperLineSegment.RectHeight)
            {
                DecimalDigit = 3, MinValue = 0,
                Description = "Atom.Algorithm2D.SearchLength",
                Tip = RefCaliperLineSegment.RectHeight.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty
            };
        RectHeightVM.RefItemChanged += RectHeightChanged;
        Items.Add(RectHeightVM);
    }

    private void CountChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingCount)
        {
            return;
        }

        // Modes other than Reference and Value fall through and do nothing.
        switch (mode)
        {
            case RefChangeMode.Reference:
                {
                    // The lock considers every field, including the base line segment fields, so
                    // unlinking this one field re-enables dragging only if nothing else is linked.
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                }
            case RefChangeMode.Value:
                {
                    _isRefChangingCount = true;
                    // Convert.ToInt32 rounds a double to the nearest even integer, so 2.5 becomes
                    // 2 and 3.5 becomes 4.
                    CaliperLineSegmentVM!.Count = Convert.ToInt32(CountVM.Value);
                    _isRefChangingCount = false;
                    break;
                }
        }
    }

    private void RectWidthChanged(object sender, RefChangeMode mode,
        DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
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
                    CaliperLineSegmentVM!.RectWidth = Convert.ToDouble(RectWidthVM.Value);
                    _isRefChangingRectWidth = false;
                    break;
                }
        }
    }

    private void RectHeightChanged(object sender, RefChangeMode mode,
        DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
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
                    CaliperLineSegmentVM!.RectHeight = Convert.ToDouble(RectHeightVM.Value);
                    _isRefChangingRectHeight = false;
                    break;
                }
        }
    }

    protected override void OnClean()
    {
        // The handlers are detached before the base cleanup so none of them runs against a
        // torn-down shape.
        CountVM.RefItemChanged -= CountChanged;
        RectWidthVM.RefItemChanged -= RectWidthChanged;
        RectHeightVM.RefItemChanged -= RectHeightChanged;

        base.OnClean();
    }

    protected override VPGeometryViewModel CreateGeometryViewModel()
    {
        // The shape is built from the stored settings, and its drag lock comes from the same link
        // check that the handlers use.
        return new VPCaliperLineSegmentViewModel((RefGeometry.ToGeometry() as VPCaliperLineSegment)!)
        {
            EnableEditROI = !HasReference()
        };
    }

    protected override void UpdateToRefGeometry()
    {
        // The base copy runs before the guard check, so base fields are still written on a
        // re-entrant call; only the caliper part is skipped.
        base.UpdateToRefGeometry();
        if (_isGeometryChanging)
        {
            return;
        }

        _isGeometryChanging = true;

        // A field held by a setting reference is skipped, so dragging never replaces a link with a
        // typed value.
        if (!Setting!.ContainsReference(RefCaliperLineSegment!.Count))
        {
            RefCaliperLineSegment.Count.CustomValue = CaliperLineSegmentVM!.Count;
        }

        if (!Setting.ContainsReference(RefCaliperLineSegment.RectWidth))
        {
            RefCaliperLineSegment.RectWidth.CustomValue = CaliperLineSegmentVM!.RectWidth;
        }

        if (!Setting.ContainsReference(RefCaliperLineSegment.RectHeight))
        {
            RefCaliperLineSegment.RectHeight.CustomValue = CaliperLineSegmentVM!.RectHeight;
        }

        // Mirror is always copied because it cannot be linked; the value is read from the shape.
        RefCaliperLineSegment.CaliperMirror = CaliperLineSegmentVM!.CaliperMirror;

        _isGeometryChanging = false;
    }

    protected override void UpdateToGeometry()
    {
        // If the shape setters below lead back into UpdateToRefGeometry, the raised guard makes
        // that call skip its caliper part. This stops partly updated shape values from being
        // written into the settings.
        base.UpdateToGeometry();
        if (_isGeometryChanging)
        {
            return;
        }

        _isGeometryChanging = true;
        // All three values come from the editors, so a linked field supplies its resolved value
        // rather than the stored custom one.
        CaliperLineSegmentVM!.Count = Convert.ToInt32(CountVM.Value);
        CaliperLineSegmentVM.RectWidth = Convert.ToDouble(RectWidthVM.Value);
        CaliperLineSegmentVM.RectHeight = Convert.ToDouble(RectHeightVM.Value);
        // Keeps the shape's mirror matching the stored flag when the whole shape is refreshed.
        CaliperLineSegmentVM.CaliperMirror = CaliperMirror;
        _isGeometryChanging = false;
    }

    /// <summary>
    /// The mirror flag is left out because it can never be linked, so it never locks dragging.
    /// </summary>
    protected override bool HasReference()
    {
        // A field counts as linked if it is in reference mode or the setting holds a reference to
        // it. For example, a setting reference to RectWidth alone returns true and locks dragging.
        return base.HasReference() ||
               RefCaliperLineSegment!.Count.IsReferenceMode ||
               Setting!.ContainsReference(RefCaliperLineSegment.Count) ||
               RefCaliperLineSegment.RectWidth.IsReferenceMode ||
               Setting.ContainsReference(RefCaliperLineSegment.RectWidth) ||
               RefCaliperLineSegment.RectHeight.IsReferenceMode ||
               Setting.ContainsReference(RefCaliperLineSegment.RectHeight);
    }
}
