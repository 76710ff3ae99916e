using System.Windows;
using System.Windows.Interactivity;

namespace Cal2.Wpf.Helpers
{
    /// <summary>
    /// Closes the window that holds the element the trigger is attached to (the Cancel buttons of
    /// the dialogs).
    /// </summary>
    public class CalCloseWindowAction : TriggerAction<DependencyObject>
    {
        protected override void Invoke(object parameter)
        {
            Window window = Window.GetWindow(AssociatedObject);
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
