/*
 * Code-behind for the test program status panel; its constructor only loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcTestProgramStatusPanel.xaml
    /// </summary>
    public partial class UcTestProgramStatusPanel : UserControl
    {
        public UcTestProgramStatusPanel()
        {
            InitializeComponent();
        }
    }
}
