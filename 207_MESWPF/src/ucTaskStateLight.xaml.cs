/*
 * Holds an IsEnable dependency property, true by default, that two rectangle click handlers set:
 * Rectangle_MouseLeftButtonDown sets it to true and Rectangle_MouseLeftButtonDown_1 sets it to
 * false. No change callback is registered, so any visible effect of the value comes from whatever
 * binds to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MES.WPF
{
    /// <summary>
    /// ucTaskStateLight.xaml 的交互逻辑
    /// </summary>
    public partial class ucTaskStateLight : UserControl
    {
        #region IsEnable

        /// <summary>
        /// 获取或设置一个值，该值指示是否可用
        /// </summary>
        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }
        /// <summary>
        /// 依赖属性：IsEnable
        /// 备注：获取或设置一个值，该值指示是否可用
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.Register("IsEnable", typeof(bool), typeof(ucTaskStateLight),new PropertyMetadata(true));


        #endregion

        public ucTaskStateLight()
        {
            InitializeComponent();
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting the value it already holds leaves it unchanged, so repeated clicks on the
            // same rectangle have no further effect.
            this.IsEnable = true;
        }

        private void Rectangle_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.IsEnable = false;
        }
    }
}
