namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// The steps of the connect-device dialog, in order: discover the scanner, set this computer's
    /// network address, connect. The steps are fixed instances and are compared by ID.
    /// </summary>
    public class ConnectDeviceStep
    {
        public static readonly ConnectDeviceStep ConnectDevice_DiscoverDevice = new ConnectDeviceStep(1);

        public static readonly ConnectDeviceStep ConnectDevice_SetComputerIP = new ConnectDeviceStep(2);

        public static readonly ConnectDeviceStep ConnectDevice_Connect = new ConnectDeviceStep(3);

        private ConnectDeviceStep(int id)
        {
            ID = id;
        }

        public int ID { get; private set; }
    }
}
