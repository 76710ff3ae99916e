/*
 * Holds a connection profile's serial-port settings: the port, baud rate, data bits, stop bits,
 * parity, handshake, and the DTR and RTS lines. Each setting raises a change notification only
 * when its value actually changes. The constructor fills in defaults and reads the system's port
 * list once. ProfileWindowViewModel.LoadNew overwrites these values from NewProfile.xml, and
 * UpdateNew writes them back, finding this type through its Identify value. The option lists are
 * static and shared by every instance.
 */
using System.Linq;
using System.IO.Ports;
using System.Collections.ObjectModel;
using System.Net.Sockets;

namespace Selbera.CommTool.ADATool.Profile.ViewModel
{
    public class SerialProfileViewModel : ProfileViewModelBase
    {
        #region Constructors

        public SerialProfileViewModel()
        {
            // The defaults are 9600 baud, 8 data bits, two stop bits, no parity and no handshake.
            // LoadNew replaces each one only when the file holds a non-empty value.
            SelectedBaudRate = 9600;

            SelectedDataBit = 8;

            SelectedStopBit = StopBits.Two;

            SelectedParityBit = Parity.None;

            SelectedHandshake = Handshake.None;

            // The port list is a snapshot taken here, so a port attached later appears only in a
            // new instance. With no ports, FirstOrDefault leaves SelectedSerialPort null.
            SerialList = new ObservableCollection<string>(SerialPort.GetPortNames());
            SelectedSerialPort = SerialList.FirstOrDefault();

            // UpdateNew switches on this value to choose the Serial node.
            Identify = DeviceCommTypes.Serial;

            // Starts true, and nothing in this class changes it.
            SerialEnabled = true;

            IsDTR = false;
            IsRTS = false;

        }

        #endregion


        #region Items about serial profile


        //串口包括:波特率，数据位，停止位，奇偶校检，流控制
        //串口的连接设置包括：串口，波特率，数据位，停止位，奇偶校监，流控制,DTR,RTS
        private ObservableCollection<string> _SerialList = new ObservableCollection<string>();
        public ObservableCollection<string> SerialList
        {
            get { return _SerialList; }
            set
            {
                if (_SerialList != value)
                {
                    _SerialList = value;

                    NotifyPropertyChanged("SerialList");
                }
            }
        }

        /// <summary>
        /// Can hold a port name that is missing from SerialList when LoadNew restores a saved port.
        /// </summary>
        private string _SelectedSerialPort;
        public string SelectedSerialPort
        {
            get { return _SelectedSerialPort; }
            set
            {
                if (_SelectedSerialPort != value)
                {
                    _SelectedSerialPort = value;

                    NotifyPropertyChanged("SelectedSerialPort");
                }
            }
        }




        /// <summary>
        /// The list only offers choices. SelectedBaudRate is not checked against it, so a value
        /// such as 1200 parsed from the file is kept.
        /// </summary>
        private static ObservableCollection<int> _BaudRateList = new ObservableCollection<int> 
{ 4800, 9600, 14400, 19200, 38400, 56000, 57600, 115200, 128000, 256000 };
        /// <summary>
        /// The static setters replace the shared list for every instance and raise no change
        /// notification.
        /// </summary>
        public static ObservableCollection<int> BaudRateList
        {
            get { return _BaudRateList; }
            set
            {
                if (_BaudRateList != value)
                {
                    _BaudRateList = value;
                }
            }
        }


        private int _SelectedBaudRate;
        public int SelectedBaudRate
        {
            get
            {
                return _SelectedBaudRate;
            }
            set
            {
                if (_SelectedBaudRate != value)
                {
                    _SelectedBaudRate = value;

                    NotifyPropertyChanged("SelectedBaudRate");
                }
            }
        }



        private static ObservableCollection<int> _DataBitList = new ObservableCollection<int> 
{ 5, 6, 7, 8 };
        public static ObservableCollection<int> DataBitList
        {
            get { return _DataBitList; }
            set
            {
                if (_DataBitList != value)
                {
                    _DataBitList = value;
                }
            }
        }

        private int _SelectedDataBit;
        public int SelectedDataBit
        {
            get
            {
                return _SelectedDataBit;
            }
            set
            {
                if (_SelectedDataBit != value)
                {
                    _SelectedDataBit = value;

                    NotifyPropertyChanged("SelectedDataBit");
                }
            }
        }




        /// <summary>
        /// Offers only One and Two, but a file value such as "OnePointFive" still parses in LoadNew
        /// and is kept as SelectedStopBit.
        /// </summary>
        private static ObservableCollection<StopBits> _StopBitList = new ObservableCollection<StopBits>
{ StopBits.One, StopBits.Two };
        public static ObservableCollection<StopBits> StopBitList
        {
            get { return _StopBitList; }
            set
            {
                if (_StopBitList != value)
                {
                    _StopBitList = value;
                }
            }
        }

        private StopBits _SelectedStopBit;
        public StopBits SelectedStopBit
        {
            get
            {
                return _SelectedStopBit;
            }
            set
            {
                if (_SelectedStopBit != value)
                {
                    _SelectedStopBit = value;

                    NotifyPropertyChanged("SelectedStopBit");
                }
            }
        }



        private static ObservableCollection<Parity> _ParityBitList = new ObservableCollection<Parity>
{ Parity.None, Parity.Odd, Parity.Even, Parity.Mark };
        public static ObservableCollection<Parity> ParityBitList
        {
            get { return _ParityBitList; }
            set
            {
                if (_ParityBitList != value)
                {
                    _ParityBitList = value;
                }
            }
        }

        private Parity _SelectedParityBit;
        public Parity SelectedParityBit
        {
            get
            {
                return _SelectedParityBit;
            }
            set
            {
                if (_SelectedParityBit != value)
                {
                    _SelectedParityBit = value;

                    NotifyPropertyChanged("SelectedParityBit");
                }
            }
        }



        /// <summary>
        /// These names are the ones UpdateNew writes and LoadNew parses back, for example
        /// "RequestToSend".
        /// </summary>
        private static ObservableCollection<Handshake> _HandshakeList = new ObservableCollection<Handshake>
{ Handshake.None, Handshake.RequestToSend, Handshake.RequestToSendXOnXOff, Handshake.XOnXOff };
        public static ObservableCollection<Handshake> HandshakeList
        {
            get { return _HandshakeList; }
            set
            {
                if (_HandshakeList != value)
                {
                    _HandshakeList = value;
                }
            }
        }

        private Handshake _SelectedHandshake;
        public Handshake SelectedHandshake
        {
            get
            {
                return _SelectedHandshake;
            }
            set
            {
                if (_SelectedHandshake != value)
                {
                    _SelectedHandshake = value;

                    NotifyPropertyChanged("SelectedHandshake");
                }
            }
        }





        /// serial setting's part componets's enable the state
        private bool _SerialEnabled;
        public bool SerialEnabled
        {
            get
            { return _SerialEnabled; }
            set
            {
                if (_SerialEnabled != value)
                {
                    _SerialEnabled = value;

                    NotifyPropertyChanged("SerialEnabled");
                }
            }
        }




        /// <summary>
        /// RTS and DTR are saved and loaded as "True"/"False" text by UpdateNew and LoadNew, and
        /// both start false.
        /// </summary>
        private bool _IsRTS;
        public bool IsRTS
        {
            get
            {
                return _IsRTS;
            }

            set
            {
                if (_IsRTS != value)
                {
                    _IsRTS = value;

                    NotifyPropertyChanged("IsRTS");
                }
            }
        }


        private bool _IsDTR;
        public bool IsDTR
        {
            get
            {
                return _IsDTR;
            }

            set
            {
                if (_IsDTR != value)
                {
                    _IsDTR = value;

                    NotifyPropertyChanged("IsDTR");
                }
            }
        }




        #endregion
    }
}
