/*
 * Builds the settings view for a height calculator atom. Its pages are, in order, an input page,
 * an algorithm parameter page, a result display page with a checkbox bound to MySetting.DispROI,
 * and the operator run result page. An extra record view showing the atom's histogram record is
 * inserted into RecordsVM and rebuilt after every run. The ROI view is visible only while the
 * setting references its input image.
 */
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Tools3D.HeightCalculator;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Infrastructure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.HeightCalculator
{
    public class AtomHeightCalculatorSettingViewModel : AtomAlgoSettingViewModelBase
    {
        public AtomHeightCalculator MyAtom { get; private set; }
        public AtomSettingHeightCalculator MySetting { get; private set; }
        DALMELIO.Presentation.ViewModels.Record.VPRecordViewModel _ratioHistogramRecordVM;
        AtomHeightCalculatorInputSettingPage _inputPageVM;
        AtomHeightCalculatorAlgoParamPageViewModel _algoParamVM;
        AtomAlgoSettingPageViewModel _resultDisplayPageVM;
        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel DispROIVM { get; private set; }
        public AtomHeightCalculatorSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            MyAtom = atom as AtomHeightCalculator;
            MySetting = MyAtom.Setting as AtomSettingHeightCalculator;
            _ratioHistogramRecordVM = new DALMELIO.Presentation.ViewModels.Record.VPRecordViewModel(Atom, MyAtom.CreateHistogramRecord(), true);
            // Inserted at index 1, so the histogram view sits directly after the first record view
            // already in RecordsVM.
            RecordsVM.InsertRecordVM(1, _ratioHistogramRecordVM);
            _inputPageVM = new AtomHeightCalculatorInputSettingPage(this) { Description = "Atom.Algorithm2D.BaseSetting" };
            _algoParamVM = new AtomHeightCalculatorAlgoParamPageViewModel(MyAtom);
            _resultDisplayPageVM = new AtomAlgoSettingPageViewModel { Description = "Atom.Algorithm2D.ResultShow" };
            // The setter writes DispROI and then calls UpdateResultRecord so that the display
            // follows the checkbox at once; the getter reads the value back from the setting.
            DispROIVM = new DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel("Atom.Tools3D.PlaneEstimator.AlgoParamPageViewModel.DispInputROIParamVM2", x => { MySetting.DispROI = x; UpdateResultRecord(); }, () => MySetting.DispROI);
            _resultDisplayPageVM.Items.Add(DispROIVM);
            // Set to a page built from MyAtom before AddOperatorRunResultPageToPages is called.
            _operatorRunResultPageVM = new AtomAlgoOperatorRunResultPageViewModel(MyAtom);
            PageVMs.Add(_inputPageVM);
            PageVMs.Add(_algoParamVM);
            PageVMs.Add(_resultDisplayPageVM);
            AddOperatorRunResultPageToPages();
            SelectedPageVM = _inputPageVM;
        }
        protected override void OnInputImageChanged()
        {
            // Re-evaluates the ROI's visibility whenever the input image changes, using the same
            // test as CreateROIVM.
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }
        protected override void CreateROIVM()
        {
            ROIVM = new AlgoROISettingViewModel(Setting, (Setting as AtomSettingHeightCalculator).ROISetting, CurrentRecordVM, new System.Collections.Generic.List<Enum>(), false)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage)
            };
        }
        /// <summary>
        /// Runs the base handling first, then replaces the histogram view's record with a freshly
        /// created one.
        /// </summary>
        protected override void AtomRan()
        {
            base.AtomRan();
            _ratioHistogramRecordVM.UpdateRecord((Atom as AtomHeightCalculator).CreateHistogramRecord());
        }
    }
}
