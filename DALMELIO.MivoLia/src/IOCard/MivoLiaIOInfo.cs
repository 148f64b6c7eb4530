using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.MivoLia.IOCard
{
    /// <summary>
    /// ChouCe卡IO信息类
    /// </summary>
    internal class MivoLiaIOInfo : IOInfo
    {
        /// <summary>
        /// 是否为输出通道
        /// </summary>
        public bool IsOutput { get; set; }
    }

    /// <summary>
    /// ChouCe卡GroupIO的IO信息类，表示一个Bank或GROUP
    /// </summary>
    internal class MivoLiaGroupIOInfo : MivoLiaIOInfo
    {
        /// <summary>
        /// Bank或Group的索引
        /// </summary>
        public int GroupIndex { get; set; }
    }
}
