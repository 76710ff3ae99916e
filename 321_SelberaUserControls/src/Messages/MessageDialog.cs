/*
 * Offers a blocking message dialog like MessageBox, except that Show opens its own window instead
 * of relying on a view already bound to the model. Each Show, serialized by a static lock, fills
 * the singleton's Title, Message, Buttons and Icon and starts a formMessageDialog on a fresh STA
 * background thread with the singleton as DataContext. It then speaks the message and polls Result
 * every 666 ms until a click handler sets a non-None value.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using MES.WPF.Binding;
using System.Speech.Synthesis;

namespace Selbera.UserControls.Messages
{
    /// <summary>
    /// Singleton model shared by every dialog window. It has no Visible, TimeStr or VisibleChanged
    /// members; the countdown flag, default result and wait time go to the window constructor
    /// instead.
    /// </summary>
    public class MessageDialog : BindableBase, IDisposable
    {
        #region 单实例模式

        private static MessageDialog _instance;
        private static object _lock = new object();

        private MessageDialog()
        {
            Title = @"标头";
            Message = @"消息显示区。";
        }

        public static MessageDialog Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageDialog();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Title - 标题

        private string _title;

        public string Title
        {
            get => _title;

            private set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        #endregion

        #region Message - 消息

        private string _message;

        public string Message
        {
            get => _message;

            private set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        #endregion

        #region Result - 结果

        private MessageBoxResult _result = MessageBoxResult.None;

        public MessageBoxResult Result
        {
            get => _result;

            set { _result = value; }
        }

        #endregion

        #region Buttons - 

        private MessageBoxButton _buttons = MessageBoxButton.OkCancel;

        public MessageBoxButton Buttons
        {
            get => _buttons;

            private set
            {
                _buttons = value;
                OnPropertyChanged("Buttons");
            }
        }

        #endregion

        #region Pic - 

        private MessageBoxIcon _icon = MessageBoxIcon.None;

        public MessageBoxIcon Icon
        {
            get => _icon;

            private set
            {
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        #endregion

        #region AsynShow - 

        public static void AsynShow(string message, string title, MessageBoxButton buttons, ShowCompletedCallback callback)
        {
            AsynShow(message, title, buttons, MessageBoxIcon.None, callback);
        }

        public static void AsynShow(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, ShowCompletedCallback callback)
        {
            // Passes TimeSpan.Zero, so the window's countdown flag is false.
            AsynShow(message, title, buttons, icon, callback, MessageBoxResult.None, TimeSpan.Zero);
        }

        /// <summary>
        /// Runs Show on a background thread and returns at once. The callback, if given, receives
        /// the result on that thread.
        /// </summary>
        public static void AsynShow(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, ShowCompletedCallback callback, MessageBoxResult defaultResult, TimeSpan waitTime)
        {
            ThreadStart childref = () =>
            {

                MessageBoxResult result = Show(message, title, buttons, icon, defaultResult, waitTime);
                if (callback != null)
                    callback(result);

            };
            Thread childThread = new Thread(childref);
            childThread.IsBackground = true;
            childThread.Start();
        }

        #endregion

        #region Show - 

        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons)
        {
            return Show(message, title, buttons, MessageBoxIcon.None);
        }

        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon)
        {
            return Show(message, title, buttons, icon, MessageBoxResult.None, TimeSpan.Zero);
        }

        /// <summary>
        /// Static lock held for a whole Show, so calls from different threads show their dialogs
        /// one after another.
        /// </summary>
        private static object _lockVisible = new object();

        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, MessageBoxResult defaultResult, TimeSpan waitTime)
        {
            lock (_lockVisible)
            {
                // Cleared first, because the wait below ends on any non-None value.
                Instance.Result = MessageBoxResult.None;
                Instance.Title = title;
                Instance.Message = message;
                Instance.Buttons = buttons;
                Instance.Icon = icon;

                // The window runs on its own thread so this thread can keep polling. ShowDialog
                // blocks only that window thread until the window closes.
                ThreadStart childref = () =>
                {
                    // The first argument is the same test MessageBox uses to enable its countdown:
                    // the default must be in the preset's Results and the wait must be positive.
                    var win = new formMessageDialog(buttons.Results.Contains(defaultResult) && waitTime > TimeSpan.Zero, defaultResult, waitTime)
                    {
                        DataContext = Instance
                    };
                    win.ShowDialog();
                };
                Thread childThread = new Thread(childref);
                // WPF windows must be created on a single-threaded apartment thread.
                childThread.SetApartmentState(ApartmentState.STA);
                childThread.IsBackground = true;
                childThread.Start();

                //显示消息框的同时说话
                SpeechSynthesizer ss = new SpeechSynthesizer();
                ss.SpeakAsync(message);

                #region 等待选择

                while (true)
                {
                    // Sleeps before the first check, so even an immediate choice is seen only
                    // after at least 666 ms.
                    Thread.Sleep(666);
                    if (Instance.Result != MessageBoxResult.None)
                    {
                        ss.Resume();
                        ss.Dispose();
                        break;
                    }
                }

                #endregion

                return Instance._result;
            }

        }

        #endregion

        #region Button Click - 

        public void Button1_Click()
        {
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
        /// Same rule as MessageBox: the rightmost non-None slot wins, so OkCancel gives Cancel.
        /// </summary>
        public void ButtonDefault_Click()
        {
            if ((Buttons.Results[2] != MessageBoxResult.None)) Button3_Click();
            else if (Buttons.Results[1] != MessageBoxResult.None) Button2_Click();
            else if (Buttons.Results[0] != MessageBoxResult.None) Button1_Click();
            else _result = MessageBoxResult.None;
        }


        /// <summary>
        /// Stores any result, not only one from the preset's slots. The default None leaves Show
        /// waiting.
        /// </summary>
        public void ButtonAuto_Click(MessageBoxResult result = MessageBoxResult.None)
        {
            _result = result;
        }

        #endregion

        /// <summary>
        /// Only resets the result to None.
        /// </summary>
        public void Dispose()
        {
            _result = MessageBoxResult.None;
        }
    }
}
