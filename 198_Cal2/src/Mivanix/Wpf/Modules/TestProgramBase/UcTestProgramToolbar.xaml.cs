/*
 * Code-behind for the test program toolbar; its construction only loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcTestProgramToolbar.xaml
    /// </summary>
    public partial class UcTestProgramToolbar : UserControl
    {
        public UcTestProgramToolbar()
        {
            InitializeComponent();
        }
    }
}
