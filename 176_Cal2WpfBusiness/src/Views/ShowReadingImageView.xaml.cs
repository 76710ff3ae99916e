/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as the
 * ShowReadingImageView visualizer.
 */
using Cal2.Windows.UI;
using System.Windows;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_ShowReadingImageView")]
    public partial class ShowReadingImageView
    {
        public ShowReadingImageView()
        {
            InitializeComponent();
        }
    }
}
