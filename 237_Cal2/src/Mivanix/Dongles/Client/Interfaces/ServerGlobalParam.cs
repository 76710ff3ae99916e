/*
 * Process-wide static fields that start as an empty name, code 0 and no installer parameter, and
 * any code can overwrite them.
 */
using CytaRix;

namespace Cal2.Dongles.Client.Interfaces
{
    public class ServerGlobalParam
    {
      public static string CompanyName = "";
      public static int CompanyCode = 0;
      public static ACalInstallerParameter InstallerParameter = null;
    }
}
