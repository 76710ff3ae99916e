/*
 * Two WPF command types that pass Execute on to a delegate; the generic one casts the command
 * parameter to T for both its action and its predicate. Without a predicate a command is always
 * executable, and CanExecuteChanged subscribers are not attached at all. With a predicate they are
 * attached to CommandManager.RequerySuggested, so WPF re-queries whenever it suggests input state
 * changed.
 */
using System;
using System.Windows.Input;

namespace Selbera.CommTool.ADATool.Command
{
    public class RelayCommand : ICommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;
        public RelayCommand(Action execute)
            : this(execute, null)
        { }
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // The action is required; the predicate may be null.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

       

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A null predicate short-circuits to true, so it is never called.
            return _canExecute == null || _canExecute();
        }
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Without a predicate the result can never change, so the handler is dropped, and
                // the matching remove does nothing either.
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }
        public void Execute(object parameter)
        {
            _execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        public RelayCommand(Action<T> execute)
            : this(execute, null)
        { }
        readonly Action<T> _execute = null;
        readonly Predicate<T> _canExecute = null;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // The cast throws InvalidCastException when the binding supplies a parameter of
            // another type, and also throws for a null parameter when T is a value type.
            return _canExecute == null ? true : _canExecute((T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
