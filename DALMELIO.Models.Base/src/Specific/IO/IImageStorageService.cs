using System;

namespace DALMELIO.Models.Base.Specific.IO
{
    /// <summary>
    /// Writes images to disk, at once or from a queue, and reports the queue as it changes.
    /// </summary>
    public interface IImageStorageService
    {
        /// <summary>
        /// Raised when a queued context is written or dropped.
        /// </summary>
        event EventHandler<StorageContextEventArgs> StateChanged;

        /// <summary>
        /// Writes the context, or queues it.
        /// </summary>
        void Save(IStorageContext context, bool bSaveToAlbum = false, bool isSpeed = false);

        /// <summary>
        /// A counter of the service by name, such as "LostImgNum".
        /// </summary>
        int GetValue(string key);

        /// <summary>Starts writing the queue.</summary>
        void Start();

        /// <summary>Stops writing the queue.</summary>
        void Stop();
    }
}
