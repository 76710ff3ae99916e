/*
 * Shows a valve that plays the Storyboard_Open or Storyboard_Close resource each time IsOpen
 * changes value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Selbera.UserControls.Models
{
    /// <summary>
    /// 风门阀
    /// </summary>
    public partial class ucValve : UserControl
    {
        public ucValve()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 是否打开
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(ucValve), new PropertyMetadata(true, IsOpenPropertyChanged));

        /// <summary>
        /// 是否打开
        /// </summary>
        private static void IsOpenPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucValve valve = (ucValve)sender;
            valve.IsOpenChanged((bool)e.NewValue);
        }

        /// <summary>
        /// 是否打开
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// 开关状态改变
        /// </summary>
        /// <param name="isOpen"></param>
        private void IsOpenChanged(bool isOpen)
        {
            string storyboard = null;
            if (isOpen)
                storyboard = "Storyboard_Open";
            else
                storyboard = "Storyboard_Close";

            // FindResource throws if the chosen key is not in the control's resources. A
            // storyboard that is already running starts again from the beginning when Begin is
            // called.
            Storyboard sb = (Storyboard)this.FindResource(storyboard);
            sb.Begin();
        }
    }
}
