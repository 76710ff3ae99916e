using System.Windows;
using MahApps.Metro.Controls.Dialogs;

namespace ACalSalesConfiguration
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
    }

}
