using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using System.IO;
using BrasaVo.Common.Utils;

namespace CalneVia.Windows.Drawing
{
    /// <summary> 
    /// 图形化显示控件.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Chart), "CalneVia.Windows.Drawing.Chart.Chart.bmp")]
    public class Chart : UserControl
    {
        #region 变量区

        private ToolStrip toolDrawer;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripDropDownButton tbtnAdjust;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButton3;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButton6;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButton7;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton toolBtn_Ctrl;
        private ToolStripButton tbtnImport;
        private System.Windows.Forms.Timer tmrCounter;
        private ToolStripDropDownButton tbtnWindow;
        private ToolStripMenuItem menuFullScreen;
        private ToolStripMenuItem menuFitWidth;
        private ToolStripMenuItem menuFitHeight;
        private ToolStripSeparator toolStripSeparator1;
        private TextBox txtShortKeys;

        /// <summary>
        /// 鼠标当前位置坐标
        /// </summary>
        private Point _MouseMovePoint = new Point(0, 0);

        /// <summary>
        /// 鼠标右键是否按下
        /// </summary>
        private bool _RightMouseDown = false;

        /// <summary>
        /// 鼠标按下的位置
        /// </summary>
        private Point _MouseDownPoint = new Point(0, 0);

        /// <summary>
        /// 鼠标按下的时候原点的位置(临时字段,防止个别情况下位置自动修改)
        /// </summary>
        private Point _OnMouseDownPaletteOriginPoint = new Point(0, 0);

        private Palette _Palette = new Palette();
        private Palette _Palette_Clone = new Palette();
        private Dictionary<String, Line> _LineCollection = new Dictionary<string, Line>();
        private string _AutoTraceLineName = string.Empty;
        private bool _IsSaveTheme = false;
        private DrawingState _DrawingState = DrawingState.Normal;
        private Cursor _LeftMouseDownCursor = System.Windows.Forms.Cursors.NoMove2D;
        private Cursor _RightMouseDownCursor = MyCursors.MouseRightKey;
        private bool _ImportButtonVisible = false;
        private int _TimeCounterTraceLine = 0;
        private int _AutoTraceLineTimerInterval = 15;

        private Map map = new Map();
        private bool _AutoTraceLineFlag = false;
        private int _PalettePointCount = 0;
        private bool _HappenAutoTrace = false;

        IContainer components = null;

        private bool mapEnabled = true;
        private Language language = Language.Chinese;

        /// <summary>
        /// 绘图面板平移动时移动的速度(每按一下方向键)
        /// </summary>
        private int _PaletteMovingSpeed = 1;

        /// <summary>
        /// 此 Graphics 的呈现质量
        /// </summary>
        private System.Drawing.Drawing2D.SmoothingMode _SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

        /// <summary>
        /// 渲染质量
        /// </summary>
        private System.Drawing.Drawing2D.CompositingMode _CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

        /// <summary>
        /// 绘制到此 Graphics 的合成图像的呈现质量
        /// </summary>
        private System.Drawing.Drawing2D.CompositingQuality _CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;

        /// <summary>
        /// 与此 Graphics 关联的插补模式
        /// </summary>
        private System.Drawing.Drawing2D.InterpolationMode _InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;

        /// <summary>
        /// 一个值，该值指定在呈现此 Graphics 的过程中像素如何偏移
        /// </summary>
        private System.Drawing.Drawing2D.PixelOffsetMode _PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;

        /// <summary>
        /// 获取或设置与此 Graphics 关联的文本的呈现模式
        /// </summary>
        private System.Drawing.Text.TextRenderingHint _TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

        #endregion

        internal string AutoTraceLineName
        {
            get { return _AutoTraceLineName; }
            set { _AutoTraceLineName = value; }
        }

        internal bool IsSaveTheme
        {
            get { return _IsSaveTheme; }
            set { _IsSaveTheme = value; }
        }

        internal DrawingState DrawingState
        {
            get { return _DrawingState; }
            set { _DrawingState = value; }
        }

        public Chart()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            txtShortKeys.Left = -txtShortKeys.Width - 100;
            ToolSrtipSwitch();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (this.DesignMode) this.Palette.OriginLocation = new Point(this.Width / 2, this.Height / 2);

                Graphics g = e.Graphics;

                //设置了图像的处理参数
                g.SmoothingMode = _SmoothingMode;
                g.CompositingMode = _CompositingMode;
                g.CompositingQuality = _CompositingQuality;
                g.InterpolationMode = _InterpolationMode;
                g.PixelOffsetMode = _PixelOffsetMode;
                g.TextRenderingHint = _TextRenderingHint;

                switch (_DrawingState)
                {
                    case DrawingState.AutoTrace:
                        AutoTraceLine(_AutoTraceLineName);
                        break;
                    case DrawingState.FullScreen:
                        Fit.FitSize(_Palette, _LineCollection, FitType.Full);
                        break;
                    case DrawingState.FitWidth:
                        Fit.FitSize(_Palette, _LineCollection, FitType.Width);
                        break;
                    case DrawingState.FitHeight:
                        Fit.FitSize(_Palette, _LineCollection, FitType.Height);
                        break;
                }

                _Palette.Draw(g);

                try
                {
                    _Palette.DrawLines(g, _LineCollection);
                }
                catch { }

                if (_RightMouseDown)
                {
                    this.Palette.DrawCrossLines(g, _MouseMovePoint.X, _MouseMovePoint.Y);
                }

                #region Map

                if (MapEnabled)
                {
                    if (MapVisible) ReSetMapPosition();
                    map.OnPaint(g, _Palette, _LineCollection);
                }

                #endregion
            }
            catch { }

            base.OnPaint(e);
        }

        private void Palette_Resize(object sender, EventArgs e)
        {
            toolDrawer.Top = 1;
            toolDrawer.Left = this.Width - toolDrawer.Width - 4;
            _Palette.Width = this.Width;
            _Palette.Height = this.Height;

            this.Refresh();
        }

        private void Palette_MouseDown(object sender, MouseEventArgs e)
        {
            _AutoTraceLineFlag = AutoTraceLineTimerEnabled;
            if (_AutoTraceLineFlag) AutoTraceLineTimerEnabled = false;

            _MouseDownPoint = e.Location;

            #region Map
            if (MapEnabled)
            {
                if (Map.IsInRectangle(e.Location, map.ClientRectangle))
                {
                    SetNormalState();
                    map.OnMouseDown(e, this, _Palette);
                    this.Refresh();
                    return;
                }
                else
                {
                    if (this.Palette.GetPalettePointCount(Lines) > 0) map.OnChartMouseDown_SetMapViewPosition(_Palette.PPoint2UPoint(_MouseDownPoint));
                }
            }
            #endregion

            _MouseMovePoint = e.Location;
            _OnMouseDownPaletteOriginPoint.X = _Palette.OriginLocation.X;
            _OnMouseDownPaletteOriginPoint.Y = _Palette.OriginLocation.Y;

            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = _LeftMouseDownCursor;
            }
            else if (e.Button == MouseButtons.Right)
            {
                _RightMouseDown = true;
                this.Cursor = _RightMouseDownCursor;
            }

            this.Refresh();
        }

        private void Palette_MouseUp(object sender, MouseEventArgs e)
        {
            if (_AutoTraceLineFlag) AutoTraceLineTimerEnabled = true;

            if (MapEnabled)
            {
                if (Map.IsInRectangle(_MouseDownPoint, map.ClientRectangle))
                {
                    map.OnMouseUp(e);
                }
            }

            _RightMouseDown = false;
            this.Cursor = Cursors.Default;
            this.Refresh();
        }

        private void Palette_MouseMove(object sender, MouseEventArgs e)
        {
            if (MapEnabled)
            {
                if (Map.IsInRectangle(_MouseDownPoint, map.ClientRectangle))
                {
                    if (Map.IsInRectangle(e.Location, map.ClientRectangle))
                    {
                        map.OnMouseMove(e);
                        this.Refresh();
                    }
                    return;
                }
            }

            //鼠标左键
            if (e.Button == MouseButtons.Left)
            {
                int x = _OnMouseDownPaletteOriginPoint.X + e.X - _MouseMovePoint.X;
                int y = _OnMouseDownPaletteOriginPoint.Y + e.Y - _MouseMovePoint.Y;

                _Palette.OriginLocation = new Point(x, y);

                if (MapEnabled)
                {
                    if (this.Palette.GetPalettePointCount(Lines) > 0) map.OnChartMouseDown_SetMapViewPosition(_Palette.PPoint2UPoint(_MouseDownPoint));
                }

                SetNormalState();
                this.Refresh();
            }

            if (e.Button == MouseButtons.Right)
            {
                //获取二维坐标                
                _MouseMovePoint.X = e.X;
                _MouseMovePoint.Y = e.Y;
                this.Refresh();
            }

            _TimeCounterTraceLine = 0;
        }

        private void Palette_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (MapEnabled)
            {
                if (Map.IsInRectangle(e.Location, map.ClientRectangle))
                {
                    map.OnMouseDoubleClick(e);
                    this.Refresh();
                    return;
                }
            }

            if (e.Button == MouseButtons.Left)
            {

            }
            else if (e.Button == MouseButtons.Right)
            {
                PointF originvalue = _Palette.PPoint2UPoint(new PointF((float)e.X, (float)e.Y));
                _Palette.XOriginValue = Math.Round(originvalue.X, XDecimalPalces);
                _Palette.YOriginValue = Math.Round(originvalue.Y, YDecimalPalces);
                _Palette.OriginLocation = new Point(e.X, e.Y);
            }

            this.Refresh();
        }

        private void txtShortKeys_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyValue)
            {
                case 37:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X - _Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        _Palette.XOriginValue -= _Palette.XScaleValue;
                        SetMapPosition(37);
                    }
                    else if (e.Control)
                    {
                        _Palette.ZoomOutX();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X - PaletteMovingSpeed * this.Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        SetMapPosition(37);
                    }
                    this.Refresh();
                    break;
                case 38:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y - _Palette.GridCellHeight);
                        _Palette.YOriginValue += _Palette.YScaleValue;
                        SetMapPosition(38);
                    }
                    else if (e.Control)
                    {
                        _Palette.ZoomInY();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y - PaletteMovingSpeed * this.Palette.GridCellHeight);
                        SetMapPosition(38);
                    }
                    this.Refresh();
                    break;
                case 39:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X + _Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        _Palette.XOriginValue += _Palette.XScaleValue;
                        SetMapPosition(39);
                    }
                    else if (e.Control)
                    {
                        _Palette.ZoomInX();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X + PaletteMovingSpeed * this.Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        SetMapPosition(39);
                    }
                    this.Refresh();
                    break;
                case 40:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y + _Palette.GridCellHeight);
                        _Palette.YOriginValue -= _Palette.YScaleValue;
                        SetMapPosition(40);
                    }
                    else if (e.Control)
                    {
                        _Palette.ZoomOutY();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y + PaletteMovingSpeed * this.Palette.GridCellHeight);
                        SetMapPosition(40);
                    }
                    this.Refresh();
                    break;
                case (int)Keys.Space:
                    chartShortButton_Click("reset");
                    break;
                case (int)Keys.F1:
                    chartShortButton_Click("switch");
                    break;
                case (int)Keys.F2:
                    chartShortButton_Click("save");
                    break;
                case (int)Keys.F3:
                    chartShortButton_Click("import");
                    break;
                case (int)Keys.F4:
                    chartShortButton_Click("window");
                    break;
                case (int)Keys.F5:
                    chartShortButton_Click("config");
                    break;
                case (int)Keys.Oemplus:
                    chartShortButton_Click("zoomin");
                    break;
                case (int)Keys.F6:
                    break;
                case (int)Keys.OemMinus:
                    chartShortButton_Click("zoomout");
                    break;
                case (int)Keys.F9:
                    break;
            }

            txtShortKeys.Clear();
            _TimeCounterTraceLine = 0;
        }

        private void txtFocus_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta == 120) //若滚轮上滚
            {
                this.Cursor = MyCursors.Clockwise;
                chartShortButton_Click("zoomin");
            }

            if (e.Delta == -120) //若滚轮下滚
            {
                this.Cursor = MyCursors.AntiClockwise;
                chartShortButton_Click("zoomout");
            }
        }

        private void toolBtn_Ctrl_Click(object sender, EventArgs e)
        {
            object tag = ((ToolStripItem)sender).Tag;

            if (tag != null)
            {
                string buttontag = tag.ToString().Trim().ToLower();
                chartShortButton_Click(buttontag);
            }
        }

        private void chartShortButton_Click(string tag)
        {
            switch (tag)
            {
                case "window":
                    {
                        break;
                    }
                case "adjust":
                    {
                        break;
                    }
                case "zoomin":
                    {
                        _Palette.ZoomIn();
                        SetMapPosition(tag);
                        this.Refresh();
                        break;
                    }
                case "zoomout":
                    {
                        _Palette.ZoomOut();
                        SetMapPosition(tag);
                        this.Refresh();
                        break;
                    }
                case "switch":
                    {
                        ToolSrtipSwitch();
                        break;
                    }
                case "import":
                    {
                        OpenFileDialog fd = new OpenFileDialog();
                        fd.Filter = "Charting Data(*.Cht)|*.Cht";

                        if (fd.ShowDialog() == DialogResult.OK)
                        {
                            string filename = fd.FileName;
                            if (_LineCollection.Count > 0)
                            {
                                if (MessageBox.Show("导入新文件会替换掉绘图面板内已有的曲线,是否仍然继续？", "导入", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                {
                                    return;
                                }
                            }

                            if (!LoadChart(filename))
                            {
                                MessageBox.Show("导入数据文件出错,非法的数据文件或数据被破坏！");
                            }
                        }
                        break;
                    }
                case "save":
                    SaveBitmap();
                    this.Refresh();                    
                    break;

                case "reset":
                    ReSetPalette();
                    SetMapPosition(tag);
                    this.Refresh();
                    break;
                case "config":
                    ShowSetting();
                    break;
            }

            _TimeCounterTraceLine = 0;
        }

        private void SetMapPosition(string tag)
        {
            List<string> commandtag = new List<string>();
            commandtag.AddRange(new string[] { "zoomin", "zoomout", "reset" });
            if (commandtag.Contains(tag))
            {
                if (MapEnabled && MapVisible)
                {
                    SetNormalState();
                    _Palette.Reset_SetMapPosition(_LineCollection, map);
                }
            }
        }

        private void SetMapPosition(int keyValue)
        {
            List<int> commandtag = new List<int>();
            commandtag.AddRange(new int[] { 37, 38, 39, 40 });
            if (commandtag.Contains(keyValue))
            {
                if (MapEnabled && MapVisible)
                {
                    SetNormalState();
                    _Palette.Reset_SetMapPosition(_LineCollection, map, keyValue);
                }
            }

        }

        private void ReSetMapPosition()
        {
            //如果曲线取点的数量和上回绘图的数量不相同，则重新计算画面的顶点
            int count = this.Palette.GetPalettePointCount(Lines);
            if (_PalettePointCount != count || _HappenAutoTrace)
            {
                if (!_HappenAutoTrace)
                {
                    if (_PalettePointCount == 0)
                    {
                        _PalettePointCount = count;
                        this.Refresh();
                    }
                    else
                    {
                        _PalettePointCount = count;
                    }
                }
                _HappenAutoTrace = false;
                this.Palette.Reset_SetMapPosition(this.Lines, map);
            }
        }

        private void ShowSetting()
        {
            Thread t = new Thread(new ThreadStart(ShowSettingDialog));
            t.Start();
        }

        private void ShowSettingDialog()
        {
            bool flag = false;
            Mutex mutex = new Mutex(false, "___", out flag);

            try
            {
                if (!flag)
                {
                    mutex.Close();
                    return;
                }
            }
            catch
            { }

            frmSetting f = new frmSetting(this);

            if (f.ShowDialog() == DialogResult.OK)
            {
                RefreshPalette();
            }

            mutex.Close();
        }

        public void RefreshPalette()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RefreshPaletteEventHandler(RefreshPalette));
            }
            else
            {
                this.Refresh();
            }
        }

        private void ToolSrtipSwitch()
        {
            toolStripButton1.Visible = !toolStripButton1.Visible;
            toolStripButton2.Visible = !toolStripButton2.Visible;
            toolStripButton3.Visible = !toolStripButton3.Visible;
            if (_ImportButtonVisible) tbtnImport.Visible = !tbtnImport.Visible; else tbtnImport.Visible = false;
            tbtnAdjust.Visible = !tbtnAdjust.Visible;
            toolStripButton6.Visible = !toolStripButton6.Visible;
            toolStripButton7.Visible = !toolStripButton7.Visible;
            tbtnWindow.Visible = !tbtnWindow.Visible;
            toolStripSeparator2.Visible = !toolStripSeparator2.Visible;
            toolStripSeparator3.Visible = !toolStripSeparator3.Visible;
            toolStripSeparator5.Visible = !toolStripSeparator5.Visible;
            toolStripSeparator6.Visible = !toolStripSeparator6.Visible;
            toolStripSeparator7.Visible = !toolStripSeparator7.Visible;

            if (toolStripButton1.Visible)
            {
                toolBtn_Ctrl.CheckState = CheckState.Checked;
                toolBtn_Ctrl.Image = Properties.Resources.Navigate_Show.ToBitmap();
            }
            else
            {
                toolBtn_Ctrl.CheckState = CheckState.Unchecked;
                toolBtn_Ctrl.Image = Properties.Resources.Navigate_Hide.ToBitmap();
            }

            toolDrawer.Left = this.Width - toolDrawer.Width - 4;
        }

        private void Palette_MouseClick(object sender, MouseEventArgs e)
        {
            txtShortKeys.Select();
        }

        public new void Update()
        {
            this.Refresh();
        }

        private void Chart_Load(object sender, EventArgs e)
        {
            if (this.DesignMode) return;

            LoadLanguage(this.Language);

            try
            {
                string filename = this.ParentForm.GetType().FullName + "." + this.Name + ".Theme";

                LoadPaletteTheme(Application.StartupPath + "\\Theme\\" + filename);

                if (MyCursors.InitializeMyCursors())
                {
                    _LeftMouseDownCursor = MyCursors.Moving;
                    _RightMouseDownCursor = MyCursors.MouseRightKey;
                }

                SaveDefaultPalette();
            }
            catch { }
        }

        private void tmrCounter_Tick(object sender, EventArgs e)
        {
            _TimeCounterTraceLine++;
            if (_TimeCounterTraceLine >= _AutoTraceLineTimerInterval)
            {
                if (tbtnAdjust.DropDownItems.Count > 0)                 
                {
                    if (!((ToolStripMenuItem)tbtnAdjust.DropDownItems[0]).Checked)
                    {
                        toolStripMenuItem_Click(tbtnAdjust.DropDownItems[0], null);
                        _TimeCounterTraceLine = 0;
                    }
                }
            }
        }

        #region 外部方法

        /// <summary>
        /// 全屏显示
        /// </summary>
        public void FullScreen()
        {
            menuFullScreen_Click(null, null);
        }

        /// <summary>
        /// 适应宽度
        /// </summary>
        public void FitWidth()
        {
            menuFitWidth_Click(null, null);
        }

        /// <summary>
        /// 适应高度
        /// </summary>
        public void FitHeight()
        {
            menuFitHeight_Click(null, null);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            chartShortButton_Click("reset");
        }


        #endregion

        #region 菜单事件

        private void menuFullScreen_Click(object sender, EventArgs e)
        {
            ClearAllAutoTracingChecked();
            _DrawingState = DrawingState.FullScreen;
            this.Refresh();
        }

        private void menuFitWidth_Click(object sender, EventArgs e)
        {
            ClearAllAutoTracingChecked();
            _DrawingState = DrawingState.FitWidth;
            this.Refresh();
        }

        private void menuFitHeight_Click(object sender, EventArgs e)
        {
            ClearAllAutoTracingChecked();
            _DrawingState = DrawingState.FitHeight;
            this.Refresh();
        }

        #endregion

        private void SaveBitmap()
        {
            SaveFileDialog f = new SaveFileDialog();
            f.Filter = "Charting Data(*.Cht)|*.Cht|Images(*.Jpeg)|*.Jpeg";

            if (f.ShowDialog() == DialogResult.OK)
            {
                //取得文件名
                string filename = f.FileName;

                //取得文件扩展名
                string[] items = filename.Split(new char[] { '.' });
                string extensionname = items[items.Length - 1];

                extensionname = extensionname.ToLower();

                if (extensionname == "cht")
                {
                    SaveChart(filename);
                }
                else
                {
                    System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Jpeg;

                    #region 通过反射获得保存文件的格式

                    //通过反射获得保存文件的格式
                    Type t = typeof(System.Drawing.Imaging.ImageFormat);
                    System.Reflection.PropertyInfo[] pInfo = t.GetProperties();

                    foreach (System.Reflection.PropertyInfo p in pInfo)
                    {
                        if (p.Name.ToLower() == extensionname)
                        {
                            format = (System.Drawing.Imaging.ImageFormat)p.GetValue(null, null);
                            break;
                        }
                    }

                    #endregion

                    Bitmap b = new Bitmap(_Palette.Width, _Palette.Height);
                    Graphics g = Graphics.FromImage(b);

                    try
                    {
                        //处理行锯齿
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                        //处理像素进位
                        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                        g.FillRectangle(Brushes.White, 0, 0, b.Width, b.Height);

                        _Palette.Draw(g);
                        _Palette.DrawLines(g, _LineCollection);

                        b.Save(filename, format);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        g.Dispose();
                        b.Dispose();
                        f.Dispose();
                    }
                }
            }
        }

        public void AutoTraceLine(string linename)
        {
            if (!Lines.ContainsKey(linename))
            {
                foreach (string key in Lines.Keys)
                {
                    if (Lines[key].GetType().Equals(typeof(Line)))
                    {
                        linename = key;
                        _AutoTraceLineName = key;
                        break;
                    }
                }
            }

            if (_LineCollection.ContainsKey(linename))
            {
                if (_LineCollection[linename].GetType().Equals(typeof(Line)))
                {
                    Line line = (Line)_LineCollection[linename];
                    KeepLineInWindow(line);
                    KeepLineInWindow(line);
                }
            }
        }

        /// <summary>
        /// 重置绘图面板
        /// </summary>
        private void ReSetPalette()
        {
            _DrawingState = DrawingState.Normal;
            ClearAllAutoTracingChecked();

            _Palette.XScaleValue = _Palette_Clone.XScaleValue;
            _Palette.YScaleValue = _Palette_Clone.YScaleValue;
            _Palette.XDecimalPalces = _Palette_Clone.XDecimalPalces;
            _Palette.YDecimalPalces = _Palette_Clone.YDecimalPalces;

            if (!Lines.ContainsKey(_AutoTraceLineName))
            {                
                foreach (string key in Lines.Keys)
                {
                    if (Lines[key].GetType().Equals(typeof(Line)))
                    {
                        _AutoTraceLineName = key;
                        break;
                    }
                }
            }

            PositionLine();
            PositionLine();
            _Palette.OriginLocation = new Point(3 * _Palette.GridCellWidth, this.Height - 3 * _Palette.GridCellHeight);
            this.Refresh();
        }

        private void PositionLine()
        {
            if (_LineCollection.ContainsKey(_AutoTraceLineName))
            {
                Line line = _LineCollection[_AutoTraceLineName];

                if (line.Points != null && line.Points.Count > 0)
                {
                    if (line.EndPoint.X < this.Palette.MiniX + this.Palette.XScaleValue || line.EndPoint.X > this.Palette.MaxiX - this.Palette.XScaleValue)// 右端溢出
                    {
                        this.Palette.XOriginValue = line.EndPoint.X - 3 * this.Palette.XScaleValue;
                    }
                    else if (line.EndPoint.Y < this.Palette.MiniY + this.Palette.YScaleValue || line.EndPoint.Y > this.Palette.MaxiY - this.Palette.YScaleValue)// 右上溢出
                    {
                        this.Palette.YOriginValue = line.EndPoint.Y - 2 * this.Palette.YScaleValue;
                    }
                    
                }

            }
        }

        private void KeepLineInWindow(Line line)
        {
            if (line.Points != null && line.Points.Count > 0)
            {
                if (line.EndPoint.X < this.Palette.MiniX + this.Palette.XScaleValue || line.EndPoint.X > this.Palette.MaxiX - this.Palette.XScaleValue)// 右端溢出
                {
                    this.Palette.XOriginValue = line.EndPoint.X + (this.Palette.OriginLocation.X - 2 * this.Palette.GridCellWidth) / this.Palette.GridCellWidth * this.Palette.XScaleValue;
                    _HappenAutoTrace = true;
                }
                else if (line.EndPoint.Y < this.Palette.MiniY + this.Palette.YScaleValue || line.EndPoint.Y > this.Palette.MaxiY - this.Palette.YScaleValue)// 上端溢出
                {
                    this.Palette.YOriginValue = line.EndPoint.Y + (this.Palette.Height - this.Palette.OriginLocation.Y - 2 * this.Palette.GridCellHeight) / this.Palette.GridCellHeight * this.Palette.YScaleValue;
                    _HappenAutoTrace = true;
                }
            }
        }

        private void AddLineItem(ToolStripDropDownButton dropbutton, string linename)
        {
            if (_LineCollection.ContainsKey(linename))
            {
                Line line = _LineCollection[linename];

                if (line.GetType().Equals(typeof(Line)))
                {
                    if (!dropbutton.DropDownItems.ContainsKey(linename))
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem("[" + linename + "]", null, new EventHandler(toolStripMenuItem_Click));
                        item.Name = linename;
                        dropbutton.DropDownItems.Add(item);
                    }
                }
            }
        }

        private void toolStripMenuItem_Click(object sender, EventArgs e)
        {
            //取得线名，获取线对象
            string name = ((ToolStripItem)sender).Text;
            name = name.Replace("[", "").Replace("]", "").Trim();
            _AutoTraceLineName = name;

            bool autotrace = ((ToolStripMenuItem)sender).Checked;

            ClearAllAutoTracingChecked();

            ((ToolStripMenuItem)sender).Checked = !autotrace;

            if (((ToolStripMenuItem)sender).Checked)
            {
                _DrawingState = DrawingState.AutoTrace;
            }
            else
            {
                _DrawingState = DrawingState.Normal;
            }

            this.Refresh();
        }

        private void ClearAllAutoTracingChecked()
        {
            for (int i = 0; i < tbtnAdjust.DropDownItems.Count; i++)
            {
                ((ToolStripMenuItem)tbtnAdjust.DropDownItems[i]).Checked = false;
            }
        }

        private void SetNormalState()
        {
            if (_DrawingState != DrawingState.Normal)
            {
                ClearAllAutoTracingChecked();
                _DrawingState = DrawingState.Normal;
            }
        }

        private void LoadLanguage(Language language)
        {
            int index = (int)language;

            menuFullScreen.Text = Properties.Resources.MenuFitScreen.Split('|')[index];
            menuFitWidth.Text = Properties.Resources.MenuFitWidth.Split('|')[index];
            menuFitHeight.Text = Properties.Resources.MenuFitHeight.Split('|')[index];
        }

        #region Lines相关的操作

        /// <summary>
        /// 添加线到Lines集合
        /// </summary>
        /// <param name="line"></param>
        public void AddLine(Line line)
        {
            if (line == null || line.Name.Trim() == string.Empty)
            {
                return;
            }

            if (_LineCollection.ContainsKey(line.Name))
            {
                DeleteLine(line.Name);
            }

            _LineCollection.Add(line.Name, line);
            AddLineItem(tbtnAdjust, line.Name);
            AutoTraceLine(line.Name);
        }

        /// <summary>
        /// 添加线到Lines集合
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="points"></param>
        public void AddLine(string linename, PointF[] points)
        {
            Line line = new Line(linename);
            line.AddPoints(points);
            AddLine(line);
        }

        /// <summary>
        /// 添加线到Lines集合
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="points"></param>
        /// <param name="pen"></param>
        public void AddLine(string linename, PointF[] points, Pen pen)
        {
            Line line = new Line(linename);
            line.AddPoints(points);
            line.Pen = pen;
            AddLine(line);
        }

        /// <summary>
        /// 南北走向交叉线 坐标两个X坐标值
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineNS(string linename, float x1, float x2)
        {
            CrossLineNS line = new CrossLineNS(linename);
            line.X1 = x1;
            line.X2 = x2;
            AddLine(line);
        }

        /// <summary>
        /// 南北走向交叉线(坐标一个X坐标值)
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineNS(string linename, float x)
        {
            AddCrossLineNS(linename, x, x);
        }

        /// <summary>
        /// 南北走向交叉线 坐标两个X坐标值
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineNS(string linename, float x1, float x2, Pen pen)
        {
            AddCrossLineNS(linename, x1, x2);
            _LineCollection[linename].Pen = pen;
        }

        /// <summary>
        /// 南北走向交叉线 
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineNS(string linename, float x, Pen pen)
        {
            AddCrossLineNS(linename, x, x, pen);
        }

        /// <summary>
        /// 西东走向交叉线 坐标两个y坐标值
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineWE(string linename, float y1, float y2)
        {
            CrossLineWE line = new CrossLineWE(linename);
            line.Y1 = y1;
            line.Y2 = y2;
            AddLine(line);
        }

        /// <summary>
        /// 西东走向交叉线 坐标一个y坐标值
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineWE(string linename, float y)
        {
            AddCrossLineWE(linename, y, y);
        }

        /// <summary>
        /// 西东走向交叉线 坐标两个y坐标值
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineWE(string linename, float y1, float y2, Pen pen)
        {
            AddCrossLineWE(linename, y1, y2);
            _LineCollection[linename].Pen = pen;
        }

        /// <summary>
        /// 西东走向交叉线 坐标一个y坐标值
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        public void AddCrossLineWE(string linename, float y, Pen pen)
        {
            AddCrossLineWE(linename, y, y, pen);
        }

        /// <summary>
        /// 清空所有交叉线
        /// </summary>
        public void DeleteCrossLines()
        {
            List<string> deleteLines = new List<string>();
            if (_LineCollection != null)
            {
                foreach (string lineName in _LineCollection.Keys)
                {
                    if (_LineCollection[lineName] is CrossLineWE || _LineCollection[lineName] is CrossLineNS)
                    {
                        deleteLines.Add(lineName);
                    }
                }
            }

            foreach (string lineName in deleteLines)
            {
                _LineCollection.Remove(lineName);
            }

        }

        /// <summary>
        /// 添加取出坐标集到列表
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="point"></param>
        public void AppendPoints(string linename, PointF[] points)
        {
            if (ContainLine(linename))
            {
                Line line = _LineCollection[linename];
                line.AddPoints(points);
            }
            else
            {
                Line line = new Line(linename);
                line.AddPoints(points);
                AddLine(line);
            }
        }

        /// <summary>
        /// 添加取出坐标集到列表(坐标带上提示信息)
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="point"></param>
        public void AppendPoints(string linename, PointF[] points, string tip)
        {
            if (ContainLine(linename))
            {
                Line line = _LineCollection[linename];
                line.Tip = tip;
                line.AddPoints(points);
            }
            else
            {
                Line line = new Line(linename);
                line.Tip = tip;
                line.AddPoints(points);
                AddLine(line);
            }
        }

        /// <summary>
        /// 添加坐标到列表
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AppendPoints(string linename, PointF point)
        {
            AppendPoints(linename, new PointF[] { point });
        }

        /// <summary>
        /// 添加坐标到列表
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AppendPoints(string linename, float x, float y)
        {
            AppendPoints(linename, new PointF[] { new PointF(x, y) });
        }

        /// <summary>
        /// 添加坐标到列表
        /// </summary>
        /// <param name="linename"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AppendPoints(string linename, float x, float y, string tip)
        {
            AppendPoints(linename, new PointF[] { new PointF(x, y) }, tip);
        }

        /// <summary>
        /// 删除线
        /// </summary>
        /// <param name="linename"></param>
        public void DeleteLine(string linename)
        {
            _LineCollection.Remove(linename);
            if (tbtnAdjust.DropDownItems.ContainsKey(linename))
            {
                tbtnAdjust.DropDownItems.RemoveByKey(linename);
            }
        }

        public void DeleteLine()
        {
            _LineCollection.Clear();
            tbtnAdjust.DropDownItems.Clear();
        }

        public bool ContainLine(string linename)
        {
            if (_LineCollection.ContainsKey(linename))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 序列化主题和绘图面板

        public void SaveDefaultPalette()
        {
            Serialize.CopyPropertyValue(this._Palette, this._Palette_Clone, true);
        }

        public bool SaveChart(string filename)
        {
            this.Cursor = Cursors.WaitCursor;

            try
            {
                SerializeChart serializechart = new SerializeChart();
                serializechart.FromChart(this);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                Stream stream = new FileStream(filename, FileMode.OpenOrCreate);
                binaryformatter.Serialize(stream, serializechart);
                stream.Close();
                stream.Dispose();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public bool LoadChart(string filename)
        {
            this.Cursor = Cursors.WaitCursor;

            if (!File.Exists(filename))
            {
                this.Cursor = Cursors.Default;
                return false;
            }

            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryformatter.Binder = new BinarySerializationHelper.AllowedTypesBinder(typeof(SerializeChart), typeof(Color), typeof(Point), typeof(PointF), typeof(Font));
                Stream stream = new FileStream(filename, FileMode.Open);
                SerializeChart serializechart = (SerializeChart)binaryformatter.Deserialize(stream);
                stream.Close();
                stream.Dispose();

                serializechart.ToChart(this);

                this.Refresh();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public bool SavePaletteTheme(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                if (!Directory.Exists(Application.StartupPath + "\\Theme"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Theme");
                }

                SerializeTheme serializetheme = new SerializeTheme();
                serializetheme.IsSaveTheme = this.IsSaveTheme;
                serializetheme.BackColor = this.BackColor;
                serializetheme.AxisColor = this.Palette.AxisPen.Color;
                serializetheme.GridColor = this.Palette.GridPen.Color;
                serializetheme.AxisWidth = this.Palette.AxisPen.Width;

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                Stream stream = new FileStream(filename, FileMode.OpenOrCreate);
                binaryformatter.Serialize(stream, serializetheme);
                stream.Close();
                stream.Dispose();

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool LoadPaletteTheme(string filename)
        {
            if (!File.Exists(filename)) return false;

            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                Stream stream = new FileStream(filename, FileMode.Open);
                SerializeTheme serializetheme = (SerializeTheme)binaryformatter.Deserialize(stream);
                stream.Close();
                stream.Dispose();

                if (serializetheme.IsSaveTheme)
                {
                    this.IsSaveTheme = true;

                    this.BackColor = serializetheme.BackColor;

                    this.Palette.AxisPen.Color = serializetheme.AxisColor;
                    this.Palette.AxisPen.Width = serializetheme.AxisWidth;

                    this.Palette.GridPen.Color = serializetheme.GridColor;

                    this.Refresh();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 属性

        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置地图是否可见")]
        public bool MapVisible
        {
            get { return map.Visible; }
            set { map.Visible = value; this.Refresh(); }
        }

        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置地图是否可用")]
        public bool MapEnabled
        {
            get { return mapEnabled; }
            set { mapEnabled = value; this.Refresh(); }
        }

        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置地图的大小")]
        public Size MapSize
        {
            get { return map.Size; }
            set { map.Size = value; this.Refresh(); }
        }

        /// <summary>
        /// 语言
        /// </summary>
        public Language Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// 绘图面板
        /// </summary>
        [Category("Chart")]
        [Browsable(false)]
        public Palette Palette
        {
            get
            {
                return _Palette;
            }
        }

        /// <summary>
        /// 绘图面板的移动速度
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("绘图面板随键盘移动的速度(每按一下方向键，移动的单元格的数量)")]
        public int PaletteMovingSpeed
        {
            get { return _PaletteMovingSpeed; }
            set { _PaletteMovingSpeed = value; }
        }

        /// <summary>
        /// 线集合
        /// </summary>
        [Category("Chart")]
        [Browsable(false)]
        [Description("获取Chart控件内的线集合")]
        public Dictionary<string, Line> Lines
        {
            get
            {
                return _LineCollection;
            }
        }

        /// <summary>
        /// 坐标轴颜色
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置坐标轴的颜色")]
        public Color AxisColor
        {
            get { return _Palette.AxisPen.Color; }
            set
            {
                _Palette.AxisPen.Color = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 坐标轴宽度
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置坐标轴的宽度")]
        public float AxisWidth
        {
            get { return _Palette.AxisPen.Width; }
            set { _Palette.AxisPen.Width = value; }
        }

        /// <summary>
        /// 网格线颜色
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置网格线的颜色")]
        public Color GridLineColor
        {
            get { return _Palette.GridPen.Color; }
            set
            {
                _Palette.GridPen.Color = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 网格线宽度
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置网格线的宽度")]
        public float GridLineWidth
        {
            get { return _Palette.GridPen.Width; }
            set { _Palette.GridPen.Width = value; }
        }

        /// <summary>
        /// 网格线是否可见
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置一个值，指示网格是否可见.")]
        public bool GridLineVisible
        {
            get { return _Palette.GirdLineVisible; }
            set
            {
                _Palette.GirdLineVisible = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 标题字体
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description(" 获取或设置标题字体")]
        public Font CaptionFont
        {
            get { return _Palette.CaptionFont; }
            set
            {
                _Palette.CaptionFont = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 坐标轴的字体
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置坐标轴字体")]
        public Font AxisFont
        {
            get { return _Palette.AxisFont; }
            set
            {
                _Palette.AxisFont = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 鼠标右键是否要显示交叉线
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置一个值，指示是否显示鼠标右键交叉线")]
        public bool MouseCrossLineVisible
        {
            get { return _Palette.ShowMouseCrossLine; }
            set { _Palette.ShowMouseCrossLine = value; }
        }

        /// <summary>
        /// X坐标轴的标题
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置X轴标题")]
        public string XCaption
        {
            get { return _Palette.XCaption; }
            set
            {
                _Palette.XCaption = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Y坐标轴的标题
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置Y轴标题")]
        public string YCaption
        {
            get { return _Palette.YCaption; }
            set
            {
                _Palette.YCaption = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// X轴显示的刻度
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置X轴刻度")]
        public double XScale
        {
            get { return _Palette.XScaleValue; }
            set
            {
                _Palette.XScaleValue = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Y轴显示的刻度
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置Y轴刻度")]
        public double YScale
        {
            get { return _Palette.YScaleValue; }
            set
            {
                _Palette.YScaleValue = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 原点X的实际坐标值
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置X轴原点值")]
        public double XOriginValue
        {
            get { return _Palette.XOriginValue; }
            set
            {
                _Palette.XOriginValue = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 原点Y的实际坐标值
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置Y轴原点值")]
        public double YOriginValue
        {
            get { return _Palette.YOriginValue; }
            set
            {
                _Palette.YOriginValue = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 网格单元的高度 
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置网格单元的高度(像素)")]
        public int GridCellHeight
        {
            get
            {
                return _Palette.GridCellHeight;
            }
            set
            {
                _Palette.GridCellHeight = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// 网格单元的宽度
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置网格单元的宽度(像素)")]
        public int GridCellWidth
        {
            get
            {
                return _Palette.GridCellWidth;
            }
            set
            {
                _Palette.GridCellWidth = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// X轴刻度坐标是否垂直显示
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置一个值，指示X轴的显示刻度坐标是否垂直显示")]
        public bool XCoordinateDirectionVertical
        {
            get { return _Palette.XCoordinateDirectionVertical; }
            set { _Palette.XCoordinateDirectionVertical = value; this.Refresh(); }
        }

        /// <summary>
        /// X轴小数点的位数
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置X轴小数点位数")]
        public int XDecimalPalces
        {
            get { return _Palette.XDecimalPalces; }
            set { _Palette.XDecimalPalces = value; this.Refresh(); }
        }

        /// <summary>
        /// Y轴小数点的位数
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置Y轴小数点位数")]
        public int YDecimalPalces
        {
            get { return _Palette.YDecimalPalces; }
            set { _Palette.YDecimalPalces = value; this.Refresh(); }
        }

        /// <summary>        
        /// X轴缩放比例(0--99)        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置X轴缩放比例:范围(0～99)")]
        public int XZoomScale
        {
            get { return (int)(_Palette.XZoomScale * 100); }
            set { _Palette.XZoomScale = (double)value / 100; }
        }

        /// <summary>        
        /// Y轴缩放比例(0--99)        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置Y轴缩放比例:范围(0～99)")]
        public int YZoomScale
        {
            get { return (int)(_Palette.YZoomScale * 100); }
            set { _Palette.YZoomScale = (double)value / 100; }
        }

        /// <summary>
        /// 是否隐藏导入按钮
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置导入按钮是否可见")]
        public bool ImportButtonVisible
        {
            get { return _ImportButtonVisible; }
            set { _ImportButtonVisible = value; }
        }

        /// <summary>
        /// 抠点计数器是否开启(用来开启内置的动画)
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("自动跟踪曲线计时器是否开启")]
        public bool AutoTraceLineTimerEnabled
        {
            get { return tmrCounter.Enabled; }
            set { tmrCounter.Enabled = value; }
        }

        /// <summary>
        /// 抠点计数的周期
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("自动跟踪曲线计时器的时间间隔(单位：秒)")]
        public int AutoTraceLineTimerInterval
        {
            get { return _AutoTraceLineTimerInterval; }
            set { _AutoTraceLineTimerInterval = value; }
        }

        /// <summary>
        /// 绘图面板的背景色
        /// </summary>
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置绘图面板的背景颜色")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置控件边框样式")]
        public BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        /// <summary>        
        /// 此 Graphics 的呈现质量        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置此 Graphics 的呈现质量")]
        public System.Drawing.Drawing2D.SmoothingMode SmoothingMode
        {
            get { return _SmoothingMode; }
            set { _SmoothingMode = value; }
        }

        /// <summary>        
        /// 一个值，该值指定如何将合成图像绘制到此 Graphics        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取一个值，该值指定如何将合成图像绘制到此 Graphics")]
        public System.Drawing.Drawing2D.CompositingMode CompositingMode
        {
            get { return _CompositingMode; }
            set { _CompositingMode = value; }
        }

        /// <summary>        
        /// 绘制到此 Graphics 的合成图像的呈现质量        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置绘制到此 Graphics 的合成图像的呈现质量")]
        public System.Drawing.Drawing2D.CompositingQuality CompositingQuality
        {
            get { return _CompositingQuality; }
            set { _CompositingQuality = value; }
        }

        /// <summary>        
        /// 与此 Graphics 关联的插补模式        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置与此 Graphics 关联的插补模式")]
        public System.Drawing.Drawing2D.InterpolationMode InterpolationMode
        {
            get { return _InterpolationMode; }
            set { _InterpolationMode = value; }
        }

        /// <summary>        
        /// 一个值，该值指定在呈现此 Graphics 的过程中像素如何偏移        
        /// </summary>        
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置一个值，该值指定在呈现此 Graphics 的过程中像素如何偏移")]
        public System.Drawing.Drawing2D.PixelOffsetMode PixelOffsetMode
        {
            get { return _PixelOffsetMode; }
            set { _PixelOffsetMode = value; }
        }

        /// <summary>        
        /// 获取或设置与此 Graphics 关联的文本的呈现模式        
        /// </summary>           
        [Category("Chart")]
        [Browsable(true)]
        [Description("获取或设置与此 Graphics 关联的文本的呈现模式")]
        public System.Drawing.Text.TextRenderingHint TextRenderingHint
        {
            get { return _TextRenderingHint; }
            set { _TextRenderingHint = value; }
        }
        #endregion

        #region 组件设计器生成的代码
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Chart));
            this.txtShortKeys = new System.Windows.Forms.TextBox();
            this.toolDrawer = new System.Windows.Forms.ToolStrip();
            this.tbtnWindow = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuFullScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFitWidth = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFitHeight = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnAdjust = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtn_Ctrl = new System.Windows.Forms.ToolStripButton();
            this.tmrCounter = new System.Windows.Forms.Timer(this.components);
            this.toolDrawer.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtShortKeys
            // 
            this.txtShortKeys.BackColor = System.Drawing.Color.White;
            this.txtShortKeys.Location = new System.Drawing.Point(26, 131);
            this.txtShortKeys.Name = "txtShortKeys";
            this.txtShortKeys.Size = new System.Drawing.Size(37, 22);
            this.txtShortKeys.TabIndex = 7;
            this.txtShortKeys.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.txtFocus_MouseWheel);
            this.txtShortKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtShortKeys_KeyDown);
            // 
            // toolDrawer
            // 
            this.toolDrawer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolDrawer.Dock = System.Windows.Forms.DockStyle.None;
            this.toolDrawer.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolDrawer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolDrawer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnWindow,
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripSeparator6,
            this.tbtnAdjust,
            this.toolStripSeparator2,
            this.toolStripButton3,
            this.toolStripSeparator3,
            this.tbtnImport,
            this.toolStripButton6,
            this.toolStripSeparator5,
            this.toolStripButton7,
            this.toolStripSeparator7,
            this.toolBtn_Ctrl});
            this.toolDrawer.Location = new System.Drawing.Point(11, 18);
            this.toolDrawer.Name = "toolDrawer";
            this.toolDrawer.Size = new System.Drawing.Size(283, 25);
            this.toolDrawer.TabIndex = 9;
            this.toolDrawer.Text = "toolStrip1";
            // 
            // tbtnWindow
            // 
            this.tbtnWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFullScreen,
            this.toolStripSeparator1,
            this.menuFitWidth,
            this.menuFitHeight});
            this.tbtnWindow.Image = ((System.Drawing.Image)(resources.GetObject("tbtnWindow.Image")));
            this.tbtnWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnWindow.Name = "tbtnWindow";
            this.tbtnWindow.Size = new System.Drawing.Size(29, 22);
            this.tbtnWindow.Tag = "Window";
            this.tbtnWindow.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // menuFullScreen
            // 
            this.menuFullScreen.Image = ((System.Drawing.Image)(resources.GetObject("menuFullScreen.Image")));
            this.menuFullScreen.Name = "menuFullScreen";
            this.menuFullScreen.Size = new System.Drawing.Size(122, 22);
            this.menuFullScreen.Text = "全屏显示";
            this.menuFullScreen.Click += new System.EventHandler(this.menuFullScreen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(119, 6);
            // 
            // menuFitWidth
            // 
            this.menuFitWidth.Image = ((System.Drawing.Image)(resources.GetObject("menuFitWidth.Image")));
            this.menuFitWidth.Name = "menuFitWidth";
            this.menuFitWidth.Size = new System.Drawing.Size(122, 22);
            this.menuFitWidth.Text = "适应宽度";
            this.menuFitWidth.Click += new System.EventHandler(this.menuFitWidth_Click);
            // 
            // menuFitHeight
            // 
            this.menuFitHeight.Image = ((System.Drawing.Image)(resources.GetObject("menuFitHeight.Image")));
            this.menuFitHeight.Name = "menuFitHeight";
            this.menuFitHeight.Size = new System.Drawing.Size(122, 22);
            this.menuFitHeight.Text = "适应高度";
            this.menuFitHeight.Click += new System.EventHandler(this.menuFitHeight_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Tag = "zoomin";
            this.toolStripButton1.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton2.Tag = "zoomout";
            this.toolStripButton2.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tbtnAdjust
            // 
            this.tbtnAdjust.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnAdjust.Image = ((System.Drawing.Image)(resources.GetObject("tbtnAdjust.Image")));
            this.tbtnAdjust.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnAdjust.Name = "tbtnAdjust";
            this.tbtnAdjust.Size = new System.Drawing.Size(29, 22);
            this.tbtnAdjust.Tag = "adjust";
            this.tbtnAdjust.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton3.Tag = "reset";
            this.toolStripButton3.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tbtnImport
            // 
            this.tbtnImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnImport.Image = ((System.Drawing.Image)(resources.GetObject("tbtnImport.Image")));
            this.tbtnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnImport.Name = "tbtnImport";
            this.tbtnImport.Size = new System.Drawing.Size(23, 22);
            this.tbtnImport.Tag = "import";
            this.tbtnImport.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton6.Image")));
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton6.Tag = "save";
            this.toolStripButton6.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton7.Image")));
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton7.Tag = "Config";
            this.toolStripButton7.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBtn_Ctrl
            // 
            this.toolBtn_Ctrl.Checked = true;
            this.toolBtn_Ctrl.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolBtn_Ctrl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_Ctrl.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_Ctrl.Image")));
            this.toolBtn_Ctrl.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_Ctrl.Name = "toolBtn_Ctrl";
            this.toolBtn_Ctrl.Size = new System.Drawing.Size(23, 22);
            this.toolBtn_Ctrl.Tag = "switch";
            this.toolBtn_Ctrl.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // tmrCounter
            // 
            this.tmrCounter.Enabled = true;
            this.tmrCounter.Interval = 1000;
            this.tmrCounter.Tick += new System.EventHandler(this.tmrCounter_Tick);
            // 
            // Chart
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.toolDrawer);
            this.Controls.Add(this.txtShortKeys);
            this.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Chart";
            this.Size = new System.Drawing.Size(464, 297);
            this.Load += new System.EventHandler(this.Chart_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseMove);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseDoubleClick);
            this.Resize += new System.EventHandler(this.Palette_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseUp);
            this.toolDrawer.ResumeLayout(false);
            this.toolDrawer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region 一些值

        private delegate void RefreshPaletteEventHandler();

        #endregion

    }
}
