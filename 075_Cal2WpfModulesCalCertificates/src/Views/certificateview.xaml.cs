/*
 * Certificate module view whose one handler makes the user choose a date type before opening the
 * calendar or typing a date.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.CalCertificates.Views
{
    /// <summary>
    /// CertificateView.xaml 的交互逻辑
    /// </summary>
    public partial class CertificateView : ModuleViewBase
    {
        public CertificateView()
        {
            InitializeComponent();
        }
        #region 日期控件CalendarOpened/PreviewKeyDown

        /// <summary>
        /// 打开日期选择器或在日期控件中按键时，若日期类型未选择，则展开日期类型下拉框；
        /// </summary>
        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
            // Index 0 counts as no date type chosen; any other index lets the event pass
            // untouched.
            if (this.cbDateType.SelectedIndex == 0)
            {
                this.cbDateType.IsDropDownOpen = true;
                if (e.RoutedEvent != null)
                {
                    // Marking the event handled keeps later handlers, such as the date picker's
                    // own key handling, from acting on it.
                    e.Handled = true; //--> 这一行对实现该功能至关重要。
                }
            }
        }

        #endregion
    }
}
