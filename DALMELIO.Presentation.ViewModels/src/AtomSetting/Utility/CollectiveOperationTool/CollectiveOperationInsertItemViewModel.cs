/*
 * Presents an insert collection operation with two reference parameters read from the model: the
 * value or array to insert, limited to object, and the insert position, limited to int.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class CollectiveOperationInsertItemViewModel : CollectiveOperationItemViewModel

	{
		public RefParameterItemViewModel RefItem { get; }
		public RefParameterItemViewModel RefIndex { get; }

		public CollectiveOperationInsertItemViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationInsertItem operationItem)
			: base(parent, operationItem)
		{
			var t = operationItem.OperationParameter;
			RefItem = new RefParameterItemViewModel(this, t.RefEndValue, new List<Type>() { typeof(object) }) { Description = "CollectionTool.Insert.ValueOrArray"};
			RefIndex = new RefParameterItemViewModel(this, t.RefIndex, new List<Type>() { typeof(int) }) { Description = "CollectionTool.Insert.Index" };
			// The index is added to Parameters before the value, so it is listed first even though
			// it is created second.
			Parameters.Add(RefIndex);
			Parameters.Add(RefItem);
		}

		

	}
}
