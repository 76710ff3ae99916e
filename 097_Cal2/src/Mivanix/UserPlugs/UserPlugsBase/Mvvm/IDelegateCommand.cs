/*
 * An ICommand whose owner calls RaiseCanExecuteChanged to make bound controls query CanExecute
 * again.
 */
using System.Windows.Input;

namespace Cal2.Windows.Interfaces
{
    public interface IDelegateCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
