using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Tells which data item changed, how, and its value before and after (OldValue and NewValue
    /// of the base, so listeners may read it as a ValueChangedEventArgs&lt;object&gt;).
    /// </summary>
    public class DataItemEventArgs : ValueChangedEventArgs<object>
    {
        public DataItemEventArgs(IDataItem source, DataItemChangeMode changeMode, object oldValue, object newValue)
            : base(oldValue, newValue)
        {
            Source = source;
            ChangeMode = changeMode;
        }

        public IDataItem Source { get; }

        public DataItemChangeMode ChangeMode { get; }
    }
}
