using System.Windows;
using System.Windows.Controls;
using Mivanix.Wpf.Modules.BaseData.Views;

namespace Mivanix.Wpf.Modules.AtmosphericPressureSensorTestProgram.Controls
{
    public partial class UcStationDutInfoView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view's behaviour comes from its markup.
        /// </summary>
        public UcStationDutInfoView()
        {
            this.InitializeComponent();           
        }        
    }   
}
