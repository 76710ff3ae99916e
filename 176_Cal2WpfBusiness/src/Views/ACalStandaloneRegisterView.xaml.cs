/*
 * Code-behind for a dialog. The constructor loads the markup, and the close handler passes the
 * requested result back as the dialog's result.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.CommonResx;
namespace Cal2.Wpf.Business.Views
{
	public partial class ACalStandaloneRegisterView
	{
		public ACalStandaloneRegisterView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// 关联退出对话框
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void HandleCloseRequest(object sender, Cal2.Windows.Mvvm.CloseRequestEventArgs e)
		{
			// Assigning DialogResult hands e.Result to the code that opened this dialog.
			this.DialogResult = e.Result;
		}
	}
}
