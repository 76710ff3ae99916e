using System.Windows;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.ViewModels.DBManager;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Guards the database configuration and maintenance windows.
    /// </summary>
    public static class DBManageHelper
    {
        /// <summary>
        /// Whether the database may be configured now: always when the database configuration is
        /// not protected, else only after the protection password is entered in the verify dialog.
        /// </summary>
        public static bool CanConfigDB(Window owner)
        {
            if (!GlobalParam.Instance.IsDBConfigProtectEnabled)
            {
                return true;
            }
            DBConfigVerifyViewModel viewModel = new DBConfigVerifyViewModel();
            bool? result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog(viewModel.View, viewModel, owner);
            return result == true && viewModel.IsVerifyPass;
        }
    }
}
