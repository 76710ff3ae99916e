/*
 * Shows a unit under test's binding sequence number and, on hover, a tooltip with its factory
 * number and name. Assigning UUTPanelInfo pushes the sequence number into txtUUTNumber through the
 * change callback. The tooltip is rebuilt from the same panel's UUTInfo each time the pointer
 * enters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    /// <summary>
    /// UUTInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UUTInfo : UserControl
    {
        private string factoryNo;
        private string uutName;
        public static readonly DependencyProperty DUTNameProperty = DependencyProperty.Register("DUTName", typeof(string), typeof(UUTInfo), new PropertyMetadata(null));

        public UUTInfo()
        {
            InitializeComponent();

        }

        public string DUTName
        {
            get { return (string)GetValue(DUTNameProperty); }
            set { SetValue(DUTNameProperty, value); }
        }
        public static readonly DependencyProperty UUTPanelInfoProperty = DependencyProperty.Register("UUTPanelInfo", typeof(TemperatureDUTWebcamTestPanel), typeof(UUTInfo), new PropertyMetadata(null, new PropertyChangedCallback(UUTInfoPropertyPropertyChanged)));

        private static void UUTInfoPropertyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UUTInfo uutInfo = (UUTInfo)sender;
            // Only a non-null TemperatureDUTWebcamTestPanel updates the number; clearing the
            // property leaves the previous text in place.
            if (e.NewValue != null && e.NewValue is TemperatureDUTWebcamTestPanel)
            {
                TemperatureUUTInfo uut = (e.NewValue as TemperatureDUTWebcamTestPanel).UUTInfo;
                uutInfo.txtUUTNumber.Text = uut.BindingSequenceNumber;
            }
        }
        public TemperatureDUTWebcamTestPanel UUTPanelInfo
        {
            get { return (TemperatureDUTWebcamTestPanel)GetValue(UUTPanelInfoProperty); }
            set { SetValue(UUTPanelInfoProperty, value); }
        }

        /// <summary>
        /// Reads UUTPanelInfo without a null check, so the panel must be assigned before the
        /// pointer enters. The result is two lines of localized label and value: the factory-number
        /// label, a colon and the number, then a newline and the same for the name.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            TemperatureUUTInfo uut = UUTPanelInfo.UUTInfo;
            factoryNo = string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), uut.FactoryNo);
            uutName = string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), uut.UUTName);
            ToolTip = string.Format("{0}{1}{2}", factoryNo, System.Environment.NewLine, uutName);
        }
    }
}
