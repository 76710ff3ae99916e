using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TestCenter.Views
{
    /// <summary>
    /// The calibration center (Modules.xml's <c>Module_Class_TestCenter</c>), bound to 148's
    /// <c>TestCenterViewModel</c> (<c>Cal2ModuleTestCenter</c>); it only loads its XAML, the view
    /// model does the rest.
    /// </summary>
    public partial class TestCenterView : ModuleViewBase
    {
        public TestCenterView()
        {
            InitializeComponent();
        }
    }
}
