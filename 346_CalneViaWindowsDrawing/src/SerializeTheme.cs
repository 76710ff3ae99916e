/*
 * A serializable holder for theme values: a save flag, the background color, the axis color and
 * width, and the grid color. Its defaults of a blue axis, a gainsboro grid and an axis width of 2
 * match the axis and grid defaults in SerializeChart.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 主题设置类,用来序列化当前的Chart设置
    /// </summary>
    [Serializable]
    internal class SerializeTheme
    {

        #region 属性
        /// <summary>
        /// Defaults to false, so a new theme starts unmarked for saving.
        /// </summary>
        private bool _IsSaveTheme = false;
        /// <summary>
        /// 保存当前的主题设置
        /// </summary>
        public bool IsSaveTheme
        {
            get { return _IsSaveTheme; }
            set { _IsSaveTheme = value; }
        }
        private Color _BackColor = Color.White;
        /// <summary>
        /// 保存Chart的背景色
        /// </summary>
        public Color BackColor
        {
            get { return _BackColor; }
            set { _BackColor = value; }
        }
        private Color _AxisColor = Color.Blue;
        /// <summary>
        /// 保存Chart坐标轴的颜色
        /// </summary>
        public Color AxisColor
        {
            get { return _AxisColor; }
            set { _AxisColor = value; }
        }
        private Color _GridColor = Color.Gainsboro;
        /// <summary>
        /// 保存网格背景色
        /// </summary>
        public Color GridColor
        {
            get { return _GridColor; }
            set { _GridColor = value; }
        }
        private float _AxisWidth = 2f;
        /// <summary>
        /// 保存坐标轴的宽度
        /// </summary>
        public float AxisWidth
        {
            get { return _AxisWidth; }
            set { _AxisWidth = value; }
        }
        #endregion
    }
}
