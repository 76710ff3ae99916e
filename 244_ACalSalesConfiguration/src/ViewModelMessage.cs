/*
 * String tokens that views and view models pass to Messenger so each message reaches its
 * registered handler.
 */
namespace ACalSalesConfiguration
{
    public class ViewModelMessage
    {
        public static string LoginViewClose = "LoginView.Close";
        public static string LoginViewShowMsg = "MainView.ShowMsg";

        public static string MainViewShowMsg = "MainView.ShowMsg";

        public static string MainViewLangResourceMsg = "MainView.InfoMsg";
    }
}
