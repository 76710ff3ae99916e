/*
 * Reuses the customer view model from base data with all four of search, new, edit and delete
 * enabled.
 */
using Cal2.Wpf.Modules.BaseData.ViewModels;
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class CustomerManageViewModel : CustomerViewModel
    {
        public CustomerManageViewModel()
        {
            // Runs after the base constructor, so these four flags end up true whatever the base
            // set.
            SetAuthoritys();
        }
        public override void SetAuthoritys()
        {
            this.IsShowSearch = true;
            this.IsShowNew = true;
            this.IsShowEdit = true;
            this.IsShowDelete = true;
        }
    }
}
