/*
 * A UUT tile that can be dragged. Assigning UUTPanelInfo writes the view model's PanelName into
 * txtUUTNumber. Pressing the left button while moving starts a move drag carrying that text and
 * the control itself. A copy constructor builds a second tile from an existing one. IsOperated is
 * a plain flag stored on the instance.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// UUT信息展示控件，支持拖动
    /// </summary>
    public partial class UUTInfo : UserControl
    {
        /// <summary>
        /// Backing field for IsOperated; it is not a dependency property, so setting it raises no
        /// change notification.
        /// </summary>
        private bool _IsOperated;

        public UUTInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copying UUTPanelInfo runs the property callback, so the new tile's text is filled from
        /// PanelName. Background is not copied.
        /// </summary>
        public UUTInfo(UUTInfo u)
        {
            InitializeComponent();
            this.UUTPanelInfo = u.UUTPanelInfo;
            this.IsOperated = u.IsOperated;
            this.DataContext = u.DataContext;
            this.ToolTip = u.ToolTip;
        }

        /// <summary>
        /// 这个UUT是否被操作过
        /// </summary>
        public bool IsOperated
        {
            get
            {
                return _IsOperated;
            }
            set
            {
                _IsOperated = value;
            }
        }

        public static readonly DependencyProperty UUTPanelInfoProperty = DependencyProperty.Register(
            "UUTPanelInfo", typeof(UUTTestPanelViewModelBase), typeof(UUTInfo), new PropertyMetadata(null, UUTInfoPropertyPropertyChanged));

        private static void UUTInfoPropertyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UUTInfo ucUUTInfo = (UUTInfo)sender;
            if (e.NewValue != null && e.NewValue is UUTTestPanelViewModelBase)
            {
                ucUUTInfo.txtUUTNumber.Text = (e.NewValue as UUTTestPanelViewModelBase).PanelName;
            }
        }

        public UUTTestPanelViewModelBase UUTPanelInfo
        {
            get { return (UUTTestPanelViewModelBase)GetValue(UUTPanelInfoProperty); }
            set { SetValue(UUTPanelInfoProperty, value); }
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A drag starts on any move with the left button down, with no minimum distance.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DataObject dObject = new DataObject();
                dObject.SetData(DataFormats.StringFormat, this.txtUUTNumber.Text);
                // The custom "Object" format carries this control instance, so a drop target can
                // get the source tile and not just its text.
                dObject.SetData("Object", this);
                this.Background = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
                // DoDragDrop blocks until the drop ends. Nothing here restores the LightGray
                // background set just above.
                DragDrop.DoDragDrop(this, dObject, DragDropEffects.Move);
            }
        }
    }
}
