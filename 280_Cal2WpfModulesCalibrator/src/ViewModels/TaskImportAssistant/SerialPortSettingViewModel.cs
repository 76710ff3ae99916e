/*
 * Holds the serial port choices for the task import assistant's settings dialog. The constructor
 * fills each option list with fixed values and picks a default, then reads saved values from the
 * "Config" section of the INI file at Cal2FileSystem.Instance.ImportTaskAssistFile, if that file
 * exists. Loaded values are copied into the shared GlobalParam.Instance singleton, turning stop
 * bits and parity from strings into the System.IO.Ports enums. OK writes the current choices back
 * to the same INI keys, updates GlobalParam again, shows a saved message and closes the dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using System.IO;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// 串口设置界面的ViewModel
    /// </summary>
    public class SerialPortSettingViewModel : ViewModel
    {
        /// <summary>
        /// The lists are created here, not in InitData, so the constructor's call to InitData can
        /// Add to them straight away.
        /// </summary>
        private ObservableCollection<string> _SerialPortNameList = new ObservableCollection<string>();
        private ObservableCollection<int> _BaudrateList = new ObservableCollection<int>();
        private ObservableCollection<string> _ParityList = new ObservableCollection<string>();
        private ObservableCollection<int> _DataByteList = new ObservableCollection<int>();
        private ObservableCollection<string> _StopByteList = new ObservableCollection<string>();
        #region Binding Member
        #region  AvailableSerialPortName在UI中的绑定属性

        /// <summary>
        /// OK命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Stored only under the INI key "Prefix" and not copied to GlobalParam; it stays null
        /// until a saved file supplies a value.
        /// </summary>
        private string _Prefix;
        /// <summary>
        /// COM值的前缀符
        /// </summary>
        public String Prefix
        {
            get { return _Prefix; }
            set { SetPropertyValue(ref _Prefix, value, "Prefix"); }
        }
        /// <summary>
        /// 获取串口名，AvailableSerialPortName
        /// </summary>
        public ObservableCollection<String> SerialPortNameList
        {
            get { return _SerialPortNameList; }
            set { SetPropertyValue(ref _SerialPortNameList, value, "SerialPortNameList"); }
        }
        private string _SelectedSerialPortName;
        /// <summary>
        /// 当前所选的串口名
        /// </summary>
        public String SelectedSerialPortName
        {
            get { return _SelectedSerialPortName; }
            set { SetPropertyValue(ref _SelectedSerialPortName, value, "SelectedSerialPortName"); }
        }
        #endregion
        #region Baudrate在UI中的绑定属性
        public ObservableCollection<Int32> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, "BaudrateList"); }
        }

        private Int32 _SelectedBaudrate;
        /// <summary>
        /// 当前所选的波特率
        /// </summary>
        public Int32 SelectedBaudrate
        {
            get { return _SelectedBaudrate; }
            set { SetPropertyValue(ref _SelectedBaudrate, value, "SelectedBaudrate"); }
        }
        #endregion
        #region  Parity在UI中的绑定属性

        public ObservableCollection<String> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, "ParityList"); }
        }
        private string _SelectedParity;
        /// <summary>
        /// 当前所选的奇偶校验
        /// </summary>
        public String SelectedParity
        {
            get { return _SelectedParity; }
            set { SetPropertyValue(ref _SelectedParity, value, "SelectedParity"); }
        }
        #endregion
        #region DataByte在UI中的绑定属性

        public ObservableCollection<Int32> DataByteList
        {
            get { return _DataByteList; }
            set { SetPropertyValue(ref _DataByteList, value, "DataByteList"); }
        }

        private Int32 _SelectedDataByte;
        /// <summary>
        /// 当前所选的数据位
        /// </summary>
        public Int32 SelectedDataByte
        {
            get { return _SelectedDataByte; }
            set { SetPropertyValue(ref _SelectedDataByte, value, "SelectedDataByte"); }
        }
        #endregion
        #region StopByte在UI中的绑定属性

        public ObservableCollection<String> StopByteList
        {
            get { return _StopByteList; }
            set { SetPropertyValue(ref _StopByteList, value, "StopByteList"); }
        }
        private string _SelectedStopByte;
        /// <summary>
        /// 当前所选的停止位
        /// </summary>
        public String SelectedStopByte
        {
            get { return _SelectedStopByte; }
            set { SetPropertyValue(ref _SelectedStopByte, value, "SelectedStopByte"); }
        }
        #endregion
        #endregion

        /// <summary>
        /// The commands are set before InitData runs, so they exist even if loading the saved
        /// settings fails.
        /// </summary>
        public SerialPortSettingViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            InitData();
        }

        /// <summary>
        /// 初始化界面数据
        /// </summary>
        public void InitData()
        {
            // Any exception is swallowed, and values assigned before it are kept. For example, if
            // the saved Baudrate is "abc", Int32.Parse throws at the first read, every selection
            // keeps its default (9600, None, 8, Two) and GlobalParam is not touched.
            try
            {
                #region 初始化串口名，波特率等默认值
                SerialPortNameList.Add("Auto");
                SelectedSerialPortName = SerialPortNameList[0];
                BaudrateList.Add(2400);
                BaudrateList.Add(4800);
                BaudrateList.Add(9600);
                BaudrateList.Add(14400);
                BaudrateList.Add(19200);
                BaudrateList.Add(38400);
                BaudrateList.Add(57600);
                BaudrateList.Add(115200);
                // Index 2 of the list just built is 9600.
                SelectedBaudrate = BaudrateList[2];

                ParityList.Add("None");
                ParityList.Add("Odd");
                ParityList.Add("Even");
                ParityList.Add("Mark");
                ParityList.Add("Space");
                SelectedParity = ParityList[0];

                DataByteList.Add(5);
                DataByteList.Add(6);
                DataByteList.Add(7);
                DataByteList.Add(8);
                // Index 3 is 8 data bits.
                SelectedDataByte = DataByteList[3];

                StopByteList.Add("One");
                StopByteList.Add("Two");
                StopByteList.Add("OnePointFive");
                // Index 1 is "Two", so the default stop bits are two, not one.
                SelectedStopByte = StopByteList[1];
                #endregion

                // Saved values are assigned without checking that they appear in the lists, so a
                // string that matches no item still becomes the selection.
                if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                {
                    SelectedBaudrate = Int32.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Baudrate"));
                    SelectedParity = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Parity");
                    SelectedDataByte = Int32.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "DataByte"));
                    SelectedStopByte = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "StopByte");
                    // SetGlobalSerialSetting below is reached only if all five reads and both
                    // parses succeed.
                    Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
                    SetGlobalSerialSetting();
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// 设置全局的串口配置
        /// </summary>
        private void SetGlobalSerialSetting()
        {
            // Only "One" and "OnePointFive" are matched exactly; any other value, including "Two",
            // null or a misspelling, becomes StopBits.Two.
            switch (SelectedStopByte)
            {
                case "One":
                    GlobalParam.Instance.StopByte = StopBits.One;
                    break;
                case "OnePointFive":
                    GlobalParam.Instance.StopByte = StopBits.OnePointFive;
                    break;
                default:
                    GlobalParam.Instance.StopByte = StopBits.Two;
                    break;
            }
            // Any string that is not one of the four listed names, including null or "None",
            // becomes Parity.None.
            switch (SelectedParity)
            {
                case "Even":
                    GlobalParam.Instance.Parity = Parity.Even;
                    break;
                case "Mark":
                    GlobalParam.Instance.Parity = Parity.Mark;
                    break;
                case "Odd":
                    GlobalParam.Instance.Parity = Parity.Odd;
                    break;
                case "Space":
                    GlobalParam.Instance.Parity = Parity.Space;
                    break;
                default:
                    GlobalParam.Instance.Parity = Parity.None;
                    break;
            }
            // Baud rate and data bits are copied as they are, with no range check.
            GlobalParam.Instance.Baudrate = SelectedBaudrate;
            GlobalParam.Instance.DataByte = SelectedDataByte;
        }

        /// <summary>
        /// 窗口按OK按钮的事件
        /// </summary>
        public void OK()
        {
            // Each setting is written as a string under the "Config" section, using the same key
            // names InitData reads, so the next dialog opens with these choices.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Baudrate", SelectedBaudrate.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Parity", SelectedParity);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "DataByte", SelectedDataByte.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "StopByte", SelectedStopByte);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix", Prefix);
            // GlobalParam is updated only after all five keys are written.
            SetGlobalSerialSetting();
            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_COMMON_SAVESUCCESSFULLY");
            // Reuses Cancel to close the dialog once the saved message has been shown.
            Cancel();
        }

        public void Cancel()
        {
            // OK and Cancel both close the dialog through this one call, each passing true.
            this.RaiseCloseRequest(true);
        }
    }
}
