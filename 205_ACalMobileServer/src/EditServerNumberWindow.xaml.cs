using System.Windows;

namespace ACalMobileServer
{
    /// <summary>
    /// Adds or edits a server number; the server number list sets its view model
    /// (EditServerNumberViewModel) and closes it through the view model's CloseAction.
    /// </summary>
    public partial class EditServerNumberWindow : Window
    {
        public EditServerNumberWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
