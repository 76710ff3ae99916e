namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Wpf.Helpers;

    /// <summary>
    /// Interaction logic for UcUUTSearchView.xaml
    /// </summary>
    public partial class UcUUTSearchView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UcUUTSearchView"/> class.
        /// </summary>
        public UcUUTSearchView()
        {
            // Builds the child elements declared in the XAML; the control keeps no state and
            // defines no behaviour beyond that layout.
            InitializeComponent();
        }
    }
}
