/*
 * Fills the comparison-operator choices for a string comparison. Each pair in
 * StringCompareParameter.SymbolNamePairs becomes an element whose Name is the symbol and whose
 * AdditionalDescription is a translation key built from the pair's value. The symbol that equals
 * the stored parameter value becomes the selection, and the first symbol is used when none
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Models.Base.Specific.Recipe;
using System;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class StringCompareParameterItemViewModel : CompareParameterItemViewModel
    {
        public StringCompareParameterItemViewModel(LogicalOperationItemViewModel parent, IParameterItem parameterItem) : base(parent, parameterItem) { Init(); }

        private void Init()
        {
            var symbols = new List<ElementStringVM>();

            foreach (var item in StringCompareParameter.SymbolNamePairs)
            {
                // A pair whose value is Equal, for example, gives the key
                // "Atom.LogicalTool.Equal".
                symbols.Add(new ElementStringVM() { Name = item.Key, AdditionalDescription = $"Atom.LogicalTool.{item.Value}" });
            }

            CompareSymbols = symbols;

            // Name.Equals compares the symbol to ParameterItem.Value, so a null or unknown stored
            // value matches nothing.
            var currentSymbol = symbols.FirstOrDefault(p => p.Name.Equals(this.ParameterItem.Value));

            if (currentSymbol != null)
            {
                SelectedSymbol = currentSymbol;
            }

            else
            {
                // When nothing matches, the first operator is shown in place of the stored value.
                SelectedSymbol = CompareSymbols[0];
            }
        }
    }
}
