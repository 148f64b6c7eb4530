using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// A plain list handed out as a readable list.
    /// </summary>
    public class VPList<T> : List<T>, IReadableList<T>
    {
        public VPList()
        {
        }

        public VPList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public bool IsEmpty => Count == 0;
    }

    /// <summary>
    /// A notification list whose changes go to the CollectionChangedCallback set on it.
    /// </summary>
    public class NotifyList<T> : NotificationList<T>
    {
        public NotifyList()
            : base((CollectionChangedEventHandler<T>)null)
        {
        }
    }
}
