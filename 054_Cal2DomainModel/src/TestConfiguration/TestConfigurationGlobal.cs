/*
 * Keeps process-wide static state for test configuration: the full configurable-device list plus
 * ClientID and ClientIDCRC, which start null. GetAllConfigurableDeviceList returns null while the
 * list is unset; otherwise it returns clones of only those devices whose AssemblyEntry type
 * TypeLoader can load, so callers edit copies rather than the shared entries.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Util;


namespace Cal2.DomainModel.TestConfiguration
{
    public class TestConfigurationGlobal
    {
        public static ObservableCollection<ConfigurableDevice> AllConfigurableDeviceList;
        public static String ClientID = null;
        public static String ClientIDCRC = null;
        
        public static ObservableCollection<ConfigurableDevice> GetAllConfigurableDeviceList()
        {
            if (AllConfigurableDeviceList == null)
                return null;
            ObservableCollection<ConfigurableDevice> TempList = new ObservableCollection<ConfigurableDevice>();
            foreach (ConfigurableDevice tempConfigurableDevice  in AllConfigurableDeviceList)
            {
                Type deviceType = TypeLoader.GetTypeWithCache(tempConfigurableDevice.AssemblyEntry);
                if(deviceType == null)
                    continue;
                TempList.Add(tempConfigurableDevice.Clone() as ConfigurableDevice);
            }
            return TempList;
        }
    }
}
