/*
 * Save-layout prompt window that binds to its own SaveLayoutTipViewModel and gives it a
 * back-reference. When the view model raises ViewClose, the raised flag becomes DialogResult and
 * the window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.TipWindow
{
    /// <summary>
    /// SaveLayoutTipView.xaml 的交互逻辑
    /// </summary>
    public partial class SaveLayoutTipView : Window
    {
        public SaveLayoutTipView()
        {
            InitializeComponent();
            this.DataContext = sltvm;
            sltvm.sltv = this;
            sltvm.ViewClose += new SaveLayoutTipViewModel.ViewCloseEventHandler(ProfileWindowView_ViewClose);
        }

        /// <summary>
        /// The bool comes from SaveLayoutTipViewModel: true for save, false for no save.
        /// </summary>
        void ProfileWindowView_ViewClose(bool result)
        {
            this.DialogResult = result;
            this.Close();
        }
        public SaveLayoutTipViewModel sltvm =new SaveLayoutTipViewModel(); 
    }
}
