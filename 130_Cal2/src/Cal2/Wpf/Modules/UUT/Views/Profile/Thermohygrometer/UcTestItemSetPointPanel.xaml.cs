/*
 * Panel whose one bindable input, TestItemVM, holds a TestItemViewModel set directly or through a
 * binding; the constructor only builds the markup.
 */
#region

using Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.Profile.Thermohygrometer
{
    /// <summary>
    /// UcTestItemSetPointPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestItemSetPointPanel
    {
        #region Constructors

        public UcTestItemSetPointPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Registered under the name "TestItemVM", which must match the wrapper property for XAML
        /// bindings to resolve; the value stays null until a view model is assigned.
        /// </summary>
        public static readonly DependencyProperty TestItemVMProperty = DependencyProperty.Register("TestItemVM",
            typeof (TestItemViewModel), typeof (UcTestItemSetPointPanel), new PropertyMetadata(null));

        #endregion

        #region Public Properties

        public TestItemViewModel TestItemVM
        {
            get { return (TestItemViewModel) GetValue(TestItemVMProperty); }
            set { SetValue(TestItemVMProperty, value); }
        }

        #endregion
    }
}
