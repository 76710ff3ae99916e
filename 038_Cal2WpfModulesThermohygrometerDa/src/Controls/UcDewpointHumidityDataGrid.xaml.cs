/*
 * A WPF user control that gives its XAML four dependency properties: TestData, BindingCollection,
 * IsRepeatabilityData and IsEnableEdit. A change to BindingCollection re-fits only the REFColumn2
 * and DUTColumn2 columns to their cells. IsEnabledChanged forwards a new enabled state from the
 * sending element to that element's children through UIHelper. All state lives in the dependency
 * property values and the elements that InitializeComponent creates.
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
    ///UcDewpointHumidityDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class UcDewpointHumidityDataGrid : UserControl
    {
        public UcDewpointHumidityDataGrid()
        {
            // InitializeComponent has to finish before BindingCollectionPropertyChanged can reach
            // REFColumn2 and DUTColumn2.
            InitializeComponent();
        }

        /// <summary>
        /// This handler takes the DependencyPropertyChangedEventHandler shape and copies the
        /// sender's new IsEnabled value onto its children.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any NewValue that is not a bool ends the handler early, so the cast below cannot
            // fail.
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;
            // UIHelper gets the sender itself, so the element that raised the event decides which
            // children are affected.
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        #region 依赖属性
        /// <summary>
        /// 获取或设置测量数据类型依赖属性
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TestDataBase), typeof(UcDewpointHumidityDataGrid));

        /// <summary>
        /// 获取或设置测量数据类型
        /// </summary>
        public TestDataBase TestData
        {
            // There is no default value or change callback, so TestData reads null until it is
            // set.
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
            DependencyProperty.Register("BindingCollection", typeof(object), typeof(UcDewpointHumidityDataGrid),
            new PropertyMetadata(null, BindingCollectionPropertyChanged));

        /// <summary>
        /// 获取或设置值绑定数据
        /// </summary>
        public object BindingCollection
        {
            // The property is declared as object so that any bound collection type is accepted. It
            // starts null, and each new value invokes BindingCollectionPropertyChanged.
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
        /// The callback is attached only to this control's BindingCollection, which makes d the
        /// owning control.
        /// </summary>
        private static void BindingCollectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcDewpointHumidityDataGrid dp = d as UcDewpointHumidityDataGrid;
            // Setting the width to 0 before SizeToCells forces a real property change. A second
            // identical SizeToCells assignment would be ignored, leaving the width sized for the
            // previous rows.
            dp.REFColumn2.Width = 0.0;
            dp.REFColumn2.Width = DataGridLength.SizeToCells;

            // The device column gets the same reset, so both the second reference column and the
            // second device column follow the new data.
            dp.DUTColumn2.Width = 0.0;
            dp.DUTColumn2.Width = DataGridLength.SizeToCells;
        }

        /// <summary>
        /// 获取或设置是否为重复性数据依赖属性
        /// </summary>
        public static readonly DependencyProperty IsRepeatabilityDataProperty =
            DependencyProperty.Register("IsRepeatabilityData", typeof(bool), typeof(UcDewpointHumidityDataGrid),
            new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否为重复性数据
        /// </summary>
        public bool IsRepeatabilityData
        {
            // The value reads false until it is set.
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
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(UcDewpointHumidityDataGrid), new PropertyMetadata(true));

        /// <summary>
        /// 获取或设置是否可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            // The value reads true until it is set.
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
