/*
 * Flyout code-behind whose only work is loading its XAML layout in the constructor.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using Cal2.Metro.Controls;

    /// <summary>
    /// Interaction logic for UcSaveTestResultFlyout.xaml
    /// </summary>
    public partial class UcSaveTestResultFlyout : Flyout
    {
        public UcSaveTestResultFlyout()
        {
            InitializeComponent();
        }
    }
}
