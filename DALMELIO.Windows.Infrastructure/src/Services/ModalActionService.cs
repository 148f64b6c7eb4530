using System;
using System.Windows.Input;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Windows.Infrastructure.Services
{
    /// <summary>
    /// Runs an action as a modal action. While one runs (nested ones included) the user's clicks,
    /// wheel turns, keys and touches on the thread's windows are dropped, so a wait that keeps the
    /// dispatcher running inside it (UnsafeWait) handles no user input.
    /// </summary>
    public class ModalActionService : IModalActionService
    {
        private int _depth;
        private bool _isFilteringInput;

        public bool IsInModalAction => _depth > 0;

        public void DoModalAction(Action action)
        {
            if (!_isFilteringInput)
            {
                InputManager.Current.PreProcessInput += OnPreProcessInput;
                _isFilteringInput = true;
            }
            _depth++;
            try
            {
                action();
            }
            finally
            {
                _depth--;
            }
        }

        public void DoModalAction<T>(Action<T> action, T arg)
        {
            DoModalAction(() => action(arg));
        }

        private void OnPreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            var input = e.StagingItem.Input;
            if (IsInModalAction && (input is MouseButtonEventArgs || input is MouseWheelEventArgs || input is KeyEventArgs || input is TouchEventArgs))
            {
                e.Cancel();
            }
        }
    }
}
