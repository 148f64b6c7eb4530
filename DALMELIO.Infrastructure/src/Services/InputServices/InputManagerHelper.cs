using System;
using System.Windows.Input;
using DALMELIO.Services.InputServices.RawInputProcessor;

namespace DALMELIO.Services.InputServices
{
    /// <summary>
    /// Raises KeyInput for each key pressed or released in the program, before WPF hands it to an
    /// element; a handler that marks it handled stops it there.
    /// </summary>
    public class InputManagerHelper
    {
        public static InputManagerHelper Instance { get; } = new InputManagerHelper();

        public event EventHandler<KeyInputEventArgs> KeyInput;

        public void Initialize()
        {
            InputManager.Current.PreProcessInput += (sender, e) =>
            {
                if (e.StagingItem.Input is KeyEventArgs key && (key.RoutedEvent == Keyboard.PreviewKeyDownEvent || key.RoutedEvent == Keyboard.PreviewKeyUpEvent))
                {
                    var args = new KeyInputEventArgs((uint)KeyInterop.VirtualKeyFromKey(key.Key), key.IsDown ? KeyPressState.Down : KeyPressState.Up);
                    KeyInput?.Invoke(key.Source, args);
                    if (args.Handled)
                    {
                        e.Cancel();
                    }
                }
            };
        }
    }
}
