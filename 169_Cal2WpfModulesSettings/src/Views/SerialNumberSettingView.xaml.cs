/*
 * Code-behind for SerialNumberSettingView, a ModuleViewBase whose constructor only builds its
 * XAML-declared content and adds no logic.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.UI;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;


namespace Cal2.Wpf.Modules.Settings.Views
{
    public partial class SerialNumberSettingView : ModuleViewBase
    {
        public SerialNumberSettingView()
        {
            // Named elements from the XAML are available only after this returns.
            InitializeComponent();
        }
    }

}
