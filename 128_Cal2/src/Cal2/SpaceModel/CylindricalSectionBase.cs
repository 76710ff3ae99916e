/*
 * A base user control for one layer of a cylindrical section. Its constructor builds seven point
 * items, numbered 0 to 6, and sets each one's visibility from the distribution type. It also
 * exposes two dash-array dependency properties for stroke styling.
 */
namespace Cal2.SpaceModel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class CylindricalSectionBase : UserControl
    {
        public CylindricalSectionBase(int layer, DistributionType type)
        {
            // The control is its own DataContext, so bindings inside it resolve to Layer,
            // CylindricalPointContents and the dash arrays.
            DataContext = this;
            Layer = layer;
            CylindricalPointContents = new System.Collections.ObjectModel.ObservableCollection<CylindricalPointContent>();
            // The loop bound is inclusive, giving seven items; index 0 is the centre-style point
            // that maps to position (1, 1, layer).
            for (int i = 0; i <= 6; i++)
            {
                CylindricalPointContent item = new CylindricalPointContent() { Layer = layer, Number = i };
                // Point 0 is always shown regardless of type. With All, every point is shown. For
                // any type other than All, Odd or Even, IsShow keeps its default of Visible.
                if (i == 0 || type == DistributionType.All)
                {
                    item.IsShow = Visibility.Visible;
                }
                else if (type == DistributionType.Odd)
                {
                    // For Odd, numbers 2, 4 and 6 are collapsed, while 1, 3 and 5 stay visible.
                    if (i % 2 == 0)//偶数, 隐藏
                    {
                        item.IsShow = Visibility.Collapsed;
                    }
                    else//奇数, 显示
                    {
                        item.IsShow = Visibility.Visible;
                    }
                }
                else if (type == DistributionType.Even)
                {
                    // For Even, numbers 2, 4 and 6 are visible, while 1, 3 and 5 are collapsed.
                    if (i % 2 == 0)//偶数,显示
                    {
                        item.IsShow = Visibility.Visible;
                    }
                    else//奇数,隐藏
                    {
                        item.IsShow = Visibility.Collapsed;
                    }
                }

                CylindricalPointContents.Add(item);
            }
        }


        public int Layer { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<CylindricalPointContent> CylindricalPointContents { get; set; }

        #region Dependency Property

        /// <summary>
        /// Both dash arrays default to null, which means no value is set until a caller or style
        /// assigns one.
        /// </summary>
        public static readonly DependencyProperty StrokeDashArrayDownProperty =
            DependencyProperty.Register("StrokeDashArrayDown", typeof(DoubleCollection), typeof(CylindricalSectionBase),
                new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeDashArrayUpProperty =
            DependencyProperty.Register("StrokeDashArrayUp", typeof(DoubleCollection), typeof(CylindricalSectionBase),
                new PropertyMetadata(null));

        public DoubleCollection StrokeDashArrayDown
        {
            get { return (DoubleCollection)GetValue(StrokeDashArrayDownProperty); }
            set { SetValue(StrokeDashArrayDownProperty, value); }
        }

        public DoubleCollection StrokeDashArrayUp
        {
            get { return (DoubleCollection)GetValue(StrokeDashArrayUpProperty); }
            set { SetValue(StrokeDashArrayUpProperty, value); }
        }
        #endregion
    }
}
