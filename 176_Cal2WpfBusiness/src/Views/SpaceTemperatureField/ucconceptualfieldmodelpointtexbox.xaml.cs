/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; no
 * properties, events or other logic are added here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Business.Views.SpaceTemperatureField
{
    /// <summary>
    /// Interaction logic for UcConceptualFieldModelPointTexBox.xaml
    /// </summary>
    public partial class UcConceptualFieldModelPointTexBox : UserControl
    {
        public UcConceptualFieldModelPointTexBox()
        {
            InitializeComponent();
        }
    }
}
