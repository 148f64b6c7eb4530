/*
 * Adapts a parameterless Action, with an optional predicate, to WPF's ICommand, and ignores the
 * command parameter. With no predicate, CanExecute is always true. CanExecuteChanged subscriptions
 * are forwarded to CommandManager.RequerySuggested, so WPF asks again whenever it re-evaluates
 * commands.
 */
using System;
using System.Windows.Input;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// 支持命令的基类
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            // A null action throws here, at construction, rather than later in Execute.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
