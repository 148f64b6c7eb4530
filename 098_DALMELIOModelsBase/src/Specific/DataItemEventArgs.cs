using System;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Tells which data item changed, how, and its value before and after.
    /// </summary>
    public class DataItemEventArgs : EventArgs
    {
        public DataItemEventArgs(IDataItem source, DataItemChangeMode changeMode, object oldValue, object newValue)
        {
            Source = source;
            ChangeMode = changeMode;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public IDataItem Source { get; }

        public DataItemChangeMode ChangeMode { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
