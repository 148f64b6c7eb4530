/*
 * Adds one bindable command property, ItemExtCommand, to the inherited reference-input collection
 * view model. The constructor only forwards its arguments to the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class HMIRefInputItemWithButtonCollectionControlViewModel :
         HMIRefInputItemCollectionControlViewModel
    {
        CommandBase _extCommand;
        public CommandBase ItemExtCommand
        {
            get => _extCommand; set
            {
                // Casting both sides to object forces a reference comparison, even if CommandBase
                // overloads ==. Assigning the same instance again is ignored without a
                // notification, and any other instance raises PropertyChanged.
                if ((object)value == (object)_extCommand)
                    return;
                _extCommand = value;
                this.RaisePropertyChanged(nameof(ItemExtCommand));
            }
        }

        public HMIRefInputItemWithButtonCollectionControlViewModel(
            Models.Base.Specific.IInputSetting setting,
            IList<RefInputItem> inputItems,
            IList<Type> compatibleTypes = null) : base(setting, inputItems, compatibleTypes)
        {
        }
    }
}
