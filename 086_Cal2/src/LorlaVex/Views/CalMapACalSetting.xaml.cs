/*
 * Code-behind for the CalMapACalSetting Metro window. The constructor loads the XAML, and
 * HandleCloseRequest copies the close request's result into DialogResult, which closes the window
 * when it was shown as a dialog.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Metro.Controls;

namespace LorlaVex.Views
{
	// <summary>
	// CalMapACalSetting.xaml 的交互逻辑
	// </summary>
	public partial class CalMapACalSetting : MetroWindow
	{
        public CalMapACalSetting()
        {
            InitializeComponent();
        }

        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = e.Result;
        }
    }
}
