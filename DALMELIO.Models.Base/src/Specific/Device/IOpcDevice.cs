/*
 * PLC contract that adds writes of parallel info and value arrays in one call. It also adds and
 * removes subscriptions, and their data changes raise SubscriptionPushed.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IOpcDevice : IPLC, IDevice, ILicenseData, ISerialize
    {
        /// <summary>
        /// DataChange事件发生时，触发
        /// </summary>
        event EventHandler<SubscriptionPushedEventArgs> SubscriptionPushed;
        bool Write(IPlcDataInfo[] info, object[] values);
        void AddSubscription(IOpcDataInfo dataInfo);
        void RemoveSubscription(IOpcDataInfo dataInfo);
    }
}
