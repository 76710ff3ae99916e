namespace Mivanix.Wpf.Modules.TestProgramBase
{
    using Mivanix.Metro.Controls;

    /// <summary>
    /// Interaction logic for UcSaveTestResultFlyout.xaml
    /// </summary>
    public partial class UcSaveTestResultFlyout : Flyout
    {
        /// <summary>
        /// The save-result flyout. Its content is set in XAML.
        /// </summary>
        public UcSaveTestResultFlyout()
        {
            InitializeComponent();
        }
    }
}
