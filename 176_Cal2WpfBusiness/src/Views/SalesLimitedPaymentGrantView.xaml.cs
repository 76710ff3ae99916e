/*
 * Dialog code-behind that closes with the result carried by a close request.
 */
using Cal2.Windows.Mvvm;
using System.Windows;

namespace Cal2.Wpf.Business.Views
{
    public partial class SalesLimitedPaymentGrantView
    {
        public SalesLimitedPaymentGrantView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult closes a modally shown window and returns e.Result to the caller.
        /// </summary>
        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            DialogResult = e.Result;
        }
    }
}
