/*
 * Code-behind for a view whose only logic takes a mouse wheel event and raises a new MouseWheel
 * event from the element that sent it. The new event copies the original's device, timestamp and
 * delta.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for UcTestSolutionUsingReferenceGroupView.xaml
    /// </summary>
    public partial class UcTestSolutionUsingReferenceGroupView : UserControl
    {
        public UcTestSolutionUsingReferenceGroupView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A fresh args object starts with Handled set to false and routes from the sender
            // upward, no matter how far the original had travelled.
            MouseWheelEventArgs mouseWheelEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventArg.RoutedEvent = UserControl.MouseWheelEvent;
            // Setting Source to the sender makes the re-raised event report that element as its
            // origin.
            mouseWheelEventArg.Source = sender;
            (sender as UIElement).RaiseEvent(mouseWheelEventArg);
        }
    }
}
