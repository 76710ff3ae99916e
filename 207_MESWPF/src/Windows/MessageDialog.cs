/*
 * Runs a message dialog over one shared view-model instance. Show fills Instance with the title,
 * message, buttons and icon, opens a window bound to it on a separate STA thread, speaks the
 * message aloud, and polls until a button handler stores a non-None result. The Button*_Click
 * methods carry the answer back, mapping slots 1 to 3 onto the chosen MessageBoxButton's Results.
 * AsynShow runs Show on a background thread and hands the result to a callback. One lock makes
 * concurrent Show calls wait for each other, since they share one instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Linq;
using System.Speech.Synthesis;
using System.Threading;


using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

using MES.WPF.Binding;
using MES.WPF.Controls;
using System.Windows.Threading;


namespace MES.WPF.Windows
{
    public class MessageDialog : BindableBase, IDisposable
    {
        private static MessageDialog _instance;
        private string _title;
        private string _message;
        /// <summary>
        /// The handshake between the window and Show: None means no answer yet, and Show's loop
        /// ends on any other value.
        /// </summary>
        private MessageBoxResult _result = MessageBoxResult.None;
        /// <summary>
        /// Reading MessageBoxButton.OkCancel and MessageBoxIcon.None here builds those presets when
        /// the singleton is first created.
        /// </summary>
        private MessageBoxButton _buttons = MessageBoxButton.OkCancel;
        private MessageBoxIcon _icon = MessageBoxIcon.None;
        /// <summary>
        /// Sets initial title and message text. Show replaces both before it opens each window.
        /// </summary>
        private MessageDialog()
        {
            Title = "标头";
            Message = "消息显示区。";
        }
        /// <summary>
        /// Built once inside _lock on the first read, then shared by every Show call and every
        /// window.
        /// </summary>
        public static MessageDialog Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new MessageDialog();
                    }
                }
                return _instance;
            }
        }
        private static object _lock = new object();
        public string Title
        {
            get
            {
                return _title;
            }
            private set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }
        public string Message
        {
            get
            {
                return _message;
            }
            private set
            {
                this._message = value;
                this.OnPropertyChanged("Message");
            }
        }
        /// <summary>
        /// The setter is public but raises no change notification. Show reads this in its polling
        /// loop, while the click handlers write the field directly.
        /// </summary>
        public MessageBoxResult Result
        {
            get
            {
                return _result;
            }
            set
            {
                this._result = value;
            }
        }

        public MessageBoxButton Buttons
        {
            get
            {
                return _buttons;
            }
            private set
            {
                this._buttons = value;
                this.OnPropertyChanged("Buttons");
            }
        }
        public MessageBoxIcon Icon
        {
            get
            {
                return _icon;
            }
            private set
            {
                this._icon = value;
                this.OnPropertyChanged("Icon");
            }
        }
        public static void AsynShow(string message, string title, MessageBoxButton buttons, ShowCompletedCallback callback)
        {
            AsynShow(message, title, buttons, MessageBoxIcon.None, callback);
        }
        public static void AsynShow(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, ShowCompletedCallback callback)
        {
            AsynShow(message, title, buttons, icon, callback, MessageBoxResult.None, TimeSpan.Zero);
        }
        /// <summary>
        /// The callback runs, if not null, on the new background thread rather than the caller's
        /// thread, so it must go through a dispatcher to touch WPF elements. Because Show holds a
        /// lock, several AsynShow calls show their dialogs one after another.
        /// </summary>
        public static void AsynShow(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, ShowCompletedCallback callback, MessageBoxResult defaultResult, TimeSpan waitTime)
        {
            ThreadStart threadStart = () =>
            {
                MessageBoxResult result =
                MessageDialog.Show(message, title, buttons, icon, defaultResult, waitTime);
                if (callback != null) callback(result);
            };
            Thread thread = new Thread(threadStart);
            thread.IsBackground = true;
            thread.Start();
        }
        //MessageBox替代方法
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons)
        {
            return Show(message, title, buttons, MessageBoxIcon.None);
        }
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon)
        {
            return Show(message, title, buttons, icon, MessageBoxResult.None, TimeSpan.Zero);
        }
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, MessageBoxResult defaultResult, TimeSpan waitTime)
        {
            // Holding _lockVisible for the whole call keeps a second Show from overwriting
            // Instance while a window is open. A second caller blocks until the first one returns.
            lock (_lockVisible)
            {
                // Clears the previous answer so it cannot end the polling loop at once.
                Instance.Result = MessageBoxResult.None;
                Instance.Title = title;
                Instance.Message = message;
                Instance.Buttons = buttons;
                Instance.Icon = icon;

                //开辟独立的线程显示窗口
                ThreadStart threadStart = () =>
                {
                    // The first argument is true only when defaultResult is one of the buttons'
                    // results and waitTime is positive. For example, YesNo with Yes and 5 seconds
                    // passes true, YesNo with Cancel passes false, and the shorter overloads pass
                    // None with zero and so pass false.
                    new formMessageDialog(
                        buttons.Results.Contains(defaultResult) && (waitTime > TimeSpan.Zero),
                        defaultResult, waitTime) { DataContext = Instance }.ShowDialog();
                };
                Thread thread = new Thread(threadStart);
                // A WPF window needs an STA thread. Marking the thread as background means it does
                // not keep the process alive.
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();

                // Speaks the message without blocking while the window opens.
                SpeechSynthesizer s = new SpeechSynthesizer();
                s.SpeakAsync(message);
                //循环判断Result是否改变
                while (true)
                {
                    // Checks the result about every 666 ms, so Show returns up to that long after
                    // a button sets it. If no non-None value is ever stored, the caller and the
                    // lock stay held here.
                    Thread.Sleep(666);
                    if (Instance.Result != MessageBoxResult.None)
                    {
                        s.Resume();
                        s.Dispose();
                        break;
                    }
                }
                return Instance._result;
            }
        }
        private static object _lockVisible = new object();
        //消息对话框的按钮事件
        public void Button1_Click()
        {
            // Button 1 maps to Results[0]. For presets whose slot 1 is hidden that entry is None,
            // which leaves Show still waiting.
            _result = Buttons.Results[0];
        }
        public void Button2_Click()
        {
            _result = Buttons.Results[1];
        }
        public void Button3_Click()
        {
            _result = Buttons.Results[2];
        }

        /// <summary>
        /// Takes the last slot whose result is not None: OkCancel gives Cancel, YesNo gives No, and
        /// OK gives Ok. If all three were None, the result stays None and Show keeps polling.
        /// </summary>
        public void ButtonDefault_Click()
        {
            if (Buttons.Results[2] != MessageBoxResult.None)
                Button3_Click();
            else if (Buttons.Results[1] != MessageBoxResult.None)
                Button2_Click();
            else if (Buttons.Results[0] != MessageBoxResult.None)
                Button1_Click();
            else
                _result = MessageBoxResult.None;
        }

        /// <summary>
        /// Stores whatever result is given. Called without an argument it stores None, which does
        /// not end Show's wait.
        /// </summary>
        public void ButtonAuto_Click(MessageBoxResult result = MessageBoxResult.None)
        {
            _result = result;
        }
        //关闭显示
        public void Dispose()
        {
            // Only resets the shared result to None. The singleton stays in use for later Show
            // calls.
            _result = MessageBoxResult.None;
        }
    }
}
