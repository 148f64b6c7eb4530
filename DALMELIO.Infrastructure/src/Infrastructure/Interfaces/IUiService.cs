using System;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.Interfaces
{
    using DALMELIO.Models.Base;
    using DALMELIO.Models.Base.Parameters;

    /// <summary>
    /// Central registry of open windows plus the current owner, last top window and shared view
    /// models.
    /// </summary>
    public interface IUiService
    {
        IWindow Top { get; }
        IRootWindow Main { get; }
        IRootWindow OwnerWindow { get; set; }
        IRootWindow LastTopWindow { get; set; }
        object MainWindowViewModel { get; set; }
        // 임시 핀 정렬페이지 viewmodel 싱글톤 생성
        object DevicePageViewModel { get; set; }

        // Prober에서만 입력하는 값
        IFrameworkElement DefaultFocusElementOnTouch { get; set; }

        // 터칭할 때 영역을 영역을 나누어서 잡기 위해서 중지 해주는 플래그
        bool IsPauseFocusForDefaultElementOnTouch { get; }

        // 모든 창이 열릴때 List에 추가됩니다.
        void RegisterWindow(IRootWindow window);
        void UnRegisterWindow(IRootWindow window);
        /// <summary>
        /// Looks a window up by its unique name, while GetWindow matches on Title, which two
        /// windows may share.
        /// </summary>
        IRootWindow GetRootWindow(string uniqueName);
        IRootWindow GetWindow(string title);
        IRootWindow GetLastWindow();

        /// <summary>
        /// Interval and TimeThreshold are plain ints with no unit in the signature. The callback is
        /// optional and defaults to null.
        /// </summary>
        void RegisterMouseKeybordHook(int Interval, int TimeThreshold, Action callback = null);
        void UnRegisterMouseKeybordHook();

    }
}
