/*
 * Declares the gauge-reading library's cdecl entry points used to turn camera frames into dial
 * readings. The call order is: initial_dll once per process (done by the device wrapper's Open),
 * then initial_gauge on a frame for a gauge type, then repeated read_gauge calls, and finally
 * terminate_dll when the last camera closes.
 */
using System;
using System.Runtime.InteropServices;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 声明压力表检测进程使用的API
    /// </summary>
    public class GaugeDllAPI
    {
        /// <summary>
        /// 初始化整个检测工作空间
        /// </summary>
        [DllImport("GaugeDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern STATUS initial_gauge(ImageBuf ImgBuffer,

                                                   GaugeType Type,

                                                   ref DialPressureGaugeInfo Info);


        /// <summary>
        /// Writes the reading into Result. iGaugeEye treats any status other than STATUS_READ_OK as
        /// a reason to run initial_gauge again on the next frame.
        /// </summary>
        [DllImport("GaugeDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern STATUS read_gauge(ImageBuf ImgBuffer,

                                                GaugeType Type,

                                                Region ROI,

                                                ref double Result);

        [DllImport("GaugeDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern STATUS initial_dll();


        [DllImport("GaugeDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern void terminate_dll();
    }
}
