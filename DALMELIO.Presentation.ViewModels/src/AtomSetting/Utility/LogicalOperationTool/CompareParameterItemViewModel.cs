using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// Base of the compare-symbol rows; the chosen symbol's name is stored as the parameter value.
    /// </summary>
    public class CompareParameterItemViewModel : ParameterItemViewModelBase
    {
        private IList<ElementStringVM> _compareSymbols;
        private ElementStringVM _selectedSymbol;

        public CompareParameterItemViewModel(LogicalOperationItemViewModel parent, IParameterItem parameterItem) : base(parent, parameterItem)
        {
        }

        public IList<ElementStringVM> CompareSymbols
        {
            get { return _compareSymbols; }
            set
            {
                _compareSymbols = value;
                RaisePropertyChanged(nameof(CompareSymbols));
            }
        }

        public ElementStringVM SelectedSymbol
        {
            get { return _selectedSymbol; }
            set
            {
                if (_selectedSymbol != value)
                {
                    _selectedSymbol = value;
                    if (value != null)
                    {
                        ParameterItem.Value = value.Name;
                    }
                    RaisePropertyChanged(nameof(SelectedSymbol));
                }
            }
        }
    }
}
