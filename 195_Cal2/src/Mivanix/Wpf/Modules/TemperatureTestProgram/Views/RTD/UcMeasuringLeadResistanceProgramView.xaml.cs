/*
 * Window where lead resistance values are typed in for an RTD test program, working with an
 * RTDTestProgramViewModel taken from the DataContext. Resistance text boxes stay read-only until
 * double-clicked, and go back to read-only with a transparent, centered look when they lose
 * keyboard focus. Double-clicking one of four named images opens a separate UcRTDPhotoView showing
 * that image with its Tag as a caption. The finish button sets IsNextStep on the view model and
 * closes the window, and the Closing handler calls SaveLineResistance.
 */
using System;
using Cal2.DomainModel.TestProgram;
using System.ComponentModel;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Windows.Media.Imaging;
using System.ComponentModel.Composition;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// 测定引线电阻输入界面
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcMeasuringLeadResistanceProgramView : MetroWindow
    {
        #region Properties
        /// <summary>
        /// 声明UcRTDPhotoView对象
        /// </summary>
        private UcRTDPhotoView photo;
        #endregion

        #region Constractor
        /// <summary>
        /// 测定引线电阻输入界面构造函数
        /// </summary>
        public UcMeasuringLeadResistanceProgramView()
        {
            InitializeComponent();
        }
        #endregion

        #region Controller Events
        /// <summary>
        /// 测定引线电阻输入界面关闭事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wndTask_Closing(object sender, CancelEventArgs e)
        {
            // The DataContext is assumed to be an RTDTestProgramViewModel. The save runs on every
            // close, including the one from Button_Click, and never cancels the close.
            var currentDC = DataContext as RTDTestProgramViewModel;

            currentDC.SaveLineResistance();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// 获取图片的资源
        /// </summary>
        /// <param name="path">图片的路径</param>
        /// <returns>返回Image source</returns>
        private BitmapImage GetImageResources(string path)
        {
            try
            {
                // Reads the whole file into memory so the BitmapImage is built from a MemoryStream
                // rather than the file stream. Any I/O or decode error is logged and null is
                // returned, which ShowPhoto then assigns as the photo.
                using (BinaryReader binReader = new BinaryReader(File.Open(path, FileMode.Open)))
                {
                    FileInfo fileInfo = new FileInfo(path);

                    int numBytes = (int)fileInfo.Length;

                    byte[] imageBytes = new byte[numBytes];

                    imageBytes = binReader.ReadBytes((int)fileInfo.Length);

                    binReader.Dispose();

                    binReader.Close();

                    BitmapImage photo = new BitmapImage();

                    photo.BeginInit();

                    photo.StreamSource = new MemoryStream(imageBytes);

                    photo.EndInit();

                    return photo;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);

                return null;
            }
            finally
            {
                System.GC.Collect();
            }
        }
        #endregion

        #region Page Help Events
        /// <summary>
        /// 双击输入行电阻值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeadResistanceValue_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click unlocks the box for editing: white background, left-aligned text, and
            // all text selected so typing replaces the old value.
            if (sender is TextBox)
            {
                TextBox tb = sender as TextBox;

                tb.IsReadOnly = false;

                tb.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));

                tb.TextAlignment = TextAlignment.Left;

                tb.SelectAll();
            }
        }

        /// <summary>
        /// 当TextBox的焦点丢失的时候，发生事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeadResistanceValue_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = sender as TextBox;

                // Restores the display look: a fully transparent (alpha 0) background, centered
                // text, and read-only again, so each edit needs a fresh double-click.
                tb.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));

                tb.TextAlignment = TextAlignment.Center;

                tb.IsReadOnly = true;
            }
        }
        /// <summary>
        /// 图片双击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double click opens the viewer; single clicks do nothing
            // here.
            if (e.ClickCount == 2)
            {
                Image img = sender as Image;

                if (img != null)
                {
                    // All four named images take the same path. An empty path makes ShowPhoto use
                    // the image's own Source, and the Tag text becomes the caption, so each image
                    // needs a non-null Tag. Any other name is ignored.
                    switch (img.Name)
                    {
                        case "image1":
                            ShowPhoto(string.Empty, img.Tag.ToString(), img);
                            break;
                        case "image2":
                            ShowPhoto(string.Empty, img.Tag.ToString(), img);
                            break;
                        case "image3":
                            ShowPhoto(string.Empty, img.Tag.ToString(), img);
                            break;
                        case "image4":
                            ShowPhoto(string.Empty, img.Tag.ToString(), img);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 显示图片
        /// </summary>
        /// <param name="path">图片的路径</param>
        private void ShowPhoto(string path, string description, Image image)
        {
            // A new modeless viewer window is created on each call, and the field keeps only the
            // latest, so repeated double-clicks open several windows.
            photo = new UcRTDPhotoView();

            // For an empty or whitespace path, the clicked image's Source is reused, cast to
            // BitmapSource. Otherwise the file at path is loaded, which yields null on failure.
            if (string.IsNullOrWhiteSpace(path))
            {
                photo.SelectedPhoto = (BitmapSource)image.Source;
            }
            else
            {
                photo.SelectedPhoto = GetImageResources(path);
            }
           photo.Description = description;
            photo.Show();
        }
        /// <summary>
        /// 数据输入完成Button的Click事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // IsNextStep marks that input was finished through the button. Close then raises
            // Closing, so SaveLineResistance also runs on this path.
            RTDTestProgramViewModel vm = DataContext as RTDTestProgramViewModel;
            vm.IsNextStep = true;
            this.Close();
        }
        #endregion
    }
}
