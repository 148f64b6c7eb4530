/*
 * IO card device contract. It exposes collections of input and output bits, reads and writes
 * single bits through IOInfo, and raises events when a bit's value or display name changes. Math
 * checks a condition string against one bit.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IIO : IDevice, ILicenseData, ISerialize
    {
        event EventHandler<IOBitValueChangedEventArgs> BitValueChanged;

        event EventHandler<IOBitDisplayNameChangedEventArgs> BitDisplayNameChanged;

        ICollection<IOInfo> Inputs { get; }

        ICollection<IOInfo> Outputs { get; }

        bool ReadIO(IOInfo io);
        bool WriteIO(IOInfo io, bool value);

        void RaiseBitDisplayNameChanged(int bitIndex, string displayName, bool isOutput = false);

        bool Math(string condition, IOInfo info);
    }
}
