/*
 * Backs a user control that shows a list of test items with its layout sizes and row colouring
 * exposed as bindable dependency properties. Its click handler opens a note popup for a checked
 * item. It finds that popup by walking up a fixed chain of parent elements from the clicked button
 * and looking the popup up by name in the outermost one.
 */
using Cal2.DomainModel.Calibration.TestItem;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcOrtherInfo
{
    /// <summary>
    /// OtherCheckItem.xaml 的交互逻辑
    /// </summary>
    public partial class OtherCheckItem : UserControl
    {
        public OtherCheckItem()
        {
            this.InitializeComponent();
        }
         
        
        /// <summary>
        /// 变色
        /// </summary>
        public bool IsFirstRowDiscoloration
        {
            get { return (bool)GetValue(IsFirstRowDiscolorationProperty); }
            set { SetValue(IsFirstRowDiscolorationProperty, value); }
        }
        /// <summary>
        /// Registered default is true, so the colouring is on unless a binding or setter turns it
        /// off.
        /// </summary>
        public static readonly DependencyProperty IsFirstRowDiscolorationProperty = DependencyProperty.Register("IsFirstRowDiscoloration", typeof(bool), typeof(OtherCheckItem), new PropertyMetadata(true));
        /// <summary>
        /// 检测项
        /// </summary>
        public ObservableCollection<TestItemBase> OtherCheckItemList
        {
            get { return (ObservableCollection<TestItemBase>)GetValue(OtherCheckItemListProperty); }
            set { SetValue(OtherCheckItemListProperty, value); }
        }
        /// <summary>
        /// The default is null, so nothing is shown until a collection is bound. An
        /// ObservableCollection lets added or removed items reach the bound view.
        /// </summary>
        public static readonly DependencyProperty OtherCheckItemListProperty = DependencyProperty.Register("OtherCheckItemList",
        typeof(ObservableCollection<TestItemBase>), typeof(OtherCheckItem), new PropertyMetadata(null));

        /// <summary>
        /// 分段采集次数
        /// </summary>
        public ObservableCollection<string> CollectionTimesBinding
        {
            get { return (ObservableCollection<string>)GetValue(CollectionTimesBindingProperty); }
            set { SetValue(CollectionTimesBindingProperty, value); }
        }
        public static readonly DependencyProperty CollectionTimesBindingProperty = DependencyProperty.Register("CollectionTimesBinding",
        typeof(ObservableCollection<string>), typeof(OtherCheckItem), new PropertyMetadata(null));
       

        #region AutoTW
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        /// <summary>
        /// Default width is 130.0. The header control uses 242.0 instead, so the two are sized on
        /// their own.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(OtherCheckItem), new PropertyMetadata(130.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }
        /// <summary>
        /// Default height is 30.5, the same as the header control's default, so rows and header
        /// line up unless one of them is overridden.
        /// </summary>
        public static readonly DependencyProperty BorderHeightProperty = DependencyProperty.Register("BorderHeight", typeof(double), typeof(OtherCheckItem), new PropertyMetadata(30.5));
        #endregion

        /// <summary>
        /// The popup opens only when the button's DataContext is a TestItemBase whose IsCheck is
        /// true. Any other click does nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            TestItemBase testTtem = btn.DataContext as TestItemBase;
            if (testTtem != null && testTtem.IsCheck)
            {
                // The chain of parents must be, from the button up, Grid, Grid, Border, Grid,
                // Grid. If the XAML nesting changes, one of these casts yields null and the next
                // Parent access throws.
                var grid = btn.Parent as Grid;
                var grid1 = grid.Parent as Grid;
                var border = grid1.Parent as Border;
                var grid2 = border.Parent as Grid;

                var grid3 = grid2.Parent as Grid;
                // FindName searches the name scope that holds the outer grid, where a Popup named
                // popupGeneralTestItemNote has to be declared.
                var popup = grid3.FindName("popupGeneralTestItemNote") as Popup;
                popup.IsOpen = true; 
            }
        }
    }
}
