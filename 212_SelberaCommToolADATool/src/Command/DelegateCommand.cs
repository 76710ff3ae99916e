/*
 * Wraps an action and a condition as a WPF command. CanExecute re-evaluates the condition on every
 * query and raises CanExecuteChanged only when the result differs from the last one it returned.
 */
using System;
using System.Windows.Input;

namespace Selbera.CommTool.ADATool.Command
{
    public class DelegateCommand:ICommand
    {
        private Func<bool> canExecute;
        /// <summary>
        /// Starts false, so a condition that is true on its first query raises CanExecuteChanged
        /// once.
        /// </summary>
        private bool canExecuteCache;
        private Action executeAction;

        public DelegateCommand(Action executeAction, Func<bool> canExecute)
	    {
		    this.executeAction = executeAction;
            this.canExecute = canExecute;
	    }
        public bool CanExecute(object parameter)
        {
            bool temp = canExecute();

            if (canExecuteCache != temp)
            {
                canExecuteCache = temp;
                if (CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, new EventArgs());
                }
            }

            return canExecuteCache;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            executeAction();
        }
    }
}
