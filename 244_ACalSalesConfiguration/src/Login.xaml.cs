/*
 * Login window that takes close and message requests from its view model through Messenger and
 * picks its language from the CompanyName setting.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;

namespace ACalSalesConfiguration
{
    /// <summary>
    /// 登陆界面
    /// </summary>
    public partial class Login : MetroWindow
    {
        public Login()
        {
            InitializeComponent();

            Messenger.Default.Register<string>(this, ViewModelMessage.LoginViewClose, Close);
            Messenger.Default.Register<string>(this, ViewModelMessage.LoginViewShowMsg, ShowMsg);

            // A CompanyName of "Telveria" selects en-us; any other or missing value selects zh-cn.
            LanguageHelper.SetLanguageAndReturnIsNeed(ConfigurationManager.AppSettings["CompanyName"] == "Telveria"? "en-us":"zh-cn");

     

        }


        private void Close(string x)
        {
            this.Close();
        }
        public void ShowMsg(string msg)
        {

            // msg is a resource key: the dialog body is its localized text and the title is the
            // Info resource.
            this.ShowMessageAsync(TryFindResource("Info") as string, TryFindResource(msg) as string);
         
        }
    }

}
