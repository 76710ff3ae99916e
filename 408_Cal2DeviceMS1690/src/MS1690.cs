using System;
using System.Text;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Devices;
using System.Threading;
using Selbera.Comm.Core;
using System.Windows;
using Cal2.MetrologyBase.Scanner;
using System.IO.Ports;

namespace Cal2.Device.MS1690
{
    /// <summary>
    /// Scanner device: opens the link on a serial port, or finds it by probing every port, then
    /// turns each received scan into BarCodeData raised on the WPF dispatcher.
    /// </summary>
    public class MS1690 : IScanner, IDevice, IDisposable
    {
        private IScanner Scanner;
        private Selbera.Comm.Devices.MS1690 _DeviceCommInstance = null;
        private Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new Cal2.Device.Communications.SerialPortConfig();
        private object _lock = new object();
        public MS1690()
        {
            // Holding this as IScanner lets members call the explicitly implemented interface
            // members on this instance.
            Scanner = this;
            _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig("MS1690");
        }

        #region IDevice
        int IDevice.DeviceAddress
        {
            // Fixed value, since the address cannot be written and SetDeviceAddress does nothing.
            get { return 255; }
        }

        bool IDevice.SupportConfigUsbLocation => false;

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            return;
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;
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
            // Throws if neither Open nor AutoSearchScanner has created the comm instance yet.
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            // CommSettings must be assigned before opening; null raises
            // MissingCommSettingException, not a false return.
            if (Scanner.CommSettings == null)
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication before connecting");
            try
            {
                // Any earlier connected instance is closed first so it does not keep the port
                // while a new one is made.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.MS1690(Scanner.CommSettings);
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
            return;
        }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool _IsHandingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // Each call adds one more handler, so registering twice without unregistering runs the
            // handler twice per event.
            Scanner.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private ScannerDataReceivedHandler _OnInstrumentComm;
        private void CommInstance_DataReceived()
        {
            // A reentrancy guard: if a scan is already being collected, later DataReceived events
            // return at once and their bytes are picked up by the running loop.
            if (!Scanner.Enabled)
                return;
            if (!Scanner.IsASyncReceived)
                return;
            if (Scanner.IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandingAsyncMessage = true;
                int notRevcCount = 0;
                string measurestring = string.Empty;
                // Polls every 10 ms and stops after three empty polls in a row, so a scan ends
                // after about 30 ms of silence. Each chunk that arrives resets the count.
                while (true)
                {
                    System.Threading.Thread.Sleep(10);
                    notRevcCount++;
                    if (Scanner.DeviceCommInstance.CommInstance.Available > 0) 
                    {
                        notRevcCount = 0;
                        byte[] buffer=null;
                        int n = Scanner.DeviceCommInstance.CommInstance.Read(out buffer);
                        if (n > 0)
                        {
                            measurestring = measurestring + Scanner.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buffer);
                            // CR and LF are removed after every chunk, so the line terminator
                            // never reaches the parsed value.
                            measurestring = measurestring.Replace("\r", string.Empty).Replace("\n", string.Empty);
                        }
                    }
                    if (notRevcCount >= 3)
                        break;
                }
                if (_OnInstrumentComm != null)
                {
                    // "3/12/ABC" gives type 3, subtype 12, value "ABC". Text without '/' is passed
                    // with type and subtype 0. Any other count of parts, or a non-numeric type or
                    // subtype, is dropped without a message.
                    var measureValue = measurestring.Split('/');
                    if (measureValue.Length == 3)
                    {
                        int typeID = 0, subTypeID = 0;
                        if (int.TryParse(measureValue[0], out typeID) && int.TryParse(measureValue[1], out subTypeID))
                        {
                            // The subscriber runs on the UI thread, because this handler runs on
                            // the serial receive thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _OnInstrumentComm(new BarCodeData(typeID, subTypeID, measureValue[2]));
                            }), new object[] { });
                        }
                    }
                    else if (measureValue.Length == 1)
                    {

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _OnInstrumentComm(new BarCodeData(0, 0, measureValue[0]));
                        }), new object[] { });
                    }
                }
            }
            catch(Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                // Cleared in finally so an exception during reading cannot leave every later scan
                // ignored.
                _IsHandingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            Scanner.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IScanner
        bool IScanner.IsExist()
        {
            lock (_lock)
            {
                // Throws if no comm instance has been created yet.
                return _DeviceCommInstance.IsExist();
            }
        }

        event ScannerDataReceivedHandler IScanner.OnInstrumentComm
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

        bool IScanner.AutoSearchScanner()
        {
            try
            {
                if (Scanner.DeviceCommInstance != null && Scanner.DeviceCommInstance.Connected)
                    Scanner.DeviceCommInstance.Close();
                var ports = SerialPort.GetPortNames();
                if (ports.Length == 0)
                    return false;
                // One probe thread and one AutoResetEvent per port, so all ports are tested in
                // parallel.
                WaitHandle[] waitHandles = new WaitHandle[ports.Length];
                FindUsablePort[] findUsablePortClasses = new FindUsablePort[ports.Length];
                for (int i = 0; i < findUsablePortClasses.Length; i++)
                {
                    BaseDevice deviceObj = new Selbera.Comm.Devices.MS1690(ports[i], _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                    AutoResetEvent are = new AutoResetEvent(false);
                    waitHandles[i] = are;
                    findUsablePortClasses[i] = new FindUsablePort(deviceObj, ports[i], are);
                    
                    Thread trdThreadState = new Thread(findUsablePortClasses[i].Find);
                    trdThreadState.Start();
                }
                for (int i = 0; i < waitHandles.Length; i++)
                {
                    // Blocks until every probe has signalled, so the whole search takes as long as
                    // the slowest port.
                    waitHandles[i].WaitOne();
                }
                Selbera.Comm.Devices.MS1690 previous = _DeviceCommInstance;
                _DeviceCommInstance = null;
                for (int i = 0; i < findUsablePortClasses.Length; i++)
                {
                    // When several ports answer, the last one in GetPortNames order is kept.
                    if (findUsablePortClasses[i]._IsUsable)
                    {
                        _DeviceCommInstance = new Selbera.Comm.Devices.MS1690(findUsablePortClasses[i]._port, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);                       
                    }
                    // Each probe device is closed here, after its port has been checked.
                    findUsablePortClasses[i].Dispose();
                }
                // If no port answers, the instance created earlier is kept but not reopened.
                if (_DeviceCommInstance == null)
                {
                    _DeviceCommInstance = previous;
                    return false;
                }
                else if (_DeviceCommInstance.Open()) return true;
                else return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        /// <summary>
        /// Probes one port on a worker thread and signals its event when done, whether the probe
        /// succeeds or fails.
        /// </summary>
        private class FindUsablePort : IDisposable
        {
            internal bool _IsUsable;
            private AutoResetEvent _are;
            internal string _port;
            private BaseDevice _device;

            internal FindUsablePort(BaseDevice device, string port, AutoResetEvent state)
            {
                _are = state;
                _device = device;
                _port = port;
            }

            internal void Find()
            {
                try
                {
                    // Any exception leaves _IsUsable false, so the port counts as unusable.
                    _device.Open();
                    if (_device.IsExist())
                        _IsUsable = true;
                    else
                        _IsUsable = false;
                    _device.Close();
                }
                catch (Exception)
                {
                }
                finally
                {
                    try
                    {
                        // The event is always set, so the wait in AutoSearchScanner cannot hang on
                        // a port that fails.
                        _are.Set();
                    }
                    catch (Exception) { }
                }
            }

            public void Dispose()
            {
                if (_are != null)
                {
                    // Setting the event again releases anything still waiting on it before the
                    // reference is dropped.
                    _are.Set();
                    _are = null;
                }

                if (_device != null)
                {
                    if (_device.Connected)
                        _device.Close();
                    _device = null;
                }
            }
        }
    }
}
