/*
 * Provides a process-wide message box model: a bound view displays its state, and its static Show
 * call blocks until a result is chosen. Show fills the singleton's Title, Message, Buttons and
 * Icon, raises VisibleChanged and speaks the message. It then polls Result every 100 ms,
 * optionally counting down to a default result, and hides the box afterwards. The view's button
 * handlers, or Close from other code, end the wait by writing Result. MessageBoxButton presets map
 * three button slots to results, keys and captions, MessageBoxIcon presets wrap resource icons,
 * and MessageBoxArgs carries the visibility flag and lets handlers take over hiding.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using MES.WPF.Binding;
using System.Speech.Synthesis;

namespace Selbera.UserControls.Messages
{
    /// <summary>
    /// Singleton view model holding the box currently on display. Every static Show call writes the
    /// same Title, Message, Buttons and Icon, so two overlapping Show calls also share a single
    /// Result.
    /// </summary>
    public class MessageBox : BindableBase, IDisposable
    {
        #region 单实例模式

        /// <summary>
        /// Created on the first read of Instance and never reassigned after that.
        /// </summary>
        private static MessageBox _instance;
        /// <summary>
        /// Guards only the creation of _instance and no other state.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Private, so Instance is the only way to get an object. The placeholder title and message
        /// remain until the first Show replaces them.
        /// </summary>
        private MessageBox()
        {
            Title = @"标头";
            Message = @"消息显示区。";
        }

        /// <summary>
        /// Double-checked lazy creation. The outer null test skips the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each building an
        /// instance.
        /// </summary>
        public static MessageBox Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageBox();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region VisibleChanged

        /// <summary>
        /// Show raises this with a true flag after it fills in the content, and with a false flag
        /// once a result exists. Handlers run on the thread that called Show, which for AsynShow is
        /// a background thread.
        /// </summary>
        public event EventHandler<MessageBoxArgs> VisibleChanged;
        /// <summary>
        /// Taken by the Visible getter around its read of _visible.
        /// </summary>
        private object _lockVisible = new object();

        #endregion

        #region Visible - 可见性

        private bool _visible;

        /// <summary>
        /// True from early in Show until the box is hidden. The setter is private, so only code in
        /// this class changes it, and Show is the only place that does.
        /// </summary>
        public bool Visible
        {
            get
            {
                lock (_lockVisible)
                {
                    return _visible;
                }
            }

            private set
            {
                _visible = value;
                OnPropertyChanged("Visible");
            }
        }

        #endregion

        #region Title - 标题

        private string _title;

        /// <summary>
        /// Caption of the box. The private setter is written only by the constructor placeholder
        /// and by Show.
        /// </summary>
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

        /// <summary>
        /// Body text. Show also hands the same string to the speech synthesizer.
        /// </summary>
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

        /// <summary>
        /// None means no choice has been made yet. Show's wait loop ends as soon as this holds any
        /// other value.
        /// </summary>
        private MessageBoxResult _result = MessageBoxResult.None;

        /// <summary>
        /// The public setter raises no change notification. The value is written by Close and the
        /// countdown through this property, and by the click handlers through the field, and Show
        /// reads it only by polling.
        /// </summary>
        public MessageBoxResult Result
        {
            get => _result;

            set { _result = value; }
        }

        #endregion

        #region Buttons - 

        /// <summary>
        /// Starts as the OkCancel preset, which its static getter builds when the singleton is
        /// first created.
        /// </summary>
        private MessageBoxButton _buttons = MessageBoxButton.OkCancel;

        /// <summary>
        /// Show replaces this with the caller's preset. The click handlers index its Results array,
        /// so the slot order there decides what each button returns.
        /// </summary>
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

        /// <summary>
        /// Starts as the None preset, which wraps no image.
        /// </summary>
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

        /// <summary>
        /// Countdown caption. It stays empty unless Show runs with a default result that is in the
        /// preset and a positive wait. Nothing in this class clears it, so it keeps its last text
        /// after the box closes.
        /// </summary>
        private string _timeStr = string.Empty;
        public string TimeStr
        {
            get => _timeStr;

            set
            {
                _timeStr = value;
                OnPropertyChanged("TimeStr");
            }
        }
        #endregion

        #region AsynShow - 

        /// <summary>
        /// Shortcut overload with no icon that forwards to the next AsynShow.
        /// </summary>
        public static void AsynShow(string message, string title, MessageBoxButton buttons, ShowCompletedCallback callback)
        {
            AsynShow(message, title, buttons, MessageBoxIcon.None, callback);
        }
        
        /// <summary>
        /// Passes None as the default and a zero wait, which turns the countdown off.
        /// </summary>
        public static void AsynShow(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, ShowCompletedCallback callback)
        {
            AsynShow(message, title, buttons, icon, callback, MessageBoxResult.None, TimeSpan.FromSeconds(0));
        }

        /// <summary>
        /// Runs the blocking Show on a new background thread and returns at once. The callback,
        /// when not null, receives the result on that thread, so any WPF element work inside it has
        /// to be dispatched to the UI thread by the caller. Because the thread is a background
        /// thread, it does not keep the process alive at exit.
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

        /// <summary>
        /// Overload with no icon and no countdown.
        /// </summary>
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons)
        {
            return Show(message, title, buttons, MessageBoxIcon.None);
        }

        /// <summary>
        /// Uses a default of None and a zero wait, so hasDefault below is false.
        /// </summary>
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon)
        {
            return Show(message, title, buttons, icon, MessageBoxResult.None, TimeSpan.FromSeconds(0));
        }

        /// <summary>
        /// Blocking call that configures the singleton, announces it, waits for a result and
        /// returns it. The calling thread stays occupied for the whole wait: at least one 100 ms
        /// poll, then either a 500 ms hide delay or the wait for Visible to turn false.
        /// </summary>
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxIcon icon, MessageBoxResult defaultResult, TimeSpan waitTime)
        {
            // Cleared first because the loop below exits on any non-None Result. Without this, a
            // value left over from an earlier box would end this wait after the first 100 ms
            // sleep.
            Instance.Result = MessageBoxResult.None;
            Instance.Title = title;
            Instance.Message = message;
            Instance.Buttons = buttons;
            // Visible is set before VisibleChanged fires, so handlers already read it as true.
            Instance.Visible = true;
            Instance.Icon = icon;
            

            // Tells subscribers the box is opening. The args object is not kept, so setting
            // Handled during this call has no effect.
            if (Instance.VisibleChanged != null)
                Instance.VisibleChanged(Instance, new MessageBoxArgs(true));

            //显示消息框的同时说话
            SpeechSynthesizer ss = new SpeechSynthesizer();
            // SpeakAsync queues the message and returns immediately, so the speech plays while the
            // loop below waits.
            ss.SpeakAsync(message);

            // Reference time for the countdown. It is taken after the opening event and the start
            // of speech, so time spent in VisibleChanged handlers does not count against waitTime.
            var startDateTime = DateTime.Now;
            // The countdown is active only if defaultResult is one of the preset's three results
            // and waitTime is positive. Example: YesNo with default Yes and 10 s gives true, while
            // OkCancel with default Yes gives false because Yes is not in its Results.
            bool hasDefault = buttons.Results.Contains(defaultResult) && waitTime > TimeSpan.Zero;

            #region 等待选择

            // Polls every 100 ms. The loop's only exit is a non-None Result, set by a click
            // handler, by Close or by the countdown.
            while (true)
            {
                if (hasDefault)
                {
                    // Example: with waitTime 10 s and 3.2 s elapsed, 6.8 s remain, shown as
                    // 00:00:06 because the hh:mm:ss format drops fractions. Whole days are not
                    // part of that format.
                    TimeSpan usetime = DateTime.Now - startDateTime;
                    if (usetime < waitTime)
                        Instance.TimeStr = $"{(waitTime - usetime).ToString(@"hh\:mm\:ss")} 后，自动选择 {defaultResult}";
                    else
                    {
                        Instance.TimeStr = $"已自动选择 {defaultResult}";
                        // Writing the default makes the check below true in this same pass, so the
                        // box closes one sleep, about 100 ms, after the deadline.
                        Instance.Result = defaultResult;
                    }
                }

                Thread.Sleep(100);

                if (Instance.Result != MessageBoxResult.None)
                {
                    // Speech is resumed and the synthesizer disposed only after a choice exists.
                    // Each Show call creates its own synthesizer.
                    ss.Resume();
                    ss.Dispose();
                    break;
                }
            }

            #endregion

            // Kept in a variable, unlike the opening event's args, so Show can read back a Handled
            // flag set by a handler.
            var args = new MessageBoxArgs(false);

            if (Instance.VisibleChanged != null)
                Instance.VisibleChanged(Instance, args);

            // If no handler set Handled, Show hides the box itself after a 500 ms pause. If one
            // did, Show leaves Visible alone and polls every 100 ms until Visible reads false.
            if (!args.Handled)
            {
                Thread.Sleep(500);
                Instance.Visible = false;
            }
            else
            {
                while (Instance.Visible)
                {
                    Thread.Sleep(100);
                }
            }

            // Returns the backing field, which always holds the same value as Result.
            return Instance._result;
        }

        /// <summary>
        /// Lets any code end a pending Show by storing a result. The waiting Show notices on its
        /// next poll, up to 100 ms later. Passing None changes nothing, because the loop keeps
        /// waiting for a non-None value.
        /// </summary>
        public static MessageBoxResult Close(MessageBoxResult result)
        {
            Instance.Result = result;
            return result;
        }

        #endregion

        #region Button Click - 

        /// <summary>
        /// Each slot handler stores the result at the slot's index. On presets whose first slot is
        /// None, such as OK, OkCancel and YesNo, this stores None and the wait continues.
        /// </summary>
        public void Button1_Click()
        {
            _result = Buttons.Results[0];
        }

        /// <summary>
        /// Middle slot, which is the visible single button of the OK preset.
        /// </summary>
        public void Button2_Click()
        {
            _result = Buttons.Results[1];
        }

        /// <summary>
        /// Throws if the preset's Results array has fewer than three entries; every preset here has
        /// exactly three.
        /// </summary>
        public void Button3_Click()
        {
            _result = Buttons.Results[2];
        }

        /// <summary>
        /// Picks the rightmost slot whose result is not None. Example: OkCancel {None, Ok, Cancel}
        /// yields Cancel, and OK {None, Ok, None} yields Ok. If all three slots were None, None
        /// would be stored and the wait would continue.
        /// </summary>
        public void ButtonDefault_Click()
        {
            if ((Buttons.Results[2] != MessageBoxResult.None)) Button3_Click();
            else if (Buttons.Results[1] != MessageBoxResult.None) Button2_Click();
            else if (Buttons.Results[0] != MessageBoxResult.None) Button1_Click();
            else _result = MessageBoxResult.None;
        }

        #endregion

        /// <summary>
        /// Only resets the result to None. The singleton stays usable, and nothing else is
        /// released.
        /// </summary>
        public void Dispose()
        {
            _result = MessageBoxResult.None;
        }
    }

    # region 人机交互窗体(MessageBox) 功能参数

    /// <summary>
    /// Event data for VisibleChanged. Visible is fixed at construction, while Handled starts false
    /// and any handler may set it.
    /// </summary>
    public class MessageBoxArgs : EventArgs
    {
        public MessageBoxArgs(bool visible)
        {
            _visible = visible;
        }

        private bool _visible;

        public bool Visible => _visible;

        private bool _handle;

        /// <summary>
        /// Show reads this only on the closing event. True tells Show to wait for Visible to turn
        /// false instead of hiding the box after its own 500 ms delay.
        /// </summary>
        public bool Handled
        {
            get => _handle;
            set { _handle = value; }
        }
    }

    /// <summary>
    /// Three-slot button layout in which Results, visibility, shortcut keys and captions line up by
    /// index. In every preset below, a slot whose result is None is hidden, has an empty caption
    /// and uses Escape as its key. The constructor is private, so the presets below are the only
    /// instances.
    /// </summary>
    public class MessageBoxButton : BindableBase
    {
        #region 字段    

        private bool _button1Visible;
        private bool _button2Visible;
        private bool _button3Visible;

        private string _button1Text;
        private string _button2Text;
        private string _button3Text;

        /// <summary>
        /// Only stored here and appended to the captions. Nothing in this type listens for key
        /// presses; the keys are exposed for a view to bind.
        /// </summary>
        private Key _button1Key;
        private Key _button2Key;
        private Key _button3Key;

        /// <summary>
        /// Lazily built shared presets, each guarded by its own lock object declared next to its
        /// property.
        /// </summary>
        private static MessageBoxButton _Ok;
        private static MessageBoxButton _OkCancel;
        private static MessageBoxButton _YesNo;
        private static MessageBoxButton _RetryCancel;
        private static MessageBoxButton _IgnoreCancel;
        private static MessageBoxButton _IgnoreRetryCancel;
        private static MessageBoxButton _OkRetryCancel;
        private static MessageBoxButton _YesNoRetry;
        private static MessageBoxButton _ContinueStop;
        private static MessageBoxButton _ContinueQuit;
        private static MessageBoxButton _ContinueRetryStop;
        private static MessageBoxButton _AbortRetryIgnore;

        #endregion

        #region Results - 结果

        /// <summary>
        /// This initial three-element array is always replaced by the constructor's argument.
        /// </summary>
        private MessageBoxResult[] _results = new MessageBoxResult[3];

        /// <summary>
        /// Presets pass their results array here and set the remaining properties in an object
        /// initializer, which can reach the private setters because it runs inside the class.
        /// </summary>
        private MessageBoxButton(MessageBoxResult[] results)
        {
            _results = results;
        }

        /// <summary>
        /// Returns the preset's own array, shared by every box that uses that preset. The click
        /// handlers index it from 0 to 2.
        /// </summary>
        public MessageBoxResult[] Results
        {
            get { return _results; }
            private set { _results = value; }
        }

        #endregion

        #region Button?Visible

        /// <summary>
        /// Slot visibility, fixed once the preset is built because the setter is private.
        /// </summary>
        public bool Button1Visible
        {
            get => _button1Visible;
            private set
            {
                _button1Visible = value;
                OnPropertyChanged("Button1Visible");
            }
        }

        public bool Button2Visible
        {
            get => _button2Visible;
            private set
            {
                _button2Visible = value;
                OnPropertyChanged("Button2Visible");
            }
        }

        public bool Button3Visible
        {
            get => _button3Visible;
            private set
            {
                _button3Visible = value;
                OnPropertyChanged("Button3Visible");
            }
        }

        #endregion

        #region Button?Text

        public string Button1Text
        {
            // Caption with the key name appended in parentheses. Example: 确定 with Key.O gives
            // 确定(O), and a hidden slot gives (Escape). The backing field holds only the bare text.
            get => $@"{_button1Text}({_button1Key})";
            private set
            {
                _button1Text = value;
                OnPropertyChanged("Button1Text");
            }
        }

        public string Button2Text
        {
            get => $@"{_button2Text}({_button2Key})";
            private set
            {
                _button2Text = value;
                OnPropertyChanged("Button2Text");
            }
        }

        public string Button3Text
        {
            get => $@"{_button3Text}({_button3Key})";
            private set
            {
                _button3Text = value;
                OnPropertyChanged("Button3Text");
            }
        }

        #endregion

        #region Button?Key

        /// <summary>
        /// Shortcut key for slot 1, which also appears in Button1Text.
        /// </summary>
        public Key Button1Key
        {
            get => _button1Key;
            private set
            {
                _button1Key = value;
                OnPropertyChanged("Button1Key");
            }
        }

        public Key Button2Key
        {
            get => _button2Key;

            private set
            {
                _button2Key = value;
                OnPropertyChanged("Button2Key");
            }
        }

        public Key Button3Key
        {
            get => _button3Key;
            private set
            {
                _button3Key = value;
                OnPropertyChanged("Button3Key");
            }
        }

        #endregion

        #region OK - 确定

        /// <summary>
        /// Per-preset lock. Creation follows the same double-checked pattern as
        /// MessageBox.Instance, so every caller gets the same OK object.
        /// </summary>
        private static object _lockOK = new object();

        public static MessageBoxButton OK
        {
            get
            {
                if (_Ok == null)
                {
                    lock (_lockOK)
                    {
                        if (_Ok == null)
                        {
                            // The single Ok button sits in the middle slot and both outer slots
                            // are hidden.
                            _Ok =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Ok, MessageBoxResult.None })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = false,
                                Button1Key = Key.Escape,
                                Button2Key = Key.O,
                                Button3Key = Key.Escape,
                                Button1Text = @"",
                                Button2Text = @"确定",
                                Button3Text = @""
                            };
                        }
                    }
                }

                return _Ok;
            }
        }

        #endregion

        #region OKCancel - 确定，取消

        private static object _lockOKCancel = new object();

        public static MessageBoxButton OkCancel
        {
            get
            {
                if (_OkCancel == null)
                {
                    lock (_lockOKCancel)
                    {
                        if (_OkCancel == null)
                        {
                            // Ok in slot 2 and Cancel in slot 3, so ButtonDefault_Click picks
                            // Cancel.
                            _OkCancel =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Ok, MessageBoxResult.Cancel })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Escape,
                                Button2Key = Key.O,
                                Button3Key = Key.C,
                                Button1Text = @"",
                                Button2Text = @"确定",
                                Button3Text = @"取消"
                            };
                        }
                    }
                }

                return _OkCancel;
            }
        }

        #endregion

        #region YESNO - 是，否

        private static object _lockYesNo = new object();

        public static MessageBoxButton YesNo
        {
            get
            {
                if (_YesNo == null)
                {
                    lock (_lockYesNo)
                    {
                        if (_YesNo == null)
                        {
                            // Slot 1 hidden, so ButtonDefault_Click yields No.
                            _YesNo =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Yes, MessageBoxResult.No })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Escape,
                                Button2Key = Key.Y,
                                Button3Key = Key.N,
                                Button1Text = @"",
                                Button2Text = @"是",
                                Button3Text = @"否"
                            };
                        }
                    }
                }

                return _YesNo;
            }
        }
        #endregion

        #region RetryCancel - 重试，取消

        private static object _lockRetryCancel = new object();

        public static MessageBoxButton RetryCancel
        {
            get
            {
                if (_RetryCancel == null)
                {
                    lock (_lockRetryCancel)
                    {
                        if (_RetryCancel == null)
                        {
                            // ButtonDefault_Click yields Cancel, and Button1_Click stores None.
                            _RetryCancel =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Retry, MessageBoxResult.Cancel })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Escape,
                                Button2Key = Key.R,
                                Button3Key = Key.C,
                                Button1Text = @"",
                                Button2Text = @"重试",
                                Button3Text = @"取消"
                            };
                        }
                    }
                }

                return _RetryCancel;
            }
        }
        #endregion

        #region IgnoreCancel - 忽略，取消

        private static object _lockIgnoreCancel = new object();

        public static MessageBoxButton IgnoreCancel
        {
            get
            {
                if (_IgnoreCancel == null)
                {
                    lock (_lockIgnoreCancel)
                    {
                        if (_IgnoreCancel == null)
                        {
                            _IgnoreCancel =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Ignore, MessageBoxResult.Cancel })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Escape,
                                Button2Key = Key.I,
                                Button3Key = Key.C,
                                Button1Text = @"",
                                Button2Text = @"忽略",
                                Button3Text = @"取消"
                            };
                        }
                    }
                }

                return _IgnoreCancel;
            }
        }
        #endregion

        #region IgnoreRetryCancel - 忽略，重试，取消

        private static object _lockIgnoreRetryCancel = new object();

        public static MessageBoxButton IgnoreRetryCancel
        {
            get
            {
                if (_IgnoreRetryCancel == null)
                {
                    lock (_lockIgnoreRetryCancel)
                    {
                        if (_IgnoreRetryCancel == null)
                        {
                            // All three slots are visible, and ButtonDefault_Click yields Cancel.
                            _IgnoreRetryCancel =
                            new MessageBoxButton(new[] { MessageBoxResult.Ignore, MessageBoxResult.Retry, MessageBoxResult.Cancel })
                            {
                                Button1Visible = true,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.I,
                                Button2Key = Key.R,
                                Button3Key = Key.C,
                                Button1Text = @"忽略",
                                Button2Text = @"重试",
                                Button3Text = @"取消"
                            };
                        }
                    }
                }

                return _IgnoreRetryCancel;
            }
        }
        #endregion

        #region OkRetryCancel - 确定，重试，取消

        private static object _lockOkRetryCancel = new object();

        public static MessageBoxButton OkRetryCancel
        {
            get
            {
                if (_OkRetryCancel == null)
                {
                    lock (_lockOkRetryCancel)
                    {
                        if (_OkRetryCancel == null)
                        {
                            // All three slots are visible, with Ok moved to slot 1.
                            _OkRetryCancel =
                            new MessageBoxButton(new[] { MessageBoxResult.Ok, MessageBoxResult.Retry, MessageBoxResult.Cancel })
                            {
                                Button1Visible = true,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.O,
                                Button2Key = Key.R,
                                Button3Key = Key.C,
                                Button1Text = @"确定",
                                Button2Text = @"重试",
                                Button3Text = @"取消"
                            };
                        }
                    }
                }

                return _OkRetryCancel;
            }
        }
        #endregion

        #region YesNoRetry - 是，否，重试

        private static object _lockYesNoRetry = new object();

        public static MessageBoxButton YesNoRetry
        {
            get
            {
                if (_YesNoRetry == null)
                {
                    lock (_lockYesNoRetry)
                    {
                        if (_YesNoRetry == null)
                        {
                            // The only three-slot preset whose last slot is not a cancel-type
                            // result, so ButtonDefault_Click yields Retry.
                            _YesNoRetry =
                            new MessageBoxButton(new[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Retry })
                            {
                                Button1Visible = true,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Y,
                                Button2Key = Key.N,
                                Button3Key = Key.R,
                                Button1Text = @"是",
                                Button2Text = @"否",
                                Button3Text = @"重试"
                            };
                        }
                    }
                }

                return _YesNoRetry;
            }
        }

        #endregion

        #region ContinueStop - 继续，停止

        private static object _lockContinueStop = new object();

        public static MessageBoxButton ContinueStop
        {
            get
            {
                if (_ContinueStop == null)
                {
                    lock (_lockContinueStop)
                    {
                        if (_ContinueStop == null)
                        {
                            // Both ContinueStop and ContinueQuit put Continue on key C in slot 2.
                            _ContinueStop =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Continue, MessageBoxResult.Stop })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Escape,
                                Button2Key = Key.C,
                                Button3Key = Key.S,
                                Button1Text = @"",
                                Button2Text = @"继续",
                                Button3Text = @"停止"
                            };
                        }
                    }
                }

                return _ContinueStop;
            }
        }
        #endregion

        #region ContinueQuit - 继续，退出

        private static object _lockContinueExit = new object();

        public static MessageBoxButton ContinueQuit
        {
            get
            {
                if (_ContinueQuit == null)
                {
                    lock (_lockContinueExit)
                    {
                        if (_ContinueQuit == null)
                        {
                            _ContinueQuit =
                            new MessageBoxButton(new[] { MessageBoxResult.None, MessageBoxResult.Continue, MessageBoxResult.Quit })
                            {
                                Button1Visible = false,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.Escape,
                                Button2Key = Key.C,
                                Button3Key = Key.Q,
                                Button1Text = @"",
                                Button2Text = @"继续",
                                Button3Text = @"退出"
                            };

                        }
                    }
                }

                return _ContinueQuit;
            }
        }

        #endregion

        #region ContinueRetryStop - 继续，重试，停止

        private static object _lockContinueRetryStop = new object();

        public static MessageBoxButton ContinueRetryStop
        {
            get
            {
                if (_ContinueRetryStop == null)
                {
                    lock (_lockContinueRetryStop)
                    {
                        if (_ContinueRetryStop == null)
                        {
                            // All three slots are visible, and ButtonDefault_Click yields Stop.
                            _ContinueRetryStop =
                            new MessageBoxButton(new[] { MessageBoxResult.Continue, MessageBoxResult.Retry, MessageBoxResult.Stop })
                            {
                                Button1Visible = true,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.C,
                                Button2Key = Key.R,
                                Button3Key = Key.S,
                                Button1Text = @"继续",
                                Button2Text = @"重试",
                                Button3Text = @"停止"
                            };
                        }
                    }
                }

                return _ContinueRetryStop;
            }
        }
        #endregion

        #region AbortRetryIgnore - 终止，再试，忽略

        private static object _lockAbortRetryIgnore = new object();

        public static MessageBoxButton AbortRetryIgnore
        {
            get
            {
                if (_AbortRetryIgnore == null)
                {
                    lock (_lockAbortRetryIgnore)
                    {
                        if (_AbortRetryIgnore == null)
                        {
                            // Abort, Retry and Ignore are all visible on keys A, R and I, and
                            // ButtonDefault_Click yields Ignore.
                            _AbortRetryIgnore =
                            new MessageBoxButton(new[] { MessageBoxResult.Abort, MessageBoxResult.Retry, MessageBoxResult.Ignore })
                            {
                                Button1Visible = true,
                                Button2Visible = true,
                                Button3Visible = true,
                                Button1Key = Key.A,
                                Button2Key = Key.R,
                                Button3Key = Key.I,
                                Button1Text = @"中断",
                                Button2Text = @"重试",
                                Button3Text = @"忽略"
                            };
                        }
                    }
                }

                return _AbortRetryIgnore;
            }
        }

        #endregion
    }

    /// <summary>
    /// Wraps a System.Drawing.Icon for binding. Each preset name has one shared object, and several
    /// names reuse the same resource image. None and Question wrap null, so a view bound to Pic
    /// gets no image for them.
    /// </summary>
    public class MessageBoxIcon : BindableBase
    {
        #region 字段

        private System.Drawing.Icon _pic;


        /// <summary>
        /// Private, so the static presets are the only instances.
        /// </summary>
        private MessageBoxIcon(System.Drawing.Icon icon)
        {
            _pic = icon;
        }

        #endregion

        #region Pic

        /// <summary>
        /// The setter is public, so assigning Pic on a preset changes it for every box that uses
        /// that preset.
        /// </summary>
        public System.Drawing.Icon Pic
        {
            get => _pic;

            set
            {
                _pic = value;
                OnPropertyChanged("Pic");
            }
        }
        #endregion

        private static object _lockNone = new object();
        private static MessageBoxIcon _None;

        public static MessageBoxIcon None
        {
            get
            {
                if (_None == null)
                {
                    lock (_lockNone)
                    {
                        if (_None == null)
                        {
                            _None =
                                new MessageBoxIcon(null);
                        }
                    }
                }

                return _None;
            }
        }

        private static object _lockError = new object();
        private static MessageBoxIcon _Error;

        public static MessageBoxIcon Error
        {
            get
            {
                if (_Error == null)
                {
                    lock (_lockError)
                    {
                        if (_Error == null)
                        {
                            // Error, Hand and Stop each build their own object from the
                            // Messagebox_Critical resource.
                            _Error =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Critical);
                        }
                    }
                }

                return _Error;
            }
        }

        private static object _lockHand = new object();
        private static MessageBoxIcon _Hand;

        public static MessageBoxIcon Hand
        {
            get
            {
                if (_Hand == null)
                {
                    lock (_lockHand)
                    {
                        if (_Hand == null)
                        {
                            _Hand =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Critical);
                        }
                    }
                }

                return _Hand;
            }
        }

        private static object _lockStop = new object();
        private static MessageBoxIcon _Stop;

        public static MessageBoxIcon Stop
        {
            get
            {
                if (_Stop == null)
                {
                    lock (_lockStop)
                    {
                        if (_Stop == null)
                        {
                            _Stop =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Critical);
                        }
                    }
                }

                return _Stop;
            }
        }

        private static object _lockQuestion = new object();
        private static MessageBoxIcon _Question;

        public static MessageBoxIcon Question
        {
            get
            {
                if (_Question == null)
                {
                    lock (_lockQuestion)
                    {
                        if (_Question == null)
                        {
                            // Carries no image, the same as None.
                            _Question =
                                new MessageBoxIcon(null);
                        }
                    }
                }

                return _Question;
            }
        }

        private static object _lockExclamation = new object();
        private static MessageBoxIcon _Exclamation;
        public static MessageBoxIcon Exclamation
        {
            get
            {
                if (_Exclamation == null)
                {
                    lock (_lockExclamation)
                    {
                        if (_Exclamation == null)
                        {
                            // Exclamation and Warning both use the Messagebox_Warning resource.
                            _Exclamation =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Warning);
                        }
                    }
                }

                return _Exclamation;
            }
        }

        private static object _lockWarning = new object();
        private static MessageBoxIcon _Warning;

        public static MessageBoxIcon Warning
        {
            get
            {
                if (_Warning == null)
                {
                    lock (_lockWarning)
                    {
                        if (_Warning == null)
                        {
                            _Warning =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Warning);
                        }
                    }
                }

                return _Warning;
            }
        }

        private static object _lockInformation = new object();
        private static MessageBoxIcon _Information;

        public static MessageBoxIcon Information
        {
            get
            {
                if (_Information == null)
                {
                    lock (_lockInformation)
                    {
                        if (_Information == null)
                        {
                            // Information and Asterisk both use the Messagebox_Info resource.
                            _Information =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Info);
                        }
                    }
                }

                return _Information;
            }
        }

        private static object _lockAsterisk = new object();
        private static MessageBoxIcon _Asterisk;

        public static MessageBoxIcon Asterisk
        {
            get
            {
                if (_Asterisk == null)
                {
                    lock (_lockAsterisk)
                    {
                        if (_Asterisk == null)
                        {
                            _Asterisk =
                                new MessageBoxIcon(Properties.Resources.Messagebox_Info);
                        }
                    }
                }

                return _Asterisk;
            }
        }
    }

    #endregion

}
