using System;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// Asks a filter whether Item stays in the view; Accepted starts true.
    /// </summary>
    public class CollectionFilterEventArgs : EventArgs
    {
        public CollectionFilterEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }

        public bool Accepted { get; set; } = true;
    }
}
