/*
 * Shows one channel with two probe slots, A and B. Each slot is a TempFieldProbeView dependency
 * property whose change callback switches which info panels and which probe icon are visible. The
 * probe in slot A decides whether slot B can be used: only a WireType of 2 leaves B enabled, and
 * any other wire count marks B as occupied. The button and menu handlers do not change the slots
 * themselves; they forward to the SingelChannelContainerViewModel found in DataContext.
 * DeleteElement works separately and strips containers of this type from a panel passed to it.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using Cal2.DomainModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// SingelChannelContainerView.xaml 的交互逻辑
    /// </summary>
    public partial class SingelChannelContainerView : UserControl
    {
        public SingelChannelContainerView()
        {
            this.InitializeComponent();
        }

        #region SubAProbe
        /// <summary>
        /// Slot A probe with a default of null; the callback runs only when the value actually
        /// changes, so the XAML's initial panel visibility holds until a probe is first assigned.
        /// </summary>
        public static readonly DependencyProperty SubAProbeProperty =
        DependencyProperty.Register(
            "SubAProbe",
            typeof(TempFieldProbeView),
            typeof(SingelChannelContainerView),
            new PropertyMetadata(null, new PropertyChangedCallback(SubAProbePropertyChanged)));

        public TempFieldProbeView SubAProbe
        {
            get { return (TempFieldProbeView)GetValue(SubAProbeProperty); }
            set { SetValue(SubAProbeProperty, value); }
        }

        /// <summary>
        /// Collapses every slot-A panel and the probe icon, then shows exactly one info panel: the
        /// empty hint, the lab device panel or the virtual probe panel. SubB is re-enabled first so
        /// that a B slot previously blocked by A is freed; the wire check below disables it again
        /// when needed.
        /// </summary>
        static void SubAProbePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TempFieldProbeView subAProbe = e.NewValue as TempFieldProbeView;
            SingelChannelContainerView singelChannelContainerView = sender as SingelChannelContainerView;
            singelChannelContainerView.SubB.IsEnabled = true;
            singelChannelContainerView.probeA.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spANoInfo.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spALabdeviceInfo.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spAVirtualProbeInfo.Visibility = System.Windows.Visibility.Collapsed;
            if (subAProbe == null)
            {
                singelChannelContainerView.spANoInfo.Visibility = System.Windows.Visibility.Visible;
                singelChannelContainerView.spBIsOccupyed.Visibility = System.Windows.Visibility.Collapsed;
                // B's empty hint returns only when B holds no probe; a probe already in B keeps
                // its own panels.
                singelChannelContainerView.spBNoInfo.Visibility = singelChannelContainerView.SubBProbe == null ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            else
            {

                // A non-empty ID marks a probe taken from a lab device, and an empty or null ID
                // marks a virtual probe, so exactly one of these two panels is shown.
                singelChannelContainerView.spALabdeviceInfo.Visibility = string.IsNullOrEmpty(subAProbe.ID) ?
                    System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                singelChannelContainerView.spAVirtualProbeInfo.Visibility = string.IsNullOrEmpty(subAProbe.ID) ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                // The icon is given its name and wire count before it is made visible.
                singelChannelContainerView.probeA.Initialize(subAProbe.SubTypeName, subAProbe.WireType);
                singelChannelContainerView.probeA.Visibility = System.Windows.Visibility.Visible;



                // Example: WireType 2 leaves B usable and shows B's empty hint if B has no probe.
                // WireType 3, 4 or any other value disables SubB, hides the hint and shows the
                // occupied marker instead.
                if (subAProbe.WireType == 2)
                {
                    singelChannelContainerView.spBIsOccupyed.Visibility = System.Windows.Visibility.Collapsed;
                    singelChannelContainerView.spBNoInfo.Visibility = singelChannelContainerView.SubBProbe == null ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else
                {
                    singelChannelContainerView.SubB.IsEnabled = false;
                    singelChannelContainerView.spBNoInfo.Visibility = System.Windows.Visibility.Collapsed;
                    singelChannelContainerView.spBIsOccupyed.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        #endregion

        #region SubBProbe

        /// <summary>
        /// Slot B probe; unlike slot A, its value never changes what the other slot shows.
        /// </summary>
        public static readonly DependencyProperty SubBProbeProperty =
        DependencyProperty.Register(
            "SubBProbe",
            typeof(TempFieldProbeView),
            typeof(SingelChannelContainerView),
            new PropertyMetadata(null, new PropertyChangedCallback(SubBProbePropertyChanged)));

        public TempFieldProbeView SubBProbe
        {
            get { return (TempFieldProbeView)GetValue(SubBProbeProperty); }
            set { SetValue(SubBProbeProperty, value); }
        }


        /// <summary>
        /// Collapses all five slot-B elements, including the occupied marker, and then shows the
        /// empty hint or one of the lab device and virtual probe panels. It neither reads SubAProbe
        /// nor changes SubB.IsEnabled.
        /// </summary>
        static void SubBProbePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TempFieldProbeView subBProbe = e.NewValue as TempFieldProbeView;
            SingelChannelContainerView singelChannelContainerView = sender as SingelChannelContainerView;
            singelChannelContainerView.probeB.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spBNoInfo.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spBLabdeviceInfo.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spBVirtualProbeInfo.Visibility = System.Windows.Visibility.Collapsed;
            singelChannelContainerView.spBIsOccupyed.Visibility = System.Windows.Visibility.Collapsed;
            if (subBProbe == null)
            {
                singelChannelContainerView.spBNoInfo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {

                // Uses the same ID rule as slot A: a non-empty ID shows the lab device info, and
                // an empty ID shows the virtual probe info.
                singelChannelContainerView.spBLabdeviceInfo.Visibility = string.IsNullOrEmpty(subBProbe.ID) ?
                    System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                singelChannelContainerView.spBVirtualProbeInfo.Visibility = string.IsNullOrEmpty(subBProbe.ID) ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                singelChannelContainerView.probeB.Initialize(subBProbe.SubTypeName, subBProbe.WireType);
                singelChannelContainerView.probeB.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion

        /// <summary>
        /// Removes every SingelChannelContainerView that is a direct child of the panel and leaves
        /// its other children in place, then collapses the panel even if it held none. Each call
        /// removes the first match and recurses, so the call depth is one more than the number of
        /// matches; for example, three containers lead to four calls, and the last call finds none.
        /// </summary>
        public void DeleteElement(Panel panel)
        {
            FrameworkElement fe = null;
            // The removal waits until this loop has ended so that Children is not changed while it
            // is being enumerated; the recursive call then scans the shortened collection again.
            foreach (var item in panel.Children)
            {
                if (item is SingelChannelContainerView)
                {
                    fe = item as FrameworkElement;
                    break;
                }
            }
            if (fe != null)
            {
                panel.Children.Remove(fe);
                DeleteElement(panel);
            }
            panel.Visibility = System.Windows.Visibility.Collapsed;
        }

        #region Button's events

        /// <summary>
        /// Opens slot A's menu on a normal click; see Button_ContextMenuOpening for why right-click
        /// does not open it.
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            this.contextMenuA.IsOpen = true;
        }

        /// <summary>
        /// Each slot action follows this pattern: it fetches the view model from DataContext and
        /// does nothing if DataContext is null or of another type.
        /// </summary>
        private void EditA_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.EditSubAProbe();
        }
        /// <summary>
        /// Clears the view model's A probe; this handler does not set the view's own SubAProbe.
        /// </summary>
        private void DelA_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.SubAProbe = null;
        }

        private void ImportA_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.ImportLabDeviceToA();
        }

        private void VirtualA_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.CreateVirtualProbeToA();
        }

        private void btnACorrection_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.EditProbeACorrection();
        }


        /// <summary>
        /// The slot B handlers mirror the slot A handlers and call the B-named view-model members
        /// instead.
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            this.contextMenuB.IsOpen = true;
        }

        private void EditB_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.EditSubBProbe();
        }

        private void DelB_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.SubBProbe = null;
        }


        private void ImportB_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.ImportLabDeviceToB();
        }

        private void VirtualB_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.CreateVirtualProbeToB();
        }

        private void btnBCorrection_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.TempFieldProbe.SingelChannelContainerViewModel;
            if (vm != null)
                vm.EditProbeBCorrection();
        }

        #endregion

        /// <summary>
        /// Marking ContextMenuOpening as handled stops WPF from opening the context menu by itself
        /// on the element this handler is attached to. As a result, the menus appear only where
        /// code sets IsOpen, as in btnA_Click and btnB_Click.
        /// </summary>
        private void Button_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
    }
}
