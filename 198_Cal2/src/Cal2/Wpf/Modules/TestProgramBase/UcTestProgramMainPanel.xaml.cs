/*
 * Main test-program panel whose picture click opens a modal preview window, keyed from the bound
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcTestProgramMainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestProgramMainPanel : UserControl
    {
        /// <summary>
        /// Holds the last preview window opened, so that a new click can close it first.
        /// </summary>
        private UcPreviewPicture ucPreviewPicture = null;
        public UcTestProgramMainPanel()
        {
            InitializeComponent();
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowPhoto();
        }
        /// <summary>
        /// Both keys stay empty strings when the DataContext is not a
        /// PressureTestProgramBaseViewModel or the relevant member is null. WorkingMultimeter.ID
        /// becomes the rear-panel key and the UUT type ID the front-panel key, matching the
        /// UcPreviewPicture constructor order.
        /// </summary>
        private void ShowPhoto()
        {
            if (ucPreviewPicture != null)
            {
                ucPreviewPicture.Close();
            }
            string uutNo = string.Empty;
            string stdNo = string.Empty;
            var viewModel = this.DataContext as Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel;
            if (viewModel != null)
            {
                if (viewModel.WorkingMultimeter != null)
                {
                    stdNo = viewModel.WorkingMultimeter.ID;
                }
                if (viewModel.TestConfiguration != null)
                {
                    uutNo = viewModel.TestConfiguration.UUTType.UUTTypeID.ToString();
                }
            }
            ucPreviewPicture = new UcPreviewPicture(stdNo, uutNo);
            // ShowDialog blocks this handler until the preview window closes.
            ucPreviewPicture.ShowDialog();
        }
    }
}
