namespace DALMELIO.Services.Zalnovio.Procedure.Process
{
    /// <summary>
    /// 信号数据信息类
    /// 用于表示信号交互中的数据内容
    /// </summary>
    public class SignalDataInfo
    {
        /// <summary>
        /// 数据项的唯一标识符
        /// </summary>
       public string Id { get; }

        /// <summary>
        /// 数据的值
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">数据项ID</param>
        /// <param name="value">数据值</param>
        public SignalDataInfo(string id, object value)
        {
            // Getter-only properties are assigned only here, so an instance never changes; neither
            // argument is checked, so null id or value is stored as given.
            Id = id;
            Value = value;
        }
    }
}
