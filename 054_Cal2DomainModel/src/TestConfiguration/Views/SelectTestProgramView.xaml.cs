/*
 * A dialog window that binds to a SelectTestProgramViewModel passed in. It closes as accepted when
 * that view model raises CloseRequest.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;

    /// <summary>
    /// Interaction logic for SelectTestProgramView.xaml
    /// </summary>
    public partial class SelectTestProgramView : MetroWindow
    {
        /// <summary>
        /// DataContext is set after InitializeComponent, so the bindings declared in XAML resolve
        /// against vm.
        /// </summary>
        public SelectTestProgramView(SelectTestProgramViewModel vm)
        {
            this.InitializeComponent();
            this.DataContext = vm;
            vm.CloseRequest += this.vm_CloseRequest;
        }

        /// <summary>
        /// DialogResult is always true here, whatever the event arguments say.
        /// </summary>
        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
