using System;
using System.Collections.Generic;
using System.Text;

namespace VirboxReader
{
    /// <summary>
    /// Holds one license found by VirboxReaderHelper. Identity and flags are fixed at construction;
    /// data and times are filled in afterwards.
    /// </summary>
    internal class VirboxLicenseInfo
    {

        /// <summary>
        /// The license's sn.
        /// </summary>
        private string sn = string.Empty;

        /// <summary>
        /// The license's serial no.
        /// </summary>
        private string serialNo = string.Empty;

        /// <summary>
        /// License datas.Key is 0,1,2. Value is the corresponding data array.
        /// </summary>
        private Dictionary<int, List<int>> datas = new Dictionary<int, List<int>>();

        /// <summary>
        /// Indicates whether the current license is a hard license.
        /// </summary>
        private readonly bool isHardLicense;

        /// <summary>
        /// Indicates whether the current license is an enable license.
        /// </summary>
        private readonly bool enable;

        /// <summary>
        /// MinValue until burn data is parsed; FindLicense sorts dongles by this value.
        /// </summary>
        private DateTime burnTime;

        /// <summary>
        /// The license's sn.
        /// </summary>
        public string SN
        {
            get
            {
                return sn;
            }
            private set
            {
                sn = value;
            }
        }

        /// <summary>
        /// The license's serial no.
        /// </summary>
        public string SerialNo
        {
            get
            {
                return serialNo;
            }
            private set
            {
                serialNo = value;
            }
        }

        /// <summary>
        /// License datas.Key is 0,1,2. Value is the corresponding data array.
        /// </summary>
        public Dictionary<int, List<int>> Datas
        {
            get
            {
                return datas;
            }
            set
            {
                datas = value;
            }
        }

        /// <summary>
        /// The license's burn time.
        /// </summary>
        public DateTime BurnTime
        {
            get
            {
                return burnTime;
            }
            set
            {
                burnTime = value;
            }
        }

        /// <summary>
        /// The license's start time.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// The license's end time.
        /// </summary>
        public DateTime EndTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Indicates whether the current license is a hard license.
        /// </summary>
        public bool IsHardLicense
        {
            get
            {
                return isHardLicense;
            }
        }

        /// <summary>
        /// Indicates whether the current license is an enable license.
        /// </summary>
        public bool Enable
        {
            get
            {
                return enable;
            }
        }

        /// <summary>
        /// VirboxLicenseInfo.
        /// </summary>
        /// <param name="sn">Sn.</param>
        /// <param name="serialNo">Serial no.</param>
        /// <param name="isHardLicense">Is hard license</param>
        /// <param name="enable">Enable</param>
        public VirboxLicenseInfo(string sn, string serialNo, bool isHardLicense, bool enable)
        {
            this.SN = sn;
            this.SerialNo = serialNo;
            this.isHardLicense = isHardLicense;
            this.enable = enable;
        }

        /// <summary>
        /// Dates left at MinValue print as 0001-01-01 00:00:00.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("IsHardLicense: {0}", this.IsHardLicense).AppendLine();
            builder.AppendFormat("Enable: {0}", this.Enable).AppendLine();
            builder.AppendFormat("Sn: {0}", this.SN).AppendLine();
            builder.AppendFormat("SerialNo: {0}", this.SerialNo).AppendLine();
            builder.AppendFormat("StartTime: {0}", this.StartTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            builder.AppendFormat("EndTime: {0}", this.EndTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            builder.AppendFormat("BurnTime: {0}", this.BurnTime.ToString("yyyy-MM-dd HH:mm:ss")).AppendLine();
            builder.AppendFormat("Datas.Count: {0}", this.Datas.Count).AppendLine();
            return builder.ToString();
        }

    }
}
