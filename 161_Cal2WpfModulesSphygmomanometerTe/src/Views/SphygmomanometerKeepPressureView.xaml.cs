/*
 * Shows a countdown window that closes itself when the count reaches zero or its button is
 * pressed. The caller sets countSecond; on load, a one-second DispatcherTimer displays and
 * decrements it, and closing clears IsKeepPressure so the caller can see that the hold ended.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.SphygmomanometerTestProgram.Views
{
    /// <summary>
    /// Interaction logic for SphygmomanometerKeepPressureView.xaml
    /// </summary>   
    public partial class SphygmomanometerKeepPressureView : Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Seconds left to show. With 3, the ticks display 3, 2 and 1, and the fourth tick closes
        /// the window, about four seconds after load.
        /// </summary>
        public double countSecond = 0;
        public bool IsKeepPressure;
        public SphygmomanometerKeepPressureView()
        {
            InitializeComponent();
            IsKeepPressure = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherTimer disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(disTimer_Tick);
            // Stops the timer once the window has closed, so that later ticks do not call Close
            // again.
            this.Closed += (s, args) => disTimer.Stop();
            disTimer.Start();
        }


        private void disTimer_Tick(object sender, EventArgs e)
        {            
            if (countSecond == 0)
            {
                this.Close();
            }
            else
            {
                //time ticks
                if (lblSecond.Dispatcher.CheckAccess())
                {
                     lblSecond.Content = countSecond.ToString();                         
                }
                else
                {
                    this.lblSecond.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                    {                        
                        lblSecond.Content = countSecond.ToString();
                       
                    }));
                }    
                countSecond--;
            }

        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on any close, so IsKeepPressure becomes false whether the countdown ran out or
            // the button was pressed.
            IsKeepPressure = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
