/*
 * Event data for a dialog session that is closing. A handler calls Cancel to mark the close as
 * cancelled, and Parameter reads the session's close parameter.
 */
using System;

namespace DALMELIO.Infrastructure.Services
{
    public class DialogClosingEventArgs : EventArgs
    {
        public IDialogSession Session { get; }

        public bool IsCancelled { get; private set; }

        public object Parameter => Session.CloseParameter;

        public DialogClosingEventArgs(IDialogSession session)
        {
            Session = session;
        }

        public void Cancel()
        {
            IsCancelled = true;
        }
    }
}
