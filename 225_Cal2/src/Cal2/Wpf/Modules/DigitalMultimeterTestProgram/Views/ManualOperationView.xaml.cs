/*
 * Drives the animated GIF guides of a manual-operation window. On load it creates and starts
 * looping animations for the reference leads and the gear dial, and each selected multimeter port
 * panel starts its own red or black port animation as it loads. Closing stops them all again. The
 * isClosing flag, set on Closing and cleared on Loaded, keeps the gear animation from being
 * restarted by visibility changes while the window shuts. Port panels are found by Name through
 * the visual tree with two recursive helpers, since several panels share one name.
 */
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Views
{
    [Cal2.Windows.UI.ExportUIVisualizer("ManualOperationView")]
    public partial class ManualOperationView : Cal2.Metro.Controls.MetroWindow
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// True from Closing until the next Loaded; read only by
        /// GearPositionSuccess_IsVisibleChanged.
        /// </summary>
        bool isClosing = false;
        public ManualOperationView()
        {
            this.InitializeComponent();
            this.Closing += MainWindow_Closing;          
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Set first, so IsVisibleChanged events raised while the window closes cannot restart
            // the gear animation.
            isClosing = true;
            (RefRedImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
            (RefOhmRedImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
            (RefBlackImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
            (RefOhmBlackImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
            (GearImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();

            // Port animations are stopped only in the port layout that is currently visible;
            // panels under a hidden DUTPorts are skipped.
            if (this.DUTPorts.IsVisible)
            {
                var dutChildren = FindVisualChilds<StackPanel>(this.DUTPorts, "DutImage");
                foreach (var dut in dutChildren)
                {
                    var viewmodel = dut.DataContext as MultimeterPortModel;
                    if (viewmodel != null)
                    {
                        // This picks the same control the Loaded handlers animate: a selected COM
                        // port has its BlackImage stopped. Every other port, selected or not, has
                        // its RedImage stopped, and the null-conditional call does nothing when
                        // that content is not a GifImage.
                        if (viewmodel.IsCom && viewmodel.IsSelected)
                        {
                            var blackImage = FindVisualChild<ContentControl>(dut, "BlackImage");
                            if (blackImage != null)
                            {
                                (blackImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
                            }
                        }
                        else // RedImage
                        {
                            var redImage = FindVisualChild<ContentControl>(dut, "RedImage");
                            if (redImage != null)
                            {
                                (redImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
                            }
                        }
                    }
                }
            }

            // Same walk as above for the bench layout, whose panels are named BenchDutImage.
            if (this.BenchDUTPorts.IsVisible)
            {
                var BenchDutChildren = FindVisualChilds<StackPanel>(this.BenchDUTPorts, "BenchDutImage");
                foreach (var dut in BenchDutChildren)
                {
                    var viewmodel = dut.DataContext as MultimeterPortModel;
                    if (viewmodel != null)
                    {
                        if (viewmodel.IsCom && viewmodel.IsSelected)
                        {
                            var blackImage = FindVisualChild<ContentControl>(dut, "BlackImage");
                            if (blackImage != null)
                            {
                                (blackImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
                            }
                        }
                        else // RedImage
                        {
                            var redImage = FindVisualChild<ContentControl>(dut, "RedImage");
                            if (redImage != null)
                            {
                                (redImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
                            }
                        }
                    }
                }
            }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared so that gear visibility changes are handled again while the window is
            // showing.
            isClosing = false;
            // 視窗開啟即播放迴圈
            var gearImage = new ModuleBase.GifImage((this.DataContext as ManualOperationViewModel).GearChangedImagePath);
            // DataContext must be a ManualOperationViewModel, or this line throws. The red and
            // black reference paths are each used twice, but every ContentControl gets its own
            // GifImage instance.
            var redImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.RefRedmagePath);
            var refOhmRedImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.RefRedmagePath);
            var refBlackImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.RefBlackImagePath);
            var refOhmBlackImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.RefBlackImagePath);

            this.RefRedImage.Content = redImage;
            this.RefBlackImage.Content = refBlackImage;
            this.RefOhmRedImage.Content = refOhmRedImage;
            this.RefOhmBlackImage.Content = refOhmBlackImage;
            this.GearImage.Content = gearImage;

            redImage.StartAnimate();
            refOhmRedImage.StartAnimate();
            refBlackImage.StartAnimate();
            refOhmBlackImage.StartAnimate();
            gearImage.StartAnimate();
            
        }

        // 用名稱查找子元素
        private T FindVisualChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Depth-first, pre-order search: a child is tested before its descendants and earlier
            // siblings before later ones, and the first match ends the search. Name is read
            // through GetValue, so the test needs only a DependencyObject.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // 先檢查當前子元素是否匹配
                if (child is T typedChild && (string)typedChild.GetValue(FrameworkElement.NameProperty) == childName)
                {
                    return typedChild;
                }

                // 遞迴檢查該子元素的子元素
                var result = FindVisualChild<T>(child, childName);
                if (result != null)
                {
                    return result;
                }
            }
            // Null when no descendant of parent matches; parent itself is never tested.
            return null; // 沒找到返回 null
        }

        /// <summary>
        /// 遍歷所有的visual tree來取得特定名稱的DependencyObject
        /// </summary>
        private List<T> FindVisualChilds<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Unlike FindVisualChild, this keeps searching after a match, including inside the
            // matched element, so nested elements with the same name are returned too. Results
            // come in pre-order, and an empty list rather than null means no match.
            List<T> results = new List<T>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // 檢查當前子元素是否匹配
                if (child is T typedChild && (string)typedChild.GetValue(FrameworkElement.NameProperty) == childName)
                {
                    results.Add(typedChild);
                }

                // 遞迴查找子元素的子元素，並將結果加入 results
                var subResults = FindVisualChilds<T>(child, childName);
                if (subResults != null && subResults.Count > 0)
                {
                    results.AddRange(subResults);
                }
            }

            return results; // 返回所有找到的結果
        }

        /// <summary>
        /// Runs as each DUTPorts panel loads. Only selected ports get an animation, and nothing
        /// happens while DUTPorts is hidden or the panel's DataContext is not a
        /// MultimeterPortModel.
        /// </summary>
        private void DutImage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DUTPorts.IsVisible)
            {
                var vm = (sender as StackPanel)?.DataContext as MultimeterPortModel;
                if (vm != null && vm.IsSelected)
                {
                    // A COM port shows the black port animation in its BlackImage control; any
                    // other selected port shows the red one in RedImage. Closing stops the same
                    // control.
                    if (vm.IsCom)
                    {
                        var blackImage = FindVisualChild<ContentControl>(sender as StackPanel, "BlackImage");
                        if (blackImage != null)
                        {
                            var BlackImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.BlackPortImagePath);
                            blackImage.Content = BlackImage;
                            BlackImage.StartAnimate();
                        }
                    }
                    else
                    {
                        var redImage = FindVisualChild<ContentControl>(sender as StackPanel, "RedImage");
                        if (redImage != null)
                        {
                            var RedImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.RedPortmagePath);
                            redImage.Content = RedImage;
                            RedImage.StartAnimate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bench-layout twin of DutImage_Loaded, gated on BenchDUTPorts being visible.
        /// </summary>
        private void BenchDutImage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.BenchDUTPorts.IsVisible)
            {
                var vm = (sender as StackPanel)?.DataContext as MultimeterPortModel;
                if (vm != null && vm.IsSelected)
                {
                    if (vm.IsCom)
                    {
                        var blackImage = FindVisualChild<ContentControl>(sender as StackPanel, "BlackImage");
                        if (blackImage != null)
                        {
                            var BlackImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.BlackPortImagePath);
                            blackImage.Content = BlackImage;
                            BlackImage.StartAnimate();
                        }
                    }
                    else
                    {
                        var redImage = FindVisualChild<ContentControl>(sender as StackPanel, "RedImage");
                        if (redImage != null)
                        {
                            var RedImage = new ModuleBase.GifImage(ModuleBase.Cal2FileSystem.Instance.RedPortmagePath);
                            redImage.Content = RedImage;
                            RedImage.StartAnimate();
                        }
                    }
                }

            }
        }

        // 當顯示完成時，停止播放gif；下次再打開視窗時再開啟播放
        private void GearPositionSuccess_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignored during close, so a visibility change then cannot restart the gear animation
            // that Closing stopped.
            if (isClosing)
                return;
            // Showing the success marker ends the gear animation. Hiding it stops and then starts
            // the animation again, so the gear loops from a stopped state.
            if (this.GearPositionSuccess.IsVisible)
            {
                (GearImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
            }
            else
            {
                (GearImage.Content as Wpf.ModuleBase.GifImage)?.StopAnimate();
                (GearImage.Content as Wpf.ModuleBase.GifImage)?.StartAnimate();
            }
        }
    }
}
