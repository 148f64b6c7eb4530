/*
 * Carries one license found by the reader: its identifiers, whether it is a hardware license and
 * whether it is enabled, its time values and its parsed public data. SN, SerialNo and Enable can
 * only be set by the constructor. The times start at DateTime.MinValue and the reader fills them
 * only when the license data has them. ToString renders the fields one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DALMELIO.Service.License.Identify
{
    internal class LicenseInfo
    {
        public string SN { get; private set; } = string.Empty;
        public string SerialNo { get; private set; } = string.Empty;
        public Dictionary<int, List<int>> Datas { get; set; } = new Dictionary<int, List<int>>();
        public DateTime BurnTime { get; set; } = DateTime.MinValue;
        public DateTime StartTime { get; set; } = DateTime.MinValue;
        public DateTime EndTime { get; set; } = DateTime.MinValue;
        public DateTime CurrentTime { get; set; } = DateTime.MinValue;
        public int DAEditDays { get; set; } = 30;
        public bool IsHardLicense { get; set; } = false;
        /// <summary>
        /// Get-only auto-property, so the constructor is the only place it can be set.
        /// </summary>
        public bool Enable { get; } = false;

        public LicenseInfo(string sn,string serialNo,bool isHardLicense, bool enable)
        {
            this.SN = sn;
            this.SerialNo = serialNo;
            this.IsHardLicense = isHardLicense;
            this.Enable = enable;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Prints True or False rather than a type name, because IsHardLicense is a bool.
            sb.AppendFormat("LicenseType: {0}",this.IsHardLicense).AppendLine();
            sb.AppendFormat("Enable: {0}", this.Enable).AppendLine();
            sb.AppendFormat("SN: {0}", this.SN).AppendLine();
            sb.AppendFormat("ShellNum: {0}", this.SerialNo).AppendLine();
            sb.AppendFormat("StartTime: {0}", this.StartTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            sb.AppendFormat("EndTime: {0}", this.EndTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            sb.AppendFormat("BurnTime: {0}", this.BurnTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            // Shows only how many keys Datas has, not their values.
            sb.AppendFormat("PublicDataCount: {0}", this.Datas.Count).AppendLine();
         
            return sb.ToString();
        }

    }
}
