/*
 * Controls one camera: it opens the device, and after StartRecognize a background thread snaps a
 * grayscale frame roughly every 50 ms. Once a gauge type is set, each frame goes to the gauge
 * library, which first initializes for that type and then reads a value. The loop caches the
 * reading in Result, builds a cropped preview with overlays, and publishes reading, preview, saved
 * images and timing through asynchronously invoked events. The static fields share library state
 * and the open-camera count with the device wrapper. Callers open first, then start recognition,
 * and close to stop the thread and release the device.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices; 

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 视觉相机访问
    /// </summary>
    public class iGaugeEye
    {
        /// <summary>
        /// Shared by all instances; the device wrapper sets it after initial_dll and resets it to
        /// NONE when the last camera closes.
        /// </summary>
        public static STATUS GaugeDllStatus = STATUS.NONE;
        /// <summary>
        /// Incremented by each successful Open and decremented by each Close of an open camera; the
        /// wrapper terminates the gauge library when it returns to zero.
        /// </summary>
        public static int OPENED_GAUGE_EYE_COUNT = 0;

        /// <summary>
        /// All events are raised from the loop thread through BeginInvoke on each subscriber, so
        /// handlers run on thread-pool threads and the loop does not wait for them.
        /// </summary>
        public event OnImageReceivedEventHandler OnImageReceived = null;

        public event OnPressureChangedEventHandler OnPressureChanged = null;


        public event OnInitialStatusChangedEventHandler OnInitialStatusChanged = null;

        public event OnSpanTimeReceivedEventHandler OnSpanTimeReceived = null;

        public event OnImageSavedEventHandler OnImageSaved = null;


        /// <summary>
        /// Filled by initial_gauge through the ref argument in InitialCapture, which the loop
        /// passes this field to.
        /// </summary>
        private DialPressureGaugeInfo _dpgInfo;
        /// <summary>
        /// Assigned only after OpenDevice succeeds; every driver call uses it.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;           // the device handle


        /// <summary>
        /// 设备索引号
        /// </summary>
        private int _DeviceIndex = 1;
        /// <summary>
        /// 获取或设置设备索引号
        /// </summary>
        public int DeviceIndex
        {
            get { return _DeviceIndex; }
            set { _DeviceIndex = value; }
        }
        /// <summary>
        /// Populated by GetDeviceInfo in Open; its width and height size every frame buffer, so one
        /// byte is used per pixel.
        /// </summary>
        private U2D_DEVICE_INFO _deviceInfo = new U2D_DEVICE_INFO();

        /// <summary>
        /// 设备信息
        /// </summary>
        public U2D_DEVICE_INFO DeviceInfo
        {
            get { return _deviceInfo; }
            private set { _deviceInfo = value; }
        }

        public DialPressureGaugeInfo GaugeInfo
        {
            get { return _dpgInfo; }
            private set { _dpgInfo = value; }
        }

        public string SerialNumber
        {
            get {
                // Reads the serial only while the camera is open; otherwise it returns an empty
                // string.
                if (IsOpen)
                {
                    unsafe
                    {
                        // Copies 16 bytes from the start of the device info's serial field,
                        // decodes them as ASCII, then trims whitespace and then NUL padding from
                        // both ends.
                        byte[] sn = new byte[16];
                        fixed (char* p = _deviceInfo.SerialNumber)
                        {
                            IntPtr i = new IntPtr(p);
                            Marshal.Copy(i, sn, 0, sn.Length);
                            return System.Text.Encoding.ASCII.GetString(sn).Trim().Trim(new char[] { '\0' });
                        }
                    }
                }
                else
                    return string.Empty;
            }
        }

        private bool isOpen = false;
        public bool IsOpen
        {
            get { return isOpen; }
            private set { isOpen = value; }
        }

        /// <summary>
        /// Set by StartRecognize; Close aborts and joins it.
        /// </summary>
        private Thread recognizeThread = null;

        private bool isStartRecognozing = false;

        public bool IsStartRecognozing
        {
            get { return isStartRecognozing; }
            private set { isStartRecognozing = value; }
        }


        /// <summary>
        /// When true, each successful read hands a clone of the frame to every OnImageSaved
        /// subscriber; Close resets it to false.
        /// </summary>
        private bool isTriggerSave = false;
        /// <summary>
        /// 是否触发保存
        /// </summary>
        public bool IsTriggerSave
        {
            get { return isTriggerSave; }
            set { isTriggerSave = value; }
        }

        /// <summary>
        /// While UNKNOWN the loop still produces previews but skips library initialization and
        /// reading.
        /// </summary>
        private GaugeType _gaugeType = GaugeType.UNKNOWN;
        public GaugeType GaugeType
        {
            get { return _gaugeType; }
            private set { _gaugeType = value; }
        }

        /// <summary>
        /// Set to the full frame by StartRecognize and replaced by SetGaugeType when the gauge type
        /// changes.
        /// </summary>
        private Region _ROI;
        public Region ROI
        {
            get { return _ROI; }
            set { _ROI = value; }
        }

        /// <summary>
        /// Points into the loop's pinned frame buffer, so it is valid only while the loop's fixed
        /// block is active.
        /// </summary>
        private ImageBuf _ImageBuf;

        /// <summary>
        /// Stays NaN until the first read_gauge call completes.
        /// </summary>
        private double result = double.NaN;
        /// <summary>
        /// 检测结果值
        /// </summary>
        public double Result
        {
            get { return result; }
            set { result = value; }
        }
        /// <summary>
        /// 显示图像地址
        /// </summary>
        private byte[] _ShowingImageData;
        /// <summary>
        /// 显示图像地址
        /// </summary>
        public byte[] ShowingImageData
        {
            get { return _ShowingImageData; }
        }

        /// <summary>
        /// This flag and the folder path below form a one-shot save request: SaveCaptureImage sets
        /// them, and the loop consumes the request on the next good frame.
        /// </summary>
        private bool _IsSnapSave = false;

        private string _ImageFolderPath;

        /// <summary>
        /// The 30000 default is overwritten in Open with the exposure time reported by the device.
        /// </summary>
        private int _Exposure = 30000;

        public int Exposure
        {
            get { return _Exposure; }
            set { _Exposure = value; }
        }

        #region---- 构造函数 ----
        /// <summary>
        /// 私有构造函数
        /// </summary>
        private iGaugeEye()
        { 
        } 

        /// <summary>
        /// Only stores the index; no driver call happens until Open.
        /// </summary>
        public iGaugeEye(int camIndex)
        {
            _DeviceIndex = camIndex;
        }
        #endregion

        #region---- 公开方法 ----
        /// <summary>
        /// 获取设备数量
        /// </summary>
        /// <returns>设备个数</returns>
        public static unsafe int GetCameraCount()
        {
            // A failed driver query is reported as zero cameras.
            int DeviceTotal = 0;
            if (Native.GetDeviceTotal(&DeviceTotal) == DVSTATUS.STATUS_OK)
                return DeviceTotal;
            else
                return 0;
        }

        /// <summary>
        /// Digital gauge types report STATUS_INITIAL_OK without calling the library. Other types
        /// initialize from the current frame, and the type and gauge info are committed only when
        /// initialization succeeds. The loop passes the stored GaugeType, so the argument and the
        /// digital check agree.
        /// </summary>
        public STATUS InitialCapture(GaugeType gaugeType,ref DialPressureGaugeInfo gaugeInfo)
        {
            STATUS st;
            if (GaugeType == GaugeType.TYPE_DIGITAL_211 || GaugeType == GaugeType.TYPE_DIGITAL_273)
            {
                st = STATUS.STATUS_INITIAL_OK;
            }
            else
            {
                // Depends on _ImageBuf holding the current frame, which the loop sets just before
                // calling this.
                st = GaugeDllAPI.initial_gauge(_ImageBuf, gaugeType, ref gaugeInfo);
                if (st == STATUS.STATUS_INITIAL_OK)
                {
                    GaugeType = gaugeType;
                    GaugeInfo = gaugeInfo;
                }
            }
            return st;
        }

        /// <summary>
        /// 连接相机
        /// </summary>
        public unsafe bool Open()
        {
            // Calling Open again on an open camera does nothing, and it does not change the device
            // index.
            if (IsOpen)
                return true;

            IntPtr hWnd = IntPtr.Zero;
            if (Native.OpenDevice(DeviceIndex, &hWnd) == DVSTATUS.STATUS_OK)
            {
                _handle = hWnd;
                // The camera counts as open only if both the device open and the info query
                // succeed; otherwise Open returns false and the count is unchanged.
                if (Native.GetDeviceInfo(hWnd, ref _deviceInfo) == DVSTATUS.STATUS_OK)
                {
                    Exposure = _deviceInfo.ExposureTime;
                    Native.Initial(hWnd, _deviceInfo);
                    IsOpen = true;
                    OPENED_GAUGE_EYE_COUNT++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 关闭相机
        /// </summary>
        public void Close()
        {
            if (IsOpen)
            { 
                try
                {
                    // If StartRecognize never started a thread, the null reference throws here and
                    // the empty catch absorbs it, so the finally block still releases the device.
                    recognizeThread.Abort();
                    recognizeThread.Join();
                }
                catch
                { 
                }
                finally
                {
                    // Capture is stopped and closed before the device handle is released; the
                    // flags and the shared count are then reset.
                    Native.StopCap(_handle);
                    Native.CloseCap(_handle);
                    Native.CloseDevice(_handle);
                    IsOpen = false;
                    isStartRecognozing = false;
                    IsTriggerSave = false; 
                    OPENED_GAUGE_EYE_COUNT--;
                }
            }
        }

        /// <summary>
        /// 开始自动识别度数
        /// </summary>
        public unsafe void StartRecognize()
        {
            IntPtr wnd;
            // The callback registered here does nothing with frames; frames are pulled by SnapShot
            // in the loop instead.
            if (Native.OpenCap(_handle, SnapCallback, &wnd) == DVSTATUS.STATUS_OK)
            {
                // One byte per pixel: for a 1280x1024 camera this is 1,310,720 bytes.
                byte[] rowData = new byte[_deviceInfo.width * _deviceInfo.height];
                fixed (byte* buffer = rowData)
                {
                    IntPtr ptr = new IntPtr(buffer);
                    DVSTATUS ds = Native.StartCap(_handle, &ptr,1); //自动连续模式
 
                    // The ROI, thread and flag are set only when continuous capture starts;
                    // otherwise IsStartRecognozing stays false.
                    if (ds == DVSTATUS.STATUS_OK)
                    {
                        ROI = new Region(0, 0, _deviceInfo.width, _deviceInfo.height);
                        recognizeThread = new Thread(AutoRecognize);
                        recognizeThread.IsBackground = true;
                        recognizeThread.Start();
                        isStartRecognozing = true;
                    }
                } 
            } 
        }

        private unsafe int SnapCallback(U2D_SNAP_INFO* pInfo)
        {
            return 1;
        }

        /// <summary>
        /// 自动识别度数函数
        /// </summary>
        private unsafe void AutoRecognize()
        {
            // Allocated once and reused for every frame of the loop.
            byte[] currentData = new byte[_deviceInfo.width * _deviceInfo.height];

            // Tracks library initialization for the current gauge type; it is set back to NONE
            // after a failed read so that the next frame initializes again.
            STATUS nLastInitialStatus = STATUS.NONE;
            // Runs until Close aborts the thread; there is no other exit.
            while (true)
            {
                // The buffer is pinned so that the pointer given to SnapShot and read_gauge stays
                // valid for the whole pass.
                fixed(byte* buffer = currentData)
                {
                    IntPtr ptr = new IntPtr(buffer);
                    DVSTATUS ds = Native.SnapShot(_handle, &ptr, 1);  
                    if (ds == DVSTATUS.STATUS_OK)
                    {
                        // Converts the raw bytes into an indexed grayscale bitmap that is used for
                        // saving, for the OnImageSaved clones and as the source of the preview.
                        Bitmap image2 = CreateGrayBitmap(currentData, _deviceInfo.width, _deviceInfo.height);

                        if (_IsSnapSave)
                        {
                            try
                            {
                                // The request is cleared in finally whether the save worked,
                                // failed, or was skipped for an empty path; files are named by the
                                // current tick count.
                                if (!string.IsNullOrEmpty(_ImageFolderPath))
                                {
                                    image2.Save(_ImageFolderPath + "\\" + DateTime.Now.Ticks.ToString() + ".bmp");
                                }
                            }
                            catch
                            { 
                            } 
                            finally
                            {
                                _IsSnapSave = false;
                            }
                        }

                        _ImageBuf = new ImageBuf(ptr, _deviceInfo.width, _deviceInfo.height);

                        // The elapsed time from here covers reading, preview building and event
                        // dispatch, and it is reported through OnSpanTimeReceived.
                        DateTime timeStart = DateTime.Now;
                        //自动识别度数
                        if (GaugeType != GaugeType.UNKNOWN)
                        { 
                            //初始化
                            if (nLastInitialStatus != STATUS.STATUS_INITIAL_OK)
                            {
                                STATUS nStatus = InitialCapture(GaugeType, ref _dpgInfo);
                                // OnInitialStatusChanged is raised only when the status differs
                                // from the last one. For example, NONE to STATUS_INITIAL_OK fires
                                // once, and repeated failures with the same status fire once in
                                // total.
                                if(nLastInitialStatus != nStatus)
                                {
                                    nLastInitialStatus = nStatus;
                                    if (OnInitialStatusChanged != null)
                                    {
                                        foreach (OnInitialStatusChangedEventHandler statusHandler in OnInitialStatusChanged.GetInvocationList())
                                            statusHandler.BeginInvoke(this, nLastInitialStatus, null, null);
                                    }
                                }
                            }
                            
                            if (nLastInitialStatus == STATUS.STATUS_INITIAL_OK)
                            {
                                double result = double.NaN;
                                STATUS st = GaugeDllAPI.read_gauge(_ImageBuf, GaugeType, ROI, ref result);
                                
                                // A failed read forces re-initialization on the next frame, but
                                // the value returned with it is still stored below.
                                if (st != STATUS.STATUS_READ_OK)
                                {
                                    nLastInitialStatus = STATUS.NONE;
                                }
                                // NaN never equals NaN, so while the result is NaN this comparison
                                // succeeds and OnPressureChanged fires on every frame.
                                if (Result != result)
                                {
                                    if (OnPressureChanged != null)
                                    {
                                        foreach (OnPressureChangedEventHandler pressureHandler in OnPressureChanged.GetInvocationList())
                                            pressureHandler.BeginInvoke(this, result, null, null);
                                    } 
                                }
                                Result = result;
 
                                if (IsTriggerSave)
                                { 
                                    if (OnImageSaved != null)
                                    {
                                        // Each subscriber gets its own clone, so handlers can
                                        // dispose their copies independently.
                                        foreach (OnImageSavedEventHandler savedHandler in OnImageSaved.GetInvocationList())
                                            savedHandler.BeginInvoke((Bitmap)image2.Clone(), null, null);
                                    } 
                                } 
                            } 
                        }

                        // The preview is a centered square crop scaled by 954/1024 of the shorter
                        // side. For 1280x1024, h is 1024 and m is 954, and the source square
                        // starts at (163, 35). A red circle and a 40-pixel lime crosshair are
                        // drawn over it.
                        int h = _deviceInfo.height <= _deviceInfo.width ? _deviceInfo.height : _deviceInfo.width;
                        int m = (int)(h / 1024f * 954f);
                        Bitmap newBitmap = new Bitmap(m, m);

                        using (Graphics g = Graphics.FromImage(newBitmap))
                        { 
                            g.DrawImage(image2, new Rectangle(0, 0, newBitmap.Width, newBitmap.Height), new Rectangle((image2.Width - m) / 2, (image2.Height - m) / 2, m, m), GraphicsUnit.Pixel);
                            g.DrawEllipse(new Pen(Color.Red, 2), new Rectangle(0, 0, m - 1, m - 1));
                            g.DrawLine(new Pen(Color.Lime, 2), m / 2, m / 2 - 20, m / 2 , m / 2 + 20);
                            g.DrawLine(new Pen(Color.Lime, 2), m / 2 - 20, m / 2, m / 2 + 20, m / 2);
                        }
 
                        image2.Dispose();
                        // The polled preview bytes are replaced on every good frame, whether or
                        // not anyone subscribes to the event.
                        _ShowingImageData = BitmapToBytes(newBitmap);

                        // Every OnImageReceived subscriber receives the same bitmap, which is not
                        // disposed here; without subscribers it is disposed at once.
                        if (OnImageReceived != null)
                        {
                            foreach (OnImageReceivedEventHandler imageHandler in OnImageReceived.GetInvocationList())
                                imageHandler.BeginInvoke(newBitmap, null, null);
                        }
                        else
                        {
                            newBitmap.Dispose();
                        }

                        if (OnSpanTimeReceived != null)
                        {
                            // Uses the Milliseconds component of the span, which runs from 0 to
                            // 999 and leaves out whole seconds.
                            string szMilliSecond = Convert.ToString((DateTime.Now - timeStart).Milliseconds);

                            foreach (OnSpanTimeReceivedEventHandler spanHandler in OnSpanTimeReceived.GetInvocationList())
                                spanHandler.BeginInvoke(this, szMilliSecond, null, null);
                        }  
                    }
                }
                // The pause also follows failed snapshots, so a failing camera is polled about
                // every 50 ms.
                Thread.Sleep(50);
            }
        }

        public void SaveCaptureImage(string folderPath)
        {
            // Only records the request. The loop writes the file on its next successful frame, so
            // nothing is saved unless recognition is running.
            _ImageFolderPath = folderPath; 
            _IsSnapSave = true;  
        }

        /// <summary>
        /// 读取当前度数检测数值
        /// </summary>
        public double ReadValue()
        {
            // Returns the cached loop result without touching the device.
            return this.Result;
        }

        /// <summary>
        /// 设置表盘类型
        /// </summary>
        /// <param name="gaugeType"></param>
        public void SetGaugeType(GaugeType gaugeType,Region reSetRoi)
        {
            // The ROI is replaced only when the type actually changes, so repeating the current
            // type keeps the existing ROI.
            if (gaugeType != GaugeType)
            {
                GaugeType = gaugeType;
                ROI = reSetRoi;
            }
        }
        public bool SetGain(int value)
        {
            // Returns true only when the driver reports STATUS_OK.
            return Native.AGCControl(_handle, 0x02, value) == DVSTATUS.STATUS_OK;
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        public void SetCameraExposure(bool isUp)
        {
            // Steps of 1000: raising works only while the exposure is below 500000, and lowering
            // only while it is above 1000. At either limit the method returns without calling the
            // driver. For example, 30000 becomes 31000 and is then sent to the device.
            if (isUp)
            {
                if (Exposure < 500000)
                    Exposure += 1000;
                else
                    return;
            }
            else
            {
                if (Exposure > 1000)
                    Exposure -= 1000;
                else
                    return;
            }

            Native.AECControl(_handle, 0x01, Exposure); 
        }

        #endregion

        #region---- 私有方法 ----
        /// <summary>
        /// 生成系统灰度位图Palette
        /// </summary>
        public Bitmap CreateGrayBitmap(byte[] rawValues, int width, int height)
        {
            // The bitmap's rows are padded to Stride bytes, so each source row is copied and the
            // gap is skipped. With a width of 1280 the stride is 1280 and the gap is 0; with a
            // width of 1001 the stride is 1004 and the gap is 3. rawValues must hold at least
            // width*height bytes.
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);

            BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, width, height),

                                                    ImageLockMode.WriteOnly,

                                                    PixelFormat.Format8bppIndexed);

            int stride = bmpData.Stride;

            int offset = stride - width;

            IntPtr iptr = bmpData.Scan0;

            int scanBytes = stride * height;

            int posSrc = 0, posScan = 0;

            byte[] rgbValues = new byte[scanBytes];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    rgbValues[posScan++] = rawValues[posSrc++];
                }
                posScan += offset;
            }

            Marshal.Copy(rgbValues, 0, iptr, scanBytes);

            bitmap.UnlockBits(bmpData);

            ColorPalette cp;

            // A ColorPalette cannot be constructed directly, so one is taken from a temporary
            // indexed bitmap and filled with a 256-step gray ramp.
            using (Bitmap btm = new Bitmap(1, 1, PixelFormat.Format8bppIndexed))
            {
                cp = btm.Palette;
            }

            for (int i = 0; i < 256; i++)
            {
                cp.Entries[i] = Color.FromArgb(i, i, i);
            }

            bitmap.Palette = cp;

            return bitmap;
        } 
        /// <summary>
        /// 将Bitmap转换为Byte[]
        /// </summary>
        private Byte[] BitmapToBytes(Bitmap Bitmap)
        {
            // Encodes the bitmap as BMP, so the bytes include the file and palette headers and can
            // be decoded as a whole image.
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                Bitmap.Save(ms, ImageFormat.Bmp);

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
        #endregion
    }
}
