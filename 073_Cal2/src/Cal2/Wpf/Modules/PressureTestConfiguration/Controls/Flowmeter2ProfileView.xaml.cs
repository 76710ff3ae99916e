/*
 * Code-behind for a user control with no logic of its own. Its constructor only loads the layout
 * defined in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Interaction logic for Flowmeter2ProfileView.xaml
    /// </summary>
    public partial class Flowmeter2ProfileView : UserControl
    {
        public Flowmeter2ProfileView()
        {
            InitializeComponent();
        }
            
    }
}
