using System;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// Snap过程中返回到回调函数指针的结构体 SnapProCallback的输入指针
    /// </summary>
    [StructLayout(LayoutKind.Sequential,CharSet=CharSet.Ansi)]
    public unsafe struct U2D_SNAP_INFO
    {
        /// <summary>
        /// 目前没有, 预留 for handle.
        /// </summary>
        public IntPtr dhl;
        /// <summary>
        /// 当前图片所属的设备编号
        /// </summary>
        public int nDevice;
        /// <summary>
        /// Snap图片序号,可通过该标示符在回调函数内传输自定义标识符，用来标示SnapProCallback和扫描图片的字符串
        /// </summary>
        public int nIndex;
        /// <summary>
        /// 当前图片指针
        /// </summary>
        public IntPtr pParam;
    };
}
