/*
 * Declares the camera driver's entry points and one helper that applies default settings after a
 * device is opened. Handles come from OpenDevice through a pointer and are passed to every later
 * call. iGaugeEye uses them in a fixed order: OpenDevice, GetDeviceInfo, Initial, then OpenCap and
 * StartCap when recognition begins, SnapShot on each loop pass, and StopCap, CloseCap and
 * CloseDevice on close. Most functions return a DVSTATUS in which STATUS_OK means success.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Windows.Threading;
using Cal2.Device.AutoCamera.Gen2;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 与DMF397接口直接访问的类
    /// </summary>
    public class Native
    {
        /// <summary>
        /// 打开设备
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS OpenDevice(int nDevice, IntPtr* handle);

        /// <summary>
        /// 关闭设备
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS CloseDevice(IntPtr handle);

        /// <summary>
        /// 打开动态抓取
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS OpenCap(IntPtr handle, SnapProCallback pSnapFunc, IntPtr* pParam);

        /// <summary>
        /// 关闭动态抓取
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS CloseCap(IntPtr handle);

        /// <summary>
        /// 启动连续采集
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS StartCap(IntPtr handle, IntPtr* ppBuffer, Int32 nSum);

        /// <summary>
        /// 停止连续采集
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS StopCap(IntPtr handle);

        /// <summary>
        /// 获取单帧图像
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS SnapShot(IntPtr handle, IntPtr* ppBuffer, Int32 nSum);

        /// <summary>
        /// 设置相机分辨率
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS SetResolution(IntPtr handle, U2D_RESOLUTION resolution);

        /// <summary>
        /// 设置图像区域大小
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS SetOutputWindow(IntPtr handle, Int32 nXStart, Int32 nYStart, Int32 nWidth, Int32 nHeight);

        /// <summary>
        /// Adjusts a gain setting chosen by byParam; iGaugeEye.SetGain calls it with a fixed
        /// selector and the requested value.
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS AGCControl(IntPtr handle, Byte byParam, Int32 lValue);

        /// <summary>
        /// Adjusts an exposure setting chosen by byParam; iGaugeEye.SetCameraExposure calls it with
        /// a fixed selector and the new exposure value.
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS AECControl(IntPtr handle, Byte byParam, Int32 lValue);


        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS ADCControl(IntPtr handle, Byte byParam);

        /// <summary>
        /// 获取错误信息
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe Char* GetErrorString(DVSTATUS status);

        /// <summary>
        /// 获取设备数量
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS GetDeviceTotal(Int32* pNumber);

        /// <summary>
        /// 获取设备信息
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS GetDeviceInfo(IntPtr handle, ref U2D_DEVICE_INFO pInfo);

        /// <summary>
        /// Writes the counts of captured and failed frames through the two pointers.
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS GetFrameNum(IntPtr handle, Int32* m_SuccessNum, Int32* m_FailedNum);

        /// <summary>
        /// 设置触发方式
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static DVSTATUS SetCapMode(IntPtr handle, U2D_SNAP_MODE mode);

        /// <summary>
        /// Sends a feature command whose context is passed through a pointer to 16-bit values.
        /// </summary>
        [DllImport("U2DAPI.DLL")]
        public extern static unsafe DVSTATUS SendCommand(IntPtr handle, U2D_FEATURE_ID FEATURE_ID, UInt16* pContext);

        /// <summary>
        /// Applies settings only for the DEV_COLOR_VIDEO1 and DEV_MONO_VIDEO1 types: a 1280x1024
        /// resolution and the SOFT_TRIGGER capture mode. iGaugeEye then pulls frames with SnapShot.
        /// Any other device type is left as the driver opened it.
        /// </summary>
        public static void Initial(IntPtr handle, U2D_DEVICE_INFO deviceInfo)
        {
            DVSTATUS ds;;
            switch (deviceInfo.Type)
            {
                case DEVTYPE.DEV_COLOR_VIDEO1:
                case DEVTYPE.DEV_MONO_VIDEO1:
                    ds = SetResolution(handle, U2D_RESOLUTION.RES_1280_1024);
                    DVSTATUS ds2 = SetCapMode(handle, U2D_SNAP_MODE.SOFT_TRIGGER);
                    break;
            }
        }
    }
}
