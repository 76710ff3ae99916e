namespace Cal2.Wpf.Modules.TestProgramBase
{
   using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcTestFlowView.xaml
    /// </summary>
    public partial class UcTestFlowView : Expander
    {
        /// <summary>
        /// The test flow, shown as an expander whose content is set in XAML.
        /// </summary>
        public UcTestFlowView()
        {
            InitializeComponent();
        }
    }
}
