/*
 * Turns a CollectiveOperationMethodEnums value into a new operation item bound to the given
 * collection setting, with one concrete item type for each handled method. The switch covers
 * AddToEnd, Insert, both removals, RemoveEnd, Clear, TakeCollection, GetIndex, GetValue,
 * GetProperty and both sort orders. Any other value falls through and gives null. The callers
 * shown, AddItem(method) and DoDeserialize, treat null as "nothing to add".
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    /// <summary>
    /// 集合操作随机工厂类
    /// 用于创建CollectiveOperationItem的方法模式
    /// </summary>
    public static class CollectiveOperationFatory
    {
        /// <summary>
        /// 创建集合项目
        /// </summary>
        /// <param name="atomSetting">原子配置</param>
        /// <param name="method">集合方法</param>
        /// <returns>集合操作</returns>
        public static ICollectiveOperationItem Create(AtomCollectionToolSetting atomSetting, CollectiveOperationMethodEnums method)
        {
            // Starts as null, so a value without a matching case is returned as null instead of
            // throwing.
            ICollectiveOperationItem item = null;
            // Each case creates a new instance, so two calls with the same method never return the
            // same object.
            switch (method)
            {
                // Every item gets the same atomSetting, which is the setting that later owns it
                // through AddItem or DoDeserialize.
                case CollectiveOperationMethodEnums.AddToEnd:
                    item = new CollectiveOperationAddToEndItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.Insert:
                    item = new CollectiveOperationInsertItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.RemoveByValue:
                    item = new CollectiveOperationRemoveByValueItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.RemoveByIndex:
                    item = new CollectiveOperationRemoveByIndexItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.RemoveEnd:
                    item = new CollectiveOperationRemoveEndItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.Clear:
                    item = new CollectiveOperationClearItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.TakeCollection:
                    item = new CollectiveOperationTakeCollectionItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.GetIndex:
                    item = new CollectiveOperationGetIndexItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.GetValue:
                    item = new CollectiveOperationGetValueItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.GetProperty:
                    item = new CollectiveOperationGetPropertyItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.AscendingOrder:
                    item = new CollectiveOperationAscendingOrderItem(atomSetting);
                    break;
                case CollectiveOperationMethodEnums.DescendingOrder:
                    item = new CollectiveOperationDescendingOrderItem(atomSetting);
                    break;
            }

            // Callers must check for null, because a value not listed above reaches this line
            // without an item.
            return item;
        }
    }
}
