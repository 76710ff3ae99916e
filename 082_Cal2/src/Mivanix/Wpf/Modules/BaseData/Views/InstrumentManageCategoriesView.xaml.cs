/*
 * Code-behind for a two-tab category view that creates its own view model and sets it as the data
 * context. On each tab change, it tells the view model which tab is active. It enables the edit
 * and delete buttons only when that tab's list has entries.
 */
using System.Windows.Controls;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    public partial class InstrumentManageCategoriesView : ModuleViewBase
    {
        /// <summary>
        /// This view model is created in the constructor and kept here so the tab handler can
        /// update it.
        /// </summary>
        private InstrumentManageCategorieViewModel viewmodel = null;
        public InstrumentManageCategoriesView()
        {
            InitializeComponent();
            viewmodel = new InstrumentManageCategorieViewModel();
            this.DataContext = viewmodel;
        }
        
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tab = sender as TabControl;
            if (tab == null) return;
            if (tab.SelectedIndex == 0)
            {
                // Index 0 is treated as the UUT tab. Every other index counts as the reference
                // tab. Both buttons share one enabled state.
                viewmodel.bUUTSelected = true;
                if ( viewmodel.UUTCategoryList.Count > 0)
                {
                    btnEdit.IsEnabled = btnDelete.IsEnabled = true;
                }
                else
                {
                    btnEdit.IsEnabled = btnDelete.IsEnabled = false;
                }
            }
            else
            {
                viewmodel.bUUTSelected = false;
                if ( viewmodel.ReferenceCategoryList.Count > 0)
                {
                    btnEdit.IsEnabled = btnDelete.IsEnabled = true;
                }
                else
                {
                    btnEdit.IsEnabled = btnDelete.IsEnabled = false;
                }
            }
            // The event is marked handled so this selection change stops routing past this
            // handler.
            e.Handled = true;
        }
    }
}
