using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Services.InputServices;
using DALMELIO.Services.InputServices.RawInputProcessor;

namespace DALMELIO.Windows.InputService
{
    /// <summary>
    /// Hands the key presses that the input manager sees to PreKeyPressed, before any element
    /// handles them, while one of the windows added to it is active.
    /// </summary>
    public class HardkeyboardServiceImpl : IHardkeyboardService
    {
        private readonly List<IRootWindow> _windows = new List<IRootWindow>();

        public event EventHandler<KeyInputEventArgs> PreKeyPressed;

        public HardkeyboardServiceImpl()
        {
            InputManagerHelper.Instance.KeyInput += (sender, e) =>
            {
                if (_windows.Any(w => w.IsActive))
                {
                    PreKeyPressed?.Invoke(sender, e);
                }
            };
        }

        public void AddKeyboardHandleWindow(IRootWindow touchWindow)
        {
            _windows.Add(touchWindow);
            touchWindow.Closed += (sender, e) => _windows.Remove(touchWindow);
        }
    }
}
