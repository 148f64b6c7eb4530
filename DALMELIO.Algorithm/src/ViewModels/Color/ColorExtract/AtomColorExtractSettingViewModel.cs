/*
 * Builds the settings view model for a color-extract atom: the constructor wraps the atom's output
 * color record, then creates a ROI page, a parameter page and a result page that shows the
 * searched pixel count, and opens on the ROI page. After each run, AtomRan swaps in a fresh output
 * record and makes the pixel-count text re-read its value. A change of input image toggles the ROI
 * editor's visibility and asks the atom to reload its input image. OnClean empties the page list
 * and cleans the record and all three pages.
 */
using System.Windows;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.UserControls.Color;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorExtract
{
    public class AtomColorExtractSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingROIPageViewModel _basicPageVM;
        private AtomColorExtractParameterPageViewModel _parameterPageVM;
        private AtomAlgoSettingPageViewModel _resultPageVM;

        private string _errMsg;

        private VPRecordViewModel _outputColorRecordVM;

        public new AtomColorExtractSetting Setting => base.Setting as AtomColorExtractSetting;
        public new AtomColorExtract Atom => base.Atom as AtomColorExtract;

        public AtomColorExtractSettingViewModel(AtomColorExtract atom) : base(atom)
        {
            _outputColorRecordVM = new VPRecordViewModel(Atom, Atom.CreateOutputColorRecord(), true);

            _basicPageVM = new AtomAlgoSettingROIPageViewModel(this);
            _parameterPageVM = new AtomColorExtractParameterPageViewModel(this);

            ////结果视图
            _resultPageVM = new AtomAlgoSettingPageViewModel(this)
            {
                Description="Atom.Algorithm2D.ResultData"
            };
            // The setter lambda does nothing, so the field is display-only; the getter casts
            // atom.Result each time it is read, so it always shows the latest result.
            _resultPageVM.Items.Add(new TextBlockHeaderViewModel("Atom.ColorExtract.PixelCount", (v) => { }, () => (atom.Result as ColorExtractResult).SearchPixelCount.ToString()));

            // The Contains check keeps the output record view model from being listed twice in the
            // records view.
            if (!RecordsVM.RecordVMs.Contains(_outputColorRecordVM))
                RecordsVM.RecordVMs.Add(_outputColorRecordVM);

            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);
            PageVMs.Add(_resultPageVM);

            SelectedPageVM = _basicPageVM;
        }

        protected override void AtomRan()
        {
            base.AtomRan();
            // Replaces the wrapped record with one built from the run that just finished.
            _outputColorRecordVM.UpdateRecord(Atom.CreateOutputColorRecord());
            // Items[0] is the pixel-count block added in the constructor; RaiseValue makes the UI
            // call its getter again.
            if (_resultPageVM != null && _resultPageVM.Items.Count > 0)
            {
                (_resultPageVM.Items[0] as TextBlockHeaderViewModel).RaiseValue();
            }
        }

        protected override void CreateROIVM()
        {
            // The ROI editor is shown only while the setting references its input image.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, null, false)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
                AllowSelectSpaceName = true
            };
        }

        protected override void OnInputImageChanged()
        {
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
            // Any error text is stored in _errMsg and not shown or thrown here.
            Atom.UpdateInputImage(out _errMsg);
        }

        protected override void OnClean()
        {
            base.OnClean();
            // The list is emptied first, then each page is cleaned through the fields that still
            // hold it.
            PageVMs.Clear();

            _outputColorRecordVM.Clean();

            _basicPageVM.Clean();
            _parameterPageVM.Clean();
            _resultPageVM.Clean();
        }
    }
}
