/*
 * Wraps an action and an optional predicate as an ICommand. CanExecute returns true when no
 * predicate is given, and Execute ignores its parameter.
 */
using System;
using System.Windows.Input;

namespace DALMELIO.PowerLine.ViewModels
{
    /// <summary>
    /// 简单的命令实现
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
