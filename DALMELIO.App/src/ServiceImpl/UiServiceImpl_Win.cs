using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base;
using ELLEVEL.DorleLia;

namespace DALMELIO.App.ServiceImpl
{
    /// <summary>
    /// The windows that are open, in the order they were registered (the main window first), and
    /// the mouse and keyboard hook that calls back after a time without input.
    /// </summary>
    public class UiServiceImpl_Win : IUiService
    {
        private readonly List<IRootWindow> _windows = new List<IRootWindow>();
        private MouseKeyboardHookManager _hook;

        public IWindow Top => LastTopWindow as IWindow;
        public IRootWindow Main => _windows.FirstOrDefault();
        public IRootWindow OwnerWindow { get; set; }
        public IRootWindow LastTopWindow { get; set; }
        public object MainWindowViewModel { get; set; }
        public object DevicePageViewModel { get; set; }
        public IFrameworkElement DefaultFocusElementOnTouch { get; set; }
        public bool IsPauseFocusForDefaultElementOnTouch => false;

        public void RegisterWindow(IRootWindow window)
        {
            _windows.Add(window);
            window.Closed += (sender, e) => UnRegisterWindow(window);
        }

        public void UnRegisterWindow(IRootWindow window)
        {
            _windows.Remove(window);
        }

        public IRootWindow GetRootWindow(string uniqueName)
        {
            return _windows.LastOrDefault(w => w.UniqueName == uniqueName);
        }

        public IRootWindow GetWindow(string title)
        {
            return _windows.LastOrDefault(w => w.Title == title);
        }

        public IRootWindow GetLastWindow()
        {
            return _windows.LastOrDefault();
        }

        /// <summary>
        /// Interval is the time without input, in seconds, after which the callback runs.
        /// </summary>
        public void RegisterMouseKeybordHook(int Interval, int TimeThreshold, Action callback = null)
        {
            UnRegisterMouseKeybordHook();
            _hook = new MouseKeyboardHookManager { Interval = Interval, TimeThreshold = TimeThreshold };
            _hook.Timeout += () => callback?.Invoke();
            _hook.Start();
        }

        public void UnRegisterMouseKeybordHook()
        {
            _hook?.Stop();
            _hook = null;
        }
    }
}
