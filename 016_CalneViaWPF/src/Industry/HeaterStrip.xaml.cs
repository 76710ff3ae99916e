/*
 * A WPF user control that draws a heater strip with a flame particle effect along its top. The
 * constructor starts the particles and positions their emitter, and the size handler repositions
 * it. IsRun shows or hides the particles, and RenderUI, called from outside, advances them at most
 * once per RenderIntervalMilliseconds, tracked through the begin timestamp.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalneVia.WPF.Media.Animation;

namespace CalneVia.WPF.Industry {
    /// <summary>
    /// 加热带，带顶部火焰效果。
    /// </summary>
    public partial class HeaterStrip : UserControl, IAnimation {
        /// <summary>
        /// 加热带，带顶部火焰效果。
        /// </summary>
        public HeaterStrip() {
            InitializeComponent();
            particleControl1.FireParticle();
            // The size handler is called directly with null arguments so the emitter is placed
            // before any real resize; it reads neither argument.
            LayoutRoot_SizeChanged(null, null);
        }

        /// <summary>
        /// Starting at MinValue makes the first RenderUI call pass the interval check.
        /// </summary>
        private DateTime begin = DateTime.MinValue;

        private void LayoutRoot_SizeChanged(object sender, SizeChangedEventArgs e) {

            double y = 0;
            double x = 0;

            // Before layout, ActualHeight is 0, so the declared Height is used instead.
            if (!double.IsNaN(this.ActualHeight) && this.ActualHeight != 0) {
                y = this.ActualHeight - path_Strip.Margin.Bottom;
            }
            else {
                y = this.Height - path_Strip.Margin.Bottom;
            }

            if (!double.IsNaN(this.ActualWidth) && this.ActualWidth != 0) {
                x = this.ActualWidth / 2;
            }
            else {
                x = this.Width / 2;
            }
            // For example, ActualHeight 100 with a bottom margin of 10 gives y = 90 and OffsetY =
            // 70, and ActualWidth 200 gives x = 100 and OffsetX = 80, which is 40% of the width.
            particleControl1.OffsetY = y - 20;
            particleControl1.OffsetX = x * 0.8;

        }

        /// <summary>
        /// 表示是否运行火焰效果。
        /// </summary>
        public bool IsRun {
            get { return (bool)GetValue(IsRunProperty); }
            set { SetValue(IsRunProperty, value); }
        }

        /// <summary>
        /// 渲染UI时间间隔（毫秒）。
        /// </summary>
        public double RenderIntervalMilliseconds {
            get { return (double)GetValue(RenderIntervalMillisecondsProperty); }
            set { SetValue(RenderIntervalMillisecondsProperty, value); }
        }

        /// <summary>
        /// 表示是否运行火焰效果。
        /// </summary>
        public static readonly DependencyProperty IsRunProperty =
            DependencyProperty.Register("IsRun", typeof(bool), typeof(HeaterStrip), new PropertyMetadata(false, IsRunPropertyPropertyChanged));

        /// <summary>
        /// 渲染UI时间间隔（毫秒）。
        /// </summary>
        public static readonly DependencyProperty RenderIntervalMillisecondsProperty =
            DependencyProperty.Register("RenderIntervalMilliseconds", typeof(double), typeof(HeaterStrip), new PropertyMetadata(60.0));

        /// <summary>
        /// 渲染UI。
        /// </summary>
        public void RenderUI() {
            if (!IsRun) return;
            TimeSpan sp = DateTime.Now - begin;
            // With the default of 60, a call made 40 ms after the last render returns without
            // drawing.
            if (sp.TotalMilliseconds < RenderIntervalMilliseconds) return;
            // The timestamp resets only when a frame is drawn, not on skipped calls.
            begin = DateTime.Now;
            particleControl1.RenderParticles();
        }

        private static void IsRunPropertyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
            HeaterStrip control = (HeaterStrip)sender;
            // Hidden, unlike Collapsed, keeps the particle control's layout space.
            control.particleControl1.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
        }

    }


    /// <summary>
    /// A plain mutable holder for three coordinates.
    /// </summary>
    class Point3D {
        public Point3D(double x, double y, double z) {
            X = x;
            Y = y;
            Z = z;
        }

        public double X;
        public double Y;
        public double Z;

    }



}
