/*
 * Builds the settings dialog for a fixture atom. It has a parameter page with one reference item,
 * the fixtured space name, and a dialog view model that adds the ROI, parameter, result and
 * graphic-display pages in that order. The display page's two checkboxes write straight into the
 * shared AtomFixtureSetting and then refresh the result record, so the preview follows each
 * toggle. The ROI editor is visible only while the setting references an input image, and it then
 * takes that image's current space name. Cleanup cleans each page before the base cleanup runs.
 */
using DALMELIO.Algorithm.Models.Fixture;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Fixture
{
    //AtomFixtureParameterPageViewModel的实现
    public class AtomFixtureParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// This is the same setting object the dialog passed in, so edits made here are seen by the
        /// dialog and its other pages.
        /// </summary>
        public AtomFixtureSetting Setting { get; private set; }

        private RefItemControlViewModel _fixturedSpaneNameVM;
        public AtomFixtureParameterPageViewModel(AtomAlgoSettingViewModelBase parent, AtomFixtureSetting setting) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Setting = setting;
            // The reference control is bound to the atom, the setting and the FixturedSpaceName
            // item, so picking a value writes into the setting's own reference item.
            _fixturedSpaneNameVM = new AtomRefItemControlViewModel(parent.Atom, Setting, Setting.FixturedSpaceName)
            {
                Description = "Atom.Fixture.FixturedSpaceName",
                DataSourceFilter = DataSource.Manual
            };
            // The control becomes one entry in Items, which the common data template renders.
            Items.Add(_fixturedSpaneNameVM);
        }
        public override string DataTemplateKey => "Atom.Setting.Common.DataTemplate";
    }

    // 基础设置界面
    internal class AtomFixtureSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingPageViewModel _roiPageVM;
        /// <summary>
        /// Hides the base Setting with a typed view of the same object; the cast throws if
        /// base.Setting is of another type.
        /// </summary>
        public new AtomFixtureSetting Setting => (AtomFixtureSetting)base.Setting;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;
        private AtomAlgoSettingResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;

        public AtomFixtureSettingViewModel(AtomFixture atom) : base(atom)
        {
            // 创建基础设置界面
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            // Pages are added in display order: ROI, parameter, result, graphics. The ROI page is
            // selected at the end of the constructor.
            this.PageVMs.Add(_roiPageVM);
            // The typed Setting is passed so the parameter page edits the very object this dialog
            // exposes.
            _paremeterPageVM = new AtomFixtureParameterPageViewModel(this, Setting);
            this.PageVMs.Add(_paremeterPageVM);
            _resultPageVM = new AtomAlgoSettingResultPageViewModel(this, this.ResultRecordVM);
            this.PageVMs.Add(_resultPageVM);
            // 创建显示界面
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // Each checkbox takes a setter and a getter. The setter stores the flag and calls
            // UpdateResultRecord so the drawn result changes at once. The getter reads the current
            // flag back from Setting.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowUnfixturedAxis", v =>
            {
                Setting.ShowUnfixturedAxis = v;
                UpdateResultRecord();
            }, () => Setting.ShowUnfixturedAxis));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFixturedAxis", v =>
            {
                Setting.ShowFixturedAxis = v;
                UpdateResultRecord();
            }, () => Setting.ShowFixturedAxis));
            this.PageVMs.Add(_showGraphicPageVM);
            this.SelectedPageVM = _roiPageVM;
        }

        /// <summary>
        /// Empty on purpose: all pages and items are built in the constructor, so the base hook
        /// adds nothing.
        /// </summary>
        protected override void InitializeSettingItems()
        {
        }

        protected override void CreateROIVM()
        {
            // Visibility is worked out once here and recomputed in OnInputImageChanged. Space name
            // selection is turned off, so the space name comes only from the input image.
            base.ROIVM = new AlgoROISettingViewModel(Setting, Setting.FixtureROISetting, CurrentRecordVM)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
                AllowSelectSpaceName = false // 不支持设置空间名
            };
        }

        protected override void OnInputImageChanged()
        {
            // Runs each time the input image reference changes; the ROI editor is hidden when no
            // image is referenced.
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
            if (ROIVM.IsVisible)
            {
                // The space name is copied only when the reference resolves to an IVPImage;
                // otherwise the geometry keeps its previous space name.
                var vpImage = Setting.GetReferencedData<IVPImage>(Setting.InputImage);
                if (vpImage != null)
                {
                    ROIVM.RefGeometryVM.SpaceName = vpImage.CurrentSpaceName;
                }
            }
        }

        protected override void OnClean()
        {
            // Each page gets Clean before base.OnClean; null entries are skipped by the
            // null-conditional call.
            foreach (AtomAlgoSettingPageViewModel vm in this.PageVMs)
            {
                vm?.Clean();
            }
            base.OnClean();
        }
    }
} 
