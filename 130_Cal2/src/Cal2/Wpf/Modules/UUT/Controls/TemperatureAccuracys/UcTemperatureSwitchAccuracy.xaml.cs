/*
 * Backs a switch-accuracy user control that keeps the cboCustomTolerance combo box open only while
 * the mouse is over it. It exposes two dependency properties, a UUT object and a ViewModel
 * context, for a parent view to bind. Neither has a default value or a change callback, so both
 * read as null until set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel;
using Selbera.Domain;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.UUT.Controls.TemperatureAccuracys
{
    /// <summary>
    /// 继承等级
    /// </summary>
    public partial class UcTemperatureSwitchAccuracy : UserControl
    {
        public UcTemperatureSwitchAccuracy()
        {
            InitializeComponent();
        }
        #region 事件

        /// <summary>
        /// 鼠标进入时展开等级下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboCustomTolerance_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Opening on hover shows the list without a click; MouseLeave closes it again.
            this.cboCustomTolerance.IsDropDownOpen = true;
        }

        /// <summary>
        /// 鼠标离开位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboCustomTolerance_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.cboCustomTolerance.IsDropDownOpen = false;

            // Redraws the combo box after its drop-down has closed.
            this.cboCustomTolerance.InvalidateVisual();
        }
        #endregion
          
        #region props
        /// <summary>
        /// DUT
        /// </summary>
        public Cal2.DomainModel.UUT UUT
        {
            get
            {
                return (Cal2.DomainModel.UUT)GetValue(UUTProperty);
            }
            set
            {
                SetValue(UUTProperty, value);
            }
        }


        /// <summary>
        /// 传入VM上下文
        /// </summary>
        public ViewModel ContextDP
        {
            get
            {
                return (ViewModel)GetValue(ContextDPProperty);
            }
            set
            {
                SetValue(ContextDPProperty, value);
            }
        }
        #endregion
        #region dependence properties

        /// <summary>
        /// Registered without a default or a callback; the owner type limits the property to this
        /// control.
        /// </summary>
        public static readonly DependencyProperty UUTProperty = DependencyProperty.Register(
            "UUT", typeof(Cal2.DomainModel.UUT), typeof(UcTemperatureSwitchAccuracy), new PropertyMetadata());

        public static readonly DependencyProperty ContextDPProperty = DependencyProperty.Register(
            "ContextDP", typeof(ViewModel), typeof(UcTemperatureSwitchAccuracy), new PropertyMetadata());
        #endregion

    }
}
