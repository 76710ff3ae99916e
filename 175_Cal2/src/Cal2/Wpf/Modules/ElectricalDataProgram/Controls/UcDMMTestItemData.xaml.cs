/*
 * Provides a WPF user control for multimeter indication-error test data, exposing the data item
 * and a read-only flag as dependency properties so they can be bound from XAML.
 */
using System.Windows;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ElectricalDataProgram.Controls
{
    /// <summary>
    /// 数字多用表（示值误差）数据程序
    /// </summary>
    public partial class UcDMMTestItemData : UserControl
    {
        public UcDMMTestItemData()
        {
            this.InitializeComponent();
        }

        #region 属性

        /// <summary>
        /// Registered with null metadata, so the default is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty IndicatorItemProperty = DependencyProperty.Register("IndicatorItem", typeof(MultimeterIndicatorTestDataItem), typeof(UcDMMTestItemData), null);
        public MultimeterIndicatorTestDataItem IndicatorItem
        {
            get { return (MultimeterIndicatorTestDataItem)GetValue(IndicatorItemProperty); }
            set
            {
                // Bindings set the value through the dependency property system without calling
                // this setter, so logic added here would be skipped.
                SetValue(IndicatorItemProperty, value);
            }
        }

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UcDMMTestItemData), new PropertyMetadata(false));
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        #endregion
    }
}
