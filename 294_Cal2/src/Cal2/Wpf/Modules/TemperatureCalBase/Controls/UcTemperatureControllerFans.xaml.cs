/*
 * Turns two boolean flags into a fan graphic: it swaps the image between a normal icon and an
 * alarm icon, and it spins or stops a rotate transform. Both dependency properties share one
 * change callback. That callback rereads both current values whenever either one changes, so the
 * icon and the spin always match the pair together. Starting and stopping the animation are queued
 * on the control's dispatcher rather than run inline, so they take effect after the callback
 * returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcTemperatureControllerFans.xaml
    /// </summary>
    public partial class UcTemperatureControllerFans : UserControl
    {
        public static readonly System.Windows.DependencyProperty StartProperty
          = DependencyProperty.Register("Start",
                                      typeof(bool),
                                      typeof(UcTemperatureControllerFans),
                                      new PropertyMetadata(false, OnStartPropertyChanged));

        /// <summary>
        /// Shares Start's callback. Raising or clearing an alarm while the fan runs rebuilds the
        /// icon and also restarts the rotation from 0 degrees.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsAlarmingProperty
          = DependencyProperty.Register("IsAlarming",
                                      typeof(bool),
                                      typeof(UcTemperatureControllerFans),
                                      new PropertyMetadata(false, OnStartPropertyChanged));

        public UcTemperatureControllerFans()
        {
            InitializeComponent();
        }

        public bool Start
        {
            get { return (bool)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public bool IsAlarming
        {
            get { return (bool)GetValue(IsAlarmingProperty); }
            set { SetValue(IsAlarmingProperty, value); }
        }

        private static void OnStartPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            UcTemperatureControllerFans uc = d as UcTemperatureControllerFans;

            //是否报警
            object objIsAlarming = d.GetValue(IsAlarmingProperty);
            // If the read gives null, the alarm state stays false.
            bool isAlarming = false;
            if (objIsAlarming != null) isAlarming = (bool)objIsAlarming;

            bool isStart = (bool)d.GetValue(StartProperty);

            //设置风扇的图标
            uc.img.Source = isAlarming ? new BitmapImage(new Uri("/Cal2;component/Images/FanAlarm.png", UriKind.RelativeOrAbsolute)) : new BitmapImage(new Uri("/Cal2;component/Images/Fan.png", UriKind.RelativeOrAbsolute));

            if (isStart)
            {
                //开始动画
                uc.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The fan makes one full turn every 3 seconds. Each rerun of the callback with
                    // Start true starts again at 0, so the visible angle jumps back.
                    DoubleAnimation da = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(3)));
                    da.RepeatBehavior = RepeatBehavior.Forever;//循环播放
                    uc.rtf.BeginAnimation(RotateTransform.AngleProperty, da);
                }));
            }
            else
            {
                //停止动画
                uc.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Passing null removes the animation, so the angle goes back to its base value
                    // instead of freezing where it was.
                    uc.rtf.BeginAnimation(RotateTransform.AngleProperty, null);
                }));
            }
        }


    }
}
