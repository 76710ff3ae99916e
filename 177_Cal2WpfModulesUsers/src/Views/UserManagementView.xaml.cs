/*
 * View that builds its own UserManagementViewModel, fills its imports through the service locator
 * and binds it as DataContext; changing the list box selection switches between a user tab and a
 * group tab, sets view-model flags, and enables the edit and delete buttons only when the matching
 * list has entries.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Users.ViewModels;


namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// UserManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class UserManagementView : ModuleViewBase
    {
        private UserManagementViewModel viewmodel = null;

        public UserManagementView()
        {
            InitializeComponent();
            listbox.SelectionChanged += ListItem_SelectionChanged;
            viewmodel = new UserManagementViewModel();
            // Imports are filled before DataContext is set, so bindings first read a fully
            // populated view model.
            Cal2.Core.Services.ServiceLocator.Instance.SatisfyImports(viewmodel);
            this.DataContext = viewmodel;
        } 
        private void ListItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox objSelected = sender as ListBox;
            if (objSelected == null)
                return;
            // Index 0 and no selection (-1) both count as the user tab; index 1, for example,
            // takes the group branch.
            if (objSelected.SelectedIndex == 0 || objSelected.SelectedIndex == -1)
            {
                viewmodel.IsShowResettingPassword = !viewmodel.IsXCal;
                viewmodel.TabUserSelected = true;
                if (this.viewmodel.UserList.Count > 0)
                    this.btnEdit.IsEnabled = this.btnDelete.IsEnabled  = true;
                else
                    this.btnEdit.IsEnabled = this.btnDelete.IsEnabled  = false;
            }
            else
            {
                viewmodel.TabUserSelected = false;
                viewmodel.IsShowResettingPassword = false;
                if (this.viewmodel.UserGroupList != null && this.viewmodel.UserGroupList.Count > 0)
                    this.btnEdit.IsEnabled  = this.btnDelete.IsEnabled = true;
                else
                    this.btnEdit.IsEnabled = this.btnDelete.IsEnabled = false;
            }
            // Stops the bubbling SelectionChanged from reaching parent selectors.
            e.Handled = true;
        }
    }
    
}
