/*
 * Holds a rectangle by its top-left and bottom-right corners, which is passed by value to
 * read_gauge as the area to read. iGaugeEye.StartRecognize sets it to (0, 0, frame width, frame
 * height). SetGaugeType replaces it only when the gauge type changes.
 */
namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 指针表图像采集区域,使用方形表示
    /// </summary>
    public struct Region
    {
        /// <summary>
        /// The coordinates are plain ints with no ordering check, so a corner pair given in reverse
        /// is stored as given.
        /// </summary>
        private int _TopLeftX;
 
        private int _TopLeftY;
 
        private int _BottomRightX;
 
        private int _BottomRightY;
 
        /// <summary>
        /// 获取或set该矩形左顶点的x坐标
        /// </summary>
        public int TopLeftX
        {
            get { return _TopLeftX; }
            set { _TopLeftX = value; }
        }
 
        /// <summary>
        /// 获取或set矩形左顶点的y坐标
        /// </summary>
        public int TopLeftY
        {
            get { return _TopLeftY; }
            set { _TopLeftY = value; }
        }

        /// <summary>
        /// 获取或设置右下顶点的x坐标
        /// </summary>
        public int BottomRightX
        {
            get { return _BottomRightX; }
            set { _BottomRightX = value; }
        }


        /// <summary>
        /// 获取或设置右下顶点的y坐标
        /// </summary> 
        public int BottomRightY
        {
            get { return _BottomRightY; }
            set { _BottomRightY = value; }
        }

        /// <summary>
        /// 获取特定区域矩形对象的构造函数

        /// </summary>

        /// <param name="topLeftX">矩形左顶点的x坐标</param>

        /// <param name="topLeftY">矩形左顶点的y坐标</param>

        /// <param name="bottomRightX">矩形右下顶点的x坐标</param>

        /// <param name="bottomRightY">矩形右下顶点的y坐标</param> 
       
        public Region(int topLeftX, int topLeftY, int bottomRightX, int bottomRightY)
        {
            // A default Region, as used by the device wrapper, has all four corners at zero.
            this._TopLeftX = topLeftX;
            this._TopLeftY = topLeftY;
            this._BottomRightX = bottomRightX;
            this._BottomRightY = bottomRightY;
        }
    }
}
