/*
 * Holds one license found by the reader. The identifiers and the hard-lock and enabled flags are
 * fixed at construction, while the public data, the times and the edit-days counter are filled in
 * afterwards by the reader. ToString renders the identifying fields, the times and the public-data
 * count as a multi-line text dump.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 虚拟序列加密读写器
/// </summary>
namespace VirboxReader
{
    /// <summary>
    /// 授权信息
    /// </summary>
    class LicenseInfo
    {
        /// <summary>
        /// Sn
        /// </summary>
        public string SN { get; private set; } = string.Empty;

        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNo { get; private set; } = string.Empty;

        /// <summary>
        /// 公共数据
        /// </summary>
        public Dictionary<int, List<int>> Datas { get; set; } = new Dictionary<int, List<int>>();

        /// <summary>
        /// 刻录时间
        /// </summary>
        public DateTime BurnTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 许可证起始时间
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 许可证结束时间
        /// </summary>
        public DateTime EndTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 加密锁当前时间
        /// </summary>
        public DateTime CurrentTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 编辑状态有效剩余天数
        /// </summary>
        public int DAEditDays { get; set; } = 30;

        /// <summary>
        /// 标记是否为加密锁
        /// </summary>
        public bool IsHardLicense { get; } = false;

        /// <summary>
        /// 标记许可证是否可用
        /// </summary>
        public bool Enable { get; } = false;

        /// <summary>
        /// 重写默认构造函数
        /// </summary>
        public LicenseInfo(string sn, string serialNo, bool isHardLicense, bool enable)
        {
            // SN and SerialNo have private setters and IsHardLicense and Enable are get-only, so
            // these assignments are the only place those four values are set.
            SN = sn;
            SerialNo = serialNo;
            IsHardLicense = isHardLicense;
            Enable = enable;
        }

        /// <summary>
        /// 重写ToString方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // IsHardLicense prints as True or False under the LicenseType label, not as a type
            // name.
            sb.AppendFormat("LicenseType: {0}", IsHardLicense).AppendLine();
            sb.AppendFormat("Enable: {0}", Enable).AppendLine();
            sb.AppendFormat("SN: {0}", SN).AppendLine();
            sb.AppendFormat("ShellNum: {0}", SerialNo).AppendLine();
            // A time never filled in stays at DateTime.MinValue and prints as 0001-01-01 00:00:00,
            // which marks it as unset in the dump.
            sb.AppendFormat("StartTime: {0}", StartTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            sb.AppendFormat("EndTime: {0}", EndTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            sb.AppendFormat("BurnTime: {0}", BurnTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            // Only the number of public-data keys is printed, not the values stored under them.
            sb.AppendFormat("PublicDataCount: {0}", Datas.Count).AppendLine();
            return sb.ToString();
        }
    }
}
