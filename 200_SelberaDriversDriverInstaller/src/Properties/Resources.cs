using System.Drawing;
using System.Resources;

namespace Selbera.Drivers.DriverInstaller.Properties
{
    /// <summary>
    /// The driver installer's resources (the driver state and install texts of the device list,
    /// the localized device names "DEVICENAME_&lt;name&gt;", the dialog's banner and icon), looked up
    /// by name in the resource set Selbera.Drivers.DriverInstaller.Properties.Resources.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Selbera.Drivers.DriverInstaller.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Installed
        {
            get { return ResourceManager.GetString("Installed"); }
        }

        internal static string Uninstall
        {
            get { return ResourceManager.GetString("Uninstall"); }
        }

        internal static string ManualInstallDriver
        {
            get { return ResourceManager.GetString("ManualInstallDriver"); }
        }

        internal static string AutoInstallDriver
        {
            get { return ResourceManager.GetString("AutoInstallDriver"); }
        }

        internal static Bitmap banner
        {
            get { return (Bitmap)ResourceManager.GetObject("banner"); }
        }

        internal static Bitmap _015
        {
            get { return (Bitmap)ResourceManager.GetObject("_015"); }
        }
    }
}
