/*
 * Code-behind for a user control whose content comes entirely from its XAML. The constructor only
 * loads that markup, and the class holds no state or logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    /// <summary>
    /// 正在采集数据界限
    /// </summary>
    public partial class UcCollectingDataBorder : UserControl
    {
        public UcCollectingDataBorder()
        {
            InitializeComponent();
        }
    }
}
