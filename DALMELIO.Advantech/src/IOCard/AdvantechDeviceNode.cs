using System.Linq;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech设备节点
    /// </summary>
    public class AdvantechDeviceNode
    {
        /// <summary>
        /// 获取设备编号
        /// </summary>
        public int DeviceNumber
        {
            get;
        }

        /// <summary>
        /// 获取当前设备支持的模块索引
        /// </summary>
        public int[] ModulesIndex
        {
            get;
        }

        /// <summary>
        /// 获取设备描述
        /// </summary>
        public string Description
        {
            get;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="deviceNum">设备索引</param>
        /// <param name="modulesIndex">当前设备支持的模块索引</param>
        /// <param name="description">设备描述</param>
        internal AdvantechDeviceNode(int deviceNum, int[] modulesIndex, string description)
        {
            DeviceNumber = deviceNum;
            // Copied so later changes to the driver's array do not alter this node; a null array
            // throws here.
            ModulesIndex = modulesIndex.ToArray();
            Description = description;
        }

        /// <summary>
        /// Lets list controls show the node by its description without a display member.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
