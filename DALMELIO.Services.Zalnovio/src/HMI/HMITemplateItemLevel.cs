namespace DALMELIO.Services.Zalnovio.HMI
{
    /// <summary>
    /// Members have no explicit values, so they are numbered 0, 1, 2 in declaration order;
    /// reordering them changes stored values.
    /// </summary>
    public enum HMITemplateItemLevel
    {
        /// <summary>
        /// 空白项
        /// </summary>
        Blank,

        /// <summary>
        /// 系统模板项
        /// </summary>
        System,

        /// <summary>
        /// 自定义模板项
        /// </summary>
        Custom
    }
}
