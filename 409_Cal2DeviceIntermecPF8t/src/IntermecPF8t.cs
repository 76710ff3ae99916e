using System;
using System.Collections.Generic;
using Cal2;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using Cal2.Device.Communications;
using Cal2.MetrologyBase.BarcodeMaker;

namespace Cal2.Device.IntermecPF8t
{
    public class IntermecPF8t : IMaker, IDevice, IDisposable
    {
        IMaker Maker;
        Selbera.Comm.Core.CommSettings _CommSettings;
        Selbera.Comm.Devices.IntermecPF8t _DeviceCommInstance = null;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        object _Config;

        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        private ScannerDataReceivedHandler _OnInstrumentComm;
        object _lock = new object();

        public IntermecPF8t()
        {
            Maker = this;
            // Serial settings are loaded once per instance under the fixed key "IntermecPF8t" and
            // used only by AutoSearchMaker.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("IntermecPF8t");
        }

        #region IDevice
        int IDevice.DeviceAddress
        {
            // Fixed address value; SupportDeviceAddress is false and SetDeviceAddress ignores its
            // argument.
            get { return 0xFF; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        { }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings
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
            // Open uses the settings assigned through IDevice.CommSettings, not the serial config
            // loaded in the constructor.
            if (Maker.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // Reopening closes any live connection first so the old instance does not keep the
                // port busy when the new one opens it.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new Selbera.Comm.Devices.IntermecPF8t(Maker.CommSettings);
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                // Connection errors are logged and turned into a false result; only missing
                // settings are thrown.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        { }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            Maker.DeviceCommInstance.CommInstance.DataReceived += new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {

        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            Maker.DeviceCommInstance.CommInstance.DataReceived -= new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);

            _IsASyncReceived = false;
        }
        #endregion

        public object Config
        {
            get { return _Config; }
            set { _Config = value; }
        }

        #region IMaker Members
        bool IMaker.IsExist()
        {
            lock (_lock)
            {
                // Requires a prior successful Open or AutoSearchMaker; before that the instance is
                // null.
                return _DeviceCommInstance.IsExist();
            }
        }
        bool IMaker.Print(BarCodePrintData printData)
        {
            // Print and IsExist share one lock so a presence check never interleaves with a label
            // being sent.
            lock (_lock)
            {
                if (printData.BarcodeData == null || _DeviceCommInstance == null)
                    return false;

                foreach (Dictionary<string, string> barcodeLine in printData.BarcodeData)
                {
                    // Lines lacking either key are skipped silently, so Print can return true
                    // having printed nothing.
                    if (!barcodeLine.ContainsKey("BarcodeData") || !barcodeLine.ContainsKey("TextData"))
                        continue;

                    if (Config == null)
                    {
                        _DeviceCommInstance.Print(barcodeLine["BarcodeData"], barcodeLine["TextData"]);
                    }
                    else
                    {
                        // Config must be an int array with at least five entries; anything else
                        // throws here, inside the lock, and aborts the remaining labels.
                        int[] prop = (int[])Config;
                        _DeviceCommInstance.Print(barcodeLine["BarcodeData"], barcodeLine["TextData"], prop[0], prop[1], prop[2], prop[3], prop[4]);
                    }

                    // A 100 ms pause follows every printed label, so a batch of n labels takes at
                    // least n × 100 ms while holding the lock.
                    System.Threading.Thread.Sleep(100);
                }

                return true;
            }
        }

        event ScannerDataReceivedHandler IMaker.OnInstrumentComm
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

        bool IMaker.AutoSearchMaker()
        {
            try
            {
                // Closing first releases the port the current instance holds, otherwise its own
                // port would fail to open during probing.
                if (Maker.DeviceCommInstance != null && Maker.DeviceCommInstance.Connected)
                    Maker.DeviceCommInstance.Close();
                string[] ports = System.IO.Ports.SerialPort.GetPortNames();
                if (ports.Length == 0)
                    return false;
                System.Threading.WaitHandle[] whPorts = new System.Threading.WaitHandle[ports.Length];
                FindUsablePort[] findPort = new FindUsablePort[ports.Length];
                for (int i = 0; i < findPort.Length; i++)
                {
                    // One probe instance per port, built from the saved serial settings rather
                    // than CommSettings, so auto-search ignores whatever IDevice.CommSettings
                    // holds.
                    Selbera.Comm.Devices.BaseDevice d = new Selbera.Comm.Devices.IntermecPF8t(ports[i], _SerialPortConfig.Baudrate,
                     _SerialPortConfig.DataBits,
                     _SerialPortConfig.StopBits,
                     _SerialPortConfig.Parity);

                    System.Threading.AutoResetEvent are = new System.Threading.AutoResetEvent(false);
                    whPorts[i] = are;
                    findPort[i] = new FindUsablePort(d, ports[i], are);
                    System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(findPort[i].Find));
                    t.Start();
                }

                // Blocks until every probe thread has signalled, so the slowest port sets the
                // total search time. Each probe sets its event in finally, so a throwing port
                // still releases this wait.
                for (int i = 0; i < whPorts.Length; i++)
                {
                    whPorts[i].WaitOne();
                }

                _DeviceCommInstance = null;

                for (int i = 0; i < findPort.Length; i++)
                {
                    // When several ports answer, the last usable one in port-name order wins;
                    // earlier matches are replaced without being opened.
                    if (findPort[i]._IsUsable)
                    {
                        _DeviceCommInstance = new Selbera.Comm.Devices.IntermecPF8t(findPort[i]._port, _SerialPortConfig.Baudrate,
                         _SerialPortConfig.DataBits,
                         _SerialPortConfig.StopBits,
                         _SerialPortConfig.Parity);
                    }
                    // Disposing sets the event again and closes the probe connection, so the port
                    // is free before the chosen instance reopens it below.
                    findPort[i].Dispose();
                }

                if (_DeviceCommInstance == null)
                {
                    return false;
                }

                if (_DeviceCommInstance.Open())
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion


        #region IDisposable Members

        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        /// <summary>
        /// Probes one serial port on its own thread and records whether the printer answered there.
        /// </summary>
        private class FindUsablePort : IDisposable
        {
            internal bool _IsUsable;
            System.Threading.AutoResetEvent _are;

            internal string _port;

            Selbera.Comm.Devices.BaseDevice _device;
            internal FindUsablePort(Selbera.Comm.Devices.BaseDevice device, string port, System.Threading.AutoResetEvent state)
            {
                _are = state;
                _device = device;
                _port = port;
            }

            internal void Find()
            {
                try
                {
                    _device.Open();
                    // A port counts as usable only if it opened and the presence check succeeded;
                    // an exception leaves _IsUsable false.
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
                        _are.Set();
                    }
                    catch (Exception)
                    { }
                }
            }

            #region IDisposable Members

            public void Dispose()
            {
                // Setting the event again here keeps a waiter from blocking if Find never ran;
                // nulling it makes a second Dispose a no-op.
                if (_are != null)
                {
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

            #endregion
        }

    }
}
