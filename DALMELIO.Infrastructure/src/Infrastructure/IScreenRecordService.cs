/*
 * Interface for a recorder with Start, Stop and Dispose, plus a status event carrying Started,
 * Stopped or Disposed.
 */
using System;

namespace DALMELIO.Infrastructure
{
    public enum ScreenRecordStatus
    {
        Started,
        Stopped,
        Disposed
    }

    public interface IScreenRecordService
    {
        ScreenRecordStatus Status { get; }
        event EventHandler<ScreenRecordStatus> ScreenRecordStatusChanged;

        bool Start(string userName);
        void Stop();
        void Dispose();
    }
}
