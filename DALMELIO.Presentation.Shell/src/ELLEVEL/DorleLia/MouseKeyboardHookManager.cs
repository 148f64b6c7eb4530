/*
 * Raises Timeout when no mouse or keyboard activity has been seen for Interval seconds. A
 * GlobalHook event stamps the last-activity time, and a 1-second repeating timer compares that
 * stamp with the current time. Timeout fires on every tick while idle, since firing does not reset
 * the stamp. With no SynchronizingObject, System.Timers.Timer raises Elapsed on a thread-pool
 * thread, so handlers do not run on the UI thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ELLEVEL.DorleLia
{
    public class MouseKeyboardHookManager
    {
        private DateTime lastMouseTime = DateTime.Now;
        private double triggerTimeSpan = 1000;
        GlobalHook mHook = new GlobalHook();
        System.Timers.Timer mTimer = new System.Timers.Timer() { AutoReset = false };

        /// <summary>
        /// In seconds; Start turns the default 5 into a 5000 ms idle limit.
        /// </summary>
        int mInterval = 5;
        int mTimeThreshold = 900;
        int mSeconds;

        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out Point lpPoint);
        [DllImport("user32.dll", SetLastError = false)]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        private struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public Int32 cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
        }

        public int Interval
        {
            get { return mInterval; }
            set { mInterval = value; }
        }

        public int TimeThreshold
        {
            get { return mTimeThreshold; }
            set { mTimeThreshold = value; }
        }
        public void Start()
        {
            // Detaching first keeps repeated Start calls from subscribing the same handlers twice.
            this.Stop();
            triggerTimeSpan = mInterval*1000;
            mTimer.Interval = 1 * 1000;
            mTimer.Elapsed += MTimer_Tick;
            mTimer.AutoReset = true;
            mTimer.Enabled = false;//一定不能设为true
            mHook.MouseKeyboardTriggered += MMouseHook_MouseKeyboardTriggered;
            mHook.Start();
            mTimer.Start();
            // Stamping now makes the idle period count from Start, not from construction.
            lastMouseTime = DateTime.Now;
        }

        public void Stop()
        {
            mTimer.Elapsed -= MTimer_Tick;
            mHook.MouseKeyboardTriggered -= MMouseHook_MouseKeyboardTriggered;
            mHook.Stop();
            mTimer.Stop();
        }

        public void ResetTick()
        {
            System.Threading.Interlocked.Exchange(ref mSeconds, 0);
        }

        public event TimeoutDelegate Timeout;
        private void MTimer_Tick(object sender, EventArgs e)
        {
            // With Interval 5 and the last input at t, ticks before t+5 s pass silently; the first
            // one at or after t+5 s fires, and so does each later tick until input arrives.
            if ((DateTime.Now - lastMouseTime).TotalMilliseconds >= triggerTimeSpan)
            {
                if(Timeout!=null)
                {
                    Timeout();
                }
            }
        }

        public delegate void TimeoutDelegate();
        private void MMouseHook_MouseKeyboardTriggered()
        {
            lastMouseTime = DateTime.Now;
        }
        private static long GetLastInputTime()
        {
            LASTINPUTINFO lastInputInfo = new LASTINPUTINFO();
            // The API requires cbSize set to the struct's size before the call.
            lastInputInfo.cbSize = Marshal.SizeOf(lastInputInfo);

            if (!GetLastInputInfo(ref lastInputInfo))
            {
                // On failure it reports zero idle time.
                return 0;
            }

            uint currentTickCount = (uint)Environment.TickCount;
            if (currentTickCount < lastInputInfo.dwTime)
            {
                // Handles the tick counter wrapping past UInt32.MaxValue: with dwTime =
                // UInt32.MaxValue - 100 and a current count of 50, the result is 100 + 50 = 150
                // ms.
                return (UInt32.MaxValue - lastInputInfo.dwTime) + currentTickCount;
            }

            return currentTickCount - lastInputInfo.dwTime;
        }
    }
}
