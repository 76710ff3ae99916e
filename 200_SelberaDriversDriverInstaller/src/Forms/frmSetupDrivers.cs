/*
 * Shows the USB devices found for a software product in a grid, with a name, a VID/PID string, a
 * driver status and two install buttons on each row. Each row's Tag holds its DeviceInfo, so a
 * button click builds a USBDriverInstaller for that device and runs either the manual or the
 * automatic install. The device list is either passed to the constructor, or, when the software
 * name is left Unknown, fetched in Load through the same path as the redetect button. A separate
 * button starts Device Manager and carries the system shield icon.
 */
namespace Selbera.Drivers.DriverInstaller.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    public partial class frmSetupDrivers : Form
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(HandleRef hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Unknown by default; the parameterless constructor keeps it, which makes Load run a
        /// detection, and the redetect button passes the current value to GetDetectedDeviceDrivers.
        /// </summary>
        private TelveriaSoftwareName SoftwareName = TelveriaSoftwareName.Unknown;

        public frmSetupDrivers()
        {
            InitializeComponent();

            // set elevate icon on button
            EnableElevateIcon_BCM_SETSHIELD(btnOpenDeviceManagement);
        }

        public frmSetupDrivers(List<DeviceInfo> deviceList, TelveriaSoftwareName softName)
        {
            InitializeComponent();

            // set elevate icon on button
            EnableElevateIcon_BCM_SETSHIELD(btnOpenDeviceManagement);

            this.SoftwareName = softName;
            // Runs before Load; if softName is Unknown, Load detects again and these rows are
            // replaced.
            this.RefreshData(deviceList);
        }

        private void RefreshData(List<DeviceInfo> deviceList)
        {
            // Clearing first lets a redetect replace the rows instead of appending; a null list
            // leaves the grid empty.
            this.dgvDeviceList.Rows.Clear();
            if (deviceList == null)
                return;

            foreach (DeviceInfo deviceInfo in deviceList)
            {
                // "x4" gives four lowercase hex digits with leading zeros, e.g. Vid 4660 and Pid
                // 171 give "VID_1234&PID_00ab".
                var pidNvid = "VID_" + deviceInfo.Vid.ToString("x4") + "&PID_" + deviceInfo.Pid.ToString("x4");
                // Values follow the column order set in the designer: name, hardware ID, status,
                // then the two button captions.
                var rIndex = this.dgvDeviceList.Rows.Add(deviceInfo.DisplayName, pidNvid, deviceInfo.GetDeviceStatusString(), Properties.Resources.ManualInstallDriver, Properties.Resources.AutoInstallDriver);

                // The click handler reads this Tag to know which device a button belongs to.
                this.dgvDeviceList.Rows[rIndex].Tag = deviceInfo;
            }

        }

        private void dgvDeviceList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // CellContentClick also fires for text cells, and an installer is built on every
            // click on a device row, even when the column is neither install button.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DeviceInfo deviceInfo = this.dgvDeviceList.Rows[e.RowIndex].Tag as DeviceInfo;
            USBDriverInstaller drvInstaller = new USBDriverInstaller(deviceInfo.DeviceName, deviceInfo.Vid, deviceInfo.Pid);

            // Columns are matched by Name, so renaming a designer column stops its button from
            // doing anything.
            if (this.dgvDeviceList.Columns[e.ColumnIndex].Name == "ColManualInstalls")
            {
                drvInstaller.ManualInstallDriver();
            }

            if (this.dgvDeviceList.Columns[e.ColumnIndex].Name == "ColAutoInstalls")
            {
                drvInstaller.AutoInstallDriver();
            }
        }

        private void btnRedetect_Click(object sender, EventArgs e)
        {
            // Uses the SoftwareName set at construction, Unknown for the parameterless
            // constructor.
            List<DeviceInfo> deviceList = USBDriverInstaller.GetDetectedDeviceDrivers(this.SoftwareName);
            RefreshData(deviceList);
        }

        private void frmSetupDrivers_Load(object sender, EventArgs e)
        {
            // Only forms created without a device list detect on load; a form given a list keeps
            // it.
            if (this.SoftwareName == TelveriaSoftwareName.Unknown)
                this.btnRedetect_Click(sender, e);
        }

        private void btnOpenDeviceManagement_Click(object sender, EventArgs e)
        {
            // Starts Device Manager through rundll32 and returns without waiting for it.
            System.Diagnostics.Process.Start("rundll32.exe", "devmgr.dll DeviceManager_Execute"); //打開設備管理器
        }

        /// <summary>
        /// Set the Shield On The Button.  BCM_SETSHIELD = (uint)( 0x1600+0x0000000C )
        /// </summary>
        private void EnableElevateIcon_BCM_SETSHIELD(Button ThisButton)
        {
            // A null button is ignored.
            if (ThisButton == null) return;

            const UInt32 BCM_SETSHIELD = 0x1600 + 0x0000000C;    // Just a little bit of interop.

            // The shield is drawn only on system-styled buttons, so this replaces whatever
            // FlatStyle the designer set.
            ThisButton.FlatStyle = FlatStyle.System;
            // BCM_SETSHIELD with lParam 1 turns the shield on; reading Handle creates the button's
            // window if it does not exist yet.
            SendMessage(new HandleRef(ThisButton, ThisButton.Handle), BCM_SETSHIELD, new IntPtr(0), new IntPtr(1));
        }
    }
}
