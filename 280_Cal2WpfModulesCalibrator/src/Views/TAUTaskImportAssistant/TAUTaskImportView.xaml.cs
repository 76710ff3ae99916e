/*
 * Code-behind for a user control with no logic of its own: the constructor loads the paired XAML,
 * and content and bindings come from that markup.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Windows.UI;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;


namespace Cal2.Wpf.Modules.Calibrator.Views.TAUTaskImportAssistant
{
    /// <summary>
    /// TAUTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class TAUTaskImportView : UserControl
    {
        public TAUTaskImportView()
        {
            // Named elements from the markup exist only after this call, so any code added here
            // must come after it.
            InitializeComponent();
        }



    }
}
