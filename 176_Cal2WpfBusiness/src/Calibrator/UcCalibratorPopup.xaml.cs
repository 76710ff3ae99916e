/*
 * Code-behind for a popup control that contains no logic beyond InitializeComponent. Everything
 * else is dependency properties through which the host binds three commands and two download-area
 * states. The three command properties are registered without metadata, so they stay null until
 * the host binds them. Download starts disabled, and the download area starts visible.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business.Calibrator
{
    /// <summary>
    /// UcCalibratorPopup.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalibratorPopup : UserControl
    {
        public UcCalibratorPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go through the dependency property, so a binding on
        /// AddToCalibratorListCommand in the host sets this value.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand AddToCalibratorListCommand
        {
            get { return (Cal2.Windows.Interfaces.IDelegateCommand)GetValue(AddToCalibratorListCommandProperty); }
            set { SetValue(AddToCalibratorListCommandProperty, value); }
        }

        public static readonly DependencyProperty AddToCalibratorListCommandProperty =
            DependencyProperty.Register("AddToCalibratorListCommand", typeof(Cal2.Windows.Interfaces.IDelegateCommand), typeof(UcCalibratorPopup));

        public Cal2.Windows.Interfaces.IDelegateCommand ManageDownloadListCommand
        {
            get { return (Cal2.Windows.Interfaces.IDelegateCommand)GetValue(ManageDownloadListCommandProperty); }
            set { SetValue(ManageDownloadListCommandProperty, value); }
        }
        public static readonly DependencyProperty ManageDownloadListCommandProperty =
            DependencyProperty.Register("ManageDownloadListCommand", typeof(Cal2.Windows.Interfaces.IDelegateCommand), typeof(UcCalibratorPopup));

        public Cal2.Windows.Interfaces.IDelegateCommand QueryCalibratorDataCommand
        {
            get { return (Cal2.Windows.Interfaces.IDelegateCommand)GetValue(QueryCalibratorDataCommandProperty); }
            set { SetValue(QueryCalibratorDataCommandProperty, value); }
        }

        public static readonly DependencyProperty QueryCalibratorDataCommandProperty =
            DependencyProperty.Register("QueryCalibratorDataCommand", typeof(Cal2.Windows.Interfaces.IDelegateCommand), typeof(UcCalibratorPopup));

        /// <summary>
        /// The PropertyMetadata default of false keeps download disabled until the host sets or
        /// binds this property.
        /// </summary>
        public bool IsEnableDownload
        {
            get { return (bool)GetValue(IsEnableDownloadProperty); }
            set { SetValue(IsEnableDownloadProperty, value); }
        }
        public static readonly DependencyProperty IsEnableDownloadProperty =
            DependencyProperty.Register("IsEnableDownload", typeof(bool), typeof(UcCalibratorPopup), new PropertyMetadata(false));

        /// <summary>
        /// Despite its Is prefix, this property holds a Visibility rather than a bool, and its
        /// registered default is Visible.
        /// </summary>
        public System.Windows.Visibility IsVisibleDownload
        {
            get { return (System.Windows.Visibility)GetValue(IsVisibleDownloadProperty); }
            set { SetValue(IsVisibleDownloadProperty, value); }
        }
        public static readonly DependencyProperty IsVisibleDownloadProperty =
            DependencyProperty.Register("IsVisibleDownload", typeof(System.Windows.Visibility), typeof(UcCalibratorPopup), new PropertyMetadata(System.Windows.Visibility.Visible));
    }
}
