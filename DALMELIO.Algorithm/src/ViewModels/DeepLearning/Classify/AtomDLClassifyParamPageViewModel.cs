/*
 * Builds the parameter page for a deep-learning classification setting, with each row writing
 * through lambdas into the shared AtomDLClassifySetting. The rows are a model file reference, a
 * CPU core count and a GPU checkbox, which appears only for atoms working in GPU mode. Picking a
 * different model file marks the atom's parameters as changed. This goes through an event handler
 * that the constructor attaches and OnClean detaches, so the page must be cleaned to release it.
 */
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Classify
{
    // 参数
    public class AtomDLClassifyParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        // deeplearning model Path
        public AtomRefItemControlViewModel DLModelPathVM;

        // CPU核心数 最小1
        public IntTextBoxHeaderViewModel CpuCoreVM;

        public AtomDLClassifySetting _setting { get; private set; }
        public AtomDLClassify _atom { get; private set; }

        public CheckBoxHeaderViewModel UseGPUVM { get; set; }

        public AtomDLClassifyParamPageViewModel(AtomAlgoSettingViewModelBase parent, AtomDLClassifySetting setting) : base()
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            _setting = setting;
            _atom = setting.Atom as AtomDLClassify;

            // The reference row starts from the stored DLModelPath, browses in the working setting
            // directory and lists only .bin files.
            DLModelPathVM = new AtomRefItemControlViewModel(_atom, _setting, _setting.DLModelPath)
            {
                Description = "Atom.Algorithm2D.DLModelPath",
                DirectoryMode = Presentation.ViewModels.Common.Reference.DirectoryMode.WorkingAtomSetting,
                FileFilter = "Bin files (*.bin)|*.bin",
            };
            DLModelPathVM.RefItemChanged += DLModelPathVM_RefItemChanged;

            CpuCoreVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.DLCPUCore"
                , (x) => { _setting.CpuCoreNum = x; }
                , () => _setting.CpuCoreNum)
            {
                // At least one CPU core is required.
                MinValue = 1,
            };

            Items.Add(DLModelPathVM);
            Items.Add(CpuCoreVM);

            // When the work mode is not GPU, UseGPUVM stays null and the page has only two rows.
            if ((setting.Atom as AtomDLBase)._dLAtomWorkMode == DLAtomWorkMode.GPU)
            {
                UseGPUVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.DLUseGpu"
                   , (x) => { setting.UseGPU = x; }
                   , () => setting.UseGPU);
                Items.Add(UseGPUVM);
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            DLModelPathVM.RefItemChanged -= DLModelPathVM_RefItemChanged;
        }

        private void DLModelPathVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Any model reference change, whatever its mode, sets ParamsChanged on the atom.
            _atom.ParamsChanged = true;
        }
    }
}
