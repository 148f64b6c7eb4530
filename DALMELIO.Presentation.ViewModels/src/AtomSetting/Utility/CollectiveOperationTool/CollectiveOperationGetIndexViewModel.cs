/*
 * Builds the settings view model for the get-index collection operation. It wraps the operation
 * parameter's RefIndexValue in one reference-parameter entry, labels that entry with the
 * IndexValue translation key and adds it to the inherited Parameters list.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    public class CollectiveOperationGetIndexViewModel : CollectiveOperationItemViewModel
    {
        public RefParameterItemViewModel RefIndexValue { get; }

        public CollectiveOperationGetIndexViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationGetIndexItem operationItem) : base(parent, operationItem)
        {
            var parameter = operationItem.OperationParameter;
            RefIndexValue = new RefParameterItemViewModel(this, parameter.RefIndexValue, RefParameterCompatibleTypes) { Description= "CollectionTool.GetIndex.IndexValue" };
            Parameters.Add(RefIndexValue);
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
