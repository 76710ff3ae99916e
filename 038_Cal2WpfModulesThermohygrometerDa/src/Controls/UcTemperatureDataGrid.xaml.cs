/*
 * A WPF user control that registers the TestData, BindingCollection, IsRepeatabilityData and
 * IsEnableEdit dependency properties for binding from its XAML. A new BindingCollection value
 * makes REFColumn and DUTColumn re-size to the cells now shown. IsEnabledChanged carries a new
 * enabled state from the sending element down to its children through UIHelper. State is limited
 * to the dependency property values and the named elements that InitializeComponent creates.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.Controls
{
    /// <summary>
    ///UcTemperatureDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class UcTemperatureDataGrid : UserControl
    {
        public UcTemperatureDataGrid()
        {
            // InitializeComponent creates REFColumn and DUTColumn, which must exist before any
            // BindingCollection change arrives.
            InitializeComponent();
        }

        /// <summary>
        /// The handler has the DependencyPropertyChangedEventHandler form and applies the sender's
        /// new IsEnabled value to the sender's children.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler leaves without acting when NewValue is not a bool, which keeps the cast
            // on the next line from throwing.
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;
            // The element passed to UIHelper is the one that raised the event.
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        #region 依赖属性
        /// <summary>
        /// 获取或设置测量数据类型依赖属性
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TestDataBase), typeof(UcTemperatureDataGrid));

        /// <summary>
        /// 获取或设置测量数据类型
        /// </summary>
        public TestDataBase TestData
        {
            // Without metadata, TestData starts null and setting it calls nothing in this class.
            get
            {
                return (TestDataBase)GetValue(TestDataProperty);
            }
            set
            {
                SetValue(TestDataProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置值绑定数据依赖属性
        /// </summary>
        public static readonly DependencyProperty BindingCollectionProperty =
            DependencyProperty.Register("BindingCollection", typeof(object), typeof(UcTemperatureDataGrid),
            new PropertyMetadata(null, BindingCollectionPropertyChanged));

        /// <summary>
        /// 获取或设置值绑定数据
        /// </summary>
        public object BindingCollection
        {
            // The property is typed as object so any collection can be bound to it. It is null by
            // default, and each change invokes BindingCollectionPropertyChanged.
            get
            {
                return GetValue(BindingCollectionProperty);
            }
            set
            {
                SetValue(BindingCollectionProperty, value);
            }
        }

        /// <summary>
        /// The callback is registered only on this control's BindingCollection, so d is that
        /// control.
        /// </summary>
        private static void BindingCollectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcTemperatureDataGrid dp = d as UcTemperatureDataGrid;
            // Going through 0 makes the following SizeToCells assignment a real change. Without
            // it, a column already at SizeToCells would keep the width it measured for the
            // previous rows.
            dp.REFColumn.Width = 0.0;
            dp.REFColumn.Width = DataGridLength.SizeToCells;

            // The device column gets the same two-step reset, so both columns fit the new data.
            dp.DUTColumn.Width = 0.0;
            dp.DUTColumn.Width = DataGridLength.SizeToCells;
        }

        /// <summary>
        /// 获取或设置是否为重复性数据依赖属性
        /// </summary>
        public static readonly DependencyProperty IsRepeatabilityDataProperty =
            DependencyProperty.Register("IsRepeatabilityData", typeof(bool), typeof(UcTemperatureDataGrid),
            new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否为重复性数据
        /// </summary>
        public bool IsRepeatabilityData
        {
            // The default is false.
            get
            {
                return (bool)GetValue(IsRepeatabilityDataProperty);
            }
            set
            {
                SetValue(IsRepeatabilityDataProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否可编辑依赖属性
        /// </summary>
        public static readonly DependencyProperty IsEnableEditProperty =
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(UcTemperatureDataGrid), new PropertyMetadata(true));

        /// <summary>
        /// 获取或设置是否可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            // The default is true, so the value reads true until it is set to false.
            get
            {
                return (bool)GetValue(IsEnableEditProperty);
            }
            set
            {
                SetValue(IsEnableEditProperty, value);
            }
        }
        #endregion
    }
}
