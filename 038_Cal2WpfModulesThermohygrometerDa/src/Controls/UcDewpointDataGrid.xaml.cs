/*
 * A WPF user control whose code-behind exposes four dependency properties (TestData,
 * BindingCollection, IsRepeatabilityData, IsEnableEdit) for the XAML to bind against. Whenever
 * BindingCollection gets a new value, the REFColumn, DUTColumn, REFColumn2 and DUTColumn2 columns
 * are re-fitted to their cell contents. IsEnabledChanged passes a new enabled state from the
 * sending element on to its children through UIHelper. No state is kept beyond the dependency
 * property values and the named elements that InitializeComponent creates.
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
    ///UcDewpointDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class UcDewpointDataGrid : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first, because it creates the named columns that
        /// BindingCollectionPropertyChanged writes to.
        /// </summary>
        public UcDewpointDataGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The signature matches DependencyPropertyChangedEventHandler. It pushes the sender's new
        /// enabled state down to that element's children.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The guard returns without touching any children when NewValue is not a bool. This
            // keeps the unboxing cast on the next line from throwing.
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;
            // The sender is passed rather than this, so the change applies to whichever element
            // raised the event.
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        #region 依赖属性
        /// <summary>
        /// 获取或设置测量数据类型依赖属性
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TestDataBase), typeof(UcDewpointDataGrid));

        /// <summary>
        /// 获取或设置测量数据类型
        /// </summary>
        public TestDataBase TestData
        {
            // The property is registered without metadata, so it starts as null and a change
            // triggers no callback in this class.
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
            DependencyProperty.Register("BindingCollection", typeof(object), typeof(UcDewpointDataGrid),
            new PropertyMetadata(null, BindingCollectionPropertyChanged));

        /// <summary>
        /// 获取或设置值绑定数据
        /// </summary>
        public object BindingCollection
        {
            // The property is typed as object, so any collection can be bound. Its default is
            // null, and every change runs BindingCollectionPropertyChanged.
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
        /// This is registered only for this control's BindingCollection property, so d is the
        /// control whose collection changed.
        /// </summary>
        private static void BindingCollectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcDewpointDataGrid dp = d as UcDewpointDataGrid;
            // Each column is first set to 0 and then to SizeToCells. Assigning SizeToCells to a
            // column that already holds SizeToCells would not count as a change, so the column
            // would keep the width it took from the old rows.
            dp.REFColumn.Width = 0.0;
            dp.REFColumn.Width = DataGridLength.SizeToCells;

            dp.DUTColumn.Width = 0.0;
            dp.DUTColumn.Width = DataGridLength.SizeToCells;

            // The second reference/device column pair gets the same two-step reset, so all four
            // columns fit the new rows.
            dp.REFColumn2.Width = 0.0;
            dp.REFColumn2.Width = DataGridLength.SizeToCells;

            dp.DUTColumn2.Width = 0.0;
            dp.DUTColumn2.Width = DataGridLength.SizeToCells;
        }

        /// <summary>
        /// 获取或设置是否为重复性数据依赖属性
        /// </summary>
        public static readonly DependencyProperty IsRepeatabilityDataProperty =
            DependencyProperty.Register("IsRepeatabilityData", typeof(bool), typeof(UcDewpointDataGrid),
            new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否为重复性数据
        /// </summary>
        public bool IsRepeatabilityData
        {
            // The value defaults to false unless a binding or caller sets it.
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
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(UcDewpointDataGrid), new PropertyMetadata(true));

        /// <summary>
        /// 获取或设置是否可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            // The value defaults to true, so it reads true until something sets it to false.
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
