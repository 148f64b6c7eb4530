using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// IO 信息
    /// </summary>
    class AdvantechIOInfo : IOInfo
    {
        /// <summary>
        /// 获取或设置 是否为输出
        /// </summary>
        public bool IsOutput { get; set; }
    }

    /// <summary>
    /// 组IO信息
    /// </summary>
    class AdvantechGroupIOInfo : AdvantechIOInfo
    {
        /// <summary>
        /// 获取或设置 当前组索引
        /// </summary>
        public int GroupIndex { get; set; }
    }
}
