/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.BaseData.Views;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Controls
{
    public partial class UcStationDutInfoView : UserControl
    {
        public UcStationDutInfoView()
        {
            this.InitializeComponent();           
        }        
    }   
}
