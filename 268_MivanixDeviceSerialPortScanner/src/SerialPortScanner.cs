/*
 * Drives a barcode scanner on a serial port as an IScanner/IDevice. The constructor loads port
 * parameters from the "SerialPortScannerSetting" section of the settings file. AutoSearchScanner
 * reads the port name from that same section, then creates and opens the SerialPort. Open, Online,
 * Close and the handler registration all use that instance, so AutoSearchScanner must run first.
 * Once registered, incoming bytes are gathered, parsed and passed to OnInstrumentComm subscribers
 * on the WPF dispatcher thread.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.Exceptions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.SerialPortScanner
{
    public class SerialPortScanner : IScanner, IDevice, IDisposable
    {
        /// <summary>
        /// Stays null until AutoSearchScanner succeeds in creating it, and every member that reads
        /// IsOpen or calls Open or Close on it depends on that.
        /// </summary>
        SerialPort _SerialPortInstance = null;
        /// <summary>
        /// Set to this, so the class can read its own explicitly implemented interface members
        /// through the interface.
        /// </summary>
        private IScanner Scanner;
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Only IsExist takes this lock.
        /// </summary>
        object _lock = new object();
        #region IScanner 成员

        public SerialPortScanner()
        {
            Scanner = this;
            // Replaces the default config with values read from the INI section; its baud rate,
            // parity, data bits and stop bits are applied when AutoSearchScanner builds the port.
            _SerialPortConfig =
                SerialPortConfig.LoadSerialPortConfigByINI(Cal2FileSystem.Instance.MySettingsFile, "SerialPortScannerSetting");
        }

        int IDevice.DeviceAddress
        {
            // Fixed address. SupportDeviceAddress is false, so SetDeviceAddress does nothing.
            get { return 255; }
        }

        bool IDevice.SupportConfigUsbLocation => false;

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }


        /// <summary>
        /// There is no underlying comm device object for this scanner, so this returns null.
        /// </summary>
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return null; }
        }

        private CommSettings _CommSettings;
        /// <summary>
        /// Only stored here. Open checks only that it is non-null, because the port parameters come
        /// from _SerialPortConfig.
        /// </summary>
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get
            {
                return _SerialPortInstance.IsOpen;
            }
        }

        /// <summary>
        /// Always reports true and the setter ignores its value, so the Enabled check in the data
        /// handler never returns early.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        bool IDevice.Open()
        {
            if (Scanner.CommSettings == null)
            {
                // Without CommSettings, Open throws instead of returning false.
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An already open port is left as it is. Any exception from opening is logged and
                // reported as false.
                if (!_SerialPortInstance.IsOpen)
                    _SerialPortInstance.Open();
                return _SerialPortInstance.IsOpen;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
            
        }

        void IDevice.Close()
        {
            try
            {
                // Both calls sit in one try, so a failure is logged and not rethrown.
                _SerialPortInstance.Close();
                _SerialPortInstance.Dispose();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        #endregion

        #region IDevice 成员

        /// <summary>
        /// Gates the data handler. RegisterAsyncReceivedHandler sets it and
        /// UnRegisiterAsyncReceivedHandler clears it.
        /// </summary>
        bool _IsASyncReceived = false;
        /// <summary>
        /// Set while a DataReceived call is reading, so events raised during that time return at
        /// once. Their bytes are still read if they arrive before the running loop ends.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;


        Cal2.Device.Interfaces.ScannerDataReceivedHandler _OnInstrumentComm = null;

        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // Opens the port if needed before subscribing, so registering does not depend on Open
            // having been called.
            if (!_SerialPortInstance.IsOpen)
                _SerialPortInstance.Open();
             _SerialPortInstance.DataReceived += new SerialDataReceivedEventHandler(CommInstance_DataReceived);
        }
        void CommInstance_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (!Scanner.Enabled)
                return;

            if (!Scanner.IsASyncReceived)
                return;

            if (Scanner.IsHandlingAsyncMessage)
                return;

            try
            {
                _IsHandlingAsyncMessage = true;

                //等待所有数据传送完毕
                int count = 0;
                string revString = string.Empty;
                // Runs exactly three passes of 15 ms each, about 45 ms of sleep in total. Each
                // pass appends whatever is buffered, so a code arriving in several chunks within
                // that window is joined.
                while (true)
                {
                    Thread.Sleep(15);
                    count++;
                    int n = _SerialPortInstance.BytesToRead;
                    if (n > 0)
                    {
                        byte[] buff = new byte[n];
                        _SerialPortInstance.Read(buff, 0, n);
                        revString += System.Text.Encoding.ASCII.GetString(buff);
                        // Strips CR, LF and '?' from the whole accumulated text, e.g.
                        // "12/3/ABC\r\n" becomes "12/3/ABC".
                        revString = revString.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("?", "");
                    }
                    if (count >= 3)
                    {
                        break;
                    }
                }

                if (_OnInstrumentComm != null)
                {

                    // "12/3/ABC" splits into three parts and gives BarCodeData(12, 3, "ABC").
                    // "ABC" gives one part and is raised as BarCodeData(0, 0, "ABC"). Two parts,
                    // or four or more, raise nothing. An empty read splits into one empty part and
                    // raises BarCodeData(0, 0, "").
                    string[] measureValue = revString.Split('/');
                    if (measureValue.Length == 3)
                    {
                        int typeID = 0;
                        int subTypeID = 0;
                        // If either id is not an integer, nothing is raised. Subscribers are
                        // invoked through the application dispatcher rather than on the serial
                        // port's event thread.
                        if (int.TryParse(measureValue[0], out typeID) && int.TryParse(measureValue[1], out subTypeID))
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                                      {
                                                                                          _OnInstrumentComm.Invoke(new Cal2.MetrologyBase.Scanner.BarCodeData(typeID,
                                                                                                                                                              subTypeID,
                                                                                                                                                              measureValue[2]));
                                                                                      }));
                    }else if(measureValue.Length == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                                      {
                                                                                          _OnInstrumentComm.Invoke(new Cal2.MetrologyBase.Scanner.BarCodeData(0,
                                                                                                                                                              0,
                                                                                                                                                              measureValue[0]));
                                                                                      }));
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Cleared even after an exception, so later events are not blocked.
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes before closing and disposing the port. IsExist still returns true
            // afterwards, because the field keeps the disposed instance.
            _SerialPortInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
            _SerialPortInstance.Close();
            _SerialPortInstance.Dispose();
        }

        #endregion

        #region IScanner 成员

        bool IScanner.IsExist()
        {
            lock (_lock)
            {
                // Only tests whether a port object was created; it does not check whether the port
                // is open.
                return _SerialPortInstance != null;
            }
        }

        event Cal2.Device.Interfaces.ScannerDataReceivedHandler IScanner.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        #endregion


        #region IScanner 成员


        bool IScanner.AutoSearchScanner()
        {
            try
            {
                // The port name comes from the "SerialPort" key of the same section the
                // constructor read.
                string portName = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "SerialPortScannerSetting",
                                                       "SerialPort");
                if (string.IsNullOrEmpty(portName)) return false;
                // Each call builds a new SerialPort from the config loaded in the constructor and
                // assigns it to the field.
                _SerialPortInstance = new SerialPort(portName, _SerialPortConfig.Baudrate, _SerialPortConfig.Parity,
                                                     _SerialPortConfig.DataBits, _SerialPortConfig.StopBits);
                _SerialPortInstance.Open();
                return _SerialPortInstance.IsOpen;
            }catch(Exception)
            {
                return false;
            }
        }

        void IDisposable.Dispose()
        {
            // A scanner whose port was never created has nothing to release.
            if (_SerialPortInstance == null) return;
            _SerialPortInstance.Close();
            _SerialPortInstance.Dispose();
        }
        #endregion
    }
}
