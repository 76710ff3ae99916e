/*
 * Preview window for panel pictures. The two-key constructor first chains to the parameterless one
 * so the XAML, and with it ppView, exists. It then hands the rear and front keys to ppView and
 * calls Init, so both keys are set before Init runs.
 */
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcPreviewPicture.xaml 的交互逻辑
    /// </summary>
    public partial class UcPreviewPicture : MetroWindow
    {
        public UcPreviewPicture()
        {
            InitializeComponent();
        }

        public UcPreviewPicture(string rearPanelImageNameKey, string frontPanelImageNameKey)
            : this()
        {
            ppView.RearPanelImageNameKey = rearPanelImageNameKey;
            ppView.FrontPanelImageNameKey = frontPanelImageNameKey;
            ppView.Init();
        }
    }
}
