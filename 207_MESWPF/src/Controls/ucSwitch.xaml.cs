/*
 * Draws a two-state switch whose state lives in the IsOn dependency property, which is true by
 * default. A mouse press on the control flips IsOn. The change callback then moves GridSwitch to
 * column 0 for on or column 1 for off, shows RecOn or RecOff, and copies TextOn or TextOff into
 * TextOnOff. The Loaded handler applies the optional BrushOn and BrushOff fills and then repeats
 * the same layout, because the callback does not run for a default value that was never changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MES.WPF.Controls
{
    /// <summary>
    /// ucSwitch.xaml 的交互逻辑
    /// </summary>
    public partial class ucSwitch : UserControl
    {
        #region TextOn

        /// <summary>
        /// 获取或设置文本的值
        /// </summary>
        public string TextOn
        {
            get { return (string)GetValue(TextOnProperty); }
            set { SetValue(TextOnProperty, value); }
        }
        /// <summary>
        /// 依赖属性：TextOn
        /// 备注：获取或设置文本的值
        /// </summary>
        public static readonly DependencyProperty TextOnProperty =
            DependencyProperty.Register("TextOn", typeof(string), typeof(ucSwitch),new PropertyMetadata("On"));

        #endregion

        #region BrushOn

        /// <summary>
        /// 获取或设置打开的画刷
        /// </summary>
        public Brush BrushOn
        {
            get { return (Brush)GetValue(BrushOnProperty); }
            set { SetValue(BrushOnProperty, value); }
        }
        /// <summary>
        /// 依赖属性：BrushOn
        /// 备注：获取或设置打开的画刷
        /// </summary>
        public static readonly DependencyProperty BrushOnProperty =
            DependencyProperty.Register("BrushOn", typeof(System.Windows.Media.Brush), typeof(ucSwitch));

        #endregion

        #region TextOff

        /// <summary>
        /// 获取或设置关闭值
        /// </summary>
        public string TextOff
        {
            get { return (string)GetValue(TextOffProperty); }
            set { SetValue(TextOffProperty, value); }
        }
        /// <summary>
        /// 依赖属性：TextOff
        /// 备注：获取或设置关闭值
        /// </summary>
        public static readonly DependencyProperty TextOffProperty =
            DependencyProperty.Register("TextOff", typeof(string), typeof(ucSwitch),new PropertyMetadata("Off"));

        #endregion

        #region BrushOff

        /// <summary>
        /// 获取或设置关闭画刷
        /// </summary>
        public Brush BrushOff
        {
            get { return (Brush)GetValue(BrushOffProperty); }
            set { SetValue(BrushOffProperty, value); }
        }
        /// <summary>
        /// 依赖属性：BrushOff
        /// 备注：获取或设置关闭画刷
        /// </summary>
        public static readonly DependencyProperty BrushOffProperty =
            DependencyProperty.Register("BrushOff", typeof(System.Windows.Media.Brush), typeof(ucSwitch));

        #endregion

        #region IsOn

        /// <summary>
        /// 获取或设置一个值，该值指示打开还是关闭开关
        /// </summary>
        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }
        /// <summary>
        /// 依赖属性：IsOn
        /// 备注：获取或设置一个值，该值指示打开还是关闭开关
        /// </summary>
        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.Register(
            "IsOn",
            typeof(bool),
            typeof(ucSwitch),
            new PropertyMetadata(true, IsOnPropertyChanged));

        /// <summary>
        /// 属性改变事件：IsOn
        /// 备注：获取或设置一个值，该值指示打开还是关闭开关
        /// </summary>
        private static void IsOnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered on ucSwitch, so only ucSwitch
            // instances raise this callback.
            ucSwitch tb = (ucSwitch)d;
            // True puts GridSwitch in column 0 with RecOn showing, and false puts it in column 1
            // with RecOff showing. The caption is read from TextOn or TextOff at this moment, so
            // changing either text later does not update TextOnOff until the next toggle or
            // Loaded.
            if ((bool)e.NewValue == true)
            {
                Grid.SetColumn(tb.GridSwitch, 0);
                tb.RecOn.Visibility = Visibility.Visible;
                tb.RecOff.Visibility = Visibility.Hidden;
                tb.TextOnOff.Text = tb.TextOn;
            }
            else
            {
                Grid.SetColumn(tb.GridSwitch, 1);
                tb.RecOn.Visibility = Visibility.Hidden;
                tb.RecOff.Visibility = Visibility.Visible;
                tb.TextOnOff.Text = tb.TextOff;
            } 
        }
        #endregion

        public ucSwitch()
        {
            InitializeComponent();
        }

        private void ucSwitch1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Setting through the property wrapper calls SetValue, so IsOnPropertyChanged runs and
            // redraws the switch; each press flips the state once.
            this.IsOn = !this.IsOn;
        }

        private void ucSwitch1_Loaded(object sender, RoutedEventArgs e)
        {
            // BrushOn and BrushOff have no default value, so null means the fill from the markup
            // stays. The brushes are read only here, so setting them after the control has loaded
            // changes nothing on screen.
            if (this.BrushOn != null)
            {
                this.RecOn.Fill = this.BrushOn;
            }

            if (this.BrushOff != null)
            {
                this.RecOff.Fill = this.BrushOff;
            }

            // Repeats the callback's layout for the current IsOn, since with the default true the
            // callback never ran; a switch left at its default shows RecOn in column 0 with the
            // text "On".
            if (this.IsOn == true)
            {
                Grid.SetColumn(this.GridSwitch, 0);
                this.RecOn.Visibility = Visibility.Visible;
                this.RecOff.Visibility = Visibility.Hidden;
                this.TextOnOff.Text = this.TextOn;
            }
            else
            {
                Grid.SetColumn(this.GridSwitch, 1);
                this.RecOn.Visibility = Visibility.Hidden;
                this.RecOff.Visibility = Visibility.Visible;
                this.TextOnOff.Text = this.TextOff;
            }
        }
    }
}
