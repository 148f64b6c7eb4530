/*
 * Common base for string-tool parameter view models: it keeps the owning operation and the model
 * item, exposes the item's Sequence as a bindable property, and offers hooks for refreshing
 * references and re-announcing Sequence.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    #region Object

    public class ParameterItemViewModelBase : ViewModel, IParameterItemViewModel, ISequence
    {
        public IParameterItem ParameterItem { get; }
        public StringOperationItemViewModel Parent { get; }

        public int Sequence
        {
            get => ParameterItem.Sequence;
            set
            {
                if (ParameterItem.Sequence != value)
                {
                    ParameterItem.Sequence = value;
                    RaisePropertyChanged(nameof(Sequence));
                }
            }
        }

        public ParameterItemViewModelBase(StringOperationItemViewModel parent, IParameterItem parameterItem)
        {
            this.Parent = parent;
            this.ParameterItem = parameterItem;
        }

        public virtual void UpdateRef()
        {
        }

        /// <summary>
        /// Raises the Sequence notification without changing any value, so bindings and sorted
        /// views re-read a sequence the model changed on its own.
        /// </summary>
        public void RaiseSequence()
        {
            RaisePropertyChanged(nameof(Sequence));
        }
    }

    #endregion Object
}
