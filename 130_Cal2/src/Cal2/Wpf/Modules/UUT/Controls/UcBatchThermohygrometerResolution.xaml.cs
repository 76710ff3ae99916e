 
 
/*
 * Code-behind for a user control whose constructor only loads its XAML content through
 * InitializeComponent; it adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Controls
{
    /// <summary>
    /// UcBatchThermohygrometerResolution.xaml 的交互逻辑
    /// </summary>
    public partial class UcBatchThermohygrometerResolution : UserControl
    {
        public UcBatchThermohygrometerResolution()
        {
            InitializeComponent();
        }

     
       
    }
}
