/*
 * Shows a message window that reports the user's choice to the MessageDialog set as its
 * DataContext. Mouse presses on btn1–btn3, Enter on the focused button, Escape and each button's
 * configured key all go through btnClick. btnClick calls the matching MessageDialog handler and
 * then closes the window. In auto mode, a timer starts once the DataContext is set and counts down
 * the wait time; when it runs out, the timer applies the default result and closes. Window_Closing
 * calls the default handler if no result was recorded, and it disposes of the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalneVia.WPF;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Selbera.UserControls.Messages
{
    /// <summary>
    /// Interaction logic for formMessageDialog.xaml
    /// </summary>
    public partial class formMessageDialog : System.Windows.Window
    {
        /// <summary>
        /// Created only in auto mode. It ticks on a thread-pool thread, so every UI change it makes
        /// goes through the Dispatcher.
        /// </summary>
        System.Timers.Timer timer;

        /// <summary>
        /// Start of the countdown, set when the DataContext arrives rather than in the constructor.
        /// </summary>
        DateTime _begin;
        TimeSpan _waitTime;
        MessageBoxResult _defaultResult;
        bool _isAuto = false;

        public formMessageDialog(bool isAuto, MessageBoxResult defaultResult, TimeSpan waitTime)
        {
            InitializeComponent();

            btn2.Focus();  // 不设置这个焦点, 无法响应回车事件

            _isAuto = isAuto;
            _defaultResult = defaultResult;
            _waitTime = waitTime;
        }


        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MessageDialog DataContext = (MessageDialog)this.DataContext;


            // The countdown needs both a DataContext and auto mode; without either, the window
            // waits for the user.
            if (DataContext != null && _isAuto)
            {
                _begin = DateTime.Now;

                // Ticks every 666 ms, so the remaining time on screen refreshes somewhat faster
                // than once a second.
                timer = new System.Timers.Timer(666);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                timer.Start();
            }
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            TimeSpan ts = DateTime.Now - _begin;

            if (ts < _waitTime)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    // Example: with a 10 s wait and 3.2 s elapsed, 6.8 s remain and are shown as
                    // 00:00:06, because the format drops fractions of a second.
                    txtTime.Text = string.Format("{0} 后, 自动选择 {1}", 
                        (_waitTime - ts).ToString(@"hh\:mm\:ss"), _defaultResult);
                }));
            }
            else
            {
                // Time is up, so stop ticking, then report the default result through
                // ButtonAuto_Click and close the window on the UI thread.
                timer.Stop();
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    MessageDialog DataContext = (MessageDialog)this.DataContext;
                    DataContext.ButtonAuto_Click(_defaultResult);

                    txtTime.Text = string.Format("已自动选择 {0}", _defaultResult);
                    this.Close();
                }));
            }
        }


        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MessageDialog DataContext = (MessageDialog)this.DataContext;

            // Runs on press, in the tunnelling phase. Presses whose source is not one of the three
            // buttons are ignored.
            if (e.Source == btn1) btnClick(DataContext, 1);
            else if (e.Source == btn2) btnClick(DataContext, 2);
            else if (e.Source == btn3) btnClick(DataContext, 3);
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MessageDialog DataContext = (MessageDialog)this.DataContext;

            // Enter and Escape are tested first, so a ButtonNKey set to either of them never
            // reaches its own branch. Enter with no button focused does nothing.
            if (e.Key == Key.Enter)
            {
                if (btn1.IsFocused) btnClick(DataContext, 1);
                else if (btn2.IsFocused) btnClick(DataContext, 2);
                else if (btn3.IsFocused) btnClick(DataContext, 3);
            }
            else if (e.Key == Key.Escape)
            {
                btnClick(DataContext, 0);
            }
            else if (e.Key == DataContext.Buttons.Button1Key)
            {
                btnClick(DataContext, 1);
            }
            else if (e.Key == DataContext.Buttons.Button2Key)
            {
                btnClick(DataContext, 2);
            }
            else if (e.Key == DataContext.Buttons.Button3Key)
            {
                btnClick(DataContext, 3);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MessageDialog DataContext = (MessageDialog)this.DataContext;
            // A close that left Result at None, such as one from the title bar, still reports
            // through the default handler.
            if (DataContext.Result == Messages.MessageBoxResult.None) DataContext.ButtonDefault_Click();
            // The timer exists only in auto mode, hence the null check.
            if (timer != null) { timer.Stop(); timer.Dispose(); }
        }

        private void btnClick(MessageDialog msg, int index = 0)
        {
            switch (index)
            {
                case 1: msg.Button1_Click(); break;
                case 2: msg.Button2_Click(); break;
                case 3: msg.Button3_Click(); break;
                // Index 0 (Escape) and any value outside 1–3 fall back to ButtonDefault_Click.
                // Every path then closes the window, which runs Window_Closing.
                default: msg.ButtonDefault_Click(); break;
            }
            this.Close();
        }
    }

}
