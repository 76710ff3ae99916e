using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Wpf.ModuleBase.Utils;
using Media = System.Windows.Media;
using System.ComponentModel.Composition;
using Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcNewTaskSetPointPanel.xaml
    /// </summary>
    public partial class UcNewTaskSetPointPanel : UserControl
    {
        /// <summary>
        /// Panel for choosing set points while creating a task. The file name differs from the
        /// class name, which matches its XAML.
        /// </summary>
        public UcNewTaskSetPointPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the test item view model for this panel. No change callback is registered, so
        /// setting it has no side effect in this code.
        /// </summary>
        public static readonly DependencyProperty TestItemVMProperty =
            DependencyProperty.Register("TestItemVM", typeof(TestItemViewModel),
            typeof(UcNewTaskSetPointPanel), new PropertyMetadata(null));

        public TestItemViewModel TestItemVM
        {
            get { return (TestItemViewModel)this.GetValue(TestItemVMProperty); }
            set { this.SetValue(TestItemVMProperty, value); }
        }
    }
}
