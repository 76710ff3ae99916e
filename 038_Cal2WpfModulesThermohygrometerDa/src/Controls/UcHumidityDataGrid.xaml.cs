/*
 * A WPF user control whose code-behind registers the TestData, BindingCollection,
 * IsRepeatabilityData and IsEnableEdit dependency properties for its XAML to bind. Replacing
 * BindingCollection makes REFColumn and DUTColumn re-size to the new cells. IsEnabledChanged sends
 * a new enabled state from the sender to its child elements through UIHelper. Nothing else is
 * stored beyond the dependency property values and the named elements built by
 * InitializeComponent.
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
    ///UcHumidityDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class UcHumidityDataGrid : UserControl
    {
        public UcHumidityDataGrid()
        {
            // InitializeComponent builds REFColumn and DUTColumn, which the BindingCollection
            // callback later resizes.
            InitializeComponent();
        }

        /// <summary>
        /// The handler fits the DependencyPropertyChangedEventHandler signature and hands the
        /// sender's new IsEnabled value to its children.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A non-bool NewValue returns at once, before the unboxing cast could throw.
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;
            // The sender, not this control, is what UIHelper works on.
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        #region 依赖属性
        /// <summary>
        /// 获取或设置测量数据类型依赖属性
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TestDataBase), typeof(UcHumidityDataGrid));

        /// <summary>
        /// 获取或设置测量数据类型
        /// </summary>
        public TestDataBase TestData
        {
            // The property is registered with no metadata, so it starts at null and changes run no
            // code here.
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
            DependencyProperty.Register("BindingCollection", typeof(object), typeof(UcHumidityDataGrid),
            new PropertyMetadata(null, BindingCollectionPropertyChanged));

        /// <summary>
        /// 获取或设置值绑定数据
        /// </summary>
        public object BindingCollection
        {
            // The object type lets any collection be bound. The default is null, and each change
            // runs BindingCollectionPropertyChanged.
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
        /// Only this class's BindingCollection uses this callback, so d is always the control that
        /// owns it.
        /// </summary>
        private static void BindingCollectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcHumidityDataGrid dp = d as UcHumidityDataGrid;
            // The width passes through 0 first because reassigning an unchanged SizeToCells would
            // not be a change, and the column would stay at its old width.
            dp.REFColumn.Width = 0.0;
            dp.REFColumn.Width = DataGridLength.SizeToCells;

            // The device column is reset the same way, so both columns re-measure against the new
            // rows.
            dp.DUTColumn.Width = 0.0;
            dp.DUTColumn.Width = DataGridLength.SizeToCells;
        }

        /// <summary>
        /// 获取或设置是否为重复性数据依赖属性
        /// </summary>
        public static readonly DependencyProperty IsRepeatabilityDataProperty =
            DependencyProperty.Register("IsRepeatabilityData", typeof(bool), typeof(UcHumidityDataGrid),
            new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否为重复性数据
        /// </summary>
        public bool IsRepeatabilityData
        {
            // The value is false unless something sets it.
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
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(UcHumidityDataGrid), new PropertyMetadata(true));

        /// <summary>
        /// 获取或设置是否可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            // The value is true unless something sets it.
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
