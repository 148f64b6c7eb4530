/*
 * Common base for parameter view models: holds the owning operation item and the model parameter,
 * and exposes Sequence as a pass-through to the model, with no copy kept here. UpdateRef is an
 * empty hook for subclasses to override.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class ParameterItemViewModelBase : ViewModel, IParameterItemViewModel, ISequence
    {
        public ParameterItemViewModelBase(LogicalOperationItemViewModel parent, IParameterItem parameterItem)
        {
            Parent = parent;
            ParameterItem = parameterItem;
        }

        public IParameterItem ParameterItem { get; }
        public LogicalOperationItemViewModel Parent { get; }

        public int Sequence
        {
            get { return ParameterItem.Sequence; }
            set
            {
                if (ParameterItem.Sequence != value)
                {
                    ParameterItem.Sequence = value;
                    RaisePropertyChanged(nameof(Sequence));
                }
            }
        }

        public virtual void UpdateRef()
        { }
        /// <summary>
        /// For callers that change Sequence on the model directly, bypassing the setter's
        /// notification.
        /// </summary>
        public void RaiseSequence()
        {
            RaisePropertyChanged(nameof(Sequence));
        }
    }
}
