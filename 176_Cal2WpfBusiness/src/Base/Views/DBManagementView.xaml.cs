/*
 * A MetroWindow that loads its XAML and lets a close request set its dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// Interaction logic for DBManagementView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_UserLoginDBManagementView")]
    public partial class DBManagementView : MetroWindow
    {
        public DBManagementView()
        {
            InitializeComponent();
        }
         /// <summary>
         /// In WPF, setting DialogResult on a window opened with ShowDialog also closes it.
         /// </summary>
         public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = e.Result;
        }
    }
}
