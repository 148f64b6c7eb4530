/*
 * Carries one grabbed image to event handlers and lets a handler take its own copy through Clone.
 */
using System;

namespace ThridLibray
{
    /// <summary>
    /// Image grabbed event
    /// </summary>
    public class GrabbedEventArgs : EventArgs, IGrabbedEventArg
    {
        private GrabbedRawData grabResult;
        private bool isClone;

        internal GrabbedEventArgs(GrabbedRawData data)
        {
            grabResult = data;
        }

        /// <summary>
        /// Grabbed data got
        /// </summary>
        public virtual IGrabbedRawData GrabResult
        {
            get
            {
                return grabResult;
            }
        }

        /// <summary>
        /// Clone self
        /// </summary>
        /// <returns></returns>
        public virtual IGrabbedEventArg Clone()
        {
            // The flag is set on this instance, the one that was cloned; the returned copy reports
            // IsClone as false.
            isClone = true;
            // Clone on the data reads its Image bytes, so the copy keeps a managed array rather
            // than the original pointer.
            return new GrabbedEventArgs(grabResult.Clone() as GrabbedRawData);
        }

        /// <summary>
        /// Flag clone
        /// </summary>
        public virtual bool IsClone
        {
            get
            {
                return isClone;
            }
        }

    }
}
