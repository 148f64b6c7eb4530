/*
 * Builds the settings window for the blob atom. The constructor adds a histogram record and a
 * binary image record next to the base records. It then adds the ROI, parameter, result, graphics
 * display and operator run result pages in that order and opens on the ROI page. Display
 * checkboxes write straight into the setting and redraw the result record. After each run, AtomRan
 * rebuilds the two extra records from the atom, and OnClean cleans every page before the base
 * cleanup.
 */
using DALMELIO.Algorithm.Models.Blob;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Blob;

internal class AtomBlobSettingViewModel : AtomAlgoSettingViewModelBase
{
    private AtomAlgoSettingPageViewModel _roiPageVM;
    private AtomAlgoSettingPageViewModel _paremeterPageVM;
    private AtomAlgoSettingPageViewModel _resultPageVM;
    private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

    private VPRecordViewModel _histogramRecordVM;
    private VPRecordViewModel _binaryImageRecordVM;

    public AtomBlobSettingViewModel(AtomBlob atom): base(atom)
    {
        // The histogram record goes in at index 1 of the record list, while the binary image
        // record is appended at the end.
        _histogramRecordVM = new VPRecordViewModel(Atom, ((AtomBlob)Atom).CreateHistogramRecord(), true);
        RecordsVM.InsertRecordVM(1, _histogramRecordVM);

        _binaryImageRecordVM = new VPRecordViewModel(Atom, ((AtomBlob)Atom).CreateBinaryImageRecord(), true);
        RecordsVM.AddRecordVM(_binaryImageRecordVM);

        // CreateROIPage is virtual and is called during this constructor. An override therefore
        // runs before its own class's constructor body and must not depend on fields set there.
        _roiPageVM = CreateROIPage();
        PageVMs.Add(_roiPageVM);
        _paremeterPageVM = new AtomBlobParameterPageViewModel(this, Setting.Parameter);
        PageVMs.Add(_paremeterPageVM);
        _resultPageVM = new AtomBlobResultPageViewModel(this, ResultRecordVM);
        PageVMs.Add(_resultPageVM);
        _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
        // Each checkbox pairs a setter with a getter. The setter stores the flag and calls
        // UpdateResultRecord to redraw, and the getter reads the current flag back from the
        // setting.
        _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Blob.ShowMassCenter", (v) => { Setting.ShowMassCenter = v; UpdateResultRecord(); }, () => Setting.ShowMassCenter));        _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Blob.ShowContour", (v) => { Setting.ShowContour = v; UpdateResultRecord(); }, () => Setting.ShowContour));        _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Blob.ShowBlob", (v) => { Setting.ShowBlob = v; UpdateResultRecord(); }, () => Setting.ShowBlob));        _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Blob.ShowHole", (v) => { Setting.ShowHole = v; UpdateResultRecord(); }, () => Setting.ShowHole));        _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.Blob.ShowROI", (v) => { Setting.ShowROI = v; UpdateResultRecord(); }, () => Setting.ShowROI));
        // Unlike the display flags above, RefineBinaryImage is a parameter value and is stored
        // without redrawing the result record.
        _showGraphicPageVM.ResultImageItems.Add(new CheckBoxHeaderViewModel("Atom.Blob.RefineBinaryImage", v => Setting.Parameter.RefineBinaryImage = v, () => Setting.Parameter.RefineBinaryImage));
        PageVMs.Add(_showGraphicPageVM);
        AddOperatorRunResultPageToPages();
        
        SelectedPageVM = _roiPageVM;
    }

    public AtomBlobSetting Setting => (AtomBlobSetting)base.Setting;

    public override DALMELIO.Presentation.ViewModels.AtomSetting.AtomSettingWindowSize WindowSize => DALMELIO.Presentation.ViewModels.AtomSetting.AtomSettingWindowSize.WithGraphics;

    protected virtual AtomAlgoSettingPageViewModel CreateROIPage()
    {
        return new AtomAlgoSettingROIPageViewModel(this);
    }

    protected override void InitializeSettingItems()
    {
    }

    protected override void CreateROIVM()
    {
        // The ROI editor is visible only while the setting holds the input image as a reference;
        // OnInputImageChanged keeps this in step.
        ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM) { IsVisible = Setting.ContainsReference(Setting.InputImage) };
    }

    protected override void OnInputImageChanged()
    {
        ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
    }

    protected override void AtomRan()
    {
        // Base handling runs first, then the histogram and binary image records are rebuilt from
        // the atom's state after the run.
        base.AtomRan();
        _histogramRecordVM.UpdateRecord(((AtomBlob)Atom).CreateHistogramRecord());
        _binaryImageRecordVM.UpdateRecord(((AtomBlob)Atom).CreateBinaryImageRecord());
    }

    protected override void OnClean()
    {
        foreach (AtomAlgoSettingPageViewModel line in PageVMs)
        {
            line?.Clean();
        }
        base.OnClean();
    }
}
