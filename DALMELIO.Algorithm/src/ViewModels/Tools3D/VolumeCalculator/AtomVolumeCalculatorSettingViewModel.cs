/*
 * Builds the volume step's pages in the order basic, parameter, result, graphics, then the
 * optional run result page, and opens on the basic page. The parameter page is a generic page with
 * one slider for HeightThreshold. The graphics page gets one checkbox for ShowCalculateRegion.
 * Both controls bind to the setting through lambdas. The ROI editor is visible only while the
 * input image is referenced. Each finished run also refreshes the result page.
 */
#region

using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Presentation.ViewModels.Property;

#endregion

namespace DALMELIO.Algorithm.ViewModels.Tools3D.VolumeCalculator
{
    /// <summary>
    /// Settings screen of the volume step: pages for the base plane, the height threshold slider,
    /// the volume and its limits, and graphics, plus a run result page when the step supports it.
    /// </summary>
    public class AtomVolumeCalculatorSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region Attributes

        private AtomVolumeCalculatorBasicPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _parameterPageVM;
        private AtomVolumeCalculatorResultPageViewModel _resultPageVM;

        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        private AtomVolumeCalculator _atom;

        #endregion

        public AtomVolumeCalculatorSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            // Assigned after the base constructor has already called CreateROIVM, so CreateROIVM
            // cannot rely on this field.
            _atom = atom as AtomVolumeCalculator;
            _basicPageVM = new AtomVolumeCalculatorBasicPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.BaseSetting",
            };

            _parameterPageVM = new AtomAlgoSettingPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter"
            };

            // The slider shows two decimals and writes straight into
            // Setting.Parameter.HeightThreshold.
            _parameterPageVM.Items.Add(new DoubleTextBoxHeaderViewModel("Atom.VolumeCalculator.BasicPage.HeightThreshold", v => Setting.Parameter.HeightThreshold = v, () => Setting.Parameter.HeightThreshold)
            {
                InputControl = NumbericInputControlEnum.Slider,
                NumberOfDigits = 2,
            });

            _resultPageVM = new AtomVolumeCalculatorResultPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.ResultData"
            };

            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.VolumeCalculator.ShowGraphicPage.ShowSearchROI",
                v => Setting.ShowCalculateRegion = v,
                () => Setting.ShowCalculateRegion));
            

            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);
            // Called after the four pages are added, so the run result page, when present, comes
            // last.
            AddOperatorRunResultPageToPages();
            SelectedPageVM = _basicPageVM;
        }

        #region Properties

        public AtomVolumeCalculatorSetting Setting => base.Setting as AtomVolumeCalculatorSetting;

        /// <summary>
        /// A field initializer, so the list already exists when the base constructor reads
        /// CompatibleImageType. Compared with the base list, VPImage8Gray and VPImage24Color are
        /// replaced by VPImage16Range.
        /// </summary>
        private List<Type> _inputImageCompatibleType = new List<Type>() { typeof(IVPImage), typeof(VPImage16Range) };
        protected override List<Type> CompatibleImageType => _inputImageCompatibleType;
        #endregion

        #region Property ROIVM

        protected override void CreateROIVM()
        {
            // Runs inside the base constructor, so it uses only Setting and CurrentRecordVM, both
            // available by then.
            ROIVM =new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<Enum>(), false)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
                AllowSelectSpaceName = true
            };
        }
        #endregion

        protected override void OnInputImageChanged()
        {
            // Visibility is re-evaluated on every Added or Referenced change of the input image.
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        protected override void AtomRan()
        {
            // The base refresh runs first, so the result record and run result page are updated
            // before Volume and VolumeOKNG are re-read.
            base.AtomRan();
            _resultPageVM.UpdateResult();
        }

        protected override void OnClean()
        {
            // The pages are cleaned before the base cleanup detaches the status handler and the
            // input reference; the fields are nulled only after that.
            _basicPageVM?.Clean();
            _parameterPageVM?.Clean();
            _resultPageVM?.Clean();
            _showGraphicPageVM?.Clean();
            base.OnClean();
            _basicPageVM = null;
            _parameterPageVM = null;
            _resultPageVM = null;
            _showGraphicPageVM = null;
            _atom = null;
        }
    }
}
