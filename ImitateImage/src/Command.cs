/*
 * Adapts a pair of delegates to WPF's ICommand: Execute forwards the parameter to the stored
 * action, and CanExecute asks the optional predicate, allowing execution when none was given.
 */
using System.Windows.Input;

using System;
namespace ImitateImage
{
    /// <summary>
    /// 实现ICommand接口
    /// </summary>
    public class Command : ICommand
    {
        private Action<object> _action;

        private Func<object, bool> _canExecute;

        public Command(Action<object> action, Func<object, bool> canExecute = null)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
                return true;
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // A null action makes Execute a no-op.
            _action?.Invoke(parameter);
        }
    }
}
