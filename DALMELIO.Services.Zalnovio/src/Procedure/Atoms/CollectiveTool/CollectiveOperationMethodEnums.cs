namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    /// <summary>
    /// 集合工具的操作方法枚举
    /// </summary>
    public enum CollectiveOperationMethodEnums
    {
        /// <summary>
        /// 尾部添加
        /// </summary>
        AddToEnd = 0,

        /// <summary>
        /// 指定位置插入
        /// </summary>
        Insert,

        /// <summary>
        /// 根据值移除
        /// </summary>
        RemoveByValue,

        /// <summary>
        /// 根据序号移除
        /// </summary>
        RemoveByIndex,

        /// <summary>
        /// 移除尾部数据
        /// </summary>
        RemoveEnd,

        /// <summary>
        /// 清除集合数据
        /// </summary>
        Clear,

        /// <summary>
        /// 获取集合本身
        /// </summary>
        TakeCollection,

        /// <summary>
        /// 获取序数
        /// </summary>
        GetIndex,

        /// <summary>
        /// 获取值
        /// </summary>
        GetValue,

        /// <summary>
        /// 获取集合中项的属性
        /// </summary>
        GetProperty,

        /// <summary>
        /// 排序-升序
        /// </summary>
        AscendingOrder,

        /// <summary>
        /// 排序-降序
        /// </summary>
        DescendingOrder
    }
}
