/*
 * Code-behind for DBCodeSettingView, a ModuleViewBase whose constructor only builds its
 * XAML-defined content.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Settings.Views
{
    public partial class DBCodeSettingView : ModuleViewBase
    {
        public DBCodeSettingView()
        {
            // Creates the elements declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
