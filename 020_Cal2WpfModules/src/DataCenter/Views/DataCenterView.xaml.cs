using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Base;
using System.Windows.Controls.Primitives;
using Cal2.Util;
using Cal2.Metro.Controls;
using Cal2.DataAccess;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.Composition.Hosting;

namespace Cal2.Wpf.Modules.DataCenter.Views
{
    public partial class DataCenterView : ModuleViewBase
    {
        public DataCenterView()
        {
            // Only builds the visual tree declared in the XAML; this view has no code-behind
            // handlers.
            InitializeComponent();
        }
    }
}
