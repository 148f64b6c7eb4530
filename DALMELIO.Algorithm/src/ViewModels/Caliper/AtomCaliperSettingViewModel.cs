/*
 * Assembles the caliper setting dialog from ROI, parameter, result and display pages, in that
 * order, followed by the operator run result page, and opens on the ROI page. The parameter page
 * edits Setting.Parameter directly. The display checkboxes write the setting and then refresh the
 * result record.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Caliper;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.Algorithm.ViewModels.Caliper
{
    internal class AtomCaliperSettingViewModel : AtomAlgoSettingViewModelBase
    {
        /// <summary>
        /// A direct cast, so a setting of any other type throws InvalidCastException instead of
        /// returning null.
        /// </summary>
        public new AtomCaliperSetting Setting => (AtomCaliperSetting)base.Setting;
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.LargeSize;
        /// <summary>
        /// No setting items are built here; every row lives on the pages the constructor creates.
        /// </summary>
        protected override void InitializeSettingItems()
        {
        }
        private AtomAlgoSettingPageViewModel _roiPageVM;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;

        private AtomCaliperResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public AtomCaliperSettingViewModel(AtomCaliper atom) : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);
            _paremeterPageVM = new AtomCaliperParameterPageViewModel(this, Setting.Parameter);
            PageVMs.Add(_paremeterPageVM);

            _resultPageVM = new AtomCaliperResultPageViewModel(this, ResultRecordVM);

            PageVMs.Add(_resultPageVM);

            _showGraphicPageVM =new AtomAlgoSettingShowGraphicPageViewModel (this);
            ////----Result
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Caliper.ShowResult", v => 
            { 
                // Each toggle saves the flag and then calls UpdateResultRecord so the shown record
                // follows the new setting at once.
                Setting.ShowResult = v; 
                UpdateResultRecord();
            }, () => Setting.ShowResult));
            ////----Graphic
            _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.Caliper.ShowROI", v =>
            {
                Setting.ShowROI = v;
                UpdateResultRecord();
            }, () => Setting.ShowROI));

            PageVMs.Add(_showGraphicPageVM);

            AddOperatorRunResultPageToPages();

            SelectedPageVM = _roiPageVM;
        }

        protected override void CreateROIVM()
        {
            // The ROI editor is shown only while the setting holds a reference to its input image;
            // OnInputImageChanged repeats the same test so visibility follows a new image.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<Enum> { MatchRegion.Circle }, true)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage)
            };
        }

        protected override void OnInputImageChanged()
        {
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        protected override void OnClean()
        {
            // Every page is cleaned, skipping null entries, before the base class cleans up.
            foreach (var pageVM in PageVMs)
            {
                pageVM?.Clean();
            }

            base.OnClean();
        }
    }
}
