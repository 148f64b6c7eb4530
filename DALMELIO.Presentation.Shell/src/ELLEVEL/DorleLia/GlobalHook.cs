using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ELLEVEL.DorleLia
{
    /// <summary>
    /// A system-wide low-level mouse and keyboard hook: while started, it raises
    /// <see cref="MouseKeyboardTriggered"/> for every mouse or keyboard input of the session.
    /// </summary>
    public class GlobalHook
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int WH_MOUSE_LL = 14;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        // Held in a field so the delegate handed to the system is not collected while hooked.
        private readonly HookProc mProc;
        private IntPtr mMouseHook = IntPtr.Zero;
        private IntPtr mKeyboardHook = IntPtr.Zero;

        public event Action MouseKeyboardTriggered;

        public GlobalHook()
        {
            mProc = OnHook;
        }

        public void Start()
        {
            if (mMouseHook != IntPtr.Zero || mKeyboardHook != IntPtr.Zero)
            {
                return;
            }
            IntPtr module = GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName);
            mMouseHook = SetWindowsHookEx(WH_MOUSE_LL, mProc, module, 0);
            mKeyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, mProc, module, 0);
        }

        public void Stop()
        {
            if (mMouseHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(mMouseHook);
                mMouseHook = IntPtr.Zero;
            }
            if (mKeyboardHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(mKeyboardHook);
                mKeyboardHook = IntPtr.Zero;
            }
        }

        private IntPtr OnHook(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                MouseKeyboardTriggered?.Invoke();
            }
            return CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
        }
    }
}
