namespace ThridLibray
{
    /// <summary>
    /// 触发模式枚举值
    /// </summary>
    public class TriggerModeEnum
    {
        /// <summary>
        /// On ： 启用
        /// </summary>
        public static string On { get { return "On"; } }
        /// <summary>
        /// Off ： 关闭
        /// </summary>
        public static string Off { get { return "Off"; } }
    }
}
