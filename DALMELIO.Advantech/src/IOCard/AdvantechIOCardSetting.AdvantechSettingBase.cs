using System.Xml.Linq;

using DALMELIO.Core.Serialization;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech连接对象配置
    /// </summary>
    public abstract class AdvantechSettingBase
    {
        /// <summary>
        /// 获取或设置设备描述
        /// </summary>
        public string DeviceDescription
        {
            get;
            // Initialised to empty so a new setting never carries a null description into
            // serialisation.
            set;
        } = string.Empty;

        /// <summary>
        /// 反序列化Advantech采集卡配置
        /// </summary>
        /// <param name="ele">XML 节点</param>
        public abstract void Deserialize(XElement ele);

        /// <summary>
        /// 序列化Advantech采集卡配置
        /// </summary>
        /// <returns>XML 节点</returns>
        public abstract XElement Serialize();

        /// <summary>
        /// 重置
        /// </summary>
        public abstract void Reset();
    }
}
