/*
 * Code-behind for the signal isolator and converter feature view; the constructor only builds the
 * control from XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for SignalIsolatorConvertersFeatureView.xaml
    /// </summary>
    public partial class SignalIsolatorConvertersFeatureView : UserControl
    {
        public SignalIsolatorConvertersFeatureView()
        {
            InitializeComponent();
        }
    }
}
