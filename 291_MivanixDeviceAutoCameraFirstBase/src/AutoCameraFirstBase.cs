/*
 * Drives a USB camera that photographs a dial pressure gauge, and turns each frame into a reading
 * through the native routines of ybdll.dll. InitialCameras opens the device and must succeed
 * before StartRecognizer runs. StartRecognizer crops the sensor to a centred 1000 by 1000 window
 * and registers OnImageDataReceived as the per-frame callback. Each frame is read either
 * automatically or, in manual mode, with a dial centre, radius and nip angles that are located
 * once and can then be moved by PositionIngCent; the reading goes to Result, _MeterValue and a
 * rolling window that ReadValue averages. MeterInfo, Manual and the draw flags are plain fields
 * shared between the caller and the frame callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using OpenCV;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.AutoCameraFirstBase
{
    public class AutoCameraFirstBase
    {
        #region api函数
        [System.Runtime.InteropServices.DllImportAttribute("ybdll.dll", EntryPoint = "read_data2", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double read_data2(System.IntPtr imageData, int width, int height, double value_start, double value_end, bool show_result, bool show_window, System.IntPtr outImageData, ref int img_gray, ref int circle_gray);

        [System.Runtime.InteropServices.DllImportAttribute("ybdll.dll", EntryPoint = "read_data3", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double read_data3(System.IntPtr imageData, int width, int height, double start_angle, double end_angle, int cx0, int cy0, int radium0, double value_start, double value_end, bool show_result, bool show_window, System.IntPtr outImageData, ref int img_gray, ref int circle_gray);

        /// <summary>
        /// Used for frames outside manual mode: the native code finds the dial itself, while the
        /// range bounds, their span as maximum and the division come from MeterInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("ybdll.dll", EntryPoint = "read_data4", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double read_data4(System.IntPtr imageData, int width, int height, double value_start, double value_end, bool show_result, bool show_window, System.IntPtr outImageData, double set_max_value, double set_div_value, ref int img_gray, ref int circle_gray);

        /// <summary>
        /// Used in manual mode for MeterType.Ordinary; angles are in degrees, and the centre and
        /// radius are in window pixels.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("ybdll.dll", EntryPoint = "read_data5", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double read_data5(System.IntPtr imageData, int width, int height, double start_angle, double end_angle, int cx0, int cy0, int radium0, double value_start, double value_end, bool show_result, bool show_window, System.IntPtr outImageData, double set_max_value, double set_div_value, ref int img_gray, ref int circle_gray);

        /// <summary>
        /// Used in manual mode for the other meter types; the extra last argument is the
        /// centre-line value measured from RangeDown.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("ybdll.dll", EntryPoint = "read_data6", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double read_data6(System.IntPtr imageData, int width, int height, double start_angle, double end_angle, int cx0, int cy0, int radium0, double value_start, double value_end, bool show_result, bool show_window, System.IntPtr outImageData, double set_max_value, double set_div_value, ref int img_gray, ref int circle_gray, double set_mid_value);

        //当整定时调用寻找中心点
        [System.Runtime.InteropServices.DllImportAttribute("ybdll.dll", EntryPoint = "read_data7", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void read_data7(System.IntPtr imageData, int width, int height, ref double angle_start, ref double angle_end, ref int cx, ref int cy, ref double radium, ref double pointer_angle, bool show_result, bool show_window, System.IntPtr outImageData);

        #endregion

        public virtual int Count
        {
            get { return _Count; }
        }
        /// <summary>
        /// Device count from the last successful InitialCameras; StartRecognizer and
        /// SetMeterInfoInfo do nothing while it is below 1.
        /// </summary>
        int _Count = 0;

        /// <summary>
        /// Full sensor frame requested at initialisation; StartRecognizer and SetCameraExposure
        /// centre the smaller _ImgSize window inside it.
        /// </summary>
        const int WIDTH = 1280;
        const int HEIGHT = 1024;

        /// <summary>
        /// Processing window size. Every image buffer in the callback and the mouse scaling in
        /// PositionIngCent use it, and inside the 1280 by 1024 sensor it gives offsets of 140 and
        /// 12.
        /// </summary>
        System.Drawing.Size _ImgSize = new System.Drawing.Size(1000, 1000);
        public System.Drawing.Size ImageSize
        {
            get { return _ImgSize; }
        }

        /// <summary>
        /// Settings as passed to MV_Usb2Init, including the unmanaged buffer that StopRecognizer
        /// frees; StartRecognizer and SetCameraExposure change copies of it, not this field.
        /// </summary>
        MVCView.CapInfoStruct _CameraCanInfo;
        public MVCView.CapInfoStruct CameraCanInfo
        {
            get { return _CameraCanInfo; }
            set { _CameraCanInfo = value; }
        }

        /// <summary>
        /// Handle from MV_Usb2Init; StopRecognizer resets it to zero and skips uninitialising when
        /// it is already zero.
        /// </summary>
        IntPtr _CameraHandle = new IntPtr();

        /// <summary>
        /// Value sent to the camera as exposure; SetCameraExposure moves it in steps of 10.
        /// </summary>
        private int _Exposure = 80;
        public int Exposure
        {
            get { return _Exposure; }
            set { _Exposure = value; }
        }

        /// <summary>
        /// Set by StartRecognizer and cleared by StopRecognizer; readings are added to _Values only
        /// while it is set.
        /// </summary>
        bool _IsStartReading = false;
        public virtual bool IsStartReading
        {
            get { return _IsStartReading; }
        }

        /// <summary>
        /// True once read_data7 has located the dial in manual mode. Any frame processed outside
        /// manual mode clears it, so the next manual frame locates the dial again and overwrites a
        /// centre or angles set by hand.
        /// </summary>
        bool _isFixedPositionForManual;

        #region 运算需要用到的属性

        string _ImageFolderPath;
        private CvScalar _CS_Circle = new CvScalar(28, 156, 18, 0);
        private CvScalar _CS_White = new CvScalar(255, 255, 255, 0);
        private CvScalar _CS_Red = new CvScalar(0, 0, 255, 0);

        /// <summary>
        /// Rolling window of at most 12 readings, averaged by ReadValue.
        /// </summary>
        List<double> _Values = new List<double>();

        /// <summary>
        /// Dial centre (X, Y) and half-axes (ra, rb) in window pixels, used both for the native
        /// call and for the overlay.
        /// </summary>
        public Cal2.Device.AutoCameraFirstBase.Math.Ellipse _Ellipse = new Cal2.Device.AutoCameraFirstBase.Math.Ellipse();
        public float _Default_Ellipse_ra = 350;
        public float _Default_Ellipse_rb = 350;
        /// <summary>
        /// Direction of the bisector of the scale sweep, in degrees measured from the left
        /// horizontal; the default of 90 matches left and right nip angles of 45.
        /// </summary>
        public float _Half_FS_Nip_Angle = 90;
        /// <summary>
        /// Degrees below the horizontal of the left and right ends of the scale, set by read_data7
        /// or by clicks in PositionIngCent.
        /// </summary>
        public float _Left_FS_Nip_Angle = 45;
        public float _Right_FS_Nip_Angle = 45;
        /// <summary>
        /// NaN means no centre line has been entered; non-ordinary meters then give no manual
        /// reading, and the overlay asks for the value.
        /// </summary>
        public float _CentreLine_Value = float.NaN;
        #endregion

        /// <summary>
        /// Guards OnImageDataReceived against re-entry, for example through its
        /// Application.DoEvents call; a frame that arrives while another is being processed is
        /// dropped.
        /// </summary>
        bool _ReceivingFlag = false;

        private Font fontVerdana = new Font("Verdana", 18);

        /// <summary>
        /// BMP bytes of the latest annotated frame; replaced only when lpUser resolves to a
        /// control.
        /// </summary>
        private byte[] _ShowingMapData;
        public virtual byte[] ShowingMapData
        {
            get { return _ShowingMapData; }
        }

        /// <summary>
        /// 检定用的变量
        /// </summary>
        private double _STDValue = 0;
        /// <summary>
        /// Request set by SaveCaptureImage and served by the next frame carrying image data;
        /// cleared together with _SucessSaved.
        /// </summary>
        private bool _IsSaveFlag = false;
        /// <summary>
        /// Set after any save attempt, even a failed one, so the request is not repeated.
        /// </summary>
        private bool _SucessSaved = false;
        /// <summary>
        /// Latest reading, NaN when the last processed frame gave none.
        /// </summary>
        private double _MeterValue = 0;
        /// <summary>
        /// In manual mode the dial geometry held in this class is used; otherwise read_data4 finds
        /// it.
        /// </summary>
        bool _Manual = false;
        public bool Manual
        {
            get { return _Manual; }
            set { _Manual = value; }
        }
        /// <summary>
        /// The native routines are asked to draw only when both this flag and IsDrawPointer are
        /// true; in manual mode the sector overlay is drawn in every other case.
        /// </summary>
        bool _IsDrawLines = false;

        public bool IsDrawLines
        {
            get { return _IsDrawLines; }
            set { _IsDrawLines = value; }
        }
        bool _IsDrawPointer = false;
        public bool IsDrawPointer
        {
            get { return _IsDrawPointer; }
            set { _IsDrawPointer = value; }
        }
        MeterInfo _MeterInfo = new MeterInfo();
        public MeterInfo MeterInfo
        {
            get { return _MeterInfo; }
            set { _MeterInfo = value; }
        }
        #region 运算中需要用到的变量
        #endregion
        #region 输出给业务界面的值
        /// <summary>
        /// Gray levels and reading of the last frame that carried image data.
        /// </summary>
        ProcessingResult _result;

        public ProcessingResult Result
        {
            get { return _result; }
            private set { _result = value; }
        }
        #endregion

        /// <summary>
        /// Kept in a field so the delegate stays referenced for as long as the native camera
        /// library holds the callback.
        /// </summary>
        public ImageDataReceivedHandle ImageDataReceiveMethod = null;
        /// <summary>
        /// Its handle is passed as the callback's user parameter and comes back as lpUser.
        /// </summary>
        private UserControl userControl;
        #region override methods
        /// <summary>
        /// Opens the camera at full sensor size with the current exposure and returns the device
        /// count, or 0 on failure. The two failure paths after a successful open return 0 and leave
        /// _Count as it was.
        /// </summary>
        public virtual int InitialCameras()
        {
            byte[] Gain = { 24, 1, 1 };
            byte Ctrl = System.Convert.ToByte(4);

            int deviceno = 0;
            MVCView.CapInfoStruct one = new MVCView.CapInfoStruct();
            one.HorizontalOffset = 0;
            one.VerticalOffset = 0;
            one.Height = HEIGHT;
            one.Width = WIDTH;
            one.Exposure = Exposure;
            one.Gain = Gain;
            one.Control = Ctrl;
            // Unmanaged frame buffer owned by the capture settings; StopRecognizer frees it only
            // after a successful uninit.
            one.Buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(1311232);
            int device_count;
            IntPtr h;

            // A nonzero result is a failure, and then neither the handle nor the settings are
            // stored.
            int res = MVCView.MV_Usb2Init("MVC", out device_count, ref one, out h); //Open a device and create a handle
            if (res != 0)
            {
                _Count = 0;
                return _Count;
            }

            _CameraHandle = h;
            _CameraCanInfo = one;

            int no = MVCView.MV_Usb2GetNumberDevices(h, out deviceno);

            if (no != 0)
            {
                return 0;
            }

            if (deviceno == 0)
            {
                return 0;
            }


            _Count = deviceno;
            return _Count;

        }


        /// <summary>
        /// Encodes the bitmap as BMP file bytes, the format exposed through ShowingMapData.
        /// </summary>
        protected byte[] BitmapToBytes(Bitmap Bitmap)
        {
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                Bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                byte[] byteImage = new Byte[ms.Length];
                byteImage = ms.ToArray();
                return byteImage;
            }
            catch (ArgumentNullException ex)
            {
                throw ex;
            }
            finally
            {
                ms.Close();
            }
        }

        /// <summary>
        /// Per-frame callback: it guards against re-entry, copies the corrected frame, saves it if
        /// asked, takes a reading, draws the overlay, publishes the bitmap and records the value.
        /// It releases its native images on every path.
        /// </summary>
        public void OnImageDataReceived(System.IntPtr lpParam, System.IntPtr lpUser)
        {
            if (_ReceivingFlag)
                return;

            try
            {
                _ReceivingFlag = true;

                double meterValue = 0;
                // Window-sized images: the 8-bit gray source, its 3-channel copy fed to the native
                // readers, and the 3-channel output that the readers draw into and that becomes
                // the displayed bitmap.
                IplImage imgSource = cvlib.CvCreateImage(new CvSize(_ImgSize.Width, _ImgSize.Height), 8, 1);
                IplImage imgSourceFor3 = cvlib.CvCreateImage(new CvSize(_ImgSize.Width, _ImgSize.Height), 8, 3);
                IplImage imgShow = cvlib.CvCreateImage(new CvSize(_ImgSize.Width, _ImgSize.Height), 8, 3);

                try
                {
                    try
                    {
                        Bitmap showBmp;
                        Graphics g;
                        // Without both pointers no reading is taken, and Result keeps its previous
                        // value.
                        if (lpParam != IntPtr.Zero && lpUser != IntPtr.Zero)
                        {
                            var data = MyImage.CorrectionImageData(lpParam, _ImgSize);
                            System.Runtime.InteropServices.Marshal.Copy(data, 0, imgSource.imageData, data.Length);
                            cvlib.CvCvtColor(ref imgSource, ref imgSourceFor3, cvlib.CV_GRAY2BGR);
                            System.Windows.Forms.Application.DoEvents();

                            if (_IsSaveFlag)
                            {
                                try
                                {
                                    if (!string.IsNullOrEmpty(_ImageFolderPath))
                                    {
                                        cvlib.CvSaveImage(_ImageFolderPath + @"\" + DateTime.Now.Ticks.ToString() + ".bmp", ref imgSource);
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    _SucessSaved = true;
                                }
                            }
                            int img_gray = 0;
                            int circle_gray = 0;
                            // Each frame starts with no reading; only the centre-line path below
                            // assigns it before the final check.
                            _MeterValue = double.NaN;

                            if (_Manual)
                            {
                                if (!_isFixedPositionForManual)
                                {
                                    double angleStart = 0, angleEnd = 0, radium = 0, pointerAngle = 0;
                                    int px = 0, py = 0;
                                    // Runs once per entry into manual mode; the angles come back
                                    // in radians and are converted below.
                                    read_data7(imgSourceFor3.imageData, _ImgSize.Width, _ImgSize.Height, ref angleStart, ref angleEnd, ref px, ref py, ref radium, ref pointerAngle, false, false, imgShow.imageData);
                                    _isFixedPositionForManual = true;
                                    // Reading circle at 90% of the found radius, for example 400
                                    // gives ra = rb = 360.
                                    _Default_Ellipse_rb = (float)(radium * 0.9);
                                    _Default_Ellipse_ra = _Default_Ellipse_rb;
                                    _Ellipse.rb = _Default_Ellipse_ra;
                                    _Ellipse.ra = _Default_Ellipse_ra;
                                    _Ellipse.X = px;
                                    _Ellipse.Y = py;
                                    _Left_FS_Nip_Angle = (float)(angleStart * 180.0 / System.Math.PI % 360);
                                    // The start angle and the end angle are both taken modulo
                                    // 360, so the two are wrapped the same way.
                                    _Right_FS_Nip_Angle = (float)(angleEnd * 180.0 / System.Math.PI % 360);
                                    // Bisector (L + 180 + R) / 2 − L; for example L = 30 and R =
                                    // 60 give 105, which is 15 degrees right of vertical.
                                    _Half_FS_Nip_Angle = (_Left_FS_Nip_Angle + 180 + _Right_FS_Nip_Angle) / 2 - _Left_FS_Nip_Angle;
                                }

                                int set_r;
                                // The int cast applies to the sum before halving, so ra = rb =
                                // 315.5 gives (int)631 / 2 = 315.
                                set_r = (int)(_Ellipse.ra + _Ellipse.rb) / 2;
                                if (set_r < 0)
                                    set_r = 0;
                                if (_MeterInfo.Type == MeterType.Ordinary) // 如果是普通压力表
                                    meterValue = read_data5(imgSourceFor3.imageData, _ImgSize.Width, _ImgSize.Height, _Left_FS_Nip_Angle, _Right_FS_Nip_Angle, (int)_Ellipse.X, (int)_Ellipse.Y, set_r, _MeterInfo.RangeDown, _MeterInfo.RangeUp, _IsDrawPointer & _IsDrawLines, false, imgShow.imageData, _MeterInfo.RangeUp - _MeterInfo.RangeDown, _MeterInfo.Scale, ref img_gray, ref circle_gray);
                                else
                                {
                                    var middle = _CentreLine_Value - _MeterInfo.RangeDown;
                                    if (!float.IsNaN(_CentreLine_Value))
                                    {
                                        meterValue = read_data6(imgSourceFor3.imageData, _ImgSize.Width, _ImgSize.Height, _Left_FS_Nip_Angle, _Right_FS_Nip_Angle, (int)_Ellipse.X, (int)_Ellipse.Y, set_r, _MeterInfo.RangeDown, _MeterInfo.RangeUp, _IsDrawPointer & _IsDrawLines, false, imgShow.imageData, _MeterInfo.RangeUp - _MeterInfo.RangeDown, _MeterInfo.Scale, ref img_gray, ref circle_gray, middle);
                                        _MeterValue = meterValue;
                                    }
                                    else
                                    {
                                        // The call is still made without a centre line and its
                                        // output image and gray levels are kept, but its reading
                                        // is replaced by NaN.
                                        read_data6(imgSourceFor3.imageData, _ImgSize.Width, _ImgSize.Height, _Left_FS_Nip_Angle, _Right_FS_Nip_Angle, (int)_Ellipse.X, (int)_Ellipse.Y, set_r, _MeterInfo.RangeDown, _MeterInfo.RangeUp, _IsDrawPointer & _IsDrawLines, false, imgShow.imageData, _MeterInfo.RangeUp - _MeterInfo.RangeDown, _MeterInfo.Scale, ref img_gray, ref circle_gray, middle);
                                        meterValue = double.NaN;
                                    }
                                }
                            }
                            else
                            {
                                _isFixedPositionForManual = false;
                                meterValue = read_data4(imgSourceFor3.imageData, _ImgSize.Width, _ImgSize.Height, _MeterInfo.RangeDown, _MeterInfo.RangeUp,
                                    _IsDrawPointer & _IsDrawLines, false, imgShow.imageData, _MeterInfo.RangeUp - _MeterInfo.RangeDown, _MeterInfo.Scale, ref img_gray, ref circle_gray);
                            }

                            // A truncated reading of 1000000, or NaN, counts as no reading;
                            // otherwise _MeterValue takes this frame's reading unless the
                            // centre-line path already set it.
                            if ((int)meterValue == 1000000 || double.IsNaN(meterValue))
                            {
                                _MeterValue = double.NaN;
                            }
                            else if (double.IsNaN(_MeterValue))
                            {
                                _MeterValue = meterValue;
                            }

                            Result = new ProcessingResult(img_gray, circle_gray, _MeterValue);
                        }

                        // Converted whether or not a reading was taken.
                        showBmp = (Bitmap)imgShow;
                        g = Graphics.FromImage(showBmp);
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                        // The manual overlay stands in for the native drawing: it is drawn in
                        // manual mode unless both draw flags are set.
                        if (_Manual && !(_IsDrawPointer & _IsDrawLines))
                        {
                            // GDI+ angles run clockwise from the positive x axis. The sector
                            // therefore starts L degrees below the left horizontal (180 − L) and
                            // sweeps 180 + L + R over the top to R below the right horizontal,
                            // leaving the gap under the dial open; with L = R = 45 it starts at
                            // 135 and sweeps 270.
                            using (Brush brushYellowTranslucent = new SolidBrush(Color.FromArgb(20, Color.Yellow)))
                            {
                                //Draw the selected sector in red, and a point in yellow to show the selected centre
                                g.DrawPie(new Pen(Color.Red, 1), (int)(_Ellipse.X - _Ellipse.ra), (int)(_Ellipse.Y - _Ellipse.rb), (int)(_Ellipse.ra + _Ellipse.rb), (int)(_Ellipse.ra + _Ellipse.rb), 180 - _Left_FS_Nip_Angle, 180 + _Left_FS_Nip_Angle + _Right_FS_Nip_Angle);
                                // The dot's top-left corner, not its middle, sits on the dial
                                // centre.
                                g.FillEllipse(brushYellowTranslucent, _Ellipse.X, _Ellipse.Y, 4, 4);

                                //画个中心线
                                if (_MeterInfo.Type == MeterType.Precision)
                                {
                                    // 测量值中心点
                                    var middleLineX = _Ellipse.X - (float)(System.Math.Sin((90 - _Half_FS_Nip_Angle) * System.Math.PI / 180) * _Ellipse.ra);
                                    // The end point is (X − sin(90 − H)·ra, Y − cos(90 − H)·rb),
                                    // so H = 90 points straight up and H = 0 straight left.
                                    var middleLineY = _Ellipse.Y - (float)(System.Math.Cos((90 - _Half_FS_Nip_Angle) * System.Math.PI / 180) * _Ellipse.rb);
                                    g.DrawLine(new Pen(Color.Red, 1), _Ellipse.X, _Ellipse.Y, middleLineX, middleLineY);

                                    if (float.IsNaN(_CentreLine_Value))
                                    {
                                        using (Font header8 = new Font("黑体", 16))
                                        {
                                            string msg = "请填写中心线示值。";
                                            SizeF sizef = g.MeasureString(msg, header8);
                                            // The prompt is centred horizontally on the dial
                                            // centre, one and a half text heights above it.
                                            g.DrawString("请填写中心线示值。", header8, Brushes.Red, new PointF(_Ellipse.X - sizef.Width / 2, _Ellipse.Y - sizef.Height * 1.5f));
                                        }
                                    }
                                }
                            }
                        }


                        // Bytes are published only when lpUser is the handle of a control in this
                        // process, such as the one StartRecognizer registers.
                        if (Control.FromHandle(lpUser) != null)
                        {
                            _ShowingMapData = BitmapToBytes(showBmp);
                        }

                        g.Dispose();

                    }
                    catch (Exception)
                    {


                    }
                }
                finally
                {

                    // Only readings taken while recognising are kept, and at most 12 of them: the
                    // thirteenth drops the oldest.
                    if (_IsStartReading)
                    {
                        if (!double.IsNaN(_MeterValue))
                        {
                            _Values.Add(_MeterValue);
                            if (_Values.Count > 12)
                                _Values.RemoveRange(0, 1);
                        }
                    }

                    // Cleared only after an attempt, so a frame without image data leaves the save
                    // request pending.
                    if (_SucessSaved)
                    {
                        _SucessSaved = false;
                        _IsSaveFlag = false;
                    }

                    // Native image memory is freed here, including after exceptions.
                    cvlib.CvReleaseImage(ref imgSource);
                    cvlib.CvReleaseImage(ref imgSourceFor3);
                    cvlib.CvReleaseImage(ref imgShow);
                    GC.Collect();
                }

            }
            finally
            {
                _ReceivingFlag = false;
            }

            // Runs after the guard has been cleared, so it delays the callback's return but does
            // not block re-entry.
            System.Threading.Thread.Sleep(80);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Needs InitialCameras to have found a device. Registers the callback with userControl's
        /// handle as user data, applies the centred window to a copy of the settings and starts
        /// capture.
        /// </summary>
        public virtual void StartRecognizer()
        {
            if (_Count < 1)
                return;

            ImageDataReceiveMethod = new ImageDataReceivedHandle(OnImageDataReceived);

            _IsStartReading = true;

            PictureBox pbox = new PictureBox();
            userControl = new UserControl();

            MVCView.CapInfoStruct CameraCanInfoNew = CameraCanInfo; //since its a struct, we just copy one for changed setting, fewer dependencies

            CameraCanInfoNew.HorizontalOffset = (WIDTH - ImageSize.Width) / 2;
            CameraCanInfoNew.VerticalOffset = (HEIGHT - ImageSize.Height) / 2;

            //Adjust the horizontal 
            if (_ImgSize.Width % 4 != 0)
            {
                CameraCanInfoNew.Width = (_ImgSize.Width / 4) * 4;
            }
            CameraCanInfoNew.Width = _ImgSize.Width;
            CameraCanInfoNew.Height = _ImgSize.Height;
         
            MVCView.MV_Usb2SetFrameCallBack(_CameraHandle, ImageDataReceiveMethod, userControl.Handle);
            MVCView.MV_Usb2SetPartOfCapInfo(_CameraHandle, ref CameraCanInfoNew);
            MVCView.MV_Usb2Start(_CameraHandle,
                   "Actruator Alignment",
                   0x50000000u, 0, 0, 0, 0, pbox.Handle, 0, 2, 2);
        }

        /// <summary>
        /// Uninitialises a copy of the handle and frees the buffer only when that succeeds;
        /// exceptions are swallowed. The handle and the reading flag are cleared in every case, so
        /// a second call leaves the device alone.
        /// </summary>
        public virtual void StopRecognizer()
        {
            int res = 0;

            try
            {
                var t = _CameraHandle;
                if (t != IntPtr.Zero)
                {
                    int status = MVCView.MV_Usb2Uninit(ref t);
                    if (status != 0)
                        res = status;
                    else
                        Marshal.FreeCoTaskMem(CameraCanInfo.Buffer);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _CameraHandle = System.IntPtr.Zero;
                _IsStartReading = false;
            }

        }

        public void StartPreview()
        {

        }
        #endregion
        /// <summary>
        /// With 6 to 12 stored readings this returns a trimmed mean, dropping a quarter of the
        /// count, rounded down, from each end of a sorted copy. For example, 12 readings lose the 3
        /// lowest and 3 highest and the middle 6 are averaged, while 6 readings lose one at each
        /// end. With 5 or fewer it returns the latest reading, which may be NaN.
        /// </summary>
        public virtual double ReadValue()
        {
            if (_Values != null && _Values.Count > 5)
            {
                List<double> listTemp = new List<double>();
                listTemp.AddRange(_Values);
                listTemp.Sort();
                int removeSize = listTemp.Count / 4;
                listTemp.RemoveRange(0, removeSize);
                listTemp.RemoveRange(listTemp.Count - removeSize, removeSize);

                double value = 0;
                double sum = 0;
                foreach (var item in listTemp)
                {
                    sum += item;
                }
                value = sum / listTemp.Count;
                return value;
            }
            return _MeterValue;
        }

        /// <summary>
        /// Asks for one BMP of the next raw gray frame, saved in folderPath under the current tick
        /// count; the request is dropped even if the save fails.
        /// </summary>
        public void SaveCaptureImage(string folderPath)
        {
            _ImageFolderPath = folderPath;
            _IsSaveFlag = true;
        }

        /// <summary>
        /// Increases are refused at 300 or more and decreases at 30 or less, so from the default of
        /// 80 the value stays between 30 and 300. The new exposure is sent with the same centred
        /// window as StartRecognizer, and the stored settings stay unchanged.
        /// </summary>
        public virtual void SetCameraExposure(bool isUp)
        {
            if (isUp)
            {
                if (Exposure >= 300)
                    return;
                Exposure += 10;
            }
            else
            {
                if (Exposure <= 30)
                    return;
                Exposure -= 10;
            }

            MVCView.CapInfoStruct CameraCanInfoNew = CameraCanInfo;

            CameraCanInfoNew.Exposure = Exposure;
            CameraCanInfoNew.HorizontalOffset = (WIDTH - ImageSize.Width) / 2;
            CameraCanInfoNew.VerticalOffset = (HEIGHT - ImageSize.Height) / 2;
            CameraCanInfoNew.Width = ImageSize.Width;
            CameraCanInfoNew.Height = ImageSize.Height;

            MVCView.MV_Usb2SetPartOfCapInfo(_CameraHandle, ref CameraCanInfoNew);
        }

        /// <summary>
        /// Does nothing without a device. Otherwise it changes the MeterInfo that the frame
        /// callback reads, leaves Type as it is, and then blocks the caller for 200 ms.
        /// </summary>
        public void SetMeterInfoInfo(double rangeDown, double rangeUp, double scale)
        {
            if (_Count < 1)
                return;

            this.MeterInfo.RangeDown = rangeDown;
            this.MeterInfo.RangeUp = rangeUp;
            this.MeterInfo.Scale = scale;
            System.Threading.Thread.Sleep(200);
        }

        /// <summary>
        /// 当单元体发生鼠标事件后，触发此函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PositionIngCent(object sender, Net02.Helper.MouseEventArgsHelper e)
        {
            // Mouse coordinates are in display units of e.Width by e.Height; the dial centre is
            // scaled between those and window pixels.
            PointF mouseLocation
                = new PointF(e.X, e.Y);

            //左键处理坐标
            if (!e.IsRight)
            {
                // A left click below the centre sets the nip angle on the side clicked. A click
                // above or level with the centre, or straight under it, changes neither angle, yet
                // the bisector is still recomputed.
                int px = (int)(_Ellipse.X  * e.Width / _ImgSize.Width);

                int py = (int)(_Ellipse.Y * e.Height / _ImgSize.Height);
                if (mouseLocation.X < px && mouseLocation.Y > py)
                {
                    // Angle below the horizontal; a click 50 left of and 50 below the centre gives
                    // atan(1) = 45 degrees.
                    double arc = System.Math.Atan(System.Math.Abs((double)py - mouseLocation.Y) / System.Math.Abs((double)px - mouseLocation.X));
                    arc = arc * 180 / System.Math.PI;
                    _Left_FS_Nip_Angle = (float)arc;
                }
                if (mouseLocation.X > px && mouseLocation.Y > py)
                {
                    double arc = System.Math.Atan(System.Math.Abs((double)py - mouseLocation.Y) / System.Math.Abs((double)px - mouseLocation.X));
                    arc = arc * 180 / System.Math.PI;
                    _Right_FS_Nip_Angle = (float)arc;
                }

                _Half_FS_Nip_Angle = (_Left_FS_Nip_Angle + 180 + _Right_FS_Nip_Angle) / 2 - _Left_FS_Nip_Angle;
            }
            //右键处理坐标
            else
            {
                // A right click moves the centre; on a 500 by 500 display, a click at (250, 200)
                // gives X = 500 and Y = 400.
                _Ellipse.X = _ImgSize.Width / (float)e.Width * mouseLocation.X;
                _Ellipse.Y = _ImgSize.Height / (float)e.Height * mouseLocation.Y;

            }
        }
    }
}
