namespace ThridLibray
{
    /// <summary>
    /// 曝光触发控制
    /// </summary>
    public class TriggerSourceEnum
    {
        /// <summary>
        /// Line1 ： Line1
        /// </summary>
        public static string Line1 { get { return "Line1"; } }
        /// <summary>
        /// Line2 ： Line2
        /// </summary>
        public static string Line2 { get { return "Line2"; } }
        /// <summary>
        /// Line3 ： Line3
        /// </summary>
        public static string Line3 { get { return "Line3"; } }
        /// <summary>
        /// Line4 ： Line4
        /// </summary>
        public static string Line4 { get { return "Line4"; } }
        /// <summary>
        /// Line5 ： Line5
        /// </summary>
        public static string Line5 { get { return "Line5"; } }
        /// <summary>
        /// Line6 ： Line6
        /// </summary>
        public static string Line6 { get { return "Line6"; } }
        /// <summary>
        /// Software ： 软件触发
        /// </summary>
        public static string Software { get { return "Software"; } }
    }
}
