/*
 * A view model for a serial-port settings dialog. It offers fixed choices for baud rate, data
 * bits, stop bits and parity, and holds its own SerialPortConfig, which the constructor fills from
 * the config passed in. OKCommand runs Save, which raises a close request with true. The command
 * can run only while CanSave holds, which needs a non-zero baud rate and a non-zero data-bit
 * count.
 */
namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO.Ports;
    using Device.Communications;
    using Windows.Mvvm;
    using Windows1 = System.Windows;
    using WindowsInput1 = System.Windows.Input;

    public class BlueToothScanListViewModel : ViewModel
    {
        #region Fields

        private string _title;
        /// <summary>
        /// Baud rates offered for selection, in bits per second, from 300 up to 115200 in ascending
        /// order.
        /// </summary>
        private List<int> _BaudrateList = new List<int> { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        private List<int> _DataBitsList = new List<int> { 5, 6, 7, 8 };
        private List<StopBits> _StopBitsList = new List<StopBits> { StopBits.None, StopBits.One, StopBits.Two, StopBits.OnePointFive };
        private List<Parity> _ParityList = new List<Parity> { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        /// <summary>
        /// Created here so SerialPortConfig is not null after construction. The constructor copies
        /// values into this instance rather than replacing it.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                SetPropertyValue<string>(ref this._title, value, "Title");
            }
        }

        public List<int> BaudrateList
        {
            get
            {
                return _BaudrateList;
            }
            set
            {
                SetPropertyValue<List<int>>(ref _BaudrateList, value, "BaudrateList");
            }
        }

        public List<int> DataBitsList
        {
            get
            {
                return _DataBitsList;
            }
            set
            {
                SetPropertyValue<List<int>>(ref _DataBitsList, value, "DataBitsList");
            }
        }

        public List<StopBits> StopBitsList
        {
            get
            {
                return _StopBitsList;
            }
            set
            {
                SetPropertyValue<List<StopBits>>(ref _StopBitsList, value, "StopBitsList");
            }
        }

        public List<Parity> ParityList
        {
            get
            {
                return _ParityList;
            }
            set
            {
                SetPropertyValue<List<Parity>>(ref _ParityList, value, "ParityList");
            }
        }

        public SerialPortConfig SerialPortConfig
        {
            get
            {
                return _SerialPortConfig;
            }
            set
            {
                SetPropertyValue<SerialPortConfig>(ref _SerialPortConfig, value, "SerialPortConfig");
            }
        }

        /// <summary>
        /// Both values must be non-zero. For example, Baudrate 9600 with DataBits 0 gives false,
        /// and 9600 with 8 gives true. Stop bits and parity are not checked.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return (this.SerialPortConfig.Baudrate != 0 && this.SerialPortConfig.DataBits != 0);
            }
        }

        #endregion

        #region Commands

        public Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        #endregion

        #region Constructors

        public BlueToothScanListViewModel(SerialPortConfig serialPortConfig)
        {
            // The can-execute lambda reads CanSave each time the command is queried, so it
            // reflects the config's current values rather than those at construction.
            this.OKCommand = new Windows.Mvvm.DelegateCommand(this.Save, () => this.CanSave);
            // With null, the fresh default config stays. Otherwise four properties are copied one
            // by one, so later edits go to this view model's own instance and not to the caller's
            // object.
            if (serialPortConfig != null)
            {
                this.SerialPortConfig.Baudrate = serialPortConfig.Baudrate;
                this.SerialPortConfig.DataBits = serialPortConfig.DataBits;
                this.SerialPortConfig.StopBits = serialPortConfig.StopBits;
                this.SerialPortConfig.Parity = serialPortConfig.Parity;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Nothing is stored here. Save only raises the base class close request with true.
        /// </summary>
        private void Save()
        {
            this.RaiseCloseRequest(true);
        }

        #endregion
    }
}
