using System;

namespace DALMELIO.Service.License.Identify
{ 
    public class CmLicense
    {
        private uint _firmCode;
        private uint _productCode;
        private uint _totalLicenses;
        private uint _borrowedLicenses = 0;
        private uint _availableLicenses;
        private uint _usedLicenses = 0;
        private uint _notConfirmedTransfers = 0;
        private string[] _users;
        private uint _productItemReference;
        private uint _licenseQuantity;
        private CmLicenseTransferType _licenseBorrowType;
        private CmTimeExtended _borrowExpirationTime;
        private CmTimeExtended _expirationTime;
        private CmTimeExtended _usagePeriod;
        private uint _maxBorrowSeconds;
        private CmContainer _cmContainer;
        private string _text;
        private string[] _targetCmActIds;
        private uint mUsagePeriodLifeSeconds = 0;
        private DateTime mStartTime = DateTime.MinValue;
        /// <summary>
        /// 线控使用时长绝对使用寿命（单位：秒）
        /// </summary>
        public uint UsagePeriodLifeSeconds
        {
            get { return mUsagePeriodLifeSeconds; }
        }
        /// <summary>
        /// 线控使用时长初始使用时间
        /// </summary>
        public DateTime StartTime
        {
            get { return mStartTime; }
        }
        /// <summary>
        /// 线控时间戳
        /// </summary>
        public UInt32 FirmPreciseTime { get; set; } = 0;

        /// <summary>
        /// CmContainer
        /// </summary>
        public CmContainer CmContainer
        {
            get { return _cmContainer; }
        }
        /// <summary>
        /// Firm code.
        /// </summary>
        public uint FirmCode
        {
            get { return _firmCode; }
        }
        /// <summary>
        /// Product code.
        /// </summary>
        public uint ProductCode
        {
            get { return _productCode; }
        }
        /// <summary>
        /// Sum of all licenses, including the locally borrowed and returned licenses.
        /// </summary>
        public uint TotalLicenses
        {
            get { return GetLicenses(_totalLicenses); }
        }
        /// <summary>
        /// Sum of locally borrowed licenses.
        /// </summary>
        public uint BorrowedLicenses
        {
            get { return _borrowedLicenses; }
        }
        /// <summary>
        /// Number of the licenses that are currently used, both locally and by network clients.
        /// </summary>
        public uint UsedLicenses
        {
            get { return _usedLicenses; }
        }
        /// <summary>
        /// Number of the licenses that are currently available.
        /// </summary>
        public uint AvailableLicenses
        {
            get { return GetLicenses(_availableLicenses); }
        }
        /// <summary>
        /// Whether the license is on a dongle and has no effective expiration time.
        /// </summary>
        public bool IsForeverDongle
        {
            get { return CheckIsForeverDongle(); }
        }
        /// <summary>
        /// Number of transfers that have not yet been confirmed.
        /// </summary>
        public uint NotConfirmedTransfers
        {
            get { return _notConfirmedTransfers; }
        }
        /// <summary>
        /// Returns the absolute Windows user names of the users that borrowed licenses, concatenated by "|".
        /// </summary>
        public string Users
        {
            get { return UsersToString(); }
        }
        /// <summary>
        /// Returns the product item reference of a license.
        /// </summary>
        public uint ProductItemReference
        {
            get { return _productItemReference; }
        }

        /// <summary>
        /// The mask of the container.
        /// </summary>
        public ushort Mask
        {
            get { return _cmContainer.Mask; }
        }

        /// <summary>
        /// The serial number of the container.
        /// </summary>
        public uint Serial
        {
            get { return _cmContainer.Serial; }
        }

        /// <summary>
        /// The license quantity.
        /// </summary>
        public uint LicenseQuantity
        {
            get { return _licenseQuantity; }
        }

        /// <summary>
        /// Is machine-bound transfer license.
        /// </summary>
        public CmLicenseTransferType LicenseTransferType
        {
            get { return _licenseBorrowType; }
        }

        /// <summary>
        /// Returns the earliest of the expiration time, the borrow expiration time
        /// and the usage period, or null when none of them is set.
        /// </summary>
        public CmTimeExtended EffectiveExpirationTime
        {
            get { return GetEffectiveExpirationTime(); }
        }
        /// <summary>
        /// Maximum borrow time (in seconds) for machine-bound licenses that are based on volume.
        /// </summary>
        public uint MaxBorrowSeconds
        {
            get { return _maxBorrowSeconds; }
        }

        /// <summary>
        /// Text label of this entry in the license database.
        /// </summary>
        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// All CmContainers that are affected by this CmLicense entry
        /// </summary>
        public string[] TargetCmContainerIds
        {
            get { return _targetCmActIds; }
        }

        /// <summary>
        /// Counts, users and expiration times start empty or zero until SetUsageStatus and the
        /// Set*Time methods fill them.
        /// </summary>
        public CmLicense(CmContainer cmContainer, uint firmCode, uint productCode, uint productItemReference,
            uint licenseQuantity, CmLicenseTransferType licenseBorrowType, uint maxBorrowSeconds, string text,
            uint borrowedLicenses, uint notConfirmedTransfers, string[] targetCmContainerIds)
        {
            _firmCode = firmCode;
            _productItemReference = productItemReference;
            _licenseQuantity = licenseQuantity;
            _licenseBorrowType = licenseBorrowType;
            _productCode = productCode;
            _maxBorrowSeconds = maxBorrowSeconds;
            _cmContainer = cmContainer;
            _text = text;
            _expirationTime = new CmTimeExtended();
            _borrowExpirationTime = new CmTimeExtended();
            _usagePeriod = new CmTimeExtended();
            _totalLicenses = 0;
            _availableLicenses = 0;
            _borrowedLicenses = borrowedLicenses;
            _notConfirmedTransfers = notConfirmedTransfers;
            _users = new string[0];
            _targetCmActIds = targetCmContainerIds;
        }

        /// <summary>
        /// Set status about how licenses are used.
        /// </summary>
        /// <param name="totalLicenses">Total number of licenses,including the borrowed and returned licenses</param>
        /// <param name="availableLicenses">Number of available licenses currently</param>
        /// <param name="users">Absolute Windows user names of users</param>
        /// <param name="usedLicenses">Number of used licenses</param>
        public void SetUsageStatus(uint totalLicenses, uint availableLicenses, string[] users, uint usedLicenses)
        {
            _totalLicenses = totalLicenses;
            _availableLicenses = availableLicenses;
            _users = users;
            _usedLicenses = usedLicenses;
        }

        /// <summary>
        /// Set the time limit for using the license.
        /// </summary>
        /// <param name="expirationTime">end time</param>
        public void SetExpirationTime(CodeMeter.CmTime expirationTime)
        {
            _expirationTime = new CmTimeExtended(expirationTime);
        }

        /// <summary>
        /// Set the start time and the life time of the usage period.
        /// </summary>
        /// <param name="periodStartTime">Start time</param>
        /// <param name="lifeTime">Usage period</param>
        public void SetUsagePeriod(CodeMeter.CmTime periodStartTime, uint lifeTime)
        {
            if (periodStartTime != null && periodStartTime.SecondsSince01_01_2000 != 0)
            {
                mStartTime = new DateTime((int)periodStartTime.Year, (int)periodStartTime.Month, (int)periodStartTime.Day,
                    (int)periodStartTime.Hours, (int)periodStartTime.Minutes, (int)periodStartTime.Seconds);
            }
            else
                mStartTime = DateTime.MinValue;

            mUsagePeriodLifeSeconds = lifeTime;
        }

        /// <summary>
        /// Borrow time expiration.
        /// </summary>
        /// <param name="borrowExpirationTime">end time</param>
        public void SetBorrowExpirationTime(CodeMeter.CmTime borrowExpirationTime)
        {
            _borrowExpirationTime = new CmTimeExtended(borrowExpirationTime);
        }

        /// <summary>
        /// Is expired
        /// </summary>
        /// <returns>
        /// true - Expired
        /// false - Not expired
        /// </returns>
        public bool IsExpired()
        {
            // A license with no effective expiration never expires. Otherwise it counts as expired
            // once the limit is not later than the current time, so a limit equal to now is
            // already expired.
            if (EffectiveExpirationTime == null)
                return false;
            if (EffectiveExpirationTime.CompareTo(new CmTimeExtended(DateTime.Now)) > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Starts from an unset (zero) time and folds in each limit through GetMinTime, which skips
        /// unset values. The earliest limit that is set wins: an expiration in March and a borrow
        /// end in January give January. If none is set, the result is null.
        /// </summary>
        private CmTimeExtended GetEffectiveExpirationTime()
        {
            CmTimeExtended effectiveExpiration = new CmTimeExtended();
            effectiveExpiration = effectiveExpiration.GetMinTime(_expirationTime);
            effectiveExpiration = effectiveExpiration.GetMinTime(_borrowExpirationTime);
            effectiveExpiration = effectiveExpiration.GetMinTime(_usagePeriod);
            if (effectiveExpiration.SecondsSince01_01_2000 == 0)
                return null;
            return effectiveExpiration;
        }

        /// <summary>
        /// Expired licenses report zero for both total and available counts, whatever the dongle
        /// last reported.
        /// </summary>
        private uint GetLicenses(uint licences)
        {
            if (IsExpired())
                return 0;
            return licences;
        }

        /// <summary>
        /// Mask 3 together with no expiration counts as a permanent dongle license; any other mask
        /// is never treated as permanent.
        /// </summary>
        private bool CheckIsForeverDongle()
        {
            return (Mask == 3 && EffectiveExpirationTime == null);
        }

        /// <summary>
        /// Returns the absolute Windows user names.
        /// </summary>
        /// <returns></returns>
        private string UsersToString()
        {
            string returnValue = "";
            foreach (var user in _users)
            {
                if (returnValue != "")
                    returnValue += "|";
                returnValue += user;
            }
            return returnValue;
        }
    }
}
