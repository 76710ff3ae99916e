// Stand-in for Cal2.Metro.Controls.FlipView (a MahApps.Metro-style picture flipper): a selector
// that shows its selected item, with back/forward buttons and a banner text under it
// (template in Themes/Generic.xaml).
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// Shows one item at a time and flips to the previous or the next one.
    /// </summary>
    [TemplatePart(Name = PART_BackButton, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_ForwardButton, Type = typeof(ButtonBase))]
    public class FlipView : Selector
    {
        private const string PART_BackButton = "PART_BackButton";
        private const string PART_ForwardButton = "PART_ForwardButton";

        public static readonly DependencyProperty BannerTextProperty =
            DependencyProperty.Register("BannerText", typeof(string), typeof(FlipView), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsBannerEnabledProperty =
            DependencyProperty.Register("IsBannerEnabled", typeof(bool), typeof(FlipView), new PropertyMetadata(true));

        static FlipView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlipView), new FrameworkPropertyMetadata(typeof(FlipView)));
        }

        /// <summary>
        /// The text shown in the banner under the item.
        /// </summary>
        public string BannerText
        {
            get { return (string)GetValue(BannerTextProperty); }
            set { SetValue(BannerTextProperty, value); }
        }

        public bool IsBannerEnabled
        {
            get { return (bool)GetValue(IsBannerEnabledProperty); }
            set { SetValue(IsBannerEnabledProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var back = GetTemplateChild(PART_BackButton) as ButtonBase;
            if (back != null)
                back.Click += (s, e) => { if (SelectedIndex > 0) SelectedIndex--; };
            var forward = GetTemplateChild(PART_ForwardButton) as ButtonBase;
            if (forward != null)
                forward.Click += (s, e) => { if (SelectedIndex < Items.Count - 1) SelectedIndex++; };
        }

        /// <summary>
        /// Selects the first item once there are items and none is selected.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }
    }
}
