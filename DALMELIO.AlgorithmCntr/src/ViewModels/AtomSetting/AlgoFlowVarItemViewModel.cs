/*
 * Wraps one variable-assignment item with two reference-editor view models: one for the target
 * variable and one for its data source. Each editor setter raises PropertyChanged only when the
 * instance actually changes. OnClean cleans both editors after the base cleanup.
 */
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    /// <summary>
    /// 变量赋值的数据项
    /// </summary>
    public class AlgoFlowVarItemViewModel : ViewModel
    {
        private RefItemControlViewModel _varViewModel;
        private RefItemControlViewModel _sourceViewModel;

        /// <summary>
        /// The model item being edited; replacing it through VarItem raises no notification and
        /// leaves both editors as they are.
        /// </summary>
        private AlgoFlowVarItem _varItem;

        public AlgoFlowVarItemViewModel(AlgoFlowVarItem varItem)
        {
            _varItem = varItem;
        }

        /// <summary>
        /// 设置的项
        /// </summary>
        public AlgoFlowVarItem VarItem
        {
            get => _varItem;
            set => _varItem = value;
        }

        /// <summary>
        /// 算法变量接口视图模型
        /// </summary>
        public RefItemControlViewModel VarViewModel
        {
            get { return _varViewModel; }
            set
            {
                if (_varViewModel != value)
                {
                    _varViewModel = value;
                    RaisePropertyChanged("VarViewModel");
                }
            }
        }

        /// <summary>
        /// 数据源的视图模型
        /// </summary>
        public RefItemControlViewModel SourceViewModel
        {
            get { return _sourceViewModel; }
            set
            {
                if (_sourceViewModel != value)
                {
                    _sourceViewModel = value;
                    RaisePropertyChanged("SourceViewModel");
                }
            }
        }

        /// <summary>
        /// Both editors are cleaned unconditionally, so both must have been assigned before
        /// cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            VarViewModel.Clean();
            SourceViewModel.Clean();
        }
    }
}
