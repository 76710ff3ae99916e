/*
 * An ICommand that forwards Execute and CanExecute to supplied delegates, casting the parameter to
 * T. Handlers added to CanExecuteChanged are kept in _internalCanExecuteChanged. While
 * AutoCanExecuteRequery is on, they are also subscribed to CommandManager.RequerySuggested, so WPF
 * requeries them on its own. Toggling the flag moves the existing handlers onto or off that event.
 */
using System;
using System.Windows.Input;
using Cal2.Windows.Interfaces;

namespace Cal2.Windows.Mvvm
{
    public class DelegateCommand<T> : IDelegateCommand, ICommand
    {
        private readonly Action<T> _command;
        private readonly Func<T, bool> _canExecute;

        private bool _autoCanExecuteRequery;
        private EventHandler _internalCanExecuteChanged;

        public DelegateCommand(Action<T> command)
            : this(command, null, false)
        {
        }

        public DelegateCommand(Action<T> command, Func<T, bool> test)
            : this(command, test, true)
        {
        }
        
        public DelegateCommand(Action<T> command, Func<T, bool> test, bool autoCanExecuteRequery)
        {
          System.Diagnostics.Debug.Assert(command != null);
          _command = command;
          _canExecute = test;
          // Auto-requery is on only when a predicate exists and the flag asks for it; the
          // one-argument constructor passes false and the two-argument one passes true.
          this._autoCanExecuteRequery = (test != null && autoCanExecuteRequery);
        }
        
        #region IDelegateCommand Members
        public bool AutoCanExecuteRequery
        {
          get
          {
            return _autoCanExecuteRequery;
          }
          set
          {
            if (_autoCanExecuteRequery == value)
              return;
            this._autoCanExecuteRequery = value;
            // Handlers added before the toggle are moved so their RequerySuggested subscription
            // matches the new flag. Otherwise they would keep, or never get, the automatic
            // requeries.
            var eventHandler = this._internalCanExecuteChanged;
            if (eventHandler != null)
            {
              if (this._autoCanExecuteRequery)
              {
                foreach (EventHandler invocation in eventHandler.GetInvocationList())
                  CommandManager.RequerySuggested += invocation;
              }
              else
              {
                foreach (EventHandler invocation in eventHandler.GetInvocationList())
                  CommandManager.RequerySuggested -= invocation;
              }
            }
          }
        }
        
        public void RaiseCanExecuteChanged()
        {
          // With no predicate, CanExecute is always true, so there is nothing to notify.
          if (_canExecute == null)
            return;
          this.OnCanExecuteChanged();
        }
        #endregion

        protected virtual void OnCanExecuteChanged()
        {
          var eventHandler = this._internalCanExecuteChanged;
          if (eventHandler == null)
            return;
          eventHandler(this, EventArgs.Empty);
        }
        
        #region ICommand Members
        public event EventHandler CanExecuteChanged
        {
            add
            {
              this._internalCanExecuteChanged += value;
              // With auto-requery off, handlers are notified only through RaiseCanExecuteChanged.
              if (!this._autoCanExecuteRequery)
                return;
              CommandManager.RequerySuggested += value;
            }
            remove
            {
              this._internalCanExecuteChanged -= value;
              if (!this._autoCanExecuteRequery)
                return;
              CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            // A missing predicate means the command can always run. The cast throws if the
            // parameter has another type; for a non-nullable value type T, a null parameter also
            // throws.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            this._command((T)parameter);
        }
        #endregion
    }
}
