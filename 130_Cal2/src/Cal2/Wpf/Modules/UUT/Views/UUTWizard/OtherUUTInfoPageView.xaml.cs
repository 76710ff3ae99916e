/*
 * Code-behind for the other-info wizard page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    public partial class OtherUUTInfoPageView : UserControl
    {
        public OtherUUTInfoPageView()
        {
            InitializeComponent();
        }
    }
}
