/*
 * Parameter item view models for string composition: ConstStringChoiceParameterItemViewModel turns
 * the available constant values into choices and preselects the one equal to the parameter's
 * stored value, while ConvertableRefParameterItemFilterViewModel adds a command that raises
 * SourceIdChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using ServiceManager = DALMELIO.Core.ServiceManager;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    public class ConstStringChoiceParameterItemViewModel : ChoiceParameterItemViewModel
    {
        public ConstStringChoiceParameterItemViewModel(StringOperationItemViewModel parent, ConstStringParameter parameterItem, IList<ConstStringValueInfo> constValues)
            : base(parent, parameterItem)
        {
            var constList = constValues.Select(x => new ConstStringValueViewModel(x)).ToList<ElementViewModelBase>();
            Choices.AddRange(constList);
            // Falls back to the first choice when the stored value matches none; with no constant
            // values the selection is null.
            Choices.SelectedItem = constList.FirstOrDefault(x => object.Equals(x.GetValue(), parameterItem.Value)) ?? constList.FirstOrDefault();
        }
    }

    public class ConstStringValueViewModel : ElementStringVM
    {
        public ConstStringValueViewModel(ConstStringValueInfo constStringValue)
        {
            Value = constStringValue.Value;
            Description = constStringValue.DisplayValue;
            AdditionalDescription = constStringValue.Description;
        }

        /// <summary>
        /// Text rendering of the choice shows the raw value, not DisplayValue.
        /// </summary>
        public override string ToString()
        {
            return this.Value;
        }
    }

    public class ConvertableRefParameterItemFilterViewModel : RefParameterItemFilterViewModel
    {
        public event EventHandler SourceIdChanged;

        public Command SourceIdChangedCommand { get; }

        /// <summary>
        /// The parameter item is cast to IRefParameterItem for the base class; an item that does
        /// not implement it throws InvalidCastException.
        /// </summary>
        public ConvertableRefParameterItemFilterViewModel(StringOperationItemViewModel parent, IConvertableParameterItem parameterItem) : base(parent, (IRefParameterItem)parameterItem)
        {
            // Executing the command only raises SourceIdChanged with empty event args; the command
            // parameter is not used.
            this.SourceIdChangedCommand = new Command(nameof(this.SourceIdChanged), OnSourceIdChangedExecuted);
        }

        private void OnSourceIdChangedExecuted(object obj)
        {
            this.SourceIdChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
