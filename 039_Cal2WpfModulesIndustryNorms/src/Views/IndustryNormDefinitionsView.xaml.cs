/*
 * Code-behind for the norm list view; it only loads its XAML content.
 */
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.IndustryNorms.Views
{
    public partial class IndustryNormDefinitionsView : ModuleViewBase
    {
        public IndustryNormDefinitionsView()
        {
            this.InitializeComponent();
        }
    }
}
