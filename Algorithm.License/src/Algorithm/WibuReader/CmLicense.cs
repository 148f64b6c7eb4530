using System;

namespace Algorithm.WibuReader
{
    /// <summary>
    /// Wraps one licence entry of a container. Totals and availability are set later through
    /// SetUsageStatus, and they read as zero once the licence has expired.
    /// </summary>
    public class CmLicense
    {
        /// <summary>
        /// 加密锁使用时长-CodeMeter.CmLicense.UsagePeriod.LifeTime
        /// </summary>
        public uint UsagePeriodLifeSeconds
        {
            get { return usagePeriodLifeSeconds; }
        }

        /// <summary>
        /// 加密锁使用开始时间-CodeMeter.CmLicense.UsagePeriod.StartTime
        /// </summary>
        public DateTime StartTime
        {
            get { return usagePeriodStartDateTime; }
        }

        public CmContainer CmContainer
        {
            get { return cmContainer; }
        }

        public uint FirmCode
        {
            get { return firmCode; }
        }

        public uint ProductCode
        {
            get { return productCode; }
        }

        public uint TotalLicenses
        {
            // Reports 0 while IsExpired is true, whatever count SetUsageStatus stored.
            get { return GetLicenseNumber(totalLicenses); }
        }

        public uint BorrowedLicenses
        {
            get { return borrowedLicenses; }
        }

        public uint UsedLicenses
        {
            get { return usedLicenses; }
        }

        public uint AvailableLicenses
        {
            // Same expiry gate as TotalLicenses. BorrowedLicenses and UsedLicenses are returned
            // without it.
            get { return GetLicenseNumber(availableLicenses); }
        }

        public bool IsForeverDongle
        {
            // Recomputed on every read, because expiry depends on the current clock.
            get { return IsForeverDonglePrivate(); }
        }

        public uint FirmPreciseTime { get; set; } = 0;

        public uint NotConfirmedTransfers
        {
            get { return notConfirmedTransfers; }
        }

        public string Users
        {
            // Joins the user names with a carriage return. An empty array gives an empty string.
            get { return GetUsers(); }
        }

        public uint ProductItemReference
        {
            get { return productItemReference; }
        }

        public ushort Mask
        {
            // Throws if the container passed to the constructor was null.
            get { return cmContainer.Mask; }
        }

        public uint Serial
        {
            get { return cmContainer.Serial; }
        }

        public uint LicenseQuantity
        {
            get { return licenseQuantity; }
        }

        public CmLicenseTransferType LicenseTransferType
        {
            get { return licenseTransferType; }
        }

        public CmTimeExtended EffectiveExpirationTime
        {
            // Null means none of the three stored times is set. Callers treat that as "never
            // expires".
            get { return GetEffectiveExpirationTime(); }
        }

        public uint MaxBorrowSeconds
        {
            get { return maxBorrowSeconds; }
        }

        public string Text
        {
            get { return text; }
        }

        public string[] TargetCmContainerIds
        {
            get { return targetCmContainerIds; }
        }

        /// <summary>
        /// 加密锁使用持续时长，单位秒，默认为0
        /// </summary>
        private uint usagePeriodLifeSeconds = 0;

        /// <summary>
        /// 加密锁使用开始时间，默认为DateTime.MinValue
        /// </summary>
        private DateTime usagePeriodStartDateTime = DateTime.MinValue;

        private uint firmCode;

        private uint productCode;

        private uint totalLicenses;

        private uint borrowedLicenses;

        private uint usedLicenses;

        private uint availableLicenses;

        private uint notConfirmedTransfers;

        private string[] users;

        private uint productItemReference;

        private uint licenseQuantity;

        private CmLicenseTransferType licenseTransferType;

        private CmTimeExtended expirationTime;

        private CmTimeExtended borrowExpirationTime;

        private CmTimeExtended cmTime;

        private uint maxBorrowSeconds;

        private CmContainer cmContainer;

        private string text;

        private string[] targetCmContainerIds;

        public CmLicense(CmContainer cmContainer, uint firmCode, uint productCode, uint productItemReference, uint licenseQuantity, CmLicenseTransferType licenseBorrowType, uint maxBorrowSeconds, string text, uint borrowedLicenses, uint notConfirmedTransfers, string[] targetCmContainerIds)
        {
            this.firmCode = firmCode;
            this.productItemReference = productItemReference;
            this.licenseQuantity = licenseQuantity;
            licenseTransferType = licenseBorrowType;
            this.productCode = productCode;
            this.maxBorrowSeconds = maxBorrowSeconds;
            this.cmContainer = cmContainer;
            this.text = text;
            // Every time starts at 0 seconds, which GetMinTime treats as "not set". This keeps
            // GetEffectiveExpirationTime free of null checks.
            expirationTime = new CmTimeExtended();
            borrowExpirationTime = new CmTimeExtended();
            cmTime = new CmTimeExtended();
            totalLicenses = 0;
            availableLicenses = 0;
            this.borrowedLicenses = borrowedLicenses;
            this.notConfirmedTransfers = notConfirmedTransfers;
            // Starts empty so that Users returns an empty string before SetUsageStatus runs.
            users = new string[0];
            this.targetCmContainerIds = targetCmContainerIds;
        }

        /// <summary>
        /// The users array is stored as given. If it is null, Users throws on the next read.
        /// </summary>
        public void SetUsageStatus(uint totalLicenses, uint availableLicenses, string[] users, uint usedLicenses)
        {
            this.totalLicenses = totalLicenses;
            this.availableLicenses = availableLicenses;
            this.users = users;
            this.usedLicenses = usedLicenses;
        }

        public void SetExpirationTime(CodeMeter.CmTime expirationTime)
        {
            this.expirationTime = new CmTimeExtended(expirationTime);
        }

        public void SetUsagePeriod(CodeMeter.CmTime periodStartTime, uint lifeTime)
        {
            // A zero second count means no usage period is set. In that case the start stays
            // DateTime.MinValue instead of becoming a 2000-01-01 date.
            if (!(periodStartTime is null) && periodStartTime.SecondsSince01_01_2000 != 0)
            {
                // Built from the calendar fields with an unspecified kind, so no time zone
                // conversion is applied here.
                usagePeriodStartDateTime = new DateTime((int)periodStartTime.Year, (int)periodStartTime.Month, (int)periodStartTime.Day,
                (int)periodStartTime.Hours, (int)periodStartTime.Minutes, (int)periodStartTime.Seconds);
            }
            else
            {
                usagePeriodStartDateTime = DateTime.MinValue;
            }
            usagePeriodLifeSeconds = lifeTime;
        }

        public void SetBorrowExpirationTime(CodeMeter.CmTime borrowExpirationTime)
        {
            this.borrowExpirationTime = new CmTimeExtended(borrowExpirationTime);
        }

        /// <summary>
        /// 判断加密锁是否过期
        /// </summary>
        /// <returns></returns>
        public bool IsExpired()
        {
            // With no effective expiry, the licence never counts as expired.
            if (EffectiveExpirationTime is null)
            {
                return false;
            }
            // Expired once now is at or after the expiry time. An expiry equal to now already
            // counts as expired.
            if (EffectiveExpirationTime.CompareTo(new CmTimeExtended(DateTime.Now)) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the earliest of the expiry, borrow expiry and cmTime, skipping any that are 0. For
        /// example, expiry 500 and borrow 300 give 300; all three at 0 gives null.
        /// </summary>
        private CmTimeExtended GetEffectiveExpirationTime()
        {
            CmTimeExtended effectiveExpirationTime = new CmTimeExtended();
            effectiveExpirationTime = effectiveExpirationTime.GetMinTime(expirationTime);
            effectiveExpirationTime = effectiveExpirationTime.GetMinTime(borrowExpirationTime);
            effectiveExpirationTime = effectiveExpirationTime.GetMinTime(cmTime);
            // Only reached when every source was 0, because GetMinTime never picks a zero time
            // over a set one.
            if (effectiveExpirationTime.SecondsSince01_01_2000 == 0)
            {
                return null;
            }
            return effectiveExpirationTime;
        }

        private uint GetLicenseNumber(uint licenseNumber)
        {
            if (IsExpired())
            {
                return 0;
            }
            return licenseNumber;
        }

        private bool IsForeverDonglePrivate()
        {
            // Mask 3 with no effective expiry is reported as a permanent dongle.
            return Mask == 0x03 && EffectiveExpirationTime is null;
        }

        private string GetUsers()
        {
            string result = "";
            foreach (string user in users)
            {
                if (result != "")
                {
                    result += '\x000d';
                }
                result += user;
            }
            return result;
        }
    }

}
