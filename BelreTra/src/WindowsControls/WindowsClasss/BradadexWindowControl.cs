using System;
using System.Windows.Forms;

namespace BelreTra.WindowsControls.WindowsClasss
{
    /// <summary>
    /// State of a native mouse callback, in the order BradadexWindow.MouseBack dispatches them.
    /// </summary>
    public enum EMouseState
    {
        按下 = 0,
        弹起 = 1,
        移动 = 2,
        滚动 = 3,
    }

    /// <summary>
    /// Mouse event raised by a BradadexWindowControl; X and Y are the window coordinates the native
    /// window reports, Delta the wheel step (wheel events only).
    /// </summary>
    public class BradadexMouseEventArgs : EventArgs
    {
        public BradadexMouseEventArgs(EMouseButtons button, int clicks, double x, double y, int delta)
        {
            Button = button;
            Clicks = clicks;
            X = x;
            Y = y;
            Delta = delta;
        }

        public EMouseButtons Button { get; }
        public int Clicks { get; }
        public double X { get; }
        public double Y { get; }
        public int Delta { get; }
    }

    /// <summary>
    /// Windows Forms control that hosts a native display window: the BradadexWindow opens inside the
    /// control once its handle exists, follows its size, and its mouse callbacks come back as the
    /// Bradadex* mouse events.
    /// </summary>
    public class BradadexWindowControl : UserControl
    {
        public BradadexWindowControl()
        {
            BradadexWindow = new BradadexWindow();
            BradadexWindow.Fathcontrol(this);
        }

        public BradadexWindow BradadexWindow { get; }

        public event EventHandler<BradadexMouseEventArgs> BradadexMouseDown;
        public event EventHandler<BradadexMouseEventArgs> BradadexMouseUp;
        public event EventHandler<BradadexMouseEventArgs> BradadexMouseMove;
        public event EventHandler<BradadexMouseEventArgs> BradadexMouseWheel;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BradadexWindow.OpenWindow(0, 0, Width, Height, Handle, "visible", "");
            BradadexWindow.AddMouseCallBack();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (BradadexWindow.windowHandle != 0)
            {
                BradadexWindow.CloseWindow();
            }
            base.OnHandleDestroyed(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (BradadexWindow.windowHandle != 0)
            {
                BradadexWindow.ResizeWindow(0, 0, Width, Height);
            }
        }

        internal void BradadexWindowControl_MouseDown(object sender, BradadexMouseEventArgs e)
        {
            BradadexMouseDown?.Invoke(sender, e);
        }

        internal void BradadexWindowControl_MouseUp(object sender, BradadexMouseEventArgs e)
        {
            BradadexMouseUp?.Invoke(sender, e);
        }

        internal void BradadexWindowControl_MouseMove(object sender, BradadexMouseEventArgs e)
        {
            BradadexMouseMove?.Invoke(sender, e);
        }

        internal void BradadexWindowControl_MouseWeel(object sender, BradadexMouseEventArgs e)
        {
            BradadexMouseWheel?.Invoke(sender, e);
        }
    }
}
