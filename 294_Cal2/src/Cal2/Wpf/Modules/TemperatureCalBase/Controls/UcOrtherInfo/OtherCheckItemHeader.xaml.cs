/*
 * Backs the header row that goes with the test-item list control. It holds the same item
 * collection and size properties plus a border thickness, all as dependency properties the XAML
 * binds to. Its defaults are a width of 242.0, a height of 30.5 and a thickness of 2, 1, 3, 1.
 */
using Cal2.DomainModel.Calibration.TestItem;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcOrtherInfo
{
    /// <summary>
    /// OtherCheckItemHeader.xaml 的交互逻辑
    /// </summary>
    public partial class OtherCheckItemHeader : UserControl
    {
        public OtherCheckItemHeader()
        {
            this.InitializeComponent();
        }

        public ObservableCollection<TestItemBase> OtherCheckItemList
        {
            get { return (ObservableCollection<TestItemBase>)GetValue(OtherCheckItemListProperty); }
            set { SetValue(OtherCheckItemListProperty, value); }
        }
        /// <summary>
        /// Null by default, like the list control's property of the same name. Both should be bound
        /// to the same collection so the header matches the rows.
        /// </summary>
        public static readonly DependencyProperty OtherCheckItemListProperty = DependencyProperty.Register("OtherCheckItemList",
        typeof(ObservableCollection<TestItemBase>), typeof(OtherCheckItemHeader), new PropertyMetadata(null));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        /// <summary>
        /// Default is 242.0, wider than the 130.0 default of each row cell in the list control.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(OtherCheckItemHeader), new PropertyMetadata(242.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }
        public static readonly DependencyProperty BorderHeightProperty = DependencyProperty.Register("BorderHeight", typeof(double), typeof(OtherCheckItemHeader), new PropertyMetadata(30.5));

        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
        /// <summary>
        /// The Thickness values are given in left, top, right, bottom order, so the default puts 2
        /// on the left, 1 at the top, 3 on the right and 1 at the bottom.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(Thickness), typeof(OtherCheckItemHeader), new PropertyMetadata(new Thickness(2, 1, 3, 1)));
    }
}
