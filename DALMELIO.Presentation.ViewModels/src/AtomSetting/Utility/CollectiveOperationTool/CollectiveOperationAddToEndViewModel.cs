/*
 * Builds the settings view model for the add-to-end collection operation. It wraps the operation
 * parameter's RefEndValue in one reference-parameter entry, labels that entry with the
 * AddValueOrArray translation key and adds it to the inherited Parameters list.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    public class CollectiveOperationAddToEndViewModel : CollectiveOperationItemViewModel
    {
        public RefParameterItemViewModel RefItem { get; }

        public CollectiveOperationAddToEndViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationAddToEndItem operationItem) : base(parent, operationItem)
        {
            var parameter = operationItem.OperationParameter;
            RefItem = new RefParameterItemViewModel(this, parameter.RefEndValue, RefParameterCompatibleTypes) { Description= "CollectionTool.AddToEnd.AddValueOrArray" };
            Parameters.Add(RefItem);
        }

        /// <summary>
        /// A new list is built on each read, and typeof(object) is its only entry.
        /// </summary>
        IList<Type> RefParameterCompatibleTypes
        {
            get
            {
                return new List<Type>()
                {
                    typeof(object)
                };
            }
        }
    }
}
