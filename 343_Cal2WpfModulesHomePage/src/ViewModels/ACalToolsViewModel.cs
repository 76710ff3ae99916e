/*
 * Declares a view-model exported under the name Cal2ModuleACalTools that adds no members or setup
 * of its own to ModuleViewModel.
 */
using System.ComponentModel.Composition;

using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.Config;
using Cal2.DataAccess;

using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.HomePage.ViewModels
{
    [ExportViewModel("Cal2ModuleACalTools")]
    public class ACalToolsViewModel : ModuleViewModel
    {
        public ACalToolsViewModel()
        {
            
        }
    }
}
