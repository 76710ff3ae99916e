/*
 * Code-behind for a user control that shows switch-type collected data. It only declares
 * dependency properties holding the data set, a sort-direction flag and border sizing. None has a
 * change callback, so the code-behind itself does nothing when they change.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    /// <summary>
    /// SwitchCollectData.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchCollectData : UserControl
    {
        public SwitchCollectData()
        {
            InitializeComponent();
        }
        #region 依赖属性

        /// <summary>
        /// 采集数据界限 双向绑定
        /// </summary>
        public static readonly DependencyProperty CollectDataListProperty =
            DependencyProperty.Register(
           "CollectDataList", typeof(CollectionDataMuster), typeof(SwitchCollectData), new PropertyMetadata());

        /// <summary>
        /// Has no default value and returns null until a CollectionDataMuster is assigned or bound.
        /// </summary>
        public CollectionDataMuster CollectDataList
        {
            get { return (CollectionDataMuster)GetValue(CollectDataListProperty); }
            set { this.SetValue(CollectDataListProperty, value); }
        }
        /// <summary>
        /// 是否降序
        /// </summary>
        public static readonly DependencyProperty IsDescProperty =
            DependencyProperty.Register(
           "IsDesc", typeof(bool), typeof(SwitchCollectData), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true, so the order is descending unless set otherwise.
        /// </summary>
        public bool IsDesc
        {
            get { return (bool)GetValue(IsDescProperty); }
            set { this.SetValue(IsDescProperty, value); }
        }
        /// <summary>
        /// 边框
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
          DependencyProperty.Register(
         "Thickness", typeof(Thickness), typeof(SwitchCollectData), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// Defaults to a thickness of 1 on all four sides.
        /// </summary>
        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { this.SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// double.Parse is evaluated once, when the static field is initialised, and gives a
        /// default width of 130.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
          DependencyProperty.Register(
         "BorderWidth", typeof(double), typeof(SwitchCollectData), new PropertyMetadata(double.Parse("130")));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { this.SetValue(BorderWidthProperty, value); }
        }

        /// <summary>
        /// Defaults to 28, parsed the same way as the width.
        /// </summary>
        public static readonly DependencyProperty BorderHeightProperty =
          DependencyProperty.Register(
         "BorderHeight", typeof(double), typeof(SwitchCollectData), new PropertyMetadata(double.Parse("28")));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { this.SetValue(BorderHeightProperty, value); }
        }
        #endregion
    }
}
