/*
 * A WPF user control whose code-behind only loads its XAML layout through InitializeComponent,
 * with no properties or logic of its own.
 */
#region using

using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    /// Interaction logic for UcTaskCalParameterInfo.xaml
    /// </summary>
    public partial class UcTaskCalParameterInfo : UserControl
    {
        #region Constructors and Destructors

        public UcTaskCalParameterInfo()
        {
            InitializeComponent();
        }

        #endregion
    }
}
