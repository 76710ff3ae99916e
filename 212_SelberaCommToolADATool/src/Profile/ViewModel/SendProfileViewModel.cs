/*
 * Holds the send-area and receive-display options and drives two send features through the view's
 * dcbvm object, so the view field must be set before any command runs. SendHexOrNot rewrites the
 * pending text between plain ASCII and space-separated hex, reading IsHexSend to choose the
 * direction. RegularSendThreadOpen starts or stops a background thread that calls Send on dcbvm
 * over and over. The thread and its stop flag live in fields shared with that command handler. The
 * option lists are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using System.Threading;
using System.Globalization;

using Selbera.CommTool.ADATool.Profile.View;
using Selbera.CommTool.ADATool.Command;


namespace Selbera.CommTool.ADATool.Profile.ViewModel
{
    public class SendProfileViewModel : ViewModelBase
    {
        #region AttributeItems
        /// <summary>
        /// Loop condition of RegularSend; clearing it makes the thread exit after its current
        /// sleep. The running thread also exits once RegularSendCommandThread no longer refers to
        /// it.
        /// </summary>
        private bool RegularThreadFlag = false;

        /// <summary>
        /// 将发送字符串由ASCII->Hex, 或者Hex->ASCII
        /// </summary>
        public ICommand IsHexSendCommand { get; private set; }


        /// <summary>
        /// 定时发送命令
        /// </summary>
        public ICommand RegularSendCommand { get; private set; }

        /// <summary>
        /// 配置窗口的视图对象,  可以从该对象获得配置项的值
        /// </summary>
        public SendProfileView view = null;

        /// <summary>
        /// 注意线程的回收和关闭功能
        /// </summary>
        Thread RegularSendCommandThread = null;

        private bool _IsHexSend;

        /// <summary>
        /// 发送区Hex模式,提前检查格式
        /// </summary>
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


        private bool _IsHexShow;

        /// <summary>
        /// Hex当前显示状态, 保存当前的状态
        /// </summary>
        public bool IsHexShow//以应用的第一次为准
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
        /// Read by RegularSendThreadOpen to decide whether to start or stop; setting the property
        /// starts nothing by itself.
        /// </summary>
        private bool _IsRegularSend;
        public bool IsRegularSend
        {
            get
            { return _IsRegularSend; }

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
        /// Kept as text. RegularSend parses it as milliseconds on every pass, so a change takes
        /// effect from the next interval.
        /// </summary>
        private string _TimeInterval;

        /// <summary>
        /// 保存定时发送的时间间隔
        /// </summary>
        public string TimeInterval//广泛数据类型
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
        /// RegularSendThreadOpen sets this true when it starts periodic sending and false when it
        /// stops it.
        /// </summary>
        private bool _IsReadOnly;

        /// <summary>
        /// 间隔发送的时间间隔文本框
        /// </summary>
        public bool IsReadOnly//是否可用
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



        /// 保存发送区的换行符配置项
        private static List<string> _TerminatorList = new List<string>
        {
             "Null", @"\0", @"\r",@"\n", @"\r\n", @"\n\r"
        };

        /// <summary>
        /// The entries are verbatim strings, so @"\r" is the two characters backslash and r, not a
        /// carriage return; no conversion to control characters happens here. Like the other static
        /// lists, the setter raises no change notification.
        /// </summary>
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





        /// 接收显示的时间戳
        private static List<string> _TimeShowList = new List<string>
        {
             "无", "总毫秒", "时分秒"
        };

        /// <summary>
        /// The constructor selects the first entry of this list as the default, and the same holds
        /// for RecIntervalList.
        /// </summary>
        public static List<string> TimeShowList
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




        /// 接收区显示格式
        private static List<string> _RecIntervalList = new List<string>
        {
             "无间隔", "空格", "换行", "Tab格"
        };

        public static List<string> RecIntervalList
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











        #endregion






        #region Constructors

        public SendProfileViewModel()
        {
            // Both commands read the current flag values rather than a parameter, so IsHexSend and
            // IsRegularSend must already hold the new state when the command fires.
            IsHexSendCommand = new RelayCommand(SendHexOrNot);
            RegularSendCommand = new RelayCommand(RegularSendThreadOpen);

            IsHexSend = false;
            IsHexShow = false;

            IsRegularSend = false;

            // The default terminator is the text @"\0", the second entry of TerminatorList, not
            // "Null".
            SelectedTerminator = @"\0";
            SelectedTimeShow = "无";
            SelectedRecInterval = "无间隔";
        }

        #endregion


        #region Functions


        /// <summary>
        /// 发送文本格式为有效的Hex或者非Hex格式
        /// </summary>
        public void SendHexOrNot()
        {
            //if the sending data pattern is hex pattern, and it's string is not empty
            if (IsHexSend)
            {
                if (view.dcbvm.SendingText == null)
                    return;

                // Line breaks are dropped before encoding, and ASCII encoding turns any non-ASCII
                // character into '?'. So "A\r\nB" becomes "41 42" and "é" becomes "3F".
                byte[] HexBytes = System.Text.Encoding.ASCII.GetBytes(view.dcbvm.SendingText.Replace("\n", string.Empty).Replace("\r", string.Empty));
                // Text made only of line breaks leaves no bytes and is not changed.
                if (HexBytes.Length == 0)
                    return;
                view.dcbvm.SendingText = null;
                view.dcbvm.SendingText = string.Format("{0}", HexBytes[0].ToString("X2"));
                for (int i = 1; i < HexBytes.Length; i++)
                {
                    view.dcbvm.SendingText += string.Format(" {0}", HexBytes[i].ToString("X2"));
                }
            }

            //if the sending data pattern is non-hex pattern, and it's string is not empty
            if (!IsHexSend)
            {
                if (view.dcbvm.SendingText == null)
                    return;

                // Trailing spaces are removed so that Split does not yield an empty last token. A
                // space elsewhere, such as a double space, still yields an empty token, which
                // becomes byte 0.
                for (int i = view.dcbvm.SendingText.Length - 1; i >= 0; i--)
                {
                    if (view.dcbvm.SendingText[i] == ' ')
                        view.dcbvm.SendingText = view.dcbvm.SendingText.Remove(i, 1);
                    else
                        break;
                }
                // An empty text yields one empty token and so turns into a single NUL character.
                string[] HexStrings = view.dcbvm.SendingText.Split(' ');

                byte[] Hexbytes = new byte[HexStrings.Length];
                for (int i = 0; i < HexStrings.Length; i++)
                {
                    byte b = 0xFF;
                    // TryParse sets b to 0 on failure, so the 0xFF start value never survives and
                    // a bad token such as "ZZ" becomes byte 0. For example, "41 42 ZZ" gives "AB"
                    // followed by a NUL. Values above 7F decode to '?'.
                    byte.TryParse(HexStrings[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out b);
                    Hexbytes[i] = b;
                }
                string EncodingString = Encoding.ASCII.GetString(Hexbytes);

                view.dcbvm.SendingText = null;
                view.dcbvm.SendingText = EncodingString;
            }

        }


        /// <summary>
        /// 定时发送线程开启关闭函数
        /// </summary>
        private void RegularSendThreadOpen()
        {
            // With no client instance the command does nothing, so IsRegularSend can be on while
            // no thread runs.
            if (view.dcbvm.ClientInstance != null)
            {
                if (IsRegularSend)
                {
                    RegularThreadFlag = true;
                    // A new thread is made on each start. A thread left over from an earlier start
                    // stops on its next pass, because RegularSendCommandThread no longer refers to
                    // it. As a background thread it does not keep the process alive.
                    RegularSendCommandThread = new Thread(RegularSend);
                    RegularSendCommandThread.IsBackground = true;
                    RegularSendCommandThread.Start();

                    IsReadOnly = true;
                }
                else
                {
                    // Clearing the flag and the reference does not interrupt the thread. It leaves
                    // after its current sleep ends, without sending again.
                    RegularThreadFlag = false;
                    RegularSendCommandThread = null;

                    IsReadOnly = false;
                }


                /*
               then the outer eval function will send comm
               *  so the most thing do above is only enable the flag, and if the user close these 
               *  checkboxes,the aspect shouldn's send normal state
               *  the buttom techinal stack is the async's IO networkstream operation-Dead Lock!
               *  so, the use of this way(other threading communication) should be inevitable
               *  learn for the async's comm use and close the outer error object to avoid the above-mentionaed Dead Lock!
               *  implement the variable sync set, the above current question should be's bottom key is here. 
               * **/
            }

        }


        /// <summary>
        /// Sleeps first and then sends, so the first send comes one interval after the start, for
        /// example 500 ms for "500".
        /// </summary>
        private void RegularSend()
        {
            while (RegularThreadFlag)
            {
                int Interval = 0;
                // TimeInterval is in milliseconds; a value that is not a number, or is negative,
                // falls back to 100, so "abc" sends every 100 ms.
                if (int.TryParse(TimeInterval, out Interval) && Interval >= 0)
                    Thread.Sleep(Interval);
                else
                    Thread.Sleep(100);

                //平凡抛出空引用异常, 表示会出现空引用对象
                if (RegularSendCommandThread != Thread.CurrentThread || view.dcbvm.ClientInstance == null || !view.dcbvm.ClientInstance.IsOpen)
                    return;
                // Reached only while this thread is still the current one and the client is open.
                // Otherwise the loop returned above, ending the thread, and only
                // RegularSendThreadOpen starts a new one.
                view.dcbvm.Send();
            }
        }


        #endregion
    }
}
