/*
 * Holds the display state of one temperature measuring point: a name, the latest reading, a
 * rolling batch of up to four readings, and a colour that blinks while the point is active.
 * StartTwinkle starts a 500 ms timer whose Elapsed handler Twinkle flips Colour between red and
 * white, and CloseTwinkle stops the timer and restores blue. Setting Temperature both updates the
 * bound value and appends it to TemperatureList, which is emptied when a fifth reading arrives.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest
{
    public class TemperatureTestPointBase : SimpleViewModel
    {
        #region EventHandler信息
        public delegate void TemperatureChangedEventHandler(object sender, EventArgs e);
        #endregion EventHandler信息

        public string name;

        #region OPoint状态信息
        private const int TwinkleInterval = 500; //一次余晃的毫秒数 （频率 1/interval 赫兹）
        private const int DetectionTimes = 4;//每次采集的温度数量
        private System.Windows.Media.Brush PointDefaultBrush = System.Windows.Media.Brushes.Blue;
        private System.Windows.Media.Brush PointRemindBrush = System.Windows.Media.Brushes.Red;
        private System.Windows.Media.Brush PointRemindIntervalBrush = System.Windows.Media.Brushes.White;
        private System.Windows.Media.Brush _Colour;
        /// <summary>
        /// A System.Timers.Timer without a synchronizing object raises Elapsed on a thread-pool
        /// thread, so Twinkle changes Colour off the UI thread.
        /// </summary>
        private Timer aTimer = new System.Timers.Timer();
        #endregion OPoint状态信息

        #region binding properties
        private string _Temperature = string.Empty;
        private ObservableCollection<string> _Temperaturelist = new ObservableCollection<string>();
        #endregion

        #region binding properties

        public TemperatureTestPointBase(string _name)
        {
            name = _name;
            this.Name = _name;
            aTimer.Elapsed += new ElapsedEventHandler(Twinkle);
            aTimer.Interval = TwinkleInterval;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>数据绑定 显示的温度数据</summary>
        public string Temperature
        {
            get
            {
                return _Temperature;
            }
            set
            {
                // The check runs before adding, so the list holds 1 to 4 readings: after a, b, c,
                // d it holds four, and setting e clears it and leaves only e. A reading is
                // appended on every set, even when it equals the previous one.
                if (TemperatureList.Count == DetectionTimes)
                {
                    TemperatureList.Clear();
                }
                base.SetPropertyValue<string>(ref _Temperature, value, () => Temperature);                
                TemperatureList.Add(_Temperature);
            }
        }

        /// <summary>数据绑定 显示的温度数据列表</summary>
        public ObservableCollection<string> TemperatureList
        {
            get
            {
                return _Temperaturelist;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref _Temperaturelist, value, () => TemperatureList);
            }
        }
        #endregion binding properties

        /// <summary>OPoint点余晃</summary>
        public void Twinkle(object source, ElapsedEventArgs e)
        {
            // Any colour other than red, including the blue default, becomes red, so each 500 ms
            // tick alternates red and white, giving one full blink per second.
            if (Colour == PointRemindBrush)
            {
                Colour = PointRemindIntervalBrush;
            }
            else
            {
                Colour = PointRemindBrush;
            }
        }

        /// <summary>数据绑定 点颜色</summary>
        public virtual System.Windows.Media.Brush Colour
        {
            get
            {
                // Falls back to blue on first read, so a point never started shows blue without
                // any setter call.
                if (_Colour == null)
                {
                    _Colour = PointDefaultBrush;
                }
                return _Colour;
            }
            set
            {
                base.SetPropertyValue<System.Windows.Media.Brush>(ref _Colour, value, () => Colour);
            }
        }

        /// <summary>开始余晃</summary>
        public void StartTwinkle()
        {
            // Red is set at once so the point changes immediately; the first tick 500 ms later
            // turns it white.
            Colour = PointRemindBrush;
            aTimer.Start();
        }

        /// <summary>关闭余晃</summary>
        public void CloseTwinkle()
        {
            // The timer is stopped before blue is restored so later ticks do not flip the colour
            // back to red.
            aTimer.Stop();
            Colour = PointDefaultBrush;
        }
    }
}
