using System;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Services.InputServices.RawInputProcessor;

namespace DALMELIO.Services.InputServices
{
    public interface IHardkeyboardService
    {
        /// <summary>
        /// Registers a window whose keyboard input this service handles.
        /// </summary>
        void AddKeyboardHandleWindow(IRootWindow touchWindow);

        /// <summary>
        /// 내부 Input처리 하기 전에 직접적으로 반응이 가능
        /// </summary>
        event EventHandler<KeyInputEventArgs> PreKeyPressed;
    }
}
