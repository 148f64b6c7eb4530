/*
 * PLC device contract built around address infos, kept as an overall collection and as read and
 * write collections. Values are read and written one info at a time, or an info is added to a scan
 * with an interval. StartScan and StopScan control that scan, and RaiseAddressChanged drives the
 * AddressChanged event. LockOnWrite returns an IDisposable that holds the PLC lock until it is
 * disposed.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IPLC : IDevice, ILicenseData, ISerialize
    {
        event AddressChangedHandler AddressChanged;

        ICollection<IPlcDataInfo> AddressInfos { get; }
        ICollection<IPlcDataInfo> ReadAddressInfos { get; }
        ICollection<IPlcDataInfo> WriteAddressInfos { get; }
        PLCProfinetEnum Profinet { get; }

        bool Contains(string addressID);
        object Read(IPlcDataInfo info);
        bool Write(IPlcDataInfo info, object value);
        /// <summary>
        /// AddToScan takes an interval for each info; DelFromScan removes the info from scanning
        /// again.
        /// </summary>
        void AddToScan(IPlcDataInfo info, int interval);
        void DelFromScan(IPlcDataInfo info);
        void RaiseAddressChanged(IPlcDataInfo info);
        void StartScan();
        void StopScan();
        string GetIPlcDataInfoDescription(IPlcDataInfo plcDataInfo);

        bool Match(string contion, IPlcDataInfo info);

        /// <summary>
        /// 写操作时，对PLC加锁，等待对于Dispose。
        /// </summary>
        /// <returns></returns>
        IDisposable LockOnWrite();
    }
}
