/*
 * Presents the outcome of a blob run on a result page. UpdateResult pulls the BlobResult from the
 * parent's atom and announces ResultItems and Count, so bound lists refresh. Selection runs both
 * ways between the result table and the graphics in RecordVM.ResultGraphicsVMs. Picking a row
 * flags the graphic with the same ID, and a picked graphic is mapped back to its row through
 * OnSelectedPointChanged. The many Is...Visible flags let the view show a column only when the
 * blob setting holds a result filter of that type.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Blob;
using DALMELIO.Algorithm.Wrapper.Tool.Blob;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Blob;

public class AtomBlobResultPageViewModel : AtomAlgoSettingResultPageViewModel
{

    public AtomBlobResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
        : base(parent, resultRecordVM)
    {
        Description = "Atom.Algorithm2D.ResultData";
        VMType = AlgoPageViewModelType.ResultData;
    }

    public override string DataTemplateKey => "AtomAlgo.Blob.ResultPage.DataTemplate";

    /// <summary>
    /// Null until UpdateResult runs, and also null whenever the atom's result is not a BlobResult.
    /// ResultItems and Count both cope with that null.
    /// </summary>
    public BlobResult Result { get; private set; }

    public List<BlobSingleResult> ResultItems => Result?.Items;

    /// <summary>
    /// Falls back to 0 when there is no result or its Items list is null, so a binding can read it
    /// before the first run.
    /// </summary>
    public int Count
    {
        get
        {
            if (Result != null && Result.Items != null)
            {
                return Result.Items.Count;
            }

            return 0;
        }
    }

    private BlobSingleResult _selectedResult;
    /// <summary>
    /// Items选中项
    /// </summary>
    public BlobSingleResult SelectedResult
    {
        get => _selectedResult;
        set
        {
            _selectedResult = value;

            // Only a non-null selection changes the graphics. With a selected ID of 3 and graphics
            // with IDs 1, 3 and 5, graphic 3 becomes selected and 1 and 5 are cleared. Setting
            // null leaves every IsSelected flag as it was.
            foreach (VPGeometryViewModel item in RecordVM.ResultGraphicsVMs)
            {
                if (_selectedResult != null && _selectedResult.ID == item.ID)
                {
                    item.IsSelected = true;
                }
                else if (_selectedResult != null)
                {
                    item.IsSelected = false;
                }
            }

            // The notification is raised even when the same item is set again, since nothing
            // compares the old and new values before it.
            RaisePropertyChanged(nameof(SelectedResult));
        }
    }

    /// <summary>
    /// Each flag is recomputed on every read. It is true when the setting's ResultFilters list
    /// holds a filter of that type, whether or not that filter is switched on. This class raises no
    /// change notifications for these flags.
    /// </summary>
    public bool IsCircularityVisible => CheckIsFilterExist(BlobResultFilterType.Circularity);

    public bool IsChildNumberVisible => CheckIsFilterExist(BlobResultFilterType.ChildNumber);

    public bool IsExtentVisible => CheckIsFilterExist(BlobResultFilterType.Extent);

    public bool IsInertiaMinVisible => CheckIsFilterExist(BlobResultFilterType.InertiaMin);

    public bool IsInertiaMaxVisible => CheckIsFilterExist(BlobResultFilterType.InertiaMax);

    public bool IsInertiaXVisible => CheckIsFilterExist(BlobResultFilterType.InertiaX);

    public bool IsInertiaYVisible => CheckIsFilterExist(BlobResultFilterType.InertiaY);

    public bool IsMedianXVisible => CheckIsFilterExist(BlobResultFilterType.MedianX);

    public bool IsMedianYVisible => CheckIsFilterExist(BlobResultFilterType.MedianY);

    public bool IsImageBoundingBoxCenterXVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxCenterX);

    public bool IsImageBoundingBoxCenterYVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxCenterY);

    public bool IsImageBoundingBoxMinXVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxMinX);

    public bool IsImageBoundingBoxMaxXVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxMaxX);

    public bool IsImageBoundingBoxMinYVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxMinY);

    public bool IsImageBoundingBoxMaxYVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxMaxY);

    public bool IsImageBoundingBoxWidthVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxWidth);

    public bool IsImageBoundingBoxHeightVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxHeight);

    public bool IsImageBoundingBoxAspectVisible => CheckIsFilterExist(BlobResultFilterType.ImageBoundingBoxAspect);

    public bool IsBoundingBoxCenterXVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxCenterX);

    public bool IsBoundingBoxCenterYVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxCenterY);

    public bool IsBoundingBoxMinXVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxMinX);

    public bool IsBoundingBoxMaxXVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxMaxX);

    public bool IsBoundingBoxMinYVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxMinY);

    public bool IsBoundingBoxMaxYVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxMaxY);

    public bool IsBoundingBoxWidthVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxWidth);

    public bool IsBoundingBoxHeightVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxHeight);

    public bool IsBoundingBoxAspectVisible => CheckIsFilterExist(BlobResultFilterType.BoundingBoxAspect);

    public bool IsPrincipleBoundingBoxCenterXVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxCenterX);

    public bool IsPrincipleBoundingBoxCenterYVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxCenterY);

    public bool IsPrincipleBoundingBoxMinXVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxMinX);

    public bool IsPrincipleBoundingBoxMaxXVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxMaxX);

    public bool IsPrincipleBoundingBoxMinYVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxMinY);

    public bool IsPrincipleBoundingBoxMaxYVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxMaxY);

    public bool IsPrincipleBoundingBoxWidthVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxWidth);

    public bool IsPrincipleBoundingBoxHeightVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxHeight);

    public bool IsPrincipleBoundingBoxAspectVisible => CheckIsFilterExist(BlobResultFilterType.PrincipleBoundingBoxAspect);


    protected override void UpdateResult()
    {
        // Reads the result from the parent's atom rather than from the record. It then raises
        // ResultItems and Count because both derive from Result and have no setters of their own.
        Result = (Parent.Atom as AtomAlgoBase).Result as BlobResult;
        RaisePropertyChanged(nameof(ResultItems));
        RaisePropertyChanged(nameof(Count));
    }

    protected override void OnSelectedPointChanged(VPGeometryViewModel vm)
    {
        // Maps a picked graphic to the result item with the same ID. When none matches, or there
        // are no items, SelectedResult becomes null and the graphics' selection flags stay
        // untouched.
        SelectedResult = ResultItems?.FirstOrDefault(x => x.ID == vm.ID);
    }

    private bool CheckIsFilterExist(BlobResultFilterType filterType)
    {
        // Only the presence of a filter with that FilterType counts. Its WhetherFilter and
        // threshold values are not consulted.
        return (Parent.Setting as AtomBlobSetting).Parameter.ResultFilters.Any(x => x.FilterType == filterType);
    }


}
