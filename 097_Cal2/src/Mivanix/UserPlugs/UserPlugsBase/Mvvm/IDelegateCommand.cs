using System.Windows.Input;

namespace Cal2.UserPlugs.UserPlugsBase.Mvvm
{
    /// <summary>
    /// Lets callers make bound controls query CanExecute again.
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
