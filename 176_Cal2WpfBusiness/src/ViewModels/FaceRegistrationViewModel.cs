/*
 * Captures a user's face from the first camera and stores its feature encoding on that user.
 * Construction fetches the face engine and starts two long-running loops. The capture loop reads
 * frames, mirrors them for display and draws the latest detection box. It hands every fifth frame
 * through an AutoResetEvent to the detection loop, which runs the recognition processor and
 * updates the cached rectangle, the off-center flag, CanTakePhoto and the hint text. TakePhoto
 * reads a fresh frame into the preview, SaveFace extracts features from it and writes the user,
 * and closing the window calls StopCamera.
 */
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base.FaceRecognition;
using Cal2.Device.Interfaces.Others;
using Cal2.DomainModel;
using Cal2.Wpf.Business.FaceRecognition;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;
using Rect = OpenCvSharp.Rect;

namespace Cal2.Wpf.Business.ViewModels
{
    public class FaceRegistrationViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Set in Initialize before the camera starts, then used by the detection loop and by
        /// feature extraction.
        /// </summary>
        private IFaceEngine faceEngine;
        /// <summary>
        /// Null when the camera could not open or after StopCamera; the capture loop and StopCamera
        /// test and change it under captureLock.
        /// </summary>
        private VideoCapture capture;
        /// <summary>
        /// One token source per loop; StopCamera cancels, disposes and nulls both.
        /// </summary>
        private CancellationTokenSource captureCts;
        private CancellationTokenSource detectionCts;
        /// <summary>
        /// Guards lastFrame and the CanTakePhoto update that goes with it.
        /// </summary>
        private readonly object frameLock = new object();
        /// <summary>
        /// Guards latestFrameForDetection, cachedFaceRect and cachedOutOfRange, which the two loops
        /// share.
        /// </summary>
        private readonly object detectionLock = new object();
        /// <summary>
        /// Serializes camera reads (capture loop, TakePhoto) with release in StopCamera.
        /// </summary>
        private readonly object captureLock = new object();
        private Mat lastFrame;
        /// <summary>
        /// Rectangle in unmirrored frame coordinates as the processor reports it; the capture loop
        /// mirrors it only for drawing.
        /// </summary>
        private Rect? cachedFaceRect = null;
        private bool cachedOutOfRange = false;
        /// <summary>
        /// Single-slot handoff: the capture loop disposes and replaces it, so only the newest
        /// sampled frame waits for detection.
        /// </summary>
        private Mat latestFrameForDetection;
        /// <summary>
        /// Auto-reset, so several Set calls before a wait collapse into one wake-up of the
        /// detection loop.
        /// </summary>
        private AutoResetEvent frameAvailableEvent = new AutoResetEvent(false);
        private readonly FaceRecognitionProcessor recognitionProcessor;
        private bool _CanTakePhoto;
        private bool _CanSave;
        private User currentUser;
        /// <summary>
        /// GDI copy of the taken photo; it is the input to faceEngine.Extract when saving.
        /// </summary>
        private Bitmap previewBitmap;

        private bool _ShowToast;
        private ImageSource _CameraImageSource;
        private ImageSource _PreviewImageSource;

        public ImageSource CameraImageSource
        {
            get => _CameraImageSource;
            set => SetPropertyValue(ref _CameraImageSource, value, nameof(CameraImageSource));
        }

        public ImageSource PreviewImageSource
        {
            get => _PreviewImageSource;
            set{
                SetPropertyValue(ref _PreviewImageSource, value, nameof(PreviewImageSource));
                // Save is enabled exactly while a preview image exists.
                CanSave = value != null;
            }
        }

        public bool CanTakePhoto
        {
            get => _CanTakePhoto;
            set => SetPropertyValue(ref _CanTakePhoto, value, nameof(CanTakePhoto));
        }

        public bool CanSave
        {
            get => _CanSave;
            set => SetPropertyValue(ref _CanSave, value, nameof(CanSave));
        }

        public bool ShowToast
        {
            get => _ShowToast;
            set => SetPropertyValue(ref _ShowToast, value, nameof(ShowToast));
        }

        private string _ToastMessage;

        public string ToastMessage
        {
            get => _ToastMessage;
            set => SetPropertyValue(ref _ToastMessage, value, nameof(ToastMessage));
        }

        private double _ToastOpacity = 1;
        public double ToastOpacity
        {
            get => _ToastOpacity;
            set => SetPropertyValue(ref _ToastOpacity, value, nameof(ToastOpacity));
        }

        private string _LiveMessage;
        public string LiveMessage
        {
            get => _LiveMessage;
            set => SetPropertyValue(ref _LiveMessage, value, nameof(LiveMessage));
        }
        #endregion

        #region Commands

        public ICommand TakePhotoCommand { get; }
        public ICommand SaveFaceCommand { get; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Constructor

        public FaceRegistrationViewModel(User currentUser)
        {
            this.currentUser = currentUser;

            recognitionProcessor = new FaceRecognitionProcessor();

            TakePhotoCommand = new DelegateCommand(TakePhoto);
            SaveFaceCommand = new DelegateCommand(SaveFace);
            CancelCommand = new DelegateCommand(Cancel);

            CanTakePhoto = false;
            CanSave = false;

            // Starts the camera during construction, so the loops run as soon as the view model
            // exists.
            Initialize();
        }

        #endregion

        #region Initialization

        private void Initialize()
        {
            faceEngine = FaceRecognitionHelper.GetMainInstance();
            StartCamera();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Reads a new frame straight from the camera instead of using lastFrame, and makes both a
        /// WPF image for display and a Bitmap for extraction.
        /// </summary>
        private void TakePhoto()
        {
            using (var frame = new Mat())
            {
                lock (captureLock)
                {
                    capture.Read(frame);
                }
                Cv2.Flip(frame, frame, FlipMode.Y); // ✅ 和实时流保持一致
                // 当前预览图（用于显示）
                var previewImage = frame.ToBitmapSource();
                previewBitmap = frame.ToBitmap();
                // Freezing lets the image, created off the UI thread when called from one, be used
                // by the UI thread.
                previewImage.Freeze();
                // Invoke sets the preview, and through its setter CanSave, on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PreviewImageSource = previewImage;
                });
            }
        }

        /// <summary>
        /// Shows a success or failure toast, then closes the window with result true after 300 ms
        /// whichever way the save went.
        /// </summary>
        private void SaveFace()
        {
            if (PreviewImageSource == null)
                return;
            
            if (SaveToDbAndCache())
            {
                ShowToastMessage(
                LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MESSAGE_SAVED"));
            }
            else
            {
                ShowToastMessage(
                LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MESSAGE_SAVE_FAILED"));
                
            }
            // The delay runs on a background task, and the close is marshalled back to the UI
            // thread.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(300);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CloseWindow(true);
                }));
            });
        }

        private void Cancel()
        {
            CloseWindow(false);
        }

        /// <summary>
        /// Cleanup runs before the close request, so the camera and loops are stopped before the
        /// window goes.
        /// </summary>
        private void CloseWindow(bool dialogResult)
        {
            Cleanup();
            RaiseCloseRequest(dialogResult);
        }

        /// <summary>
        /// Shows the toast for 2 s, then fades it over 20 steps of 25 ms, about half a second. At
        /// the end it hides it and resets opacity to 1 for the next toast.
        /// </summary>
        private void ShowToastMessage(string message)
        {
            ToastMessage = message;
            ToastOpacity = 1;
            ShowToast = true;
            Task.Factory.StartNew(() =>
            {
                int fadeSteps = 20;
                int delay = 25;

                Thread.Sleep(2000);
                for (int i = 0; i < fadeSteps; i++)
                {
                    // Step i gives 1 - (i+1)/20, e.g. i=0 → 0.95, i=19 → 0. A local per iteration
                    // gives each queued closure its own value.
                    var opacity = 1.0 - (i + 1) / (double)fadeSteps;

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ToastOpacity = opacity;
                    }));

                    Thread.Sleep(delay);
                }

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowToast = false;
                    ToastOpacity = 1;
                }));
            });
        }

        #endregion
        #region Camera

        /// <summary>
        /// Returns early if a camera is already held. If device 0 will not open, it disposes it,
        /// shows a failure hint and starts no loops, so CanTakePhoto stays false.
        /// </summary>
        private void StartCamera()
        {
            if (capture != null) return;
            capture = new VideoCapture(0);
            if(!capture.IsOpened())
            {
                capture.Dispose();
                capture = null;
                LiveMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_CAMERA_READ_FAILED");
                return;
            }
            else
            {
                // Requests a 320×240 frame size from the device.
                capture.Set(CaptureProperty.FrameWidth, 320);
                capture.Set(CaptureProperty.FrameHeight, 240);
                // New token sources each start, because StopCamera disposes the old ones.
                captureCts = new CancellationTokenSource();
                detectionCts = new CancellationTokenSource();

                // LongRunning gives each endless loop its own thread. The tasks are not awaited,
                // so a rethrown exception only faults its task.
                var captureTask = Task.Factory.StartNew(() => CaptureLoop(captureCts.Token), TaskCreationOptions.LongRunning);
                var detectionTask = Task.Factory.StartNew(() => DetectionLoop(detectionCts.Token), TaskCreationOptions.LongRunning);
            }


        }

        /// <summary>
        /// Cancels both loops first, then releases the camera under captureLock, so an in-progress
        /// read finishes before release. The loop then sees capture null and exits. Frame buffers
        /// are disposed under their own locks, and the cached detection is cleared so no stale box
        /// remains.
        /// </summary>
        public void StopCamera()
        {
            captureCts?.Cancel();
            detectionCts?.Cancel();

            captureCts?.Dispose();
            detectionCts?.Dispose();

            captureCts = null;
            detectionCts = null;

            lock (captureLock)
            {
                capture?.Release();
                capture?.Dispose();
                capture = null;
            }

            lock (frameLock)
            {
                lastFrame?.Dispose();
                lastFrame = null;
            }

            lock (detectionLock)
            {
                latestFrameForDetection?.Dispose();
                latestFrameForDetection = null;
                cachedFaceRect = null;
                cachedOutOfRange = false;
            }

            // ✅ 重新创建信号对象
            frameAvailableEvent?.Dispose();
            // A new unsignaled event replaces the disposed one.
            frameAvailableEvent = new AutoResetEvent(false);
        }

        private void CaptureLoop(CancellationToken token)
        {
            try
            {
                int frameCounter = 0;

                while (!token.IsCancellationRequested)
                {
                    // Unlocked fast check; it is repeated under captureLock below because
                    // StopCamera may null capture in between.
                    if (capture == null)
                    {
                        break;
                    }

                    using (var frame = new Mat())
                    {
                        bool readOk;
                        lock (captureLock)
                        {
                            if (capture == null) break;
                            readOk = capture.Read(frame);
                        }
                        // On a failed or empty read it waits 30 ms on the token's handle. That
                        // wait returns true at once on cancellation, ending the loop.
                        if (!readOk || frame.Empty())
                        {
                            if (token.WaitHandle.WaitOne(30)) break;
                            continue;
                        }

                        frameCounter++;
                        // Only frames 5, 10, 15… go to detection, which limits how often the face
                        // engine runs.
                        if (frameCounter % 5 == 0) // 降频
                        {
                            lock (detectionLock)
                            {
                                latestFrameForDetection?.Dispose();
                                // Cloned because frame is disposed when this using block ends.
                                latestFrameForDetection = frame.Clone();
                            }

                            // ✅ 通知检测线程处理
                            frameAvailableEvent.Set();
                        }

                        // 🔥 这里不做人脸检测！直接显示图像
                        var displayFrame = frame.Clone();
                        // Only the display copy is mirrored; detection works on the unmirrored
                        // frame.
                        Cv2.Flip(displayFrame, displayFrame, FlipMode.Y);
                        lock (detectionLock)
                        {
                            if (cachedFaceRect != null)
                            {
                                Scalar rectColor = cachedOutOfRange ? Scalar.Red : Scalar.White;
                                // Reflects the box horizontally: x' = width - x - w. With width
                                // 320, x=40, w=100, x' is 180, so 40..140 becomes 180..280.
                                var mirroredRect = new Rect(
                                displayFrame.Width - cachedFaceRect.Value.X - cachedFaceRect.Value.Width,
                                cachedFaceRect.Value.Y,
                                cachedFaceRect.Value.Width,
                                cachedFaceRect.Value.Height);
                                Cv2.Rectangle(displayFrame, mirroredRect, rectColor, 2);
                                if (cachedOutOfRange)
                                {
                                    // The hint uses the unmirrored rectangle and frame, matching
                                    // the coordinates detection produced.
                                    LiveMessage = GetPositionHint(cachedFaceRect.Value, frame);
                                }
                                else
                                {
                                    LiveMessage = "";

                                }

                            }
                        }


                        var displayImage = displayFrame.ToBitmapSource();
                        // Frozen so the image built on this thread can be read by the UI thread.
                        displayImage.Freeze();

                        displayFrame.Dispose();
                        // Set from the capture thread.
                        CameraImageSource = displayImage;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown, which faults the loop's task and stops the loop.
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs until cancelled and only processes frames the capture loop has signaled.
        /// </summary>
        private void DetectionLoop(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // 👇 阻塞等待有帧过来，避免空转
                    if (!frameAvailableEvent.WaitOne(100))
                        continue;
                    Mat frameCopy = null;

                    lock (detectionLock)
                    {
                        // The continue leaves the lock and waits for the next signal.
                        if (latestFrameForDetection == null)
                            continue;

                        // Cloned so detection runs outside the lock while the capture loop may
                        // replace the slot.
                        frameCopy = latestFrameForDetection.Clone();
                    }

                    using (frameCopy)
                    {
                        // === 人脸检测 ===
                        var processedFrame = recognitionProcessor.ProcessFrame(
                            faceEngine,
                            frameCopy,
                            recognizeMode: false,
                            tipRecognizing: false,
                            out int faceCount,
                            out Cal2.DomainModel.User matchedUser,
                            out Rect? detectedRect,
                            out bool isOutOfCenter);

                        processedFrame.Dispose();

                        lock (detectionLock)
                        {
                            cachedFaceRect = detectedRect;
                            cachedOutOfRange = isOutOfCenter;

                        }

                        lock (frameLock)
                        {
                            lastFrame?.Dispose();
                            lastFrame = frameCopy.Clone();

                            // A photo is allowed only with exactly one face that has a rectangle
                            // and is centered.
                            CanTakePhoto = faceCount == 1 && detectedRect != null && !isOutOfCenter;
                        }

                        // With exactly one face this loop sets no message; the capture loop sets
                        // the hint or clears it.
                        if (faceCount == 0)
                        {
                            LiveMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_NO_FACE_DETECTED");
                        }
                        else if (faceCount > 1)
                        {
                            LiveMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MULTIPLE_FACES");

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }



        public void Cleanup()
        {
            StopCamera();
        }

        /// <summary>
        /// Checks centering first. Offsets are the distance between face and frame centers divided
        /// by frame size; over 0.12 on either axis asks to center. E.g. width 320, face center
        /// x=220: 60/320 = 0.19. If centered, face width over frame width picks the size hint:
        /// 50/320 = 0.16 &lt; 0.18 asks closer, 140/320 = 0.44 &gt; 0.40 asks back, otherwise the
        /// centering text is returned.
        /// </summary>
        private string GetPositionHint(Rect rect, Mat frame)
        {
            int frameWidth = frame.Width;
            int frameHeight = frame.Height;

            double faceCenterX = rect.X + rect.Width / 2.0;
            double faceCenterY = rect.Y + rect.Height / 2.0;

            double frameCenterX = frameWidth / 2.0;
            double frameCenterY = frameHeight / 2.0;

            // 💡 检查位置偏移
            double offsetX = Math.Abs(faceCenterX - frameCenterX) / frameWidth;
            double offsetY = Math.Abs(faceCenterY - frameCenterY) / frameHeight;

            if (offsetX > 0.12 || offsetY > 0.12)
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_KEEP_CENTER");
            }

            double sizeRatio = (double)rect.Width / frameWidth;

            if (sizeRatio < 0.18)
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MOVE_CLOSER");
            }
            else if (sizeRatio > 0.40)
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MOVE_BACK");
            }
            else
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_KEEP_CENTER");
            }
        }
        #endregion

        #region Save To DB SavaTo

        /// <summary>
        /// Extracts an encoding from previewBitmap and stores it on currentUser. The database and
        /// feature service are updated only when the user name already exists; otherwise it returns
        /// true without writing. Any exception yields false.
        /// </summary>
        private bool SaveToDbAndCache()
        {
            try
            {
                // === 提取特征向量 ===
                var encoding = faceEngine.Extract(previewBitmap, null);
                // === 保存到当前用户对象 ===
                currentUser.FaceFeatureEncoding = encoding;

                // === 更新数据库 ===
                if (UserDAO.IsExist(currentUser.UserName))
                {
                    var updateSuccess = new UserDAO().UpdateUser(currentUser);
                    // Runs before the update result is checked, so the feature service gets the
                    // new encoding even when UpdateUser returns false.
                    FaceFeatureExtractionService.UpdateFeature(currentUser);

                    if (!updateSuccess)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion
    }


}
