/*
 * Event data for a changed I/O bit value, giving the bit index, the new value and optionally
 * whether it is an output.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class IOBitValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// This overload leaves IsOutput false.
        /// </summary>
        public IOBitValueChangedEventArgs(int bitIndex, bool bitValue)
        {
            BitIndex = bitIndex;
            BitValue = bitValue;
        }
        public IOBitValueChangedEventArgs(int bitIndex, bool bitValue,bool isOutput)
        {
            BitIndex = bitIndex;
            BitValue = bitValue;
            IsOutput = isOutput;
        }
        public bool IsOutput { get; }
        public int BitIndex { get; }
        public bool BitValue { get; }
    }
}
