/*
 * Drives a device terminal panel. It opens an ICommClient from the settings field, sends typed
 * text either as raw text or as space-separated hex bytes with a chosen terminator, and turns
 * incoming bytes into timestamped lines in ReceiveText. Outgoing text goes Send → SelectSendedEOF
 * → Write, and each distinct typed command is kept in SendCommandList with a send counter that can
 * be saved to and loaded from XML. Incoming data goes from the DataReceived event through
 * OperateRecData, which splits it at runs of 00, CR and LF, then through SelectReceivedEOF and
 * SelectTime; a partial line waits in the temp field between reads. The settings field and the
 * view must be assigned before Open or any send, and a background thread can re-send the current
 * text on a timer until RegularThreadFlag is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using Selbera.CommTool.ADATool.Profile.ViewModel;

using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Xml;
using DataGridView = System.Windows.Forms.DataGridView;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    /// <summary>
    /// Base view model for one device terminal; most property setters raise PropertyChanged only
    /// when the value really changes, which several methods below rely on.
    /// </summary>
    public class DeviceCommViewModelBase : ViewModelBase
    {
        #region 构造方法
        /// <summary>
        /// Wires each UI command to its handler and sets the closed-state defaults (connect label,
        /// open icon, timer-on icon, plain text send and view, no timed send, the "\0" terminator,
        /// no timestamp, a line break after each received line), the same icons and labels Close
        /// restores.
        /// </summary>
        public DeviceCommViewModelBase()
        {
            this.OpenOrCloseCommand = new RelayCommand(OpenOrClose);
            this.SendCommand = new RelayCommand(Send);
            this.RecClearCommand = new RelayCommand(RecClear);
            this.SendClearCommand = new RelayCommand(SendClear);
            CommStatus = LanguageHelper.Manager.GetString("CONNECT");
            CommProfileStatus = LanguageHelper.Manager.GetString("OPEN_PROFILE_POPUP");
            SendCommandList = new ObservableCollection<SendedCommand>();
            CommProfileCommand = new RelayCommand(ShowCommPopup);
            SaveCommandXmlCommand = new RelayCommand(SaveCommandXml);
            LoadCommandXmlCommand = new RelayCommand(LoadCommandXml);
            this.IsHexSendCommand = new RelayCommand(SendHexOrNot);
            this.IsHexShowCommand = new RelayCommand(ShowHexOrNot);
            this.RegularSendCommand = new RelayCommand(RegularSendThreadOpen);
            // The generic command passes the clicked Button, whose Content becomes the text to
            // send.
            this.SendButtonContentCommand = new RelayCommand<System.Windows.Controls.Button>(SendButtonContent);
            TimerSource = "pack://application:,,,/Image/TimerOn.ico";
            IsOpenOrClose = "pack://application:,,,/Image/Open.ico";
            IsHexSend = false;
            IsHexShow = false;
            IsRegularSend = false;
            // Terminators are held as their escaped display names from TerminatorList, with
            // literal backslashes; SelectSendedEOF maps them to real bytes.
            SelectedTerminator = "\\0";
            SelectedTimeShow = LanguageHelper.Manager.GetString("NOTHING");
            SelectedRecInterval = LanguageHelper.Manager.GetString("LINE_FEED");
            SettingStatus = "pack://application:,,,/Image/SettingOpen.ico";
            TimerToolTip = LanguageHelper.Manager.GetString("START_TIMING");
        }
        #endregion
        #region 定义属性
        public ICommand OpenOrCloseCommand { get; private set; }
        public ICommand SendCommand { get; private set; } //命令: 发送数据
        public ICommand RecClearCommand { get; private set; } //命令: 清空数据
        public ICommand SendClearCommand { get; private set; }
        public ICommand CommProfileCommand { get; private set; }
        public ICommand SaveCommandXmlCommand { get; private set; }
        public ICommand LoadCommandXmlCommand { get; private set; }

        public ICommand IsHexSendCommand { get; private set; }
        public ICommand RegularSendCommand { get; private set; }
        public ICommand IsHexShowCommand { get; private set; }
        public ICommand SendButtonContentCommand { get; private set; }
        /// <summary>
        /// Connection settings for Open; they must be assigned before the first Open or send,
        /// because Open sets the read buffer on them and builds the client from them.
        /// </summary>
        public Selbera.Comm.Core.CommSettings settings;

        /// <summary>
        /// Keeps the timed-send thread looping; clearing it, here or in Close, stops the loop after
        /// its current sleep.
        /// </summary>
        private bool RegularThreadFlag = false;
        /// <summary>
        /// When true, input and history entries are space-separated hex byte pairs; Write,
        /// SelectSendedEOF and SendHexOrNot read it.
        /// </summary>
        private bool _IsHexSend;
        public bool IsHexSend
        {
            get { return _IsHexSend; }
            set
            {
                if (_IsHexSend != value)
                {
                    _IsHexSend = value;
                    NotifyPropertyChanged("IsHexSend");
                }
            }
        }
        /// <summary>
        /// When true, received bytes are shown as "XX " pairs rather than as decoded text.
        /// </summary>
        private bool _IsHexShow;
        public bool IsHexShow
        {
            get { return _IsHexShow; }
            set
            {
                if (_IsHexShow != value)
                {
                    _IsHexShow = value;
                    NotifyPropertyChanged("IsHexShow");
                }
            }
        }
        /// <summary>
        /// Whether timed sending is on; RegularSendThreadOpen toggles it and Close clears it.
        /// </summary>
        private bool _IsRegularSend;
        public bool IsRegularSend
        {
            get { return _IsRegularSend; }
            set
            {
                if (_IsRegularSend != value)
                {
                    _IsRegularSend = value;
                    NotifyPropertyChanged("IsRegularSend");
                }
            }
        }
        /// <summary>
        /// Milliseconds between timed sends, as typed; RegularSend parses it again on each cycle.
        /// </summary>
        private string _TimeInterval;
        public string TimeInterval
        {
            get { return _TimeInterval; }
            set
            {
                if (_TimeInterval != value)
                {
                    _TimeInterval = value;
                    NotifyPropertyChanged("TimeInterval");
                }
            }
        }
        /// <summary>
        /// Set while timed sending runs and cleared when it stops or the connection closes.
        /// </summary>
        private bool _IsReadOnly;
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set
            {
                if (_IsReadOnly != value)
                {
                    _IsReadOnly = value;
                    NotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Escaped names of the terminators a sent command can end with; "Null" means none. It is
        /// static, so all instances share the list, and its setter raises no change. The
        /// two-character names are the single-byte terminators, which the receive handler picks out
        /// by Length == 2.
        /// </summary>
        private static List<string> _TerminatorList = new List<string>(){ "Null", "\\0", "\\r", "\\n", "\\r\\n", "\\n\\r" };
        public static List<string> TerminatorList
        {
            get { return _TerminatorList; }
            set
            {
                if (_TerminatorList != value)
                {
                    _TerminatorList = value;
                }
            }
        }
        private string _SelectedTerminator;
        public string SelectedTerminator
        {
            get { return _SelectedTerminator; }
            set
            {
                if (_SelectedTerminator != value)
                {
                    _SelectedTerminator = value;
                    NotifyPropertyChanged("SelectedTerminator");
                }
            }
        }
        /// <summary>
        /// Timestamp choices in fixed order: 0 none, 1 time since the connection opened, 2
        /// wall-clock time. SelectTime compares SelectedTimeShow with entries 1 and 2 by string
        /// value, so the order matters and the selection must be one of these localized strings.
        /// </summary>
        private List<string> _TimeShowList = new List<string>() { LanguageHelper.Manager.GetString("NOTHING"), 
                                                                LanguageHelper.Manager.GetString("TOTAL_MS"), 
                                                                LanguageHelper.Manager.GetString("HOUR_MINUTE_SECOND") };
        public List<string> TimeShowList
        {
            get { return _TimeShowList; }
            set
            {
                if (_TimeShowList != value)
                {
                    _TimeShowList = value;
                }
            }
        }
        private string _SelectedTimeShow;
        public string SelectedTimeShow
        {
            get { return _SelectedTimeShow; }
            set
            {
                if (_SelectedTimeShow != value)
                {
                    _SelectedTimeShow = value;
                    NotifyPropertyChanged("SelectedTimeShow");
                }
            }
        }
        /// <summary>
        /// Separators added after each received line, in fixed order: 0 none, 1 space, 2 CR LF, 3
        /// tab. SelectReceivedEOF matches the selection against these by position.
        /// </summary>
        private List<string> _RecIntervalList = new List<string>() { LanguageHelper.Manager.GetString("NO_INTERVAL"), 
                                                                LanguageHelper.Manager.GetString("BLANK_SPACE"), 
                                                                LanguageHelper.Manager.GetString("LINE_FEED"), 
                                                                LanguageHelper.Manager.GetString("TAB_LATTICE") };
        public List<string> RecIntervalList
        {
            get { return _RecIntervalList; }
            set
            {
                if (_RecIntervalList != value)
                {
                    _RecIntervalList = value;
                }
            }
        }
        private string _SelectedRecInterval;
        public string SelectedRecInterval
        {
            get { return _SelectedRecInterval; }
            set
            {
                if (_SelectedRecInterval != value)
                {
                    _SelectedRecInterval = value;
                    NotifyPropertyChanged("SelectedRecInterval");
                }
            }
        }

        /// <summary>
        /// Accumulated receive log; the receive handler only appends to it and RecClear resets it
        /// to null.
        /// </summary>
        private string _ReceiveText;
        public string ReceiveText //接收数据
        {
            get { return _ReceiveText; }
            set
            {
                if (_ReceiveText != value)
                {
                    _ReceiveText = value;
                    NotifyPropertyChanged("ReceiveText");
                }
            }
        }
        /// <summary>
        /// Log of sent commands, one per line with an optional timestamp and the terminator's
        /// escaped name, so "AT" with the \r\n terminator shows as the visible letters A, T,
        /// backslash, r, backslash, n.
        /// </summary>
        private string _SendedText;
        public string SendedText
        {
            get { return _SendedText; }
            set
            {
                if (_SendedText != value)
                {
                    _SendedText = value;
                    NotifyPropertyChanged("SendedText");
                }
            }
        }

        /// <summary>
        /// History of distinct typed commands; Send raises an entry's counter instead of adding a
        /// duplicate, and SaveCommandXml and LoadCommandXml keep only the texts.
        /// </summary>
        private ObservableCollection<SendedCommand> _SendCommandList;
        public ObservableCollection<SendedCommand> SendCommandList
        {
            get
            {
                return _SendCommandList;
            }
            set
            {
                if (_SendCommandList != value)
                {
                    _SendCommandList = value;
                    NotifyPropertyChanged("SendCommandList");
                }
            }
        }

        /// <summary>
        /// Text in the input box; in hex mode it holds byte pairs such as "41 42", and SendHexOrNot
        /// rewrites it when the mode flips.
        /// </summary>
        private string _SendingText;
        public string SendingText
        {
            get
            {
                return _SendingText;
            }
            set
            {
                if (_SendingText != value)
                {
                    _SendingText = value;
                    NotifyPropertyChanged("SendingText");
                }
            }
        }

        private ProfileViewModelBase _Profile;
        public ProfileViewModelBase Profile
        {
            get
            {
                return _Profile;
            }
            set
            {
                if (_Profile != value)
                {
                    _Profile = value;
                    NotifyPropertyChanged("Profile");
                }
            }
        }

        /// <summary>
        /// Integer working copies of the counters; Write and the receive handler reload them from
        /// the string properties before adding, so the strings hold the real totals.
        /// </summary>
        private int _Send = 0;
        private int _Rec = 0;
        /// <summary>
        /// Total bytes written, counted after the terminator is added; SendClear resets it.
        /// </summary>
        private string _SendCount = "0";
        public string SendCount
        {
            get { return _SendCount; }
            set
            {
                if (_SendCount != value)
                {
                    _SendCount = value;
                    NotifyPropertyChanged("SendCount");
                }
            }
        }

        /// <summary>
        /// Total length of the received chunks as built by OperateRecData; RecClear resets it.
        /// </summary>
        private string _RecCount = "0";
        public string RecCount
        {
            get { return _RecCount; }
            set
            {
                if (_RecCount != value)
                {
                    _RecCount = value;
                    NotifyPropertyChanged("RecCount");
                }
            }
        }
        /// <summary>
        /// Open state of the settings popup, flipped by ShowCommPopup.
        /// </summary>
        private bool _IsCommProfileOpen;
        public bool IsCommProfileOpen
        {
            get
            {
                return _IsCommProfileOpen;
            }
            set
            {
                if (_IsCommProfileOpen != value)
                {
                    _IsCommProfileOpen = value;
                    NotifyPropertyChanged("IsCommProfileOpen");
                }
            }
        }
        private string _CommProfileStatus;
        public string CommProfileStatus
        {
            get
            {
                return _CommProfileStatus;
            }
            set
            {
                if (_CommProfileStatus != value)
                {
                    _CommProfileStatus = value;
                    NotifyPropertyChanged("CommProfileStatus");
                }
            }
        }

        /// <summary>
        /// Label of the connect button, naming the action on offer: CONNECT while closed,
        /// DISCONNECT while open.
        /// </summary>
        private string _CommStatus;
        public string CommStatus
        {
            get { return _CommStatus; }
            set
            {
                if (_CommStatus != value)
                {
                    _CommStatus = value;
                    NotifyPropertyChanged("CommStatus");
                }
            }
        }
        /// <summary>
        /// Background colour string of the hex-send toggle, set by SendHexOrNot.
        /// </summary>
        private string _HexSendBackGround;
        public string HexSendBackGround
        {
            get { return _HexSendBackGround; }
            set
            {
                if (_HexSendBackGround != value)
                {
                    _HexSendBackGround = value;
                    NotifyPropertyChanged("HexSendBackGround");
                }
            }
        }
        private string _HexShowBackGround;
        public string HexShowBackGround
        {
            get { return _HexShowBackGround; }
            set
            {
                if (_HexShowBackGround != value)
                {
                    _HexShowBackGround = value;
                    NotifyPropertyChanged("HexShowBackGround");
                }
            }
        }
        private string _RegularSendBackGround;
        public string RegularSendBackGround
        {
            get { return _RegularSendBackGround; }
            set
            {
                if (_RegularSendBackGround != value)
                {
                    _RegularSendBackGround = value;
                    NotifyPropertyChanged("RegularSendBackGround");
                }
            }
        }
        private string _TimerSource;
        public string TimerSource
        {
            get { return _TimerSource; }
            set
            {
                if (_TimerSource != value)
                {
                    _TimerSource = value;
                    NotifyPropertyChanged("TimerSource");
                }
            }
        }
        /// <summary>
        /// Image path of the connect button that also serves as connection state: OpenOrClose calls
        /// Open only while it is Open.ico, and Open and Close switch it.
        /// </summary>
        private string _IsOpenOrClose;
        public string IsOpenOrClose
        {
            get
            {
                return _IsOpenOrClose;
            }
            set
            {
                if (_IsOpenOrClose != value)
                {
                    _IsOpenOrClose = value;
                    NotifyPropertyChanged("IsOpenOrClose");
                }
            }
        }
        private string _SettingStatus;
        public string SettingStatus
        {
            get
            {
                return _SettingStatus;
            }
            set
            {
                if (_SettingStatus != value)
                {
                    _SettingStatus = value;
                    NotifyPropertyChanged("SettingStatus");
                }
            }
        }
        private string _TimerToolTip;
        public string TimerToolTip
        {
            get
            {
                return _TimerToolTip;
            }
            set
            {
                if (_TimerToolTip != value)
                {
                    _TimerToolTip = value;
                    NotifyPropertyChanged("TimerToolTip");
                }
            }
        }
        private string _AreaThickNess = "0";
        public string AreaThickNess
        {
            get
            {
                return _AreaThickNess;
            }
            set
            {
                if (_AreaThickNess != value)
                {
                    _AreaThickNess = value;
                    NotifyPropertyChanged("AreaThickNess");
                }
            }
        }
        private string _ButtonThickNess = "0";
        public string ButtonThickNess
        {
            get
            {
                return _ButtonThickNess;
            }
            set
            {
                if (_ButtonThickNess != value)
                {
                    _ButtonThickNess = value;
                    NotifyPropertyChanged("ButtonThickNess");
                }
            }
        }
        private string _AreaWidth = "0";
        public string AreaWidth
        {
            get
            {
                return _AreaWidth;
            }
            set
            {
                if (_AreaWidth != value)
                {
                    _AreaWidth = value;
                    NotifyPropertyChanged("AreaWidth");
                }
            }
        }
        private bool _AreaEnabled;
        public bool AreaEnabled
        {
            get
            {
                return _AreaEnabled;
            }
            set
            {
                if (_AreaEnabled != value)
                {
                    _AreaEnabled = value;
                    NotifyPropertyChanged("AreaEnabled");
                }
            }
        }
        private Visibility _AreaVisibility = Visibility.Hidden;
        public Visibility AreaVisibility
        {
            get
            {
                return _AreaVisibility;
            }
            set
            {
                if (_AreaVisibility != value)
                {
                    _AreaVisibility = value;
                    NotifyPropertyChanged("AreaVisibility");
                }
            }
        }

        #endregion
        #region 连接通讯方法
        /// <summary>
        /// Current connection, null when none is open; Send, Send(string) and RegularSendThreadOpen
        /// call Open on demand when it is null, and Close sets it back to null.
        /// </summary>
        public ICommClient ClientInstance = null;    //通讯方法
        /// <summary>
        /// The view this model drives; it must be set before sending or receiving, since those
        /// scroll its text areas through its Dispatcher.
        /// </summary>
        public View.DeviceCommView view = null;
        /// <summary>
        /// Set when a connection opens; SelectTime measures elapsed stamps from it.
        /// </summary>
        private DateTime _StartTime;
        public DateTime StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
            }
        }
        /// <summary>
        /// 打开通讯方法
        /// </summary>
        public virtual bool Open()
        {
            try
            {
                // 1048576 is 1024 × 1024, a 1 MiB read buffer. A null settings field throws here
                // and ends in the catch as a failed connect.
                settings.ReadBufferSize = 1048576;
                // Creating and connecting happen in one step; an exception from either, or a
                // client that does not report IsOpen, yields a warning box and false.
                ClientInstance = CommBuilder.CreateClient(settings);
                ClientInstance.Connect();
                if (ClientInstance != null)
                {
                    if (ClientInstance.IsOpen)
                    {
                        StartTime = DateTime.Now;
                        // The handler is attached only after a successful open, and Close detaches
                        // it before closing the client.
                        ClientInstance.DataReceived += new DataReceivedEventHandler(ClientInstance_DataReceived);
                        IsOpenOrClose = "pack://application:,,,/Image/Close.ico";
                        CommStatus = LanguageHelper.Manager.GetString("DISCONNECT");
                        return true;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("CONNECT_FAILED"), LanguageHelper.Manager.GetString("WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        // Dropping the unopened client lets the next Send or timed start, which
                        // test for null, try Open again.
                        ClientInstance = null;
                        return false;
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("CONNECT_FAILED"), LanguageHelper.Manager.GetString("WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return false;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("CONNECT_FAILED"), LanguageHelper.Manager.GetString("WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
        }
        /// <summary>
        /// 关闭通讯方法
        /// </summary>
        public virtual void Close()
        {
            if (ClientInstance != null)
            {
                if (ClientInstance.IsOpen)
                {
                    // Removing a new delegate instance works because delegates compare by target
                    // and method, so this unhooks the one added in Open.
                    ClientInstance.DataReceived -= new DataReceivedEventHandler(ClientInstance_DataReceived);
                    ClientInstance.Close();
                    // Dispose failures are swallowed so the panel reset below still runs.
                    try
                    {
                        ClientInstance.Dispose();
                    }
                    catch { }
                }
                ClientInstance = null;
            }
            // The rest resets the panel to its closed state whether or not a client existed;
            // clearing RegularThreadFlag ends a running timed-send loop after its sleep.
            IsOpenOrClose = "pack://application:,,,/Image/Open.ico";
            TimerSource = "pack://application:,,,/Image/TimerOn.ico";
            IsRegularSend = false;
            RegularThreadFlag = false;
            IsReadOnly = false;
            CommStatus = LanguageHelper.Manager.GetString("CONNECT");
            TimerToolTip = LanguageHelper.Manager.GetString("START_TIMING");
        }
        #endregion
        #region 操作方法
        /// <summary>
        /// 清空接收窗口
        /// </summary>
        public virtual void RecClear()
        {
            // Null rather than empty still lets later += appends work, since concatenating with
            // null yields just the appended text.
            ReceiveText = null;
            _Rec = 0;
            RecCount = "0";
        }
        /// <summary>
        /// 清空发送窗口
        /// </summary>
        public virtual void SendClear()
        {

            // Clears the history as well as the log, so the next send of any text starts a new
            // entry at one.
            SendCommandList.Clear();
            SendedText = null;
            _Send = 0;
            SendCount = "0";
        }
        /// <summary>
        /// 发送操作
        /// </summary>
        public virtual void Send()
        {
            //判断连接是否为空
            if (ClientInstance == null) Open();

            // Open may have failed and shown its own warning; then nothing is sent.
            if (ClientInstance != null && ClientInstance.IsOpen)
            {
                string sp = SendingText;
                // An empty or null input shows a prompt and stops before any history change.
                // Otherwise the text is written with its terminator before the history is checked,
                // so a repeated command is still sent.
                if (sp != null && sp != "" && sp != String.Empty)
                {
                    Write(SelectSendedEOF(sp));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("PLEASE_ENTER_THE_SEND_COMMAND"), LanguageHelper.Manager.GetString("WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
                // A fresh entry is prepared but used only if no history entry has the same text.
                SendedCommand sc = new SendedCommand(this);
                sc.Parent = this;
                foreach (SendedCommand dd in SendCommandList)
                {
                    // Matching uses the typed text without its terminator and is exact and
                    // case-sensitive, so "at" and "AT" are separate entries.
                    if (dd.ReSendedText.Equals(sp))
                    {
                        // The log line shows the typed text plus the escaped terminator name,
                        // after the chosen timestamp.
                        if (SelectedTerminator != "Null")
                            SendedText = SendedText + SelectTime(sp + SelectedTerminator).ToString() + "\r\n";
                        else SendedText = SendedText + SelectTime(sp).ToString() + "\r\n";
                        // Scrolling is queued on the view's dispatcher so it runs on the UI
                        // thread.
                        view.Dispatcher.BeginInvoke(() => { view.txtSendArea.ScrollToEnd(); });
                        // The counter display caps at "99+": 5 becomes 6 and shows "6", 98 becomes
                        // 99 and shows "99", and from 99 on the number stays 99 and only the text
                        // changes.
                        if (dd.Command >= 99)
                        {
                            dd.CommandCount = "99+";
                        }
                        else
                        {
                            // A Command of 0 is first seeded from the CommandCount text before one
                            // is added, for entries whose count is known only as text.
                            if (dd.Command == 0)
                                dd.Command = int.Parse(dd.CommandCount);
                            dd.Command = dd.Command + 1;
                            dd.CommandCount = dd.Command.ToString();
                        }
                        return;
                    }
                }
                // The entry remembers which mode its text was typed in.
                if (IsHexSend)
                {
                    sc.IsHex = true;
                }
                else
                {
                    sc.IsHex = false;
                }
                sc.ReSendedText = sp;
                if (SelectedTerminator != "Null")
                    SendedText = SendedText + SelectTime(sp + SelectedTerminator).ToString() + "\r\n";
                else SendedText = SendedText + SelectTime(sp).ToString() + "\r\n";
                view.Dispatcher.BeginInvoke(() => { view.txtSendArea.ScrollToEnd(); });
                // A new entry starts at one send.
                sc.Command = 1;
                sc.CommandCount = sc.Command.ToString();
                // Adding to the ObservableCollection goes through the dispatcher.
                view.Dispatcher.BeginInvoke(() =>
                {
                    SendCommandList.Add(sc);
                });

            }
        }
        /// <summary>
        /// 发送操作重载
        /// </summary>
        /// <param name="resendedText"></param>
        public void Send(string resendedText)
        {
            // Writes the given text as is, with no terminator, log line or history entry added;
            // SendButtonContent passes text already run through SelectSendedEOF.
            if (ClientInstance == null) Open();

            if (ClientInstance != null && ClientInstance.IsOpen)
            {
                Write(resendedText);
            }
        }
        public virtual void OpenOrClose()
        {
            // The icon path decides the direction: Open.ico means no connection is up yet.
            if (IsOpenOrClose.Equals("pack://application:,,,/Image/Open.ico"))
            {
                Open();
            }
            else
            {
                Close();
            }
        }
        /// <summary>
        /// Runs on each DataReceived event. It reads what is available, splits it with
        /// OperateRecData and builds lines in temp, which persists between calls so a line split
        /// across reads is joined. A line goes to ReceiveText with its separator and timestamp once
        /// a chunk with a terminator arrives; e.g. in text mode "AB" then "C\r\n" gives one line
        /// "ABC" followed by the chosen separator.
        /// </summary>
        public virtual void ClientInstance_DataReceived()
        {
            if (ClientInstance.IsOpen)
            {
                if (ClientInstance.Available > 0)
                {
                    byte[] data;
                    ClientInstance.Read(out data);
                    // An empty read ends the call with nothing counted.
                    if (data == null || data.Length == 0)
                        return;
                    if (data != null && data.Length != 0)
                    {
                        List<string> recList = new List<string>();
                        recList = OperateRecData(data, recList);
                        foreach (string strOne in recList)
                        {
                            // The counter is reloaded from the RecCount text and the chunk's
                            // length is added, so RecCount stays the running total.
                            if (RecCount != null || RecCount != "" || !RecCount.Equals(string.Empty))
                                _Rec = int.Parse(RecCount);
                            _Rec += strOne.Length;
                            RecCount = _Rec.ToString();
                            // Hex chunks are strings of "XX " pairs, so terminators are found as
                            // the text " 00", " 0D" or " 0A" rather than as bytes.
                            if (IsHexShow)
                            {
                                // A chunk with data before its terminator closes the line: the
                                // terminator pairs are cut out, the separator is appended and the
                                // timestamp put in front. E.g. "41 42 0D 0A " leaves "41 42" with
                                // trailing spaces, then the separator.
                                if (strOne.Contains(" 00") || strOne.Contains(" 0D") || (strOne.Contains(" 0A") && !strOne.Equals("0D ") && !strOne.Equals("0A ")))
                                {
                                    temp += SelectReceivedEOF(strOne.Replace("0A", "").Replace("0D", "").Replace("00", ""));
                                    ReceiveText += SelectTime(temp);
                                    temp = null;
                                }
                                else if (strOne.Equals("0D ") || strOne.Equals("0A ") || strOne.Equals("00 "))
                                {
                                    // Reached for a chunk that is a lone terminator byte, e.g. at
                                    // the start of a read; it closes the pending line only when
                                    // the selected terminator name has two characters, i.e. "\0",
                                    // "\r" or "\n". With "Null" or a two-byte terminator the chunk
                                    // is dropped.
                                    if (SelectedTerminator.Length == 2)
                                    {
                                        temp += SelectReceivedEOF("");
                                        ReceiveText += SelectTime(temp);
                                        temp = null;
                                    }
                                }
                                else
                                {
                                    // No terminator yet, so the text is kept until one arrives,
                                    // possibly in a later read.
                                    temp += strOne;
                                }
                            }
                            else
                            {
                                // Text mode applies the same rules to the decoded CR, LF and NUL
                                // characters; a chunk that is just CR or LF goes to the
                                // lone-terminator branch.
                                if ((strOne.Contains('\r') || strOne.Contains('\n') || strOne.Contains('\0')) && (!strOne.Equals("\n") && !strOne.Equals("\r")))
                                {
                                    temp += SelectReceivedEOF(strOne.Replace("\r", "").Replace("\n", "").Replace("\0", ""));
                                    ReceiveText += SelectTime(temp);
                                    temp = null;
                                }
                                else if (strOne.Equals("\n") || strOne.Equals("\r") || strOne.Equals("\0"))
                                {
                                    // Same single-byte-terminator rule as in hex mode.
                                    if (SelectedTerminator.Length == 2)
                                    {
                                        temp += SelectReceivedEOF("");
                                        ReceiveText += SelectTime(temp);
                                        temp = null;
                                    }
                                }
                                else
                                {
                                    temp += strOne;
                                }
                            }
                        }
                        recList = null;
                        // Queued once per read, after all chunks are appended.
                        view.Dispatcher.BeginInvoke(() => { view.txtReceiveArea.ScrollToEnd(); });
                    }
                }
            }
        }
        /// <summary>
        /// Holds the line being built across DataReceived calls and is set back to null each time a
        /// line is flushed; RecClear does not touch it, so a partial line survives a clear.
        /// </summary>
        private string temp = null;
        /// <summary>
        /// Puts a stamp and three spaces in front of str when a timestamp is chosen; with "none"
        /// str comes back unchanged.
        /// </summary>
        public string SelectTime(string str)
        {
            // Elapsed time since Open: TimeSpan text such as "00:00:05.1234567" loses its last
            // four characters, leaving milliseconds, "00:00:05.123".
            if (SelectedTimeShow.Equals(TimeShowList[1]))
            {
                TimeSpan sp = DateTime.Now - StartTime;
                string timeSpan = string.Format("{0}", sp.ToString());
                str = timeSpan.Substring(0, timeSpan.Length - 4) + "   " + str;
            }
            // Wall-clock stamp without zero padding, so 9:05:03.007 shows as "9:5:3:7".
            if (SelectedTimeShow.Equals(TimeShowList[2]))
            {
                str = string.Format("{0}:{1}:{2}:{3}",
                                                  System.DateTime.Now.Hour.ToString(),
                                                  System.DateTime.Now.Minute.ToString(),
                                                  System.DateTime.Now.Second.ToString(),
                                                  System.DateTime.Now.Millisecond.ToString()) + "   " + str;
            }
            return str;
        }
        /// <summary>
        /// Appends the chosen receive separator; with the first list entry (no interval) str is
        /// returned unchanged.
        /// </summary>
        public string SelectReceivedEOF(string str)
        {
            if (SelectedRecInterval.Equals(RecIntervalList[1]))
            {
                str = str + " ";
            }
            if (SelectedRecInterval.Equals(RecIntervalList[2]))
            {
                str = str + "\r\n";
            }
            if (SelectedRecInterval.Equals(RecIntervalList[3]))
            {
                str = str+ "\t";
            }
            return str;
        }
        /// <summary>
        /// Splits the bytes into chunks that each end after a run of terminators (00, CR or LF),
        /// adds them to recs and returns it. A terminator closes its chunk only when the next byte
        /// is not CR or LF, so CR LF stays together while 00 00 gives two chunks. Hex view writes
        /// every byte as "XX "; e.g. 41 42 0D 0A 43 gives "41 42 0D 0A " and "43 ".
        /// </summary>
        public virtual List<string> OperateRecData(byte[] data, List<string> recs)
        {
            string istr=null;
            if (IsHexShow)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] != 0 && data[i] != 0x0D && data[i] != 0x0A)
                    {
                        istr += string.Format("{0} ", data[i].ToString("X2"));
                        if (i + 1 == data.Length)
                        {
                            recs.Add(istr);
                        }
                    }
                    else
                    {
                        istr += string.Format("{0} ", data[i].ToString("X2"));
                        if (i + 1 < data.Length)
                        {
                            if (data[i + 1] != 0x0D && data[i + 1] != 0x0A)
                            {
                                recs.Add(istr);
                                istr = null;
                            }
                        }
                        else
                        {
                            recs.Add(istr);
                        }
                    }
                }
            }
            else
            {
                // Text view decodes the read with the connection's encoding and applies the same
                // chunking to characters; e.g. "OK\r\nA" gives "OK\r\n" and "A".
                string istring = ClientInstance.Settings.Encoding.GetString(data);
                for (int i = 0; i < istring.Length; i++)
                {
                    if (istring[i] != 0 && istring[i] != '\r' && istring[i] != '\n')
                    {
                        istr += istring[i].ToString();
                        if (i + 1 == istring.Length)
                        {
                            recs.Add(istr);
                        }
                    }
                    else
                    {
                        istr += istring[i].ToString();
                        if (i + 1 < istring.Length)
                        {
                            if (istring[i + 1] != '\r' && istring[i + 1] != '\n')
                            {
                                recs.Add(istr);
                                istr = null;
                            }
                        }
                        else
                        {
                            recs.Add(istr);
                        }
                    }
                }
            }
            return recs;
        }
        /// <summary>
        /// Sends the final string and adds its byte count to SendCount. In hex mode each
        /// space-separated token is parsed as a hex byte, so "41 42 0D" sends 0x41 0x42 0x0D and
        /// adds 3.
        /// </summary>
        public void Write(string sended)
        {
            if (IsHexSend)
            {
                string[] ss = sended.Split(' ');
                byte[] bb = new byte[ss.Length];
                for (int i = 0; i < ss.Length; i++)
                {
                    Byte bt = 0xFF;
                    // TryParse writes 0 to bt on failure, so a token that is not hex, or the empty
                    // token from a double space, is sent as 0x00.
                    Byte.TryParse(ss[i], System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out bt);
                    bb[i] = bt;
                }
                if (SendCount != null || SendCount != "" || !SendCount.Equals(string.Empty))
                    _Send = int.Parse(SendCount);
                _Send += bb.Length;
                SendCount = _Send.ToString();
                ClientInstance.ExetuteNonQuery(new iBinaryCommand(bb));
            }
            else
            {
                if (SendCount != null || SendCount != "" || !SendCount.Equals(string.Empty))
                    _Send = int.Parse(SendCount);
                // Text mode counts the bytes the connection's encoding produces, so a multi-byte
                // character adds more than one.
                _Send += ClientInstance.Settings.Encoding.GetBytes(sended).Length;
                SendCount = _Send.ToString();
                ClientInstance.ExetuteNonQuery(new iTextCommand(sended));
            }
        }
        /// <summary>
        /// Appends the selected terminator in the current mode: hex mode trims and adds byte pairs,
        /// so "41 42 " with \r\n becomes "41 42 0D 0A", while text mode adds the real control
        /// characters. "Null", or any other name, adds nothing, though hex text is still trimmed.
        /// </summary>
        public string SelectSendedEOF(string str)
        {
            if (IsHexSend)
            {
                if (SelectedTerminator.Equals("\\0"))
                    str = str.Trim() + " 00";
                else if (SelectedTerminator.Equals("\\r"))
                    str = str.Trim() + " 0D";
                else if (SelectedTerminator.Equals("\\n"))
                    str = str.Trim() + " 0A";
                else if (SelectedTerminator.Equals("\\r\\n"))
                    str = str.Trim() + " 0D 0A";
                else if (SelectedTerminator.Equals("\\n\\r"))
                    str = str.Trim() + " 0A 0D";
                else
                    str = str.Trim();
            }
            if (!IsHexSend)
            {
                if (SelectedTerminator.Equals("\\0"))
                    str = str + "\0";
                else if (SelectedTerminator.Equals("\\r"))
                    str = str + "\r";
                else if (SelectedTerminator.Equals("\\n"))
                    str = str + "\n";
                else if (SelectedTerminator.Equals("\\r\\n"))
                    str = str + "\r\n";
                else if (SelectedTerminator.Equals("\\n\\r"))
                    str = str + "\n\r";
            }
            return str;
        }
        /// <summary>
        /// KeyDown handler for the input box. It first copies the box's text into SendingText, so
        /// Send sees it; plain Enter sends, while Ctrl+Enter inserts a line break and moves the
        /// caret to the end.
        /// </summary>
        public void CtrlAndEnterKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            SendingText = tb.Text;
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                if ((System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                {
                    this.Send();
                }
            }
            // Key.Return and Key.Enter are the same WPF key value, so this matches Ctrl+Enter.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == (ModifierKeys.Control) && e.Key == Key.Return)
            {
                view.txtSendCommand.AppendText("\r\n");
                view.txtSendCommand.Select(view.txtSendCommand.Text.Length, 0);
            }
        }
        /// <summary>
        /// Sends a button's caption as a command, with the terminator, and logs it as Send does,
        /// but leaves the history list alone.
        /// </summary>
        public void SendButtonContent(System.Windows.Controls.Button btn)
        {
            Send(SelectSendedEOF(btn.Content.ToString()));
            if (SelectedTerminator != "Null")
                SendedText = SendedText + SelectTime(btn.Content.ToString() + SelectedTerminator).ToString() + "\r\n";
            else SendedText = SendedText + SelectTime(btn.Content.ToString()).ToString() + "\r\n";
            view.Dispatcher.BeginInvoke(() => { view.txtSendArea.ScrollToEnd(); });
        }
        /// <summary>
        /// Toggles the settings popup and swaps its icon and tooltip text to match.
        /// </summary>
        public void ShowCommPopup()
        {
            IsCommProfileOpen = !IsCommProfileOpen;
            if (IsCommProfileOpen)
            {
                SettingStatus = "pack://application:,,,/Image/SettingClose.ico";
                CommProfileStatus = LanguageHelper.Manager.GetString("CLOSE_PROFILE_POPUP");
            }
            else
            {
                SettingStatus = "pack://application:,,,/Image/SettingOpen.ico";
                CommProfileStatus = LanguageHelper.Manager.GetString("OPEN_PROFILE_POPUP");
            }
        }
        /// <summary>
        /// Writes the history as a Commands element with one Command element per entry, carrying
        /// only its ReSendedText attribute; counters and hex flags are not stored.
        /// </summary>
        private void SaveCommandXml()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "文本文件(*.xml)|*.xml";
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
                XmlNode node = xmlDoc.CreateElement("Commands");
                xmlDoc.AppendChild(node);
                foreach (SendedCommand d in SendCommandList)
                {
                    XmlElement element = xmlDoc.CreateElement("Command");
                    element.SetAttribute("ReSendedText", d.ReSendedText);
                    node.AppendChild(element);
                }
                // Save overwrites an existing file at the chosen path.
                xmlDoc.Save(sfd.FileName);
            }
        }

        private void LoadCommandXml()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "文本文件(*.xml)|*.xml";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null XmlResolver stops external entities and DTDs from being fetched while
                // loading. Loading replaces the history. Entries come back with IsHex at its
                // default, and a file that cannot be read shows a warning.
                xmlDoc.XmlResolver = null;
                try
                {
                    xmlDoc.Load(ofd.FileName);
                    XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("Command");
                    // Clearing only after Load succeeds keeps the current history if the file
                    // cannot be parsed. A Command element without the attribute throws after the
                    // clear, leaving the entries read before it.
                    SendCommandList.Clear();
                    foreach (XmlNode d in xmlNodeList)
                    {
                        SendedCommand scTemp = new SendedCommand(this);
                        scTemp.ReSendedText = d.Attributes["ReSendedText"].Value;
                        SendCommandList.Add(scTemp);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, LanguageHelper.Manager.GetString("WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }

            }

        }
        /// <summary>
        /// Called after IsHexSend has been toggled, so it converts the pending text to the newly
        /// chosen form. Text to hex turns "AB" into "41 42" using the connection's encoding. Hex to
        /// text trims trailing spaces and decodes the bytes. Both branches read
        /// ClientInstance.Settings, so without a connection the text is left as it is.
        /// </summary>
        public void SendHexOrNot()
        {
            // The background shows the mode; the conversion needs a connection for its encoding.
            if (IsHexSend)
            {
                HexSendBackGround = "#FF52AAC1";
                if (SendingText == null || ClientInstance == null)
                    return;
                // CR and LF are dropped before conversion, so a multi-line entry becomes one byte
                // string. An empty result leaves the text as it is.
                byte[] bb = ClientInstance.Settings.Encoding.GetBytes(SendingText.Replace("\n", string.Empty).Replace("\r", string.Empty));
                if (bb.Length == 0)
                    return;
                // Going through null makes the setter raise a change even when the converted text
                // equals the old one.
                this.SendingText = null;
                this.SendingText = string.Format(bb[0].ToString("X2"));
                for (int i = 1; i < bb.Length; i++)
                {
                    this.SendingText += string.Format(" " + bb[i].ToString("X2"));
                }
            }
            if (!IsHexSend)
            {
                HexSendBackGround = "#FFC2D1D1";
                if (SendingText == null || ClientInstance == null)
                    return;
                // Trailing spaces are removed from the end so Split yields no empty last token,
                // which would decode as a 0 byte; e.g. "41 42 " becomes "41 42".
                for (int j = this.SendingText.Length - 1; j >= 0; j--)
                    if (this.SendingText[j] == ' ')
                        this.SendingText = this.SendingText.Remove(j, 1);
                    else
                        break;
                string[] ss = SendingText.Split(' ');
                byte[] bb = new byte[ss.Length];
                for (int i = 0; i < ss.Length; i++)
                {
                    // As in Write, tokens that are not hex bytes become 0.
                    Byte bt = 0xFF;
                    Byte.TryParse(ss[i], System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out bt);
                    bb[i] = bt;
                }
                string sp = ClientInstance.Settings.Encoding.GetString(bb);
                this.SendingText = null;
                this.SendingText = sp;
            }
        }

        /// <summary>
        /// The timed-send thread now running, or null; RegularSend exits once this no longer refers
        /// to itself.
        /// </summary>
        private Thread RegularSendCommandThread = null;
        /// <summary>
        /// Toggles timed sending. It opens a connection if needed and does nothing if that fails.
        /// Starting locks the input via IsReadOnly and starts a background thread; stopping clears
        /// the flag and the field, and the old thread ends after its current sleep.
        /// </summary>
        private void RegularSendThreadOpen()
        {
            if (ClientInstance == null)
            {
                Open();
            }
            if (ClientInstance != null && ClientInstance.IsOpen)
            {
                IsRegularSend = !IsRegularSend;
                if (IsRegularSend)
                {
                    TimerToolTip = LanguageHelper.Manager.GetString("END_TIMING");
                    TimerSource = "pack://application:,,,/Image/TimerOff.ico";
                    view.btnSend.Focus();
                    RegularThreadFlag = true;
                    RegularSendCommandThread = new Thread(RegularSend);
                    // A background thread does not keep the process alive at exit.
                    RegularSendCommandThread.IsBackground = true;
                    RegularSendCommandThread.Start();
                    IsReadOnly = true;
                }
                else
                {
                    TimerToolTip = LanguageHelper.Manager.GetString("START_TIMING");
                    TimerSource = "pack://application:,,,/Image/TimerOn.ico";
                    RegularThreadFlag = false;
                    RegularSendCommandThread = null;
                    IsReadOnly = false;
                }
            }
        }
        /// <summary>
        /// Re-sends SendingText every TimeInterval milliseconds, or every 100 ms if TimeInterval is
        /// not an integer or is negative. It stops quietly once the connection is gone. Send here is run on the
        /// UI thread through the view's dispatcher.
        /// </summary>
        private void RegularSend()
        {
            Thread current = Thread.CurrentThread;
            // Checking the thread field as well as the flag stops an old thread when timing is
            // stopped and restarted within one sleep, since the field then points at the new
            // thread.
            while (RegularThreadFlag && RegularSendCommandThread == current)
            {
                int num = 0;
                // TimeInterval "0" sleeps 0 ms between sends, while "abc" or "-5" falls back to
                // 100 ms.
                if (int.TryParse(TimeInterval, out num) && num >= 0)
                    Thread.Sleep(num);
                else Thread.Sleep(100);
                if (ClientInstance == null || !ClientInstance.IsOpen) return;
                // Invoke blocks until Send finishes on the UI thread, so the next sleep starts
                // after the send; flag and thread are checked again inside because a stop may have
                // run while the call was waiting.
                view.Dispatcher.Invoke(() =>
                {
                    if (RegularThreadFlag && RegularSendCommandThread == current)
                        Send();
                });
            }
        }
        /// <summary>
        /// Only recolours the toggle; IsHexShow itself is read when data arrives, so text already
        /// received keeps its form.
        /// </summary>
        private void ShowHexOrNot()
        {
            if (IsHexShow)
            {
                HexShowBackGround = "#FF52AAC1";
            }
            else
            {
                HexShowBackGround = "#FFC2D1D1";
            }

        }
        #endregion
    }
}
