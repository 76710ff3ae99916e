/*
 * Exposes a routed OpenLanguage command and a ready-made CommandBinding for it. A view adds
 * OpenLanguageBinding to its CommandBindings and binds controls to OpenLanguage. Executing the
 * command shows a file picker limited to single .xaml files and passes the chosen path to
 * LanguageHelper.Instance.LoadLanguageFile. The command is always enabled.
 */
namespace Cal2.Wpf.ModuleBase.Localization
{
    using System.IO;
    using Microsoft.Win32;
    using System.Windows.Input;

    class LanguageCommands
    {
        static ICommand openLanguageCommand =
               new RoutedUICommand("OpenLanguage", "OpenLanguage", typeof(LanguageCommands));

        /// <summary>
        /// Must stay after openLanguageCommand, because static fields initialize in textual order
        /// and swapping them would pass a null command to this binding.
        /// </summary>
        static CommandBinding openLanguageCommandBinding =
            new CommandBinding(openLanguageCommand, OnOpenLanguageExcuted, OnOpenLanguageCanExcuted);

        public static ICommand OpenLanguage
        {
            get { return openLanguageCommand; }
        }

        public static CommandBinding OpenLanguageBinding
        {
            get { return openLanguageCommandBinding; }
        }

        internal static void OnOpenLanguageExcuted(object target, ExecutedRoutedEventArgs e)
        {
            // 打开编辑窗口
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.DefaultExt = "xaml";
            fileDialog.Filter = "*.xaml(WPF Resource File)|*.xaml";
            fileDialog.CheckFileExists = true;
            fileDialog.Multiselect = false;
            fileDialog.InitialDirectory = System.IO.Path.GetFullPath(".");
            if (fileDialog.ShowDialog() == true)
            {
                LanguageHelper.Instance.LoadLanguageFile(fileDialog.FileName);
            }
        }

        internal static void OnOpenLanguageCanExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
