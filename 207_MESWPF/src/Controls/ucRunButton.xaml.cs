/*
 * Shows a run or stop glyph and a busy animation. The IsStop dependency property swaps which of
 * stopCanvas and runRegularPolygon is visible. A change of IsEnabled to false shows Grid_Animation
 * and starts the Storyboard_WiteAndRotate storyboard; a change back to true hides it and stops the
 * storyboard. OnInitialized sets the starting visibility that the IsStop callback would otherwise
 * leave unset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MES.WPF.Controls
{
    /// <summary>
    /// ucRunButton.xaml 的交互逻辑
    /// </summary>
    public partial class ucRunButton : UserControl
    {
        #region IsStop

        /// <summary>
        /// 获取或设置一个值，该值指示是否停止动画
        /// </summary>
        public bool IsStop
        {
            get { return (bool)GetValue(IsStopProperty); }
            set { SetValue(IsStopProperty, value); }
        }
        /// <summary>
        /// 依赖属性：IsStop
        /// 备注：获取或设置一个值，该值指示是否停止动画
        /// </summary>
        public static readonly DependencyProperty IsStopProperty =
            DependencyProperty.Register(
            "IsStop",
            typeof(bool),
            typeof(ucRunButton),
            new PropertyMetadata(false, IsStopPropertyChanged));

        /// <summary>
        /// 属性改变事件：IsStop
        /// 备注：获取或设置一个值，该值指示是否停止动画
        /// </summary>
        private static void IsStopPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucRunButton tb = (ucRunButton)sender;
            // The two elements always take opposite visibility, so one glyph shows at a time: true
            // gives stopCanvas, false gives runRegularPolygon, and Hidden keeps each element's
            // layout space.
            tb.stopCanvas.Visibility =(bool)e.NewValue? Visibility.Visible : Visibility.Hidden;
            tb.runRegularPolygon.Visibility = (bool)e.NewValue?  Visibility.Hidden: Visibility.Visible;
        }
        #endregion

        public ucRunButton()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // The IsStop callback does not run for the default false, so this line sets the
            // starting state that matches that default.
            this.stopCanvas.Visibility = Visibility.Hidden;
            base.OnInitialized(e);
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Storyboard story;
            // e.NewValue holds the new IsEnabled value; false means the control has just become
            // disabled.
            if ((bool)e.NewValue == false)
            {
                this.Grid_Animation.Visibility = Visibility.Visible;
                story = (Storyboard)this.FindResource("Storyboard_WiteAndRotate");
                story.Begin();
            }
            else
            {
                this.Grid_Animation.Visibility = Visibility.Hidden;
                story = (Storyboard)this.FindResource("Storyboard_WiteAndRotate");
                story.Stop();
            }
        }
    }
}
