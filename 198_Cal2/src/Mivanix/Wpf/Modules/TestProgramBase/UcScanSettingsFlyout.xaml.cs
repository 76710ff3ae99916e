namespace Cal2.Wpf.Modules.TestProgramBase
{
    using Cal2.Metro.Controls;

    /// <summary>
    /// Interaction logic for UcScanSettingsFlyout.xaml
    /// </summary>
    public partial class UcScanSettingsFlyout : Flyout
    {
        /// <summary>
        /// The scan-settings flyout. Its content is set in XAML.
        /// </summary>
        public UcScanSettingsFlyout()
        {
            InitializeComponent();
        }
    }
}
