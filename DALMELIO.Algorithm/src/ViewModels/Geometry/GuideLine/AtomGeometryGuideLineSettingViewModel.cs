/*
 * Top-level editor for a guide-line algorithm. It takes the algorithm and its setting and builds
 * the setting, parameter, result and graphic pages, sharing the setting with the pages that read
 * and change it. The pages are added in a fixed order with the run-result page last, and the
 * setting page is selected first. Cleanup releases the pages and drops the status handler added at
 * the end of construction.
 */
using System;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class AtomGeometryGuideLineSettingViewModel : AtomAlgoSettingViewModelBase
    {
        public AtomGeometryGuideLine _atom = null;

        public AtomSettingGeometryGuideLine _setting = null;

        public AtomGeometryGuideLineSettingPageViewModel SettingPageVM { get; set; }

        //用于显示ROI
        public AtomAlgoSettingShowGraphicPageViewModel ShowGraphicPageVM { get; set; }

        public AtomGeometryGuideLineResultPageViewModel ResultPageVM { get; set; }


        protected override void OnClean()
        {
            SettingPageVM.Clean();
            ShowGraphicPageVM.Clean();
            base.OnClean();
            // Removes the handler that the constructor adds as its last step.
            _atom.StatusChanged -= _atom_StatusChanged;
        }

        public AtomGeometryGuideLineSettingViewModel(AtomAlgoBase atom):base(atom)
        {
            _atom = atom as AtomGeometryGuideLine;

            _setting = atom.Setting as AtomSettingGeometryGuideLine;

            // Must exist before the setting page is built, because that page's constructor clears
            // this page's checkbox list and the new sub view model adds to it.
            ShowGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);


            

            //几何线设置页
            var param = new AtomAlgoSettingPageCommonViewModel(this, AlgoPageViewModelType.AlgoSetting)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter"
            };
            // Receives this view model as parent, which the setting page casts back to reach
            // ShowGraphicPageVM.
            SettingPageVM = new AtomGeometryGuideLineSettingPageViewModel(this, _setting, AlgoPageViewModelType.BaseSetting);
            //几何线结果页
            ResultPageVM = new AtomGeometryGuideLineResultPageViewModel(this, ResultRecordVM);





            //添加页面
            PageVMs.Add(SettingPageVM);
            PageVMs.Add(param);
            PageVMs.Add(ResultPageVM);
            PageVMs.Add(ShowGraphicPageVM);

            //最后一个界面
            AddOperatorRunResultPageToPages();

            UpdateResultRecord();

           

            SelectedPageVM = SettingPageVM;
            _atom.StatusChanged += _atom_StatusChanged;
        }


        private void _atom_StatusChanged(object sender, EventArgs e)
        {         
           
        }

        protected override void CreateROIVM()
        {
            
        }

        protected override void OnInputImageChanged()
        {
            
        }
    }
}
