/*
 * Code-behind for the progress window registered as a UI visualizer, which lets the user drag the
 * window with the left mouse button.
 */
using System.Windows.Input;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_ActionProgressView")]
    public partial class ActionProgressView
    {
        public ActionProgressView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DragMove only works while the left button is held, which this handler's event implies.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
