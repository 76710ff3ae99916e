/*
 * Separate window that shows one bitmap with a caption and lets the user pan and zoom it. The
 * caller sets SelectedPhoto and Description before Show, and WindowLoaded copies them into
 * ViewedPhoto and txtDescr, so changes made after loading are not displayed. Dragging with the
 * button down moves the image through tlt, and releasing or leaving the image ends the drag. The
 * wheel scales the image through sfr around the pointer.
 */
#region

using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Cal2.Metro.Controls;

#endregion

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// 铂电阻图片显示界面
    /// </summary>
    public partial class UcRTDPhotoView : MetroWindow
    {

        #region Properties

        /// <summary>
        /// 是否点击左键标示
        /// </summary>
        private bool isMouseLeftButtonDown = false;

        /// <summary>
        /// 图像移动时的一个坐标
        /// </summary>
        private Point previousMousePoint = new Point(0d, 0d);

        /// <summary>
        /// 图片对象
        /// </summary>
        private BitmapSource _Image;

        /// <summary>
        /// 图片描述
        /// </summary>
        private string _Description;

        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UcRTDPhotoView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Plain backing-field properties with no change notification, read only once, in
        /// WindowLoaded.
        /// </summary>
        public BitmapSource SelectedPhoto
        {
            get { return _Image; }
            set { _Image = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewedPhoto.Source = _Image;
            txtDescr.Text = _Description;
        }
        /// <summary>
        /// 图片点击鼠标左键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point relative to ViewedPhoto as the drag origin; the flag gates
            // img_MouseMove.
            isMouseLeftButtonDown = true;
            this.Cursor = Cursors.ScrollAll;
            previousMousePoint = e.GetPosition(ViewedPhoto);
        }
        /// <summary>
        /// 图片点击鼠标左键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftButtonDown = false;
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 鼠标离开图片控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseLeftButtonDown = false;
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 鼠标在图片控件上移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftButtonDown)
            {
                Point currentPoint = e.GetPosition(ViewedPhoto);
                // Adds the offset from the press point to the current translation. For example, a
                // press at (10,10) and a move reported at (15,12) adds 5 to X and 2 to Y.
                // previousMousePoint is reset only by a new press.
                tlt.X += currentPoint.X - previousMousePoint.X;
                tlt.Y += currentPoint.Y - previousMousePoint.Y;
            }
        }
        /// <summary>
        /// 鼠标滚轮滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Zoom centers on the pointer position within border, and the center moves even when
            // the zoom-out below is refused.
            Point p = e.GetPosition(border);
            sfr.CenterX = p.X;
            sfr.CenterY = p.Y;
            // Zoom-out stops only once both scales are under 0.3, so the floor lands a little
            // below it. From 0.31, one notch (Delta -120) gives about 0.276, after which further
            // zoom-out is ignored while zoom-in still works.
            if (sfr.ScaleX < 0.3 && sfr.ScaleY < 0.3 && e.Delta < 0)//限制图片缩小的下限
            {
                return;
            }
            // A wheel Delta of 120 changes both scales by 120/3500, about 0.034, keeping the
            // aspect ratio; a positive Delta enlarges.
            sfr.ScaleX = sfr.ScaleX + e.Delta / 3500.0;
            sfr.ScaleY = sfr.ScaleY + e.Delta / 3500.0;
        }
        #endregion
    }
}
