using System;
using System.Windows;

namespace Selbera.CommTool.ADATool
{
    /// <summary>
    /// The tool's start: the application with the saved language's dictionary, and the main window
    /// held by its view model.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application application = new Application();
            MainWindowViewModel mwvm = new MainWindowViewModel();
            mwvm.LoadLanguageProfile();
            // The language SetLanguage saved: SC first, then TC, else en-US.
            LanguageHelper.Manager.Lang = mwvm.IsCheckSC ? "zh-CHS" : (mwvm.IsCheckTC ? "zh-CHT" : "en-US");
            application.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri(string.Format(@"pack://application:,,,/Lang/{0}.xaml", LanguageHelper.Manager.Lang), UriKind.RelativeOrAbsolute)
            });
            MainWindowView view = new MainWindowView { DataContext = mwvm };
            mwvm.view = view;
            application.Run(view);
        }
    }
}
