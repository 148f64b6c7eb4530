// Stand-in for the screen recorder, which records the screen while a user is logged in: the
// product's recorder (a video encoder) is not in the repository. Nothing is recorded: Start
// answers that recording did not begin, and the status follows Stop and Dispose.
using System;

namespace DALMELIO.Infrastructure.Services
{
    public class ScreenRecordService : IScreenRecordService
    {
        public ScreenRecordStatus Status { get; private set; } = ScreenRecordStatus.Stopped;

        public event EventHandler<ScreenRecordStatus> ScreenRecordStatusChanged;

        public bool Start(string userName)
        {
            return false;
        }

        public void Stop()
        {
            SetStatus(ScreenRecordStatus.Stopped);
        }

        public void Dispose()
        {
            SetStatus(ScreenRecordStatus.Disposed);
        }

        private void SetStatus(ScreenRecordStatus status)
        {
            if (Status != status)
            {
                Status = status;
                ScreenRecordStatusChanged?.Invoke(this, status);
            }
        }
    }
}
