/*
 * Describes the button sets a message dialog can show. Each instance pairs three slots with a
 * result, a visibility flag, a caption and a shortcut key. The static preset properties build each
 * set once, on first read under its own lock, and hand out that same shared instance afterwards.
 * Slot order matters: MessageDialog maps its first, second and third button handlers to
 * Results[0], [1] and [2], and in every preset a hidden slot holds MessageBoxResult.None. Setters
 * are private, so only this class assigns them, and they raise change notifications through
 * BindableBase for a bound view.
 */
using System.Windows;
using System.Windows.Input;

using MES.WPF.Binding;

using Input = System.Windows.Input;

namespace MES.WPF.Windows
{
    /// <summary>
    /// The only constructor is private, so instances come only from the presets below. Two-button
    /// sets use slots 2 and 3 and leave slot 1 hidden. The single-button OK set uses slot 2 alone,
    /// and the three-button sets show every slot.
    /// </summary>
    public class MessageBoxButton : BindableBase
    {
        /// <summary>
        /// One result per slot, with index 0 to 2 standing for buttons 1 to 3. The constructor
        /// replaces this initial array with the caller's array, which has three entries in each
        /// preset here.
        /// </summary>
        private MessageBoxResult[] _results = new MessageBoxResult[3];
        /// <summary>
        /// The visibility flags line up with Results: in each preset a slot whose flag is false has
        /// None as its result.
        /// </summary>
        private bool _button1Visible;
        private bool _button2Visible;
        private bool _button3Visible;
        private string _button1Text;
        private string _button2Text;
        private string _button3Text;
        /// <summary>
        /// The keys are kept per slot and read by the caption getters as well as the key
        /// properties.
        /// </summary>
        private Key _button1Key;
        private Key _button2Key;
        private Key _button3Key;
        /// <summary>
        /// Stores the passed array reference without copying it. Each preset passes its own new
        /// array literal, so no two presets share one.
        /// </summary>
        private MessageBoxButton(MessageBoxResult[] results)
        {
            this._results = results;
        }
        /// <summary>
        /// Returns the stored array itself, not a copy, so every dialog that uses the same preset
        /// reads the same array.
        /// </summary>
        public MessageBoxResult[] Results
        {
            get
            {
                return _results;
            }
            private set
            {
                this._results = value;
            }
        }
        /// <summary>
        /// False for slot 1 in the OK, two-button and ContinueStop/ContinueQuit presets, whose
        /// Results[0] is None.
        /// </summary>
        public bool Button1Visible
        {
            get
            {
                return _button1Visible;
            }
            private set
            {
                this._button1Visible = value;
                this.OnPropertyChanged("Button1Visible");
            }
        }
        /// <summary>
        /// True in every preset, because slot 2 carries the main answer of each set.
        /// </summary>
        public bool Button2Visible
        {
            get
            {
                return _button2Visible;
            }
            private set
            {
                this._button2Visible = value;
                this.OnPropertyChanged("Button2Visible");
            }
        }
        /// <summary>
        /// False only in the OK preset, whose Results[2] is None.
        /// </summary>
        public bool Button3Visible
        {
            get
            {
                return _button3Visible;
            }
            private set
            {
                this._button3Visible = value;
                this.OnPropertyChanged("Button3Visible");
            }
        }
        /// <summary>
        /// Builds the shown caption from the stored text followed by the key's enum name in
        /// parentheses. For example, OK's slot 2 with Key.O yields its caption plus "(O)". A hidden
        /// slot with empty text and Key.Escape yields "(Escape)".
        /// </summary>
        public string Button1Text
        {
            get
            {
                return string.Format("{0}({1})", _button1Text, _button1Key);
            }
            private set
            {
                this._button1Text = value;
                this.OnPropertyChanged("Button1Text");
            }
        }
        /// <summary>
        /// Same format as Button1Text, using slot 2's text and key.
        /// </summary>
        public string Button2Text
        {
            get
            {
                return string.Format("{0}({1})", _button2Text, _button2Key);
            }
            private set
            {
                this._button2Text = value;
                this.OnPropertyChanged("Button2Text");
            }
        }
        /// <summary>
        /// Same format as Button1Text, using slot 3's text and key. The OK preset's hidden slot 3
        /// gives "(Escape)".
        /// </summary>
        public string Button3Text
        {
            get
            {
                return string.Format("{0}({1})", _button3Text, _button3Key);
            }
            private set
            {
                this._button3Text = value;
                this.OnPropertyChanged("Button3Text");
            }
        }
        /// <summary>
        /// The same key the Button1Text getter prints. Hidden slots in the presets use Key.Escape.
        /// </summary>
        public Key Button1Key
        {
            get
            {
                return _button1Key;
            }
            private set
            {
                this._button1Key = value;
                this.OnPropertyChanged("Button1Key");
            }
        }
        /// <summary>
        /// Slot 2's key, which also appears in Button2Text.
        /// </summary>
        public Key Button2Key
        {
            get
            {
                return _button2Key;
            }
            private set
            {
                this._button2Key = value;
                this.OnPropertyChanged("Button2Key");
            }
        }
        /// <summary>
        /// Slot 3's key, which also appears in Button3Text.
        /// </summary>
        public Key Button3Key
        {
            get
            {
                return _button3Key;
            }
            private set
            {
                this._button3Key = value;
                this.OnPropertyChanged("Button3Key");
            }
        }
        /// <summary>
        /// Backing field for the OK preset; it stays null until OK is first read.
        /// </summary>
        private static MessageBoxButton _Ok;
        /// <summary>
        /// Creates the instance inside the lock on the first read, so concurrent first reads still
        /// produce one instance. The object initializer sets every property before the new object
        /// is stored in _Ok, so a reader gets either null-then-build or the finished preset. Only
        /// slot 2 is shown, with result Ok and key O.
        /// </summary>
        public static MessageBoxButton OK
        {
            get
            {
                lock (_lockOK)
                {
                    if (_Ok == null)
                    {
                        _Ok = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Ok, MessageBoxResult.None })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = false,
                            Button1Key = Key.Escape,
                            Button2Key = Key.O,
                            Button3Key = Key.Escape,
                            Button1Text = "",
                            Button2Text = "确定",
                            Button3Text = "",
                        };
                    }
                }
                return _Ok;
            }
        }
        /// <summary>
        /// Static field initializers run before any static member of the class is used, so this
        /// lock exists before the OK getter locks on it, even though it is declared after the
        /// getter.
        /// </summary>
        private static object _lockOK = new object();
        private static MessageBoxButton _OkCancel;
        /// <summary>
        /// Slots 2 and 3 carry Ok on key O and Cancel on key C. MessageDialog.ButtonDefault_Click
        /// takes the last non-None slot, which here gives Cancel.
        /// </summary>
        public static MessageBoxButton OkCancel
        {
            get
            {
                lock (_lockOKCancel)
                {
                    if (_OkCancel == null)
                    {
                        _OkCancel = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Ok, MessageBoxResult.Cancel })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Escape,
                            Button2Key = Key.O,
                            Button3Key = Key.C,
                            Button1Text = "",
                            Button2Text = "确定",
                            Button3Text = "取消",
                        };
                    }
                }
                return _OkCancel;
            }
        }
        private static object _lockOKCancel = new object();
        private static MessageBoxButton _YesNo;
        /// <summary>
        /// Yes on key Y in slot 2 and No on key N in slot 3. The default handler resolves to No.
        /// </summary>
        public static MessageBoxButton YesNo
        {
            get
            {
                lock (_lockYesNo)
                {
                    if (_YesNo == null)
                    {
                        _YesNo = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Yes, MessageBoxResult.No })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Escape,
                            Button2Key = Key.Y,
                            Button3Key = Key.N,
                            Button1Text = "",
                            Button2Text = "是",
                            Button3Text = "否",
                        };
                    }
                }
                return _YesNo;
            }
        }
        private static object _lockYesNo = new object();
        private static MessageBoxButton _RetryCancel;
        /// <summary>
        /// Retry on key R and Cancel on key C, with slot 1 hidden. The default handler resolves to
        /// Cancel.
        /// </summary>
        public static MessageBoxButton RetryCancel
        {
            get
            {
                lock (_lockRetryCancel)
                {
                    if (_RetryCancel == null)
                    {
                        _RetryCancel = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Retry, MessageBoxResult.Cancel })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Escape,
                            Button2Key = Key.R,
                            Button3Key = Key.C,
                            Button1Text = "",
                            Button2Text = "重试",
                            Button3Text = "取消",
                        };
                    }
                }
                return _RetryCancel;
            }
        }
        private static object _lockRetryCancel = new object();
        private static MessageBoxButton _IgnoreCancel;
        public static MessageBoxButton IgnoreCancel
        {
            get
            {
                lock (_lockIgnoreCancel)
                {
                    if (_IgnoreCancel == null)
                    {
                        _IgnoreCancel = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Ignore, MessageBoxResult.Cancel })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Escape,
                            Button2Key = Key.I,
                            Button3Key = Key.C,
                            Button1Text = "",
                            Button2Text = "忽略",
                            Button3Text = "取消",
                        };
                    }
                }
                return _IgnoreCancel;
            }
        }
        private static object _lockIgnoreCancel = new object();
        private static MessageBoxButton _IgnoreRetryCancel;
        /// <summary>
        /// All three slots are visible: Ignore, Retry and Cancel on keys I, R and C. The default
        /// handler resolves to Cancel.
        /// </summary>
        public static MessageBoxButton IgnoreRetryCancel
        {
            get
            {
                lock (_lockIgnoreRetryCancel)
                {
                    if (_IgnoreRetryCancel == null)
                    {
                        _IgnoreRetryCancel = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.Ignore, MessageBoxResult.Retry, MessageBoxResult.Cancel })
                        {
                            Button1Visible = true,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.I,
                            Button2Key = Key.R,
                            Button3Key = Key.C,
                            Button1Text = "忽略",
                            Button2Text = "重试",
                            Button3Text = "取消",
                        };
                    }
                }
                return _IgnoreRetryCancel;
            }
        }
        private static object _lockIgnoreRetryCancel = new object();
        private static MessageBoxButton _OkRetryCancel;
        /// <summary>
        /// All three slots are visible: Ok, Retry and Cancel on keys O, R and C. Here O belongs to
        /// slot 1, unlike the OK and OkCancel presets, where it belongs to slot 2.
        /// </summary>
        public static MessageBoxButton OkRetryCancel
        {
            get
            {
                lock (_lockOkRetryCancel)
                {
                    if (_OkRetryCancel == null)
                    {
                        _OkRetryCancel = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.Ok, MessageBoxResult.Retry, MessageBoxResult.Cancel })
                        {
                            Button1Visible = true,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.O,
                            Button2Key = Key.R,
                            Button3Key = Key.C,
                            Button1Text = "确定",
                            Button2Text = "重试",
                            Button3Text = "取消",
                        };
                    }
                }
                return _OkRetryCancel;
            }
        }
        private static object _lockOkRetryCancel = new object();
        private static MessageBoxButton _YesNoRetry;
        /// <summary>
        /// Yes, No and Retry on keys Y, N and R. The default handler resolves to Retry, the last
        /// slot, not to No.
        /// </summary>
        public static MessageBoxButton YesNoRetry
        {
            get
            {
                lock (_lockYesNoRetry)
                {
                    if (_YesNoRetry == null)
                    {
                        _YesNoRetry = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Retry })
                        {
                            Button1Visible = true,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Y,
                            Button2Key = Key.N,
                            Button3Key = Key.R,
                            Button1Text = "是",
                            Button2Text = "否",
                            Button3Text = "重试",
                        };
                    }
                }
                return _YesNoRetry;
            }
        }
        private static object _lockYesNoRetry = new object();
        private static MessageBoxButton _ContinueStop;
        /// <summary>
        /// Continue on key C and Stop on key S. Here C means Continue, while in the Cancel presets
        /// C means Cancel. The default handler resolves to Stop.
        /// </summary>
        public static MessageBoxButton ContinueStop
        {
            get
            {
                lock (_lockContinueStop)
                {
                    if (_ContinueStop == null)
                    {
                        _ContinueStop = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Continue, MessageBoxResult.Stop })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Escape,
                            Button2Key = Key.C,
                            Button3Key = Key.S,
                            Button1Text = "",
                            Button2Text = "继续",
                            Button3Text = "停止",
                        };
                    }
                }
                return _ContinueStop;
            }
        }
        private static object _lockContinueStop = new object();
        private static MessageBoxButton _ContinueQuit;
        /// <summary>
        /// Guarded by _lockContinueExit, a lock used by no other preset. Continue is on key C and
        /// Quit on key Q, and the default handler resolves to Quit.
        /// </summary>
        public static MessageBoxButton ContinueQuit
        {
            get
            {
                lock (_lockContinueExit)
                {
                    if (_ContinueQuit == null)
                    {
                        _ContinueQuit = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.None, MessageBoxResult.Continue, MessageBoxResult.Quit })
                        {
                            Button1Visible = false,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.Escape,
                            Button2Key = Key.C,
                            Button3Key = Key.Q,
                            Button1Text = "",
                            Button2Text = "继续",
                            Button3Text = "退出",
                        };
                    }
                }
                return _ContinueQuit;
            }
        }
        private static object _lockContinueExit = new object();
        private static MessageBoxButton _ContinueRetryStop;
        /// <summary>
        /// All three slots are visible: Continue, Retry and Stop on keys C, R and S. The default
        /// handler resolves to Stop.
        /// </summary>
        public static MessageBoxButton ContinueRetryStop
        {
            get
            {
                lock (_lockContinueRetryStop)
                {
                    if (_ContinueRetryStop == null)
                    {
                        _ContinueRetryStop = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.Continue, MessageBoxResult.Retry, MessageBoxResult.Stop })
                        {
                            Button1Visible = true,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.C,
                            Button2Key = Key.R,
                            Button3Key = Key.S,
                            Button1Text = "继续",
                            Button2Text = "重试",
                            Button3Text = "停止",
                        };
                    }
                }
                return _ContinueRetryStop;
            }
        }
        private static object _lockContinueRetryStop = new object();
        private static MessageBoxButton _AbortRetryIgnore;
        /// <summary>
        /// All three slots are visible: Abort, Retry and Ignore on keys A, R and I. The default
        /// handler resolves to Ignore.
        /// </summary>
        public static MessageBoxButton AbortRetryIgnore
        {
            get
            {
                lock (_lockAbortRetryIgnore)
                {
                    if (_AbortRetryIgnore == null)
                    {
                        _AbortRetryIgnore = new MessageBoxButton(new MessageBoxResult[] { MessageBoxResult.Abort, MessageBoxResult.Retry, MessageBoxResult.Ignore})
                        {
                            Button1Visible = true,
                            Button2Visible = true,
                            Button3Visible = true,
                            Button1Key = Key.A,
                            Button2Key = Key.R,
                            Button3Key = Key.I,
                            Button1Text = "中断",
                            Button2Text = "重试",
                            Button3Text = "忽略",
                        };
                    }
                }
                return _AbortRetryIgnore;
            }
        }
        /// <summary>
        /// Each preset has its own lock object, so building one preset never waits on a thread
        /// building another.
        /// </summary>
        private static object _lockAbortRetryIgnore = new object();
    }
}
