using System;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Tells which part of a ref item changed, with the value before and after.
    /// </summary>
    public class RefItemEventArgs : EventArgs
    {
        public RefItemEventArgs(RefItemBase source, RefItemChangeMode changeMode, object oldValue, object newValue)
        {
            Source = source;
            ChangeMode = changeMode;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public RefItemBase Source { get; }

        public RefItemChangeMode ChangeMode { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
