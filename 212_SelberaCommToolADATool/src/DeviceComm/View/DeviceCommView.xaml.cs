/*
 * A dockable user control for one device connection. It builds the communication view model that
 * matches the profile's Identify type, binds itself to that model, and gives the model a reference
 * back to the view. Key presses in the command box go to a handler on the model. ToolBar_Loaded
 * hides the toolbar's overflow part and clears the margin of its main panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Selbera.IO.USB;
using Selbera.Comm.Core;
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using System.Windows.Threading;
using System.Net.Sockets;
using Xceed.Wpf.AvalonDock.Layout;

namespace Selbera.CommTool.ADATool.DeviceComm.View
{
    /// <summary>
    /// Class DeviceCommView.
    /// A view which show device connection,communication.
    /// </summary>
    public partial class DeviceCommView : UserControl
    {
        /// <summary>
        /// ViewModel of the device.
        /// </summary>
        public DeviceCommViewModelBase dcbvm;
        /// <summary>
        /// Starts null and is not assigned inside this class.
        /// </summary>
        public LayoutAnchorable anchor = null;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="profile">Profile that include settings about communication type</param>
        public DeviceCommView(ProfileViewModelBase profile)
        {
            InitializeComponent();
            // Each case creates the view model type for that communication kind and attaches the
            // profile before the view binds to it.
            switch (profile.Identify)
            {
                case DeviceCommTypes.Serial:
                    dcbvm = new SerialDeviceCommViewModel();
                    dcbvm.Profile = profile;
                    break;
                case DeviceCommTypes.Web:
                    dcbvm = new WebDeviceCommViewModel();
                    dcbvm.Profile = profile;
                    break;
                case DeviceCommTypes.USB:
                    dcbvm = new USBDeviceCommViewModel();
                    dcbvm.Profile = profile;
                    break;
                case DeviceCommTypes.D218:
                    dcbvm = new Device218CommViewModel();
                    dcbvm.Profile = profile;
                    break;
                case DeviceCommTypes.Empty:
                    dcbvm = new DeviceCommViewModelBase();
                    dcbvm.Profile = profile;
                    break;
            }
            this.DataContext = dcbvm;
            // The back-reference lets view-model code reach controls directly, as
            // SendedCommand.ReSendCmd does when it scrolls txtSendArea through Parent.view.
            dcbvm.view = this;
            // Enter sends the command typed, Ctrl+Enter starts a new line in it.
            txtSendCommand.KeyDown += dcbvm.CtrlAndEnterKeyDown;
            // Puts the caret in the receive area after any text already present.
            txtReceiveArea.SelectionStart = txtReceiveArea.Text.Length;
        }
        /// <summary>
        /// Only loads the XAML. It leaves dcbvm and DataContext unset and does not hook the key
        /// handler.
        /// </summary>
        public DeviceCommView()
        {
            InitializeComponent();
        }
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // FindName looks up named parts of the toolbar's control template. The as-cast gives
            // null when a part is missing, so each change below is guarded.
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;

            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;

            if (mainPanelBorder != null)
            {
                // A default Thickness is zero on all four sides.
                mainPanelBorder.Margin = new Thickness();
            }
        }
    }
}
