/*
 * Full-screen face recognition window that ties recognition to its own lifetime. Once loaded, it
 * starts recognition on a FaceRecognitionFullViewModel data context, and once closed it calls
 * Cleanup on the same view model. Left-button presses drag the window.
 */
using Cal2.Windows.UI;
using Cal2.Wpf.Business.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// 人脸识别全屏视图
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_FaceRecognitionFullView")]
    public partial class FaceRecognitionFullView : Window
    {
        /// <summary>
        /// The handlers are attached here, before the window is shown, so they fire on its first
        /// load and on its close.
        /// </summary>
        public FaceRecognitionFullView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The data context is checked by type, and any other data context, or none, means
            // recognition never starts.
            if (this.DataContext is FaceRecognitionFullViewModel vm)
            {
                vm.StartRecognition();
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // The same type check guards Cleanup, so a view model of another type is left
            // untouched.
            if (this.DataContext is FaceRecognitionFullViewModel vm)
            {
                vm.Cleanup();
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 允许拖动窗口
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
    }
}
