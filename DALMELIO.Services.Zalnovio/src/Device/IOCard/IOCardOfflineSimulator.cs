/*
 * Keeps an in-memory bit table that stands in for IO card hardware in offline mode. Init must run
 * first to create keys 0 to bitNum-1, all set to false. Reads and writes touch only existing keys
 * and report false for any other index, so the table never grows after Init.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// 离线模式操作.
    /// </summary>
    public class IOCardOfflineSimulator
    {
        /// <summary>
        /// 初始化.
        /// </summary>
        /// <param name="bitNum">位数.</param>
        public void Init(int bitNum)
        {
            // Clearing first means a repeated Init with a smaller bitNum drops the higher bits; a
            // bitNum of 0 or less leaves the table empty.
            Values.Clear();

            for (int i = 0; i < bitNum; i++)
            {
                Values[i] = false;
            }
        }

        /// <summary>
        /// 读取组.
        /// </summary>
        /// <param name="groupIdx">组索引.</param>
        /// <param name="values">值.</param>
        /// <returns>成功或失败.</returns>
        public bool ReadIO(int groupIdx, out bool[] values)
        {
            // Groups are 8 bits wide, so groupIdx 2 covers bits 16 to 23. With bitNum 12, group 1
            // reaches bit 12, which does not exist, so the method returns false with values only
            // partly filled.
            values = new bool[8];

            for (int i = 0; i < 8; i++)
            {
                int bitIdx = (groupIdx * 8) + i;
                if (Values.ContainsKey(bitIdx))
                {
                    values[i] = Values[bitIdx];
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 读取值.
        /// </summary>
        /// <param name="ioInfo">IO信息.</param>
        /// <param name="value">值.</param>
        /// <returns>成功或失败.</returns>
        public bool ReadIO(IOInfo ioInfo, out bool value)
        {
            value = false;
            if (Values.ContainsKey(ioInfo.BitIndex))
            {
                value = Values[ioInfo.BitIndex];
                return true;
            }

            return false;
        }

        /// <summary>
        /// 写值.
        /// </summary>
        /// <param name="ioInfo">IO信息.</param>
        /// <param name="value">值.</param>
        /// <returns>成功或失败.</returns>
        public bool WriteIO(IOInfo ioInfo, bool value)
        {
            // A write to an index that Init did not create is refused instead of adding the key.
            if (Values.ContainsKey(ioInfo.BitIndex))
            {
                Values[ioInfo.BitIndex] = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 保存数值.
        /// </summary>
        public Dictionary<int, bool> Values { get; } = new Dictionary<int, bool>(64);
    }
}
