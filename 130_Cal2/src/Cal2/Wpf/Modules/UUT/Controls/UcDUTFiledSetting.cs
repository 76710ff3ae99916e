/*
 * Backs a per-field setting control that decides whether a field is shown. It combines seven
 * boolean dependency properties with one command, and every boolean defaults to false. The
 * constructor wires SetDisplayStateCommand to SetDisplayState. That method and the two click
 * handlers keep the same rules: a necessary field is made visible, and a field is hidden when
 * EnableUseFiled is on and UseFiledState is off. EnableNecessary, DefaultUseFiled and FixState are
 * only exposed for binding; the handlers here never read them.
 */
using System;
 
 
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

 

namespace Cal2.Wpf.Modules.UUT.Controls
{
    /// <summary>
    /// 单个必填的DUT文件夹控制器
    /// </summary>
    public partial class UcDUTFiledSetting : UserControl
    {
        public UcDUTFiledSetting()
        {
            InitializeComponent();
            // Assigned as a local value right after InitializeComponent, so the command is
            // available as soon as the control exists. The registered default for this property is
            // null.
            SetDisplayStateCommand = new DelegateCommand(SetDisplayState);
        }


        /// <summary>
        /// 标识文件夹显示状态
        /// </summary>
        public static readonly DependencyProperty InDisplayStateProperty = DependencyProperty.Register("InDisplayState", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));
        /// <summary>
        /// 标识文件夹是否必填
        /// </summary>
        public static readonly DependencyProperty IsNecessaryProperty = DependencyProperty.Register("IsNecessary", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));
        /// <summary>
        /// 标识是否启用必填设置
        /// </summary>
        public static readonly DependencyProperty EnableNecessaryProperty = DependencyProperty.Register("EnableNecessary", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));
        /// <summary>
        /// 标识是否启用使用文件夹的设置
        /// </summary>
        public static readonly DependencyProperty EnableUseFiledProperty = DependencyProperty.Register("EnableUseFiled", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));
        /// <summary>
        /// 标识文件夹在属性界面是否使用 
        /// </summary>
        public static readonly DependencyProperty UseFiledStateProperty = DependencyProperty.Register("UseFiledState", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));
        /// <summary>
        /// 标识文件夹默认行为
        /// </summary>
        public static readonly DependencyProperty DefaultUseFiledProperty = DependencyProperty.Register("DefaultUseFiled", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));

        /// <summary>
        /// 标识文件夹固定设置
        /// </summary>
        public static readonly DependencyProperty FixStateProperty = DependencyProperty.Register("FixState", typeof(bool), typeof(UcDUTFiledSetting), new PropertyMetadata(false));
        /// <summary>
        /// 标识文件夹相关命令
        /// </summary>
        public static readonly DependencyProperty SetDisplayStateCommandProperty = DependencyProperty.Register("SetDisplayStateCommand", typeof(IDelegateCommand), typeof(UcDUTFiledSetting), new PropertyMetadata(null));


        /// <summary>
        /// 显示状态
        /// </summary>
        public bool InDisplayState
        {
            // The bool cast assumes the property holds a bool; the metadata default is false, so
            // the value can be read before it is set.
            get
            {
                return (bool)GetValue(InDisplayStateProperty);
            }
            set
            {
                SetValue(InDisplayStateProperty, value);
            }
        }


        /// <summary>
        /// 必填
        /// </summary>
        public bool IsNecessary
        {
            get
            {
                return (bool)GetValue(IsNecessaryProperty);

            }
            set
            {
                SetValue(IsNecessaryProperty, value);
            }
        }
        /// <summary>
        /// 启用必填设置
        /// </summary>
        public bool EnableNecessary
        {
            get
            {
                return (bool)GetValue(EnableNecessaryProperty);
            }
            set
            {
                SetValue(EnableNecessaryProperty, value);
            }
        }
        /// <summary>
        /// 启用使用文件夹设置
        /// </summary>
        public bool EnableUseFiled
        {
            get
            {
                return (bool)GetValue(EnableUseFiledProperty);
            }
            set
            {
                SetValue(EnableUseFiledProperty, value);
            }

        }
        /// <summary>
        /// 使用文件夹
        /// </summary>
        public bool UseFiledState
        {

            get
            {
                return (bool)GetValue(UseFiledStateProperty);
            }
            set
            {
                SetValue(UseFiledStateProperty, value);
            }
        }
        /// <summary>
        /// 文件夹默认行为
        /// </summary>
        public bool DefaultUseFiled
        {
            get
            {
                return (bool)GetValue(DefaultUseFiledProperty);
            }
            set
            {
                SetValue(DefaultUseFiledProperty, value);
            }
        }
        /// <summary>
        /// 文件夹固定设置
        /// </summary>
        public bool FixState
        {
            get
            {
                return (bool)GetValue(FixStateProperty);
            }
            set
            {
                SetValue(FixStateProperty, value);
            }
        }
        /// <summary>
        /// 文件夹相关命令接口
        /// </summary>
        public IDelegateCommand SetDisplayStateCommand
        {
            get
            {
                return (IDelegateCommand)GetValue(SetDisplayStateCommandProperty);
            }
            set
            {
                SetValue(SetDisplayStateCommandProperty, value);
            }
        }



        /// <summary>
        /// 设置文件夹显示状态
        /// </summary>
        private void SetDisplayState()
        {

            // If the field is necessary, it is forced visible. Otherwise the current state is
            // toggled: true becomes false and false becomes true.
            if (IsNecessary)
                InDisplayState = true;
            else
                InDisplayState = !InDisplayState;

            // This check comes last, so it overrides the step above. For example, with
            // IsNecessary, EnableUseFiled and UseFiledState set to true, true and false, the field
            // ends hidden even though it was just forced visible.
            if (EnableUseFiled && !UseFiledState)
                InDisplayState = false;
        }

        /// <summary>
        /// 点击时自动选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mouse_Click(object sender, RoutedEventArgs e)
        {
            // CheckBox derives from ToggleButton, so the second branch also covers any check box.
            // Both branches set IsChecked to true after the click has toggled it, so clicking
            // cannot leave the button unchecked. A sender of any other type is ignored.
            if (sender is CheckBox)
            {
                (sender as CheckBox).IsChecked = new Nullable<bool>(true);
            }
            else if (sender is System.Windows.Controls.Primitives.ToggleButton)
            {
                (sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked = new Nullable<bool>(true);
            }
        }
        /// <summary>
        /// 必填切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NecessaryFiled_Click(object sender, RoutedEventArgs e)
        {
            // Only acts when the field is necessary. In that case it shows the field and, when the
            // use switch is enabled, turns UseFiledState on. Without that step the rule in
            // SetDisplayState would hide the field again on its next call. A non-necessary field
            // keeps its current display state.
            if (IsNecessary)
            {
                InDisplayState = true;

                if (EnableUseFiled)
                    UseFiledState = true;
            }
        }
        /// <summary>
        /// 是否使用文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UseFiledState_Click(object sender, RoutedEventArgs e)
        {
            // Turning use off always hides the field. Turning it on shows the field only if it is
            // necessary; otherwise the current display state is kept. For example, IsNecessary
            // false with InDisplayState false stays hidden.
            if (!UseFiledState)
            {
                InDisplayState = false;
            }
            else
            {
                if (IsNecessary)
                    InDisplayState = true;
            }
        }
    }
}
