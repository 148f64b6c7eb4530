/*
 * Holds one device's grab-thread state: its serial number, the thread, the grab mode and the async
 * flag. The enable and stop flags are volatile so that changes are visible across threads. The
 * frame callback is static, so all instances share one delegate.
 */
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;


namespace ElroBex
{
    public class GrabDataSync
    {
        public string dev_sn = "";
        public volatile bool CtrlEnableFlag = false;
        public Thread GrabDataThread = null;
        public volatile bool ThreadStop = false;
        public static CameraModel.lvm_frame_cb_t GrabDataCallback;
        public CameraModel.grab_mode_t GrabMode;
        public bool IsAsyncMode = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sn">equipment serial number</param>
        public GrabDataSync(string sn)
        {
            dev_sn = sn;
        }
    }
}
