/*
 * Builds the step's settings dialog: four pages are created over the atom's setting, two display
 * checkboxes are wired onto the graphics page, and the pages are registered in display order. The
 * base page opens first. Both checkboxes write their flag into the setting and then refresh the
 * result record, so the drawn result follows each toggle. The setting object is shared, so an edit
 * on any page is seen by all the others.
 */
using DALMELIO.Algorithm.FourSidesSeekCenter.Models;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels
{
    /// <summary>
    /// Settings dialog for the step; builds the base, parameter, result and display pages over one
    /// shared setting object.
    /// </summary>
    public class AtomFourSidesSeekCenterSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomFourSidesSeekCenterBasePageViewModel _roiPageVM;
        private AtomFourSidesSeekCenterParamterPageViewModel _parameterPageVM;
        private AtomFourSidesSeekCenterResultPageViewModel _resultPageVM;
        private AtomFourSidesSeekCenterShowGraphicPageViewModel _showGraphicPageVM;
        public AtomFourSidesSeekCenter _atom;
        public AtomFourSidesSeekCenterSetting _setting;
        public AtomFourSidesSeekCenterSetting Setting
        {
            get
            {
                // A direct cast, so a non-null setting of another type throws InvalidCastException
                // instead of returning null.
                return (AtomFourSidesSeekCenterSetting)base.Setting;
            }
        }
        /// <summary>
        /// These setters only replace the backing field; PageVMs keeps the instances added in the
        /// constructor.
        /// </summary>
        public AtomFourSidesSeekCenterBasePageViewModel BasePageViewModel
        {
            get { return _roiPageVM; }
            set { _roiPageVM = value; }
        }
        public AtomFourSidesSeekCenterParamterPageViewModel ParamterPageViewModel
        {
            get { return _parameterPageVM; }
            set { _parameterPageVM = value; }
        }

        public AtomFourSidesSeekCenterResultPageViewModel ResultPageViewModel
        {
            get { return _resultPageVM; }
            set { _resultPageVM = value; }
        }

        public AtomFourSidesSeekCenterShowGraphicPageViewModel ShowGraphicPageViewModel
        {
            get { return _showGraphicPageVM; }
            set { _showGraphicPageVM = value; }
        }

        public AtomFourSidesSeekCenterSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _atom = atom as AtomFourSidesSeekCenter;
            // _setting and Setting both read the atom's setting; the pages receive _setting, which
            // is null if the atom's setting is of another type.
            _setting = atom.Setting as AtomFourSidesSeekCenterSetting;

            // 实例化页面
            _roiPageVM = new AtomFourSidesSeekCenterBasePageViewModel(this, _setting);
            _parameterPageVM = new AtomFourSidesSeekCenterParamterPageViewModel(this, _setting);
            // The result page is given the base class's ResultRecordVM rather than the setting,
            // since it shows run results, not inputs.
            _resultPageVM = new AtomFourSidesSeekCenterResultPageViewModel(this, ResultRecordVM);
            _showGraphicPageVM = new AtomFourSidesSeekCenterShowGraphicPageViewModel(this);

            //获取绘制图
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.FourSidesSeekCenter.Result.Center",
              (v) =>
              {
                  // The flag is stored before UpdateResultRecord runs, so the refresh draws with
                  // the new value; the getter lambda reads the same flag back to set the checkbox.
                  Setting.ShowCenter = v;
                  UpdateResultRecord();
              },
              () => Setting.ShowCenter));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.FourSidesSeekCenter.Result.Line",
                (v) => 
                {
                    Setting.ShowLine = v;
                    UpdateResultRecord();
                },
                () => Setting.ShowLine));

            // 添加
            base.PageVMs.Add(_roiPageVM);
            // The order of these calls is the order of the pages; the operator run result page is
            // appended after the four custom pages.
            base.PageVMs.Add(_parameterPageVM);
            base.PageVMs.Add(_resultPageVM);
            base.PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();
            SelectedPageVM = _roiPageVM;
        }

        /// <summary>
        /// Left empty; the base page already handles image changes through its own reference
        /// handler.
        /// </summary>
        protected override void OnInputImageChanged()
        {
        }

        /// <summary>
        /// Left empty, so this dialog creates no ROI view model of its own.
        /// </summary>
        protected override void CreateROIVM()
        {
        }

    }
}
