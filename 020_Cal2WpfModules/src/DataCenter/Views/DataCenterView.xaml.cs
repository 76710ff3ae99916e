using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Business;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Advanced;
using Cal2.Wpf.Modules.UUT.Events;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.DataCenter.Events;
using Cal2.UserPlugin.Model;
using System.Windows.Controls.Primitives;
using Cal2.Wpf.Commands;
using Cal2.Util;
using Cal2.Wpf.Modules.PressureTestConfiguration.Events;
using Cal2.Metro.Controls;
using Cal2.UserPlugin.Interfaces;
using Cal2.DataAccess;
using Cal2.Wpf.CommonResx;
using Cal2.BaseData.Dao;
using Cal2.MetrologyBase.Common;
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
