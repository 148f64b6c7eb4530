using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    /// <summary>
    /// List entry for a collection method, carrying its translation key and icon.
    /// </summary>
    public class CollectionToolMethodViewModel : ElementViewModel<CollectiveOperationMethodEnums>, IIconHost
    {
        object _icon;
        public CollectionToolMethodViewModel(CollectiveOperationMethodEnums method)
        {
            Value = method;
            // The description is a translation key built from the enum name, e.g. AddToEnd gives
            // "CollectionTool.Method.AddToEnd".
            Description = string.Format("CollectionTool.Method.{0}", method);
            Icon = GetIcon(method);
        }
        public object Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    RaisePropertyChanged(nameof(Icon));
                }
            }
        }
        /// <summary>
        /// Maps each method to its icon; methods without a case, such as those added later, get
        /// IconEnum.none.
        /// </summary>
        private static IconEnum GetIcon(CollectiveOperationMethodEnums method)
        {
            switch (method)
            {
                case CollectiveOperationMethodEnums.AddToEnd:
                    return IconEnum.collection_tool_add_to_end;
                case CollectiveOperationMethodEnums.AscendingOrder:
                    return IconEnum.collection_tool_ascending_order;
#if false // the engine's CollectiveOperationMethodEnums has no such method
                case CollectiveOperationMethodEnums.Average:
                    return IconEnum.collection_tool_average;
#endif
                case CollectiveOperationMethodEnums.Clear:
                    return IconEnum.collection_tool_clear;
                case CollectiveOperationMethodEnums.DescendingOrder:
                    return IconEnum.collection_tool_descending_order;
#if false // the engine's CollectiveOperationMethodEnums has no such method
                case CollectiveOperationMethodEnums.EvenNumber:
                    return IconEnum.collection_tool_even_number;
#endif
                case CollectiveOperationMethodEnums.GetIndex:
                    return IconEnum.collection_tool_get_index;
#if false // the engine's CollectiveOperationMethodEnums has no such method
                case CollectiveOperationMethodEnums.Max:
                    return IconEnum.collection_tool_max;
                case CollectiveOperationMethodEnums.Maximum:
                    return IconEnum.collection_tool_maximum;
                case CollectiveOperationMethodEnums.Min:
                    return IconEnum.collection_tool_min;
                case CollectiveOperationMethodEnums.Minimum:
                    return IconEnum.collection_tool_minimum;
                case CollectiveOperationMethodEnums.OddNumber:
                    return IconEnum.collection_tool_odd_number;
#endif
                default:
                    return IconEnum.none;
            }
        }
    }
}
