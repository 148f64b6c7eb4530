/*
 * Fills the comparison-symbol choices from NumericCompareParameter.SymbolNamePairs and selects the
 * one that matches the stored parameter value. Each pair's key becomes the symbol name, and its
 * value is appended to "Atom.LogicalTool." to form the description key.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class NumericCompareParameterItemViewModel : CompareParameterItemViewModel
    {
        public NumericCompareParameterItemViewModel(LogicalOperationItemViewModel parent, IParameterItem parameterItem) : base(parent, parameterItem) 
        {
            Init();
        }

        private void Init()
        {
            var symbolList = new List<ElementStringVM>();
            foreach (var item in NumericCompareParameter.SymbolNamePairs)
            {
                symbolList.Add(new ElementStringVM()
                {
                    Name = item.Key,
                    AdditionalDescription = "Atom.LogicalTool." + item.Value
                });
            }
            CompareSymbols = symbolList;
            // Matching uses string Equals on Name, so it is exact and case-sensitive; with no
            // match, such as a null or unknown stored value, the first symbol in the pairs' order
            // is selected.
            var symbol = symbolList.FirstOrDefault(p => p.Name.Equals(ParameterItem.Value));
            if(symbol != null)
            {
                SelectedSymbol = symbol;
            }
            else
            {
                SelectedSymbol = CompareSymbols[0];
            }
        }
    }
}
