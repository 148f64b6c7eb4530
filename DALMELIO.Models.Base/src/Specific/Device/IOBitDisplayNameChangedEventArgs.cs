/*
 * Event data reporting that the display name of an I/O bit changed, giving the bit index and
 * whether the bit is an output.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class IOBitDisplayNameChangedEventArgs : EventArgs
    {
        public IOBitDisplayNameChangedEventArgs(int bitIndex, string displayName, bool isOutput)
        {
            BitIndex = bitIndex;
            DisplayName = displayName;
            IsOutput = isOutput;
        }
        public bool IsOutput { get; }
        public int BitIndex { get; }
        public string DisplayName { get; }
    }
}
