/*
 * Presents a rectangular ROI whose X, Y, Width and Height are setting controls bound to the
 * matching RefRect items and mirrored to a VPRectViewModel. A control value change is pushed into
 * the rectangle view model under a per-item guard flag. UpdateToRefGeometry copies the rectangle
 * back into items that Setting does not reference, and UpdateToGeometry copies every control value
 * into the rectangle. HasReference, checked at creation and on each reference-mode change, decides
 * whether the ROI can be edited. InitializeSettingItems must run before OnClean, which
 * dereferences the controls it creates.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;

using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

public class RefRectViewModel:RefGeometryViewModel
{
    /// <summary>
    /// Each flag is true only while its handler assigns to RectVM, so a nested change for the same
    /// coordinate during that assignment returns early.
    /// </summary>
    private bool _isRefChangingX;
    private bool _isRefChangingY;
    private bool _isRefChangingWidth;
    private bool _isRefChangingHeight;
    /// <summary>
    /// Used only by UpdateToRefGeometry here, to make a nested call during its CustomValue writes
    /// return at once.
    /// </summary>
    private bool _isGeometryChanging;

    public RefRectViewModel(IAtom atom, RefRect refRect) : base(atom, refRect)
    {}

    /// <summary>
    /// Null when RefGeometry is not a RefRect; the members below apply ! to it.
    /// </summary>
    public RefRect? RefRect => RefGeometry as RefRect;

    public VPRectViewModel? RectVM  => GeometryVM as VPRectViewModel;
    /// <summary>
    /// Assigned in InitializeSettingItems; until then these hold null despite the non-nullable
    /// type.
    /// </summary>
    public RefItemControlViewModel XVM { get; private set; } = null!;
    public RefItemControlViewModel YVM { get; private set; } = null!;
    public RefItemControlViewModel WidthVM { get; private set; } = null!;
    public RefItemControlViewModel HeightVM { get; private set; } = null!;
    /// <summary>
    /// Builds the controls in X, Y, Width, Height order, which is also their order in Items. The
    /// position items have no lower bound, while the size items are bounded below by 0.
    /// </summary>
    protected override void InitializeSettingItems()
    {
        // The Tip key is chosen once here from the item's reference mode and is not updated by
        // XChanged.
        XVM = new AtomRefItemControlViewModel(Atom, Setting, RefRect!.X)
        {
            DecimalDigit = 3,Description = "Atom.Algorithm2D.X",
            Tip = RefRect.X.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        XVM.RefItemChanged += XChanged;
        Items.Add(XVM);

        YVM = new AtomRefItemControlViewModel(Atom, Setting, RefRect.Y)
        {
            DecimalDigit = 3,Description = "Atom.Algorithm2D.Y",
            Tip = RefRect.Y.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        YVM.RefItemChanged += YChanged;
        Items.Add(YVM);

        WidthVM = new AtomRefItemControlViewModel(Atom, Setting, RefRect.Width)
        {
            DecimalDigit = 3,MinValue = 0, Description = "Atom.Algorithm2D.Width",
            Tip = RefRect.Width.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        WidthVM.RefItemChanged += WidthChanged;
        Items.Add(WidthVM);

        HeightVM = new AtomRefItemControlViewModel(Atom, Setting, RefRect.Height)
        {
            DecimalDigit = 3, MinValue = 0,Description = "Atom.Algorithm2D.Height",
            Tip = RefRect.Height.IsReferenceMode?"Atom.Algorithm2D.ROI.NODrag":string.Empty
        };
        HeightVM.RefItemChanged += HeightChanged;
        Items.Add(HeightVM);
    }
    /// <summary>
    /// A Reference-mode change only recomputes ROI editability. A Value change converts Value to
    /// double and assigns it to RectVM.X; other modes are ignored.
    /// </summary>
    private void XChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingX)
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
                _isRefChangingX = true;
                RectVM!.X = Convert.ToDouble(XVM.Value);
                _isRefChangingX = false;
                break;
            }
        }
    }
    private void YChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingY)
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
                _isRefChangingY = true;
                RectVM!.Y = Convert.ToDouble(YVM.Value);
                _isRefChangingY = false;
                break;
            }
        }
    }
    /// <summary>
    /// The control's MinValue of 0 is the only lower bound here; the converted width is passed to
    /// RectVM unchanged.
    /// </summary>
    private void WidthChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingWidth)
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
                _isRefChangingWidth = true;
                RectVM!.Width = Convert.ToDouble(WidthVM.Value);
                _isRefChangingWidth = false;
                break;
            }
        }
    }
    private void HeightChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        if (_isRefChangingHeight)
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
                _isRefChangingHeight = true;
                RectVM!.Height = Convert.ToDouble(HeightVM.Value);
                _isRefChangingHeight = false;
                break;
            }
        }
    }
    /// <summary>
    /// Unsubscribes all four handlers before base cleanup so later item changes do not touch
    /// RectVM.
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
    /// EnableEditROI starts false whenever any rectangle item is already referenced.
    /// </summary>
    protected override VPGeometryViewModel CreateGeometryViewModel()
    {
        return new VPRectViewModel((RefGeometry.ToGeometry() as VPRect)!)
        {
            EnableEditROI = !HasReference()
        };
    }
    /// <summary>
    /// Copies the rectangle's values into CustomValue only for items not referenced by Setting.
    /// Example: with only X referenced, Y, Width and Height take the rectangle's values and X keeps
    /// its source.
    /// </summary>
    protected override void UpdateToRefGeometry()
    {
        if (_isGeometryChanging)
        {
            return;
        }

        _isGeometryChanging = true;
        if (!Setting!.ContainsReference(RefRect!.X))
        {
            RefRect.X.CustomValue = RectVM!.X;
        }
        if (!Setting.ContainsReference(RefRect.Y))
        {
            RefRect.Y.CustomValue = RectVM!.Y;
        }
        if (!Setting.ContainsReference(RefRect.Width))
        {
            RefRect.Width.CustomValue = RectVM!.Width;
        }
        if (!Setting.ContainsReference(RefRect.Height))
        {
            RefRect.Height.CustomValue = RectVM!.Height;
        }
        _isGeometryChanging = false;
    }
    /// <summary>
    /// Reads Value from all four controls, whether referenced or not, and assigns them to RectVM in
    /// order X, Y, Width, Height.
    /// </summary>
    protected override void UpdateToGeometry()
    {
        RectVM!.X = Convert.ToDouble(XVM.Value);
        RectVM.Y = Convert.ToDouble(YVM.Value);
        RectVM.Width = Convert.ToDouble(WidthVM.Value);
        RectVM.Height = Convert.ToDouble(HeightVM.Value);
    }
    /// <summary>
    /// Looks only at the four rectangle items and is true when any is listed as a reference in
    /// Setting or is in reference mode. ROI editing stays enabled only when all eight checks are
    /// false.
    /// </summary>
    protected override bool HasReference()
    {
        return Setting!.ContainsReference(RefRect!.X) ||
               RefRect.X.IsReferenceMode ||
               Setting.ContainsReference(RefRect.Y) ||
               RefRect.Y.IsReferenceMode ||
               Setting.ContainsReference(RefRect.Width) ||
               RefRect.Width.IsReferenceMode ||
               Setting.ContainsReference(RefRect.Height)||
               RefRect.Height.IsReferenceMode;
	}
}
