/*
 * Wraps a delegate as a WPF ICommand. Execute runs the stored action, and CanExecute asks the
 * optional predicate; when there is no predicate, the command counts as always enabled.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace ElroVan.Core
{
    internal class RelayCommand : ICommand
    {
        private readonly Action<object?> _execute;
        private readonly Predicate<object?>? _canExecute;

        public RelayCommand(Action<object?> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object?> execute, Predicate<object?>? canExecute)
        {
            // A null action is rejected here, so Execute never has to check it.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object? parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler? CanExecuteChanged
        {
            // Handlers are forwarded to CommandManager.RequerySuggested, so WPF decides when to
            // re-query CanExecute; nothing in this class raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object? parameter)
        {
            _execute(parameter);
        }
    }
}
