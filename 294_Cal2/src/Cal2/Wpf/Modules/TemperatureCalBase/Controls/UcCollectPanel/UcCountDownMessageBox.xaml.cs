/*
 * Runs a one-second countdown shown through Count and executes FinishedCommand when it reaches
 * zero. Setting IsStartCountDown from false to true copies CountDown into Count and starts a
 * background thread. That thread decrements Count on the UI dispatcher once a second. Setting
 * IsStartCountDown back to false clears IsCanCountDown, which the thread checks before each wait.
 * Each start increments a generation number, so a thread left over from an earlier start stops,
 * skips its command and leaves IsStartCountDown alone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.Windows.Interfaces;
using System.Threading;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    public partial class UcCountDownMessageBox : UserControl, INotifyPropertyChanged
    {
        public UcCountDownMessageBox()
        {
            InitializeComponent();
        }

        private int _Count;
        /// <summary>
        /// Changed only on the UI thread at each start. The worker compares its captured copy
        /// against it to learn that a newer countdown has replaced it.
        /// </summary>
        private int _countDownGeneration;
        public int Count
        {
            get { return this._Count; }
            set
            {
                this._Count = value;
                this.OnPropertyChanged("Count");
            }
        }

        public bool IsStartCountDown
        {
            get { return (bool)GetValue(IsStartCountDownProperty); }
            set { SetValue(IsStartCountDownProperty, value); }
        }
        public static readonly DependencyProperty IsStartCountDownProperty =
            DependencyProperty.Register("IsStartCountDown", typeof(bool), typeof(UcCountDownMessageBox), new PropertyMetadata(false, StartCountDown));

        private static void StartCountDown(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCountDownMessageBox countDownButton = d as UcCountDownMessageBox;
            if (countDownButton == null)
                return;
            // IsCanCountDown mirrors the property's new value, so setting IsStartCountDown to
            // false is how a running countdown is stopped.
            countDownButton.IsCanCountDown = (bool)e.NewValue;

            // Only a false-to-true change starts a thread. A true-to-false change ends here,
            // including the reset the worker performs itself.
            if ((bool)e.OldValue)
                return;

            countDownButton.Count = countDownButton.CountDown;
            int generation = ++countDownButton._countDownGeneration;

            Thread handleThread = new Thread(() =>
            {
                try
                {
                    // The body runs at least once, so a CountDown of 0 or less still waits one
                    // second and leaves Count at -1 or lower before the command runs. With
                    // CountDown 3, Count shows 3, 2, 1, 0 over about three seconds.
                    do
                    {
                        // A stop that happens during the one-second sleep is noticed only here,
                        // after that sleep's decrement has already been applied.
                        if (!countDownButton.IsCanCountDown || generation != Volatile.Read(ref countDownButton._countDownGeneration))
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(1000);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (generation == countDownButton._countDownGeneration)
                                countDownButton.Count--;
                        });
                        
                    } while (countDownButton.Count > 0);

                    // A stopped countdown skips FinishedCommand. An expired one runs it on the UI
                    // thread with a null parameter, provided no newer countdown has started.
                    if (countDownButton.IsCanCountDown)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (generation == countDownButton._countDownGeneration && countDownButton.FinishedCommand != null)
                                countDownButton.FinishedCommand.Execute(null);
                        });
                    }
                }
                finally
                {
                    // IsStartCountDown is reset, even when stopped or on an exception, unless a newer
                    // countdown has started, so the next true value starts a new countdown.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (generation == countDownButton._countDownGeneration)
                            countDownButton.IsStartCountDown = false;
                    });
                }
            });
            // A background thread does not keep the process alive once the application's
            // foreground threads end.
            handleThread.IsBackground = true;
            handleThread.Start();
        }

        /// <summary>
        /// Written by StartCountDown on the UI thread and read by the worker thread.
        /// </summary>
        public bool IsCanCountDown{ get; set; }

        public int CountDown
        {
            get { return (int)GetValue(CountDownProperty); }
            set { SetValue(CountDownProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CountDown.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CountDownProperty =
            DependencyProperty.Register("CountDown", typeof(int), typeof(UcCountDownMessageBox), new PropertyMetadata(0, CountDownChangedCallback));

        private static void CountDownChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCountDownMessageBox uc = d as UcCountDownMessageBox;
            if (uc == null)
                return;
            // Changing CountDown also resets Count. Because the worker loops while Count is above
            // zero, doing this during a running countdown lengthens or shortens it.
            uc.Count = uc.CountDown;
        }

        public IDelegateCommand FinishedCommand
        {
            get { return (IDelegateCommand)GetValue(FinishedCommandProperty); }
            set { SetValue(FinishedCommandProperty, value); }
        }

        // Using a DependencyProperty as the backing store for FinishedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FinishedCommandProperty =
            DependencyProperty.Register("FinishedCommand", typeof(IDelegateCommand), typeof(UcCountDownMessageBox), new PropertyMetadata(null));
        
        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for MessageText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText", typeof(string), typeof(UcCountDownMessageBox), new PropertyMetadata(string.Empty));

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
