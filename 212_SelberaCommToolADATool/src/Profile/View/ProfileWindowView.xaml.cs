/*
 * Dialog window that creates its own ProfileWindowViewModel and binds to it. When the view model
 * raises ViewClose, the raised flag becomes DialogResult and the window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.Profile.View
{
    /// <summary>
    /// ProfileWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class ProfileWindowView : Window
    {
        public ProfileWindowView()
        {
            InitializeComponent();
            this.DataContext = pwvm;
            pwvm.ViewClose += new ViewModel.ProfileWindowViewModel.ViewCloseEventHandler(ProfileWindowView_ViewClose);
        }

        void ProfileWindowView_ViewClose(bool result)
        {
            this.DialogResult = result;
            this.Close();
        }
        /// <summary>
        /// Field initializers run before the constructor body, so pwvm already exists when the
        /// constructor binds to it.
        /// </summary>
        public ViewModel.ProfileWindowViewModel pwvm = new ViewModel.ProfileWindowViewModel();
    }
}
