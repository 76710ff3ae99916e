/*
 * Upload-certificate module view that opens the date-type list when a date is entered before a
 * date type is chosen.
 */
using Cal2.Wpf.ModuleBase;
using System.Windows;

namespace Cal2.Wpf.Modules.CalCertificates.Views
{
    /// <summary>
    /// UploadingCertificateView.xaml 的交互逻辑
    /// </summary>
    public partial class UploadingCertificateView : ModuleViewBase
    {
        public UploadingCertificateView()
        {
            InitializeComponent();
        }
        #region 日期控件CalendarOpened/PreviewKeyDown

        /// <summary>
        /// 打开日期选择器或在日期控件中按键时，若日期类型未选择，则展开日期类型下拉框；
        /// </summary>
        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
            if (this.cbDateType.SelectedIndex == 0)
            {
                this.cbDateType.IsDropDownOpen = true;
                // Handled is set only when the arguments carry a routed event, so a key press then
                // stops here instead of reaching the date field.
                if (e.RoutedEvent != null)
                {
                    e.Handled = true; //--> 这一行对实现该功能至关重要。
                }
            }
        }

        #endregion
    }
}
