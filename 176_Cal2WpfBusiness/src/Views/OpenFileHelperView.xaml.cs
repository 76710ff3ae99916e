using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Diagnostics;
using System.IO;
using Cal2.Wpf.CommonResx;
namespace Cal2.Wpf.Business.Views
{
    public partial class OpenFileHelperView : Window
	{
        /// <summary>
        /// Initialize a new instance of the <see cref="OpenFileHelperView"/> class.
        /// </summary>
        public OpenFileHelperView(Dictionary<string, string> files)
        {
            this.InitializeComponent();
            // The window binds to itself, so the XAML reaches Files and OpenFileCommand directly.
            this.DataContext = this;
            // The command is created before Files is assigned, so it already exists when the
            // bindings read the list.
            OpenFileCommand = new DelegateCommand<string>(OpenFile);            
            this.Files = files;
        }
       
        /// <summary>
        ///  Open contained file
        /// </summary>
        public IDelegateCommand OpenFileCommand { get; private set; }

        /// <summary>
        ///  Open contained file
        /// </summary>
        /// <param name="path"></param>
        private void OpenFile(string path)
        {
            // A path that does not exist is ignored and the window stays open.
            if (File.Exists(path))
            {
                // The file opens with the program the shell associates with its type.
                Process.Start(path);
                // The window closes only after a file has been opened.
                this.Close();
            }
        }

        public Dictionary<string, string> Files
        {
            get { return (Dictionary<string, string>)GetValue(FilesProperty); }
            set { SetValue(FilesProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for Files.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty FilesProperty =
            DependencyProperty.Register("Files", typeof(Dictionary<string, string>), typeof(OpenFileHelperView), new PropertyMetadata(null));


        /// <summary> 关闭
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseWindow(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

	}
}
