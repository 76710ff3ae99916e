/*
 * Runs a one-way update of a connected master device. It first installs the USB serial driver if
 * Windows reports a problem, then sends an update command to every serial port whose device
 * answers the find query, waits, and copies a bundled firmware.bin onto any removable drive with a
 * fixed volume label. All serial work goes through the single shared WMDSerial instance, which is
 * pointed at each port in turn, opened, queried and disposed. Two lookups return the first serial
 * or HID master found, or null.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using Selbera.IO.USB;

namespace Cal2.Device.GalneTor
{
    public class Helper
    {
        private static void InstallComDriver()
        {
            ComeMasterDriver.DectectInstall();
        }

        private static void GetComMasterFirstOrDefaultAndSetUsbModel()
        {
            WMDSerial wmdSerial = WMDSerial.GetInstance();
            try
            {
                var portNames = SerialPort.GetPortNames();
                // Each port is tried on its own, so an exception on one port moves on to the next
                // instead of ending the scan.
                foreach (var comname in portNames)
                {
                    try
                    {
                        wmdSerial.SetPortName(comname);
                        wmdSerial.SetPortOpen();
                        if (wmdSerial.Online && wmdSerial.FindCOM())
                        {
                            // Every answering port gets the update command, not just the first,
                            // and the result of UpdateMaster is not checked.
                            TurnComToUSB(wmdSerial);
                        }
                        wmdSerial.Dispose();
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        public static WMDSerial GetComMasterFirstOrDefault()
        {
            WMDSerial wmdSerial = WMDSerial.GetInstance();
            try
            {
                var portNames = SerialPort.GetPortNames();
                foreach (var comname in portNames)
                {
                    try
                    {
                        wmdSerial.SetPortName(comname);
                        wmdSerial.SetPortOpen();
                        // The scan stops at the first port that answers and returns the shared
                        // instance; null means no port answered or listing the ports failed.
                        if (wmdSerial.Online && wmdSerial.FindCOM())
                        {
                            wmdSerial.Dispose();
                            return wmdSerial;
                        }
                        wmdSerial.Dispose();
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private static void TurnComToUSB(WMDSerial wMDSerial)
        {
            wMDSerial.UpdateMaster();
        }

        private static void ReplaceCoreFileBinFromComToHID()
        {
            try
            {
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                foreach (var driverInfo in allDrives)
                {
                    if (driverInfo.IsReady && driverInfo.DriveType == DriveType.Removable)
                    {
                        if (driverInfo.VolumeLabel == "CRP DISABLD")
                        {
                            try
                            {
                                string originalBinFilePath = string.Format("{0}\\Drivers\\HIDFirmware\\firmware.bin", AppDomain.CurrentDomain.BaseDirectory);
                                string destinationBinFile = string.Format("{0}\\firmware.bin", driverInfo.Name);
                                // File.Copy is called without overwrite, so any existing
                                // firmware.bin is deleted first; Delete does not throw when the
                                // file is absent.
                                File.Delete(destinationBinFile);
                                File.Copy(originalBinFilePath, destinationBinFile, false);
                                Thread.Sleep(1000);
                            }
                            catch
                            {

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        public static HIDDevice GetHIDMasterFirstOrDefault()
        {
            // Matches on vendor ID, product ID and a manufacturer string that is compared after
            // trimming and ignoring case.
            var deviceList = HIDDevice.Enumerate().Where(x => x.VID == 0x1fc9 && x.PID == 0x9003 && x.Manufacturer.Trim().Equals("Telveria", StringComparison.InvariantCultureIgnoreCase));
            if (deviceList.Count() == 0)
            {
                return null;
            }
            // A new HIDDevice is built from the first match's IDs rather than returning the
            // enumerated object.
            return new HIDDevice(deviceList.First().VID, deviceList.First().PID);

        }

        /// <summary>
        /// 获取Master,可能是Com，可能是HID
        /// </summary>
        public static void ScanComMasterAndTryToUpdate()
        {
            InstallComDriver();
            GetComMasterFirstOrDefaultAndSetUsbModel();
            // The two-second wait sits between sending the update commands and searching for the
            // removable drive.
            Thread.Sleep(2000);
            ReplaceCoreFileBinFromComToHID();
        }


    }
}
