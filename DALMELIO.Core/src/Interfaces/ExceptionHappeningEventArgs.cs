/*
 * Event data carrying one immutable message describing an exception that occurred.
 */
using System;

namespace DALMELIO.Core.Interfaces
{
    public class ExceptionHappeningEventArgs : EventArgs
    {
        public string Message { get; }
        public ExceptionHappeningEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
