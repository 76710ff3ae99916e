/*
 * Draws a fan that spins up and down smoothly. When the layout loads, six BladeControl blades are
 * placed at 60-degree steps around a shared pivot, and grid_Fan is given a RotateTransform.
 * Clicking toggles IsRun. RenderUI is this control's IAnimation hook, and each call is throttled
 * by RenderIntervalMilliseconds through the begin timestamp. A frame that passes the throttle
 * moves the per-frame step decay toward AngleSpan while running, or toward zero while stopped, and
 * adds decay to the fan's rotation angle. The cast in RenderUI relies on LayoutRoot_Loaded having
 * already set the RotateTransform.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CalneVia.WPF.Media.Animation;

namespace CalneVia.WPF.Industry
{
    public partial class GeneralFan : UserControl,IAnimation
    {
        /// <summary>
        /// Fraction of AngleSpan added or removed per rendered frame. With the default AngleSpan of
        /// 5 the step is 0.3 degrees, so reaching full speed takes 17 frames, about 0.68 seconds at
        /// the default 40 ms interval.
        /// </summary>
        private const double ADD_DECREASE_PERCENTAGE = 0.06; //增加/减少百分比
        private const double ZERO = 0;

        /// <summary>
        /// Degrees added to the rotation on each rendered frame; it stays between 0 and AngleSpan.
        /// </summary>
        private double decay = 0;
        
    
        /// <summary>
        /// Top speed, in degrees per rendered frame.
        /// </summary>
        public static readonly DependencyProperty AngleSpanProperty = DependencyProperty.Register("AngleSpan",
                                                              typeof(double),
                                                              typeof(GeneralFan),
                                                              new PropertyMetadata(5.0));

        public static readonly DependencyProperty IsRunProperty = DependencyProperty.Register("IsRun",
                                                              typeof(bool),
                                                              typeof(GeneralFan),
                                                              new PropertyMetadata(false));

        /// <summary>
        /// Minimum time between two rendered frames; calls that arrive sooner do nothing.
        /// </summary>
        public static readonly DependencyProperty RenderIntervalMillisecondsProperty = DependencyProperty.Register("RenderIntervalMilliseconds",
                                                              typeof(double),
                                                              typeof(GeneralFan),
                                                              new PropertyMetadata(40.0));


        public GeneralFan()
        {
            InitializeComponent();
        }

        public bool IsRun
        {
            get { return (bool)GetValue(IsRunProperty); }
            set { SetValue(IsRunProperty, value); }
        }

        public double AngleSpan
        {
            get { return (double)GetValue(AngleSpanProperty); }
            set { SetValue(AngleSpanProperty, value); }
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 6; i++)
            {
                var fan = new BladeControl();
                // Pivots each blade on its top-right corner, so all six rotate around the same
                // point.
                fan.RenderTransformOrigin = new Point(1, 0);
                grid_bladeGroup.Children.Add(fan);
                Grid.SetRow(fan, 2);
                Grid.SetColumn(fan, 1);

                // The blades get angles 0, 60, 120, 180, 240 and 300.
                fan.RenderTransform = new RotateTransform() { Angle = i * 60 };
            }

            // Keeps an existing RotateTransform; anything else is replaced so the cast in RenderUI
            // finds a RotateTransform.
            if (grid_Fan.RenderTransform is RotateTransform == false)
                grid_Fan.RenderTransform = new RotateTransform();
        }

        private void LayoutRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsRun = !IsRun;
        }

        public void RenderUI()
        {
            var currentTime = DateTime.Now;

            //在特定的交错渲染限制之前，不需要重绘。
            var move = currentTime - begin;
            // begin starts at DateTime.MinValue, so the first call always passes this check.
            if (move.TotalMilliseconds < RenderIntervalMilliseconds) return;

            begin = DateTime.Now;

            if (IsRun)
            {
                // Ramps up by one step and clamps at AngleSpan, so a step overshooting from 4.8 to
                // 5.1 is cut to 5.
                if (decay < AngleSpan)
                {
                    decay += AngleSpan * ADD_DECREASE_PERCENTAGE;
                    if (decay > AngleSpan) decay = AngleSpan;
                }
            }
            else
            {
                // Once the fan has slowed to zero, the method returns before touching the angle.
                if (decay > ZERO)
                {
                    decay -= AngleSpan * ADD_DECREASE_PERCENTAGE;

                    if (decay < ZERO)
                    {
                        decay = ZERO;
                    }
                }
                else return;
            }

            (grid_Fan.RenderTransform as RotateTransform).Angle += decay;
        }

        /// <summary>
        /// Time of the last rendered frame, shared across RenderUI calls.
        /// </summary>
        DateTime begin = DateTime.MinValue;

        public double RenderIntervalMilliseconds
        {
            get
            {
                return (double)GetValue(RenderIntervalMillisecondsProperty);
            }
            set
            {
                SetValue(RenderIntervalMillisecondsProperty, value);
            }
        }
    }
}
