/*
 * Backs a dialog for editing serial port settings. It offers fixed choice lists for baud rate,
 * data bits, stop bits and parity, and edits its own SerialPortConfig, filled from the one passed
 * in. OK closes the dialog with true once the baud rate and data bits are non-zero.
 */
using Cal2.Device.Communications;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.IO.Ports;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    public class SerialProtConfigViewModel : ViewModel
    {
        private string _title;

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue<string>(ref _title, value, "Title");
            }
        }

        /// <summary>
        /// Standard rates from 300 to 115200 baud.
        /// </summary>
        private List<int> _BaudrateList = new List<int> { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 };

        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set
            {
                SetPropertyValue<List<int>>(ref _BaudrateList, value, "BaudrateList");
            }
        }

        /// <summary>
        /// 5 to 8, the range that SerialPort.DataBits accepts.
        /// </summary>
        private List<int> _DataBitsList = new List<int> { 5, 6, 7, 8 };

        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set
            {
                SetPropertyValue<List<int>>(ref _DataBitsList, value, "DataBitsList");
            }
        }

        /// <summary>
        /// Offers the StopBits members a SerialPort accepts. With System.IO.Ports, StopBits.None is
        /// rejected when it is assigned to a SerialPort.
        /// </summary>
        private List<StopBits> _StopBitsList = new List<StopBits> { StopBits.One, StopBits.Two, StopBits.OnePointFive };

        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set
            {
                SetPropertyValue<List<StopBits>>(ref _StopBitsList, value, "StopBitsList");
            }
        }

        /// <summary>
        /// All five Parity members.
        /// </summary>
        private List<Parity> _ParityList = new List<Parity> { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };

        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set
            {
                SetPropertyValue<List<Parity>>(ref _ParityList, value, "ParityList");
            }
        }

        /// <summary>
        /// Created here so edits go to this object and not to the instance given to the
        /// constructor.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set
            {
                SetPropertyValue<SerialPortConfig>(ref _SerialPortConfig, value, "SerialPortConfig");
            }
        }

        /// <summary>
        /// Apply Command
        /// </summary>
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public SerialProtConfigViewModel(SerialPortConfig serialPortConfig)
        {
            this.OKCommand = new DelegateCommand(Save, () => CanSave);

            // Only these four settings are copied. With null, the values are those of a new
            // SerialPortConfig.
            if (serialPortConfig != null)
            {
                SerialPortConfig.Baudrate = serialPortConfig.Baudrate;
                SerialPortConfig.DataBits = serialPortConfig.DataBits;
                SerialPortConfig.StopBits = serialPortConfig.StopBits;
                SerialPortConfig.Parity = serialPortConfig.Parity;
            }
        }

        public bool CanSave
        {
            get
            {
                // A zero baud rate or data-bit count makes this false. For example, Baudrate 9600
                // with DataBits 0 gives false.
                return SerialPortConfig.Baudrate != 0 && SerialPortConfig.DataBits != 0;
            }
        }

        private void Save()
        {
            // Only closes with true; the caller reads the edited values from SerialPortConfig.
            this.RaiseCloseRequest(true);
        }

    } 
}
