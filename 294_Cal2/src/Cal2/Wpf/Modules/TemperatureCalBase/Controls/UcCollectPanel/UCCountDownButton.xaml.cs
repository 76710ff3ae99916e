/*
 * A button control that counts down a set number of seconds, then runs its command by itself.
 * Setting IsStartCountDown from false to true copies CountDown into Count and starts a background
 * thread. That thread sleeps one second at a time and decrements Count on the UI dispatcher until
 * Count is no longer above zero, then executes ButtonCommand. When the thread ends, it resets
 * IsStartCountDown to false so a later true can start a new run. Each run takes a new
 * _CountDownGeneration value, and a thread stops acting once a newer run has begun. IsCanCountDown
 * mirrors IsStartCountDown and is polled by the thread, which is how a run is cancelled.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    /// <summary>
    /// 自定义倒计时按钮，等待倒计时结束后按钮自动执行
    /// </summary>
    public partial class UcCountDownButton : UserControl, INotifyPropertyChanged
    {
        #region 依赖属性
        /// <summary>
        /// 是否开始倒计时
        /// </summary>
        public static readonly DependencyProperty IsStartCountDownProperty = DependencyProperty.Register(
                                                                              "IsStartCountDown",
                                                                               typeof(bool),
                                                                               typeof(UcCountDownButton),
                                                                               new PropertyMetadata(false, new PropertyChangedCallback(StartCountDown)));
        /// <summary>
        /// 倒计时秒数
        /// </summary>
        public static readonly DependencyProperty CountDownProperty = DependencyProperty.Register(
                                                                        "CountDown",
                                                                        typeof(int),
                                                                        typeof(UcCountDownButton),
                                                                        new PropertyMetadata(0, new PropertyChangedCallback(CountDownChangedCallback)));
        /// <summary>
        /// 需要在倒计时结束后自动执行的命令
        /// </summary>
        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register(
                                                                        "ButtonCommand",
                                                                        typeof(IDelegateCommand),
                                                                        typeof(UcCountDownButton),
                                                                        new PropertyMetadata());
        /// <summary>
        /// 按钮的显示文本
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(
                                                                        "ButtonText",
                                                                        typeof(string),
                                                                        typeof(UcCountDownButton),
                                                                        new PropertyMetadata(string.Empty));
        /// <summary>
        /// 按钮的呈现画刷
        /// </summary>
        public static readonly DependencyProperty ButtonVisualProperty = DependencyProperty.Register(
                                                                        "ButtonVisual",
                                                                        typeof(Visual),
                                                                        typeof(UcCountDownButton),
                                                                        new PropertyMetadata());
        #endregion

        #region 依赖属性对应的属性
        /// <summary>
        /// Setting this to true starts a run, and setting it to false cancels a run in progress
        /// through IsCanCountDown.
        /// </summary>
        public bool IsStartCountDown
        {
            get { return (bool)this.GetValue(UcCountDownButton.IsStartCountDownProperty); }
            set { this.SetValue(UcCountDownButton.IsStartCountDownProperty, value); }
        }
        /// <summary>
        /// Written on the UI thread by StartCountDown and read by the worker thread on each loop
        /// and before the command runs.
        /// </summary>
        public bool IsCanCountDown { get; set; }
        public int CountDown
        {
            get { return (int)this.GetValue(UcCountDownButton.CountDownProperty); }
            set { this.SetValue(UcCountDownButton.CountDownProperty, value); }
        }
        /// <summary>
        /// 倒计时
        /// </summary>
        private int _Count;
        /// <summary>
        /// Incremented each time a countdown starts; a thread only acts while it still holds the latest value.
        /// </summary>
        private volatile int _CountDownGeneration;
        /// <summary>
        /// This is the remaining count that is displayed. It is changed only on the dispatcher,
        /// because its setter raises PropertyChanged.
        /// </summary>
        public int Count
        {
            get { return _Count; }
            set { _Count = value; OnPropertyChanged("Count"); } 
        }
        public IDelegateCommand ButtonCommand
        {
            get { return (IDelegateCommand)this.GetValue(UcCountDownButton.ButtonCommandProperty); }
            set { this.SetValue(UcCountDownButton.ButtonCommandProperty, value); }
        }
        public string ButtonText
        {
            get { return (string)this.GetValue(UcCountDownButton.ButtonTextProperty); }
            set { this.SetValue(UcCountDownButton.ButtonTextProperty, value); }
        }
        public Visual ButtonVisual
        {
            get { return (Visual)this.GetValue(UcCountDownButton.ButtonVisualProperty); }
            set { this.SetValue(UcCountDownButton.ButtonVisualProperty, value); }
        }
        #endregion

        #region 回调函数
        /// <summary>
        /// Only a change from false to true starts a thread. A change from true to false only
        /// clears IsCanCountDown and returns at the OldValue check, so the running thread sees the
        /// flag and stops.
        /// </summary>
        private static void StartCountDown(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCountDownButton mUcCountDownButton = d as UcCountDownButton;
            if (mUcCountDownButton == null) return;
            mUcCountDownButton.IsCanCountDown = (bool)e.NewValue;
            if ((bool)e.OldValue) return;
            // Each new run restarts from the full CountDown value.
            mUcCountDownButton.Count = mUcCountDownButton.CountDown;
            // Increasing the generation makes any thread still running from an earlier start stop
            // acting. Its decrements, its command call and its reset of IsStartCountDown are all
            // skipped.
            int generation = ++mUcCountDownButton._CountDownGeneration;
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    do
                    {
                        // Cancellation and a newer generation are checked before each one-second
                        // sleep. A cancel can therefore take up to one second to stop the loop.
                        if (!mUcCountDownButton.IsCanCountDown || generation != mUcCountDownButton._CountDownGeneration) { break; }
                        // Because this is a do-while loop, at least one tick always happens. With
                        // CountDown 3, Count goes 3, 2, 1, 0 over about 3 seconds. With CountDown
                        // 0, the thread sleeps one second, Count becomes -1, and the command still
                        // runs.
                        Thread.Sleep(1000);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                       {
                           if (generation == mUcCountDownButton._CountDownGeneration) mUcCountDownButton.Count--;
                       }));
                    }
                    while (mUcCountDownButton.Count > 0);
                    if (mUcCountDownButton.IsCanCountDown)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                       {
                           // The flag and the generation are checked again on the dispatcher,
                           // because either can change between the check above and this point.
                           if (mUcCountDownButton.IsCanCountDown && generation == mUcCountDownButton._CountDownGeneration) mUcCountDownButton.ButtonCommand.Execute(null);
                       }));
                    }
                }
                finally
                {
                    // The finally block resets IsStartCountDown even if an exception is thrown, so
                    // the control can be started again. The generation test keeps an older thread
                    // from cancelling a newer run.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (generation == mUcCountDownButton._CountDownGeneration) mUcCountDownButton.IsStartCountDown = false;
                    }));
                }
            }));
            // A background thread does not keep the process alive after the application shuts
            // down.
            th.IsBackground = true;
            th.Start();
        }
        /// <summary>
        /// A new CountDown resets Count at once, even during a run. A running loop then continues
        /// down from that new value.
        /// </summary>
        private static void CountDownChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCountDownButton mUcCountDownButton = d as UcCountDownButton;
            if (mUcCountDownButton == null) return;
            mUcCountDownButton.Count = mUcCountDownButton.CountDown;

        }
        #endregion
        public UcCountDownButton()
        {
            this.InitializeComponent();

        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name, and does nothing when no handler is
        /// attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
