/*
 * Preview window showing one image in the flip view fv, rendered with the caller's template
 * selector and banner settings; any mouse-down on the view closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// UcShowImage.xaml 的交互逻辑
    /// </summary>
    public partial class UcShowImage : MetroWindow
    {
        public UcShowImage()
        {
            InitializeComponent();
        }

        public UcShowImage(string source, DataTemplateSelector FlipViewTemplateSelector, bool IsBannerEnabled, string BannerText)
            : this()
        {
            fv.ItemTemplateSelector = FlipViewTemplateSelector;
            // The single source string is wrapped in a one-element array, so the flip view has
            // exactly one item.
            fv.ItemsSource = new string[] { source };
            fv.IsBannerEnabled = IsBannerEnabled;
            fv.BannerText = BannerText;
        }

        private void Fv_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
