using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// Shared view model for one logical step, wrapping an ILogicalOperationItem and its parameter
    /// view models.
    /// </summary>
    public abstract class LogicalOperationItemViewModel : SelectableViewModel
    {
        protected LogicalOperationItemViewModel(AtomSettingLogicalOperationViewModel parent, ILogicalOperationItem operationItem)
        {
            Parent = parent;
            OperationItem = operationItem;
            Parameters = new CollectionViewModel<IParameterItemViewModel>("LogicalOperationParameters");
        }

        public AtomSettingLogicalOperationViewModel Parent { get; }
        public ILogicalOperationItem OperationItem { get; }
        public CollectionViewModel<IParameterItemViewModel> Parameters { get; }

        public LogicalOperationMethodEnums Method => OperationItem.Method;

        public int Sequence
        {
            get { return OperationItem.Sequence; }
            set
            {
                if (value != OperationItem.Sequence)
                {
                    OperationItem.Sequence = value;
                    RaisePropertyChanged(nameof(Sequence));
                }
            }
        }

        /// <summary>
        /// An invalid name is reported and not stored; a stored one is passed to every step so
        /// operands that picked this step by name follow it.
        /// </summary>
        public string Name
        {
            get { return OperationItem.Name; }
            set
            {
                if (value != OperationItem.Name)
                {
                    var result = Parent.AtomLogicalToolSetting.CheckOperationItemNameValid(value);
                    if (result != NameValidResultEnum.Ok)
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", result.GetTranslaterDescription());
                    }
                    else
                    {
                        OperationItem.Name = value;
                        foreach (var item in Parent.OperationItems.Items)
                        {
                            item.UpdateCustomReferenceName(this, value);
                        }
                    }
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public bool IsOutput
        {
            get { return OperationItem.IsOutput; }
            set
            {
                if (value != OperationItem.IsOutput)
                {
                    OperationItem.IsOutput = value;
                    RaisePropertyChanged(nameof(IsOutput));
                }
            }
        }

        /// <summary>
        /// Inverts the step's result.
        /// </summary>
        public bool Not
        {
            get { return OperationItem.Not; }
            set
            {
                if (value != OperationItem.Not)
                {
                    OperationItem.Not = value;
                    RaisePropertyChanged(nameof(Not));
                }
            }
        }

        public bool ResultValue => OperationItem.OutputValue;

        public virtual void UpdateRef()
        {
            foreach (var parameter in Parameters.Items)
            {
                parameter.UpdateRef();
            }
        }

        public void RaiseSequence()
        {
            RaisePropertyChanged(nameof(Sequence));
        }

        public void TryExecute()
        {
            OperationItem.Execute();
            RaisePropertyChanged(nameof(ResultValue));
        }

        /// <summary>
        /// Returns the operands of this step that picked the given step by name; null when the
        /// step has no such operands.
        /// </summary>
        public virtual IList<RefParameterItemFilterViewModel> GetCustomReferenceVM(LogicalOperationItemViewModel operationItemVM)
        {
            return null;
        }

        public virtual void UpdateCustomReferenceName(LogicalOperationItemViewModel itemVM, string newName)
        {
        }

        protected override void OnClean()
        {
            foreach (var parameter in Parameters.Items)
            {
                ((ViewModel)parameter).Clean();
            }
            Parameters.Clear();
            base.OnClean();
        }
    }
}
