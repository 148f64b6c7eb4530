/*
 * Builds the parameter page for a deep-learning detection setting, with every row reading and
 * writing the shared AtomDLDetectionSetting through lambdas. The rows are a model file reference,
 * a CPU core count, a detection threshold and, only in GPU work mode, a GPU checkbox. A model file
 * change flags the detection atom's parameters as changed through a handler that OnClean detaches.
 */
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Detection
{
    // 参数
    public class AtomDLDetectionParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        // deeplearning model Path
        public AtomRefItemControlViewModel DLModelPathVM;

        // CPU核心数 最小1
        public IntTextBoxHeaderViewModel CpuCoreVM;

        // 阀值
        public DoubleTextBoxHeaderViewModel ThresholdVM;

        public AtomDLDetectionSetting _setting { get; private set; }
        public AtomDLDetection _atom { get; private set; }

        public CheckBoxHeaderViewModel UseGPUVM { get; set; }

        public AtomDLDetectionParamPageViewModel(AtomAlgoSettingViewModelBase parent, AtomDLDetectionSetting setting) : base()
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            _setting = setting;
            _atom = setting.Atom as AtomDLDetection;

            // The model row starts from the stored DLModelPath, browses in the working setting
            // directory and lists only .bin files.
            DLModelPathVM = new AtomRefItemControlViewModel(_atom, _setting, _setting.DLModelPath)
            {
                Description = "Atom.Algorithm2D.DLModelPath",
                DirectoryMode = Presentation.ViewModels.Common.Reference.DirectoryMode.WorkingAtomSetting,
                FileFilter = "Bin files (*.bin)|*.bin",
            };
            DLModelPathVM.RefItemChanged += DLModelPathVM_RefItemChanged;

            ThresholdVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.DLDetectionThreshold"
                , (x) => { _setting.Threshold = x; }
                , () => _setting.Threshold)
            {
                // The threshold shows three decimals, has a lower bound of zero and steps by 0.05,
                // so one step up from 0.5 gives 0.55.
                NumberOfDigits = 3,
                MinValue = 0,
                Increasement = 0.05,
            };

            CpuCoreVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.DLCPUCore"
                , (x) => { _setting.CpuCoreNum = x; }
                , () => _setting.CpuCoreNum)
            {
                // At least one CPU core is required.
                MinValue = 1,
            };

            // Rows are added as path, core count and threshold, with the GPU row last when
            // present.
            Items.Add(DLModelPathVM);
            Items.Add(CpuCoreVM);
            Items.Add(ThresholdVM);

            // Outside GPU work mode, UseGPUVM stays null and no GPU row is added.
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
            // Every reference change sets ParamsChanged on the atom, regardless of mode.
            _atom.ParamsChanged = true;
        }
    }
}
