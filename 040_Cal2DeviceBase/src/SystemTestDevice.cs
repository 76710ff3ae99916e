/*
 * Sets a global test-mode flag once, in the static constructor, from the TestMode key in the
 * Setting section of the settings INI file.
 */
using System;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;

namespace Cal2.Device.Base
{
    public class SystemTestDevice
    {
        public static bool IsTestMode = false;
        static SystemTestDevice()
        {
            string test = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Setting", "TestMode");
            // Only the exact string "1" enables test mode; values such as "true" or " 1" leave it
            // false.
            if (test.Equals("1"))
                IsTestMode = true;
        }
    }
}
