/*
 * Finds a barcode scanner among the enumerated HID devices by a product/vendor ID pair chosen in
 * the settings file, opens it, and passes each scanned code to subscribers on the WPF dispatcher.
 * HIDScannerType is a value type with a fixed set of named presets. GetPidAndVid reads the
 * configured type name and parses it to one of those presets; for the custom preset it reads the
 * IDs from the same settings section instead. AutoSearchScanner or IDevice.Open must run before
 * Online, Close or RegisterAsyncReceivedHandler, because those use _DeviceInstance directly. Once
 * the handler is registered, each input-report event reads the pending reports, strips the framing
 * from each one and splits the text on '/' into a BarCodeData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.HID;

namespace Cal2.Device.XenonHID
{
    /// <summary>
    /// Value type describing one scanner preset. The presets are built once by the static
    /// constructor, and equality compares TypeID only.
    /// </summary>
    public struct HIDScannerType
    {
        private int _TypeID;
        private string _TypeName;
        private UInt16 _Pid;
        private UInt16 _Vid;
        private string _Desc;

        /// <summary>
        /// Unknown has the same Pid and Vid as Xenon1900 but a different TypeID, so == still tells
        /// them apart.
        /// </summary>
        private static HIDScannerType _Unknown;
			private static HIDScannerType _CustomScanner;
			private static HIDScannerType _Xenon1900;
			private static HIDScannerType _Xenon1902;

        static HIDScannerType()
        {
            _Unknown = new HIDScannerType(10, "Unknown", 0x0907, 0xC2E, "Unknown");
			_Xenon1900 = new HIDScannerType(20, "Xenon1900", 0x0907, 0xC2E, "Xenon1900");			
			_Xenon1902 = new HIDScannerType(30, "Xenon1902", 0x0927, 0xC2E, "Xenon1902");
            // CustomScanner holds zero IDs; GetPidAndVid reads its real IDs from the settings file
            // instead of using these.
            _CustomScanner = new HIDScannerType(40, "CustomScanner", 0, 0, "Other");
        }

        /// <summary>
        /// Builds a new collection on every call with the three selectable presets. Unknown is left
        /// out because it is only the fallback result of Parse.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<HIDScannerType> GetHIDModeScannerType_HIDList()
        {
            return new System.Collections.ObjectModel.ObservableCollection<HIDScannerType>() { 
                Xenon1900, 
				Xenon1902,
                CustomScanner
            };
        }





        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public UInt16 Pid
        {
            get { return _Pid; }
            set { _Pid = value; }
        }

        public UInt16 Vid
        {
            get { return _Vid; }
            set { _Vid = value; }
        }


        public string Description
        {
            get
            {
                // A default(HIDScannerType) has a null _Desc, so it reports Unknown's description
                // instead of null.
                if (_Desc == null) _Desc = Unknown.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static HIDScannerType Unknown
        {
            get { return _Unknown; }
        }




        public static HIDScannerType CustomScanner
        {
            get { return _CustomScanner; }			
        }

        public static HIDScannerType Xenon1900
        {
            get { return _Xenon1900; }
        }		

        public static HIDScannerType Xenon1902
        {
            get { return _Xenon1902; }
        }


        private HIDScannerType(int id, string typeName, UInt16 pid, UInt16 vid, string desc)
        {
            _TypeID = id;
            _TypeName = typeName;
            _Desc = desc;
            _Pid = pid;
            _Vid = vid;
        }

        public override string ToString()
        {
            return _Desc;
        }

        /// <summary>
        /// A struct boxed to object is never null, so the first branch always runs. Two values with
        /// the same TypeID compare equal even if their names or IDs differ.
        /// </summary>
        public static bool operator ==(HIDScannerType s1, HIDScannerType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1.TypeID == s2.TypeID;
            }
            else if ((object)s1 == null && (object)s2 == null)
            {
                return true;
            }
            else
                return false;        
        }


        /// <summary>
        /// Mirror of == above: only TypeID is compared, and the null branches are never reached for
        /// this struct.
        /// </summary>
        public static bool operator !=(HIDScannerType s1, HIDScannerType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1.TypeID != s2.TypeID;
            }
            else if ((object)s1 == null && (object)s2 == null)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Uses exact, case-sensitive comparison against the preset names. Null or any other text
        /// gives Unknown; for example "xenon1900" returns Unknown.
        /// </summary>
        public static HIDScannerType Parse(string name)
        {
            if (name == HIDScannerType.Xenon1902.TypeName)
                return HIDScannerType.Xenon1902;
            else if (name == HIDScannerType.Xenon1900.TypeName)
                return HIDScannerType.Xenon1900;
            else if (name == HIDScannerType.CustomScanner.TypeName)
                return HIDScannerType.CustomScanner;        
            else
                return HIDScannerType.Unknown;
        }

    }

    public class Xenon_HID : IScanner, IDevice, IDisposable
    {
        /// <summary>
        /// Points at this object so that explicitly implemented interface members, such as
        /// IsASyncReceived, can be read from inside the class.
        /// </summary>
        private IScanner Scanner;

        public Xenon_HID()
        {
            Scanner = this;
            var allHidDevices = HidDevice.Enumerate();
        }

        /// <summary>
        /// Reports only whether a device object is held, not whether it is currently open.
        /// </summary>
        bool IScanner.IsExist()
        {
            lock (_lock)
            {
                return (_DeviceInstance != null);
            }
        }


        private HidDevice _DeviceInstance = null;
        private ScannerDataReceivedHandler _OnInstrumentComm;
        event ScannerDataReceivedHandler IScanner.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        object _lock = new object();

        /// <summary>
        /// Enumerates the HID devices and takes the first one whose Vid and Pid match, replacing
        /// any device held before. It returns the result of Open. Any exception gives false without
        /// being logged, unlike IDevice.Open.
        /// </summary>
        bool IScanner.AutoSearchScanner()
        {
            try
            {
                var allHIDs = HidDevice.Enumerate();

                UInt16 Pid, Vid;
                GetPidAndVid(out Pid, out Vid);

                var Finds = allHIDs.Where((x) => { return x.Vid == Vid && x.Pid == Pid; });
                 

                // Count() and First() each run the Where filter over allHIDs again.
                if (Finds.Count() == 0) return false;

                _DeviceInstance = new HidDevice(Finds.First());

                if (_DeviceInstance.Open())
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void GetPidAndVid(out UInt16 Pid, out UInt16 Vid)
        {
            string ScannerTypeName = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "XenonType");
            HIDScannerType scannerType = HIDScannerType.Parse(ScannerTypeName);

            // A missing or misspelled XenonType key parses to Unknown and falls back to the
            // Xenon1900 preset.
            if (scannerType.TypeID == HIDScannerType.Unknown.TypeID)
            {
                scannerType = HIDScannerType.Xenon1900;
            }

            if (scannerType == HIDScannerType.CustomScanner)
            {
                string customPid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Pid");
                string customVid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Vid");

                // TryParse sets the out value to 0 when it fails, so a missing entry gives 0. Only
                // decimal text parses: "3118" works, but "0xC2E" gives 0.
                UInt16.TryParse(customPid, out Pid);
                UInt16.TryParse(customVid, out Vid);
            }
            else
            {
                Pid = scannerType.Pid;
                Vid = scannerType.Vid;
            }
        }


        #region IDevice 成员

        int IDevice.DeviceAddress
        {
            get { throw new NotImplementedException(); }
        }

        bool IDevice.SupportConfigUsbLocation => false;

        bool IDevice.SupportDeviceAddress
        {
            get { throw new NotImplementedException(); }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Calls Open on the held device every time it is read instead of returning a stored flag.
        /// _DeviceInstance must already be set.
        /// </summary>
        bool IDevice.Online
        {
            get 
            {
                return _DeviceInstance.Open();
            }
        }


        bool IDevice.Enabled
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        
				/// <summary>
				/// Opens the scanner whose IDs GetPidAndVid returns. Exceptions are logged and
				/// reported as false.
				/// </summary>
				bool IDevice.Open()
        {
            try
            {
                var allHIDs = HidDevice.Enumerate();
                UInt16 Pid, Vid;
                GetPidAndVid(out Pid, out Vid);

                var Finds = allHIDs.Where((x) => { return x.Vid == Vid && x.Pid == Pid; });

                // When a device is already held and a match is present, no second handle is opened
                // and the held device's Open result is reported. If nothing matches, First() throws
                // and the catch logs it and returns false.
                if (_DeviceInstance != null && Finds.Count() > 0)
                   return _DeviceInstance.Open();

                _DeviceInstance = new HidDevice(Finds.First());
                return _DeviceInstance.Open();
            }
            catch(Exception err)
            {
                Cal2Logger.Instance.Exception(err);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
            throw new NotImplementedException();
        }

        void IDevice.Close()
        {
            _DeviceInstance.Close();
        }
				

        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing so the IsASyncReceived check at the start of the
            // handler does not drop the first report.
            _IsASyncReceived = true;
            _DeviceInstance.OnHidInputReportReceived += HIDInstance_DataReceived;
        }
        /// <summary>
        /// Runs on each input-report event. It reads all pending reports, joins their decoded text
        /// and raises OnInstrumentComm once with the parsed result.
        /// </summary>
        private void HIDInstance_DataReceived(object sender, HidReport report)
        {
            if (!Scanner.IsASyncReceived) return;
            // Re-entrancy guard: a report event that arrives while an earlier one is still being
            // handled is dropped.
            if (Scanner.IsHandlingAsyncMessage) return;
            try
            {
                _IsHandingAsyncMessage = true;
                int i = 0;
                string sIN = string.Empty;
                string result = string.Empty;
                do
                {
                    // The short pause lets the rest of a scan's reports arrive before
                    // ReadInputReports is called.
                    Thread.Sleep(10);
                    i++;
                    if(_DeviceInstance == null) return;
                    var reports = _DeviceInstance.ReadInputReports();
                    if (reports.Count > 0)
                    {
                        foreach (var rpt in reports)
                        {
                            // Decodes each report as ASCII. It removes the character at index 60
                            // first, then the first four characters, then cuts at the first NUL
                            // and removes CR and LF. The order matters, because removing index 60
                            // after the leading four would remove a different character. Data
                            // shorter than 61 bytes, or text with no NUL left (IndexOf returns
                            // -1), throws; the catch below logs it.
                            sIN = System.Text.Encoding.ASCII.GetString(rpt.Data);
                            sIN = sIN.Remove(60, 1);
                            sIN = sIN.Remove(0, 4);
                            sIN = sIN.Substring(0, sIN.IndexOf("\0"));
                            sIN = sIN.Replace("\r", string.Empty).Replace("\n", string.Empty);
                            result += sIN;
                            Debug.WriteLine(sIN);
                        } 
                    }

                    // i is 1 after the first pass, so the loop always reads just once per event.
                    if (i >= 1) break;
                  } while (true); 
				

                if (_OnInstrumentComm != null)
                {

                    // Splits the joined text on '/'. For example, "3/7/ABC" gives typeID 3,
                    // subTypeID 7 and text "ABC". Three parts whose first two are not integers
                    // raise no event. One part is passed whole with zero IDs. Two parts, or four
                    // or more, pass the unsplit result.
                    var measureValue = result.Split('/');
                    if (measureValue.Length == 3)
                    {
                        int typeID = 0;
                        int subTypeID = 0;
                        if (int.TryParse(measureValue[0], out typeID) && int.TryParse(measureValue[1], out subTypeID))
                        {
                            // BeginInvoke queues the call to subscribers on the WPF application's
                            // dispatcher and returns without waiting, so the finally block can
                            // clear the busy flag before the subscriber has run.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _OnInstrumentComm(new BarCodeData(typeID, subTypeID, measureValue[2]));
                            }));
                        }
                    }
                    else if (measureValue.Length == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _OnInstrumentComm(new BarCodeData(0, 0, measureValue[0]));
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _OnInstrumentComm(new BarCodeData(0, 0, result));
                        }));
                    }
                }


            
            }
            catch (Exception err)
            {
                Cal2Logger.Instance.Exception(err);
            }
            finally
            {
                // Runs on every exit, including the early return when _DeviceInstance is null, so
                // the guard cannot stay set.
                _IsHandingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Clearing the flag before unsubscribing makes a report event that is still in flight
            // return at its first check.
            _IsASyncReceived = false;
            _DeviceInstance.OnHidInputReportReceived -= HIDInstance_DataReceived;
        }

        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDevice 成员


        BaseDevice IDevice.DeviceCommInstance
        {
            get { return null; }          
        }

        CommSettings IDevice.CommSettings
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion
  


		 
    }


}
