/*
 * Code-behind for a user control whose constructor only loads its XAML layout; it adds no other
 * members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcTestProgramStationPromptInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestProgramStationPromptInfo : UserControl
    {
        public UcTestProgramStationPromptInfo()
        {
            InitializeComponent();
        }
    }
}
