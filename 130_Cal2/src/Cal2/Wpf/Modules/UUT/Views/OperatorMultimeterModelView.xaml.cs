/*
 * Code-behind for a multimeter model window with two jobs. When the gear profile list's items
 * change, it selects the newest item and scrolls to it. When a port button is clicked, it toggles
 * that port. Selecting V_Ω_mA clears mA and V_Ω, and selecting either of those clears V_Ω_mA.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.Device.Base.Multimeters;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// OperatorMultimeterModelView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("OperatorMultimeterModelView")]
    public partial class OperatorMultimeterModelView : MetroWindow
    {
        public OperatorMultimeterModelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the list's item collection so that every later change selects the last item and
        /// scrolls it into view.
        /// </summary>
        private void gearProfilelb_DataContextChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((INotifyCollectionChanged)this.gearProfilelb.Items).CollectionChanged += (s, e) =>
            {
                // When the list becomes empty, Count - 1 is -1, which leaves nothing selected.
                this.gearProfilelb.SelectedIndex = this.gearProfilelb.Items.Count - 1;
                this.gearProfilelb.ScrollIntoView(this.gearProfilelb.SelectedItem);
            };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext supplies the port model, and the view model's Ports
            // holds the sibling ports to clear.
            MultimeterPortModel model = (sender as Button).DataContext as MultimeterPortModel;

            // COM is ignored, so clicking it never changes its selection.
            if (model.ID == MultimeterPort.COM.ID)
                return;

            model.IsSelected = !model.IsSelected;

            // Only a newly selected port clears its conflicting ports; deselecting a port touches
            // nothing else.
            if (model.IsSelected == true)
            {
                if (model.ID == MultimeterPort.mA.ID)
                    (this.DataContext as OperatorMultimeterModelViewModel).Ports.FirstOrDefault(t => t.ID == MultimeterPort.V_Ω_mA.ID).IsSelected = false;
                else if (model.ID == MultimeterPort.V_Ω.ID)
                    (this.DataContext as OperatorMultimeterModelViewModel).Ports.FirstOrDefault(t => t.ID == MultimeterPort.V_Ω_mA.ID).IsSelected = false;
                else if (model.ID == MultimeterPort.V_Ω_mA.ID)
                {
                    (this.DataContext as OperatorMultimeterModelViewModel).Ports.FirstOrDefault(t => t.ID == MultimeterPort.mA.ID).IsSelected = false;
                    (this.DataContext as OperatorMultimeterModelViewModel).Ports.FirstOrDefault(t => t.ID == MultimeterPort.V_Ω.ID).IsSelected = false;
                }
            }
        }
    }
}
