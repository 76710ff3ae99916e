/*
 * Builds the PlatformServiceInfo that describes this service. It combines the MAP config, the
 * local IP address, a capacities JSON file, two settings from the API service INI file, and a
 * table mapping device IDs to states. Passing deviceId narrows that table to one device; leaving
 * it empty includes every device.
 */
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.IO;
using System.Net;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using System.Collections.Generic;
using ACalAPIService.MAPServices.MapModel;
using Cal2.Util.Broadcast;

namespace ACalAPIService.MAPServices.MqttBase
{
    public class PlatformService
    {
        public static PlatformServiceInfo GetPlatformInfo(MapServiceInfoConfig infoConfig, string deviceId = "")
        {
            PlatformServiceInfo info = new PlatformServiceInfo();
            info.Id = infoConfig.Id;
            info.Name = infoConfig.Name;
            info.OSName = infoConfig.OSName;
            info.OSVersion = infoConfig.OSVersion;
            info.Version = infoConfig.Version;
            IPAddress iPAddress;
            IPAddressQuery.GetLocalIP(out iPAddress);
            info.IP = iPAddress.ToString();
            info.Remark = infoConfig.Remark;

            string fileName = "ACalAPIService.MapServiceIcon.ACal.png";
            info.Icon = "";

            // The capacities file is read from Configs under the application base directory, and
            // its raw text is stored as is.
            string capacitiFile = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, $"Configs/MapTerminalCapacities.json");
            info.Capacities = File.ReadAllText(capacitiFile);

            // Falls back to 2 when the INI key is absent or empty. For example, a value of "0"
            // becomes 0.
            int eState = 2;
            string DefaultState = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalAuditDefaultState");
            if (!string.IsNullOrEmpty(DefaultState))
            {
                eState = int.Parse(DefaultState);
            }
            info.DefaultState = eState;

            // Only the exact string "1" enables required login, so values such as "true" or "yes"
            // leave it false.
            string TerminalRequireLogin = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalRequireLogin");
            bool TerminalRequireLoginBool = false;
            if (!string.IsNullOrEmpty(TerminalRequireLogin))
            {
                TerminalRequireLoginBool = TerminalRequireLogin == "1";
            }
            info.TerminalRequireLogin = TerminalRequireLoginBool;

            // Each device ID is added only once, so for repeated IDs the first state listed is
            // kept.
            info.States = new Dictionary<string, int>();
            // If listing app info fails, the error is swallowed and States keeps whatever entries
            // were added before the failure.
            try
            {
                var all = MapAppInfoDAO.ListAll();
                foreach (var model in all)
                {
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        if (!info.States.ContainsKey(model.DeviceId))
                            info.States.Add(model.DeviceId, (int)model.State);
                    }
                    else
                    {
                        if(model.DeviceId == deviceId)
                        {
                            if (!info.States.ContainsKey(model.DeviceId))
                                info.States.Add(model.DeviceId, (int)model.State);
                        }
                    }

                }

            }
            catch
            {

            }
            return info;
        }
    }
}
