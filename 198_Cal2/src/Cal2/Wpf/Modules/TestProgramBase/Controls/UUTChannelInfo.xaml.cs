/*
 * User control that shows a UUT's sequence number. Assigning the UUTPanelInfo dependency property
 * fires a callback that writes the view model's SequenceNumber into txtUUTNumber.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// UUT 通道信息展示控件
    /// </summary>
    public partial class UUTChannelInfo : UserControl
    {
        public UUTChannelInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a null default and a change callback, which WPF runs only when the value
        /// actually changes.
        /// </summary>
        public static readonly DependencyProperty UUTPanelInfoProperty = DependencyProperty.Register(
            "UUTPanelInfo", typeof(UUTTestPanelViewModelBase), typeof(UUTChannelInfo), new PropertyMetadata(null, UUTInfoPropertyPropertyChanged));

        private static void UUTInfoPropertyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UUTChannelInfo ucUUTInfo = (UUTChannelInfo)sender;
            // A null value leaves the previously shown number in the text box.
            if (e.NewValue != null && e.NewValue is UUTTestPanelViewModelBase)
            {
                ucUUTInfo.txtUUTNumber.Text = (e.NewValue as UUTTestPanelViewModelBase).SequenceNumber.ToString();
            }
        }

        public UUTTestPanelViewModelBase UUTPanelInfo
        {
            get { return (UUTTestPanelViewModelBase)GetValue(UUTPanelInfoProperty); }
            set { SetValue(UUTPanelInfoProperty, value); }
        }
    }


}
