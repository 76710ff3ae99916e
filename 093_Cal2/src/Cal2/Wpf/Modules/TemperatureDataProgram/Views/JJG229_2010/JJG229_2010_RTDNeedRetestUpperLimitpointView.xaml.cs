/*
 * Modal warning dialog. The constructor builds the XAML, loads Warning.png into the img element,
 * then stores an upper-limit set point, its unit and two backslash-separated lists of UUT names:
 * those needing retest and those with incomplete data. A flag records whether the incomplete list
 * has any content. The dialog ends only through its two buttons' handlers, which set DialogResult
 * to true for Yes or false for No before closing, and ShowDialog hands that result back to the
 * caller.
 */
using Cal2.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG229_2010
{
    /// <summary>
    /// JJG229_2010_RTDNeedRetestUpperLimitPointView.xaml 的交互逻辑
    /// </summary>
    public partial class JJG229_2010_RTDNeedRetestUpperLimitPointView : MetroWindow
    {
        /// <summary>
        /// The constructor always assigns UpperLimitPoint, so this 300 is replaced before any
        /// caller can read it.
        /// </summary>
        private double _UpperLimitPoint = 300;
        /// <summary>
        /// 高温下限点
        /// </summary>
        public double UpperLimitPoint
        {
            get { return _UpperLimitPoint; }
            set { _UpperLimitPoint = value; }
        }

        /// <summary>
        /// Plain properties like this one raise no change notification; a value assigned after
        /// construction is not pushed to any binding.
        /// </summary>
        private string _NeedRetestUUTs;
        /// <summary>
        /// 低温下限点超差需要复校的UUT名称，以"\"为分隔符
        /// </summary>
        public string NeedRetestUUTs
        {
            get { return _NeedRetestUUTs; }
            set { _NeedRetestUUTs = value; }
        }

        private bool _IsExistIncompleteDataUUTs = false;
        /// <summary>
        /// 是否存在测量数据不全的UUT
        /// </summary>
        public bool IsExistIncompleteDataUUTs
        {
            get { return _IsExistIncompleteDataUUTs; }
            set { _IsExistIncompleteDataUUTs = value; }
        }

        private string _IncompleteDataUUTs;
        /// <summary>
        /// 数据不全的UUT名称，以"\"为分隔符
        /// </summary>
        public string IncompleteDataUUTs
        {
            get { return _IncompleteDataUUTs; }
            set { _IncompleteDataUUTs = value; }
        }

        private string _SetPointUnit;
        /// <summary>
        /// 设定点单位
        /// </summary>
        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set { _SetPointUnit = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="upperLimitPoint">高温下限点</param>
        /// <param name="needRetestUUTs">低温下限点超差需要复校的UUT名称，以"\"为分隔符</param>
        /// <param name="incompleteDataUUTs">数据不全的UUT名称，以"\"为分隔符</param>
        /// <param name="setPointUnit">设定点单位</param>
        public JJG229_2010_RTDNeedRetestUpperLimitPointView(double upperLimitPoint, string needRetestUUTs, string incompleteDataUUTs, string setPointUnit)
        {
            // Runs before the img assignment because it is what creates img; swapping the order
            // would dereference null.
            InitializeComponent();
            img.Source = new BitmapImage(new Uri("/Cal2;component/Resources/Warning.png", UriKind.RelativeOrAbsolute));
            this.UpperLimitPoint = upperLimitPoint;
            this.NeedRetestUUTs = needRetestUUTs;
            // Computed from the argument, not stored by the caller: null or "" gives false, "A" or
            // "A\B" gives true.
            this.IsExistIncompleteDataUUTs = !string.IsNullOrEmpty(incompleteDataUUTs);
            this.IncompleteDataUUTs = incompleteDataUUTs;
            this.SetPointUnit = setPointUnit;
        }

        /// <summary>
        /// Setting DialogResult throws InvalidOperationException unless the window was shown with
        /// ShowDialog, so callers must open it modally.
        /// </summary>
        private void noBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void yesBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
