/*
 * Runs a camera-based face login: one capture thread reads 320x240 frames, and three worker
 * threads examine copies of them, each with its own face engine. The capture loop stores the
 * newest frame in three slots guarded by one lock and wakes the workers through auto-reset events.
 * Detection feeds the overlay rectangle and the positioning hints, and the two recognition loops
 * take alternate frames. A match, a cancel or the 30-second timeout sets one shared close flag,
 * which makes every loop exit and ask the view to close. Cleanup must come last, because it
 * releases the camera, frames and events only after all worker tasks have ended.
 */
using System;
using System.Windows;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using OpenCvSharp.Extensions;
using OpenCvSharp;
using Rect = OpenCvSharp.Rect;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;
using Cal2.Device.Interfaces.Others;
using Cal2.Wpf.Business.FaceRecognition;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ViewModels {
    public class FaceRecognitionFullViewModel : ViewModel {
        /// <summary>
        /// Its UpdateTip is wired to SetState, so the processor can write tips into the same
        /// LiveMessage the loops use.
        /// </summary>
        private readonly FaceRecognitionProcessor processor;
        private CancellationTokenSource captureCts;
        private CancellationTokenSource detectionCts;
        private CancellationTokenSource recognitionCts;
        private CancellationTokenSource recognition2Cts;
        private readonly TimeSpan processInterval = TimeSpan.FromMilliseconds(60);
        private readonly TimeSpan timeoutDuration = TimeSpan.FromSeconds(30);
        private CancellationTokenSource timeoutCts;
        private IFaceEngine faceMainEngine;
        private IFaceEngine faceSecondEngine;
        private IFaceEngine faceThirdEngine;
        private DateTime startTime;
        /// <summary>
        /// One shared stop flag for every loop, set by a match, by a cancel or by the timeout; each
        /// loop checks it once per pass.
        /// </summary>
        private bool hasClosedWindow;
        /// <summary>
        /// Set true only once the camera has opened, and set false again after a failed read; a
        /// cancel uses it to decide whether to close directly.
        /// </summary>
        private bool cameraEnable = false;
        private VideoCapture capture;
        private Mat latestFrameForRecognition;
        /// <summary>
        /// Guards the three latest-frame slots, so the capture thread never disposes a Mat while a
        /// worker is cloning it.
        /// </summary>
        private readonly object frameLock = new object();
        private Task[] workerTasks;
        private AutoResetEvent frameAvailableEvent = new AutoResetEvent(false);
        private Mat latestFrameForComparison;
        private AutoResetEvent comparisonFrameAvailableEvent = new AutoResetEvent(false);
        private Mat latestFrameForComparison2;
        private AutoResetEvent comparisonFrameAvailableEvent2 = new AutoResetEvent(false);
        /// <summary>
        /// Raised once per captured frame; odd values send the frame to the first recognition loop
        /// and even values to the second, so the two engines share the frames.
        /// </summary>
        private int recognitionThreadToggle = 0;
        /// <summary>
        /// The cached values are written by the detection loop and read by the capture loop when it
        /// draws the next preview frame, so the overlay lags detection by at least one frame.
        /// </summary>
        private Rect? cachedFaceRect = null;
        private int cachedFaceCount = 0;
        private bool cachedOutOfRange = false;
        private User cachedRecognizedUser = null;
        private string cachedMessage = "";
        private bool hasRecognitionSuccessful = false;// 表示是否已经成功识别出用户
        private int notRegisterCount = 0;//没有注册的判断次数（双引擎）

        private ImageSource _CameraImageSource;
        private bool _IsCameraReady;
        private string _LiveMessage;
        private double _SuccessCheckOpacity;
        /// <summary>
        /// Set when a positioning hint is shown, and cleared when a recognition loop sees an
        /// unregistered face, so the "recognizing" text shows only after the user has been guided
        /// into range.
        /// </summary>
        private bool nextToShowRecognizing = false;

        public IDelegateCommand CancleRecognitionCommand { get; private set; }
        public User LogInUser { get; private set; }

        public ImageSource CameraImageSource {
            get => _CameraImageSource;
            set => SetPropertyValue(ref _CameraImageSource, value);
        }

        public bool IsCameraReady
        {
            get => _IsCameraReady;
            set => SetPropertyValue(ref _IsCameraReady, value);
        }

        public string LiveMessage
        {
            get => _LiveMessage;
            set => SetPropertyValue(ref _LiveMessage, value);
        }

        public double SuccessCheckOpacity
        {
            get => _SuccessCheckOpacity;
            set => SetPropertyValue(ref _SuccessCheckOpacity, value);
        }

        /// <summary>
        /// Engines are fetched before the processor is built, and nothing starts until
        /// StartRecognition is called.
        /// </summary>
        public FaceRecognitionFullViewModel() {
            CancleRecognitionCommand = new DelegateCommand(CancleRecognition);
            SuccessCheckOpacity = 0;
            IsCameraReady = false;

            Initialize();
            processor = new FaceRecognitionProcessor() {
                UpdateTip = SetState
            };
        }

        public void StartRecognition() {
            // A second call while a capture is open does nothing, so the worker threads are never
            // started twice.
            if (capture != null) return;

            // 启动相机
            LiveMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_TIP_STARTINGCAMERA");
            capture = new VideoCapture(0);
            // If device 0 cannot be opened, no tasks start and cameraEnable stays false, so a
            // later cancel closes the view at once instead of waiting for loops that never run.
            if (!capture.IsOpened()) {
                capture.Dispose();
                capture = null;
                SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_CAMERA_READ_FAILED"), false);
                cameraEnable = false;
                return;
            }
            // Frames are asked for at 320x240; GetPositionHint's ratios and the preview crop are
            // computed from whatever size the device really delivers.
            capture.Set(CaptureProperty.FrameWidth, 320);
            capture.Set(CaptureProperty.FrameHeight, 240);
            cameraEnable = true;

            // 初始化取消任务的token
            startTime = DateTime.Now;
            captureCts = new CancellationTokenSource();
            detectionCts = new CancellationTokenSource();
            recognitionCts = new CancellationTokenSource();
            recognition2Cts = new CancellationTokenSource();
            timeoutCts = new CancellationTokenSource();

            // 开始线程
            workerTasks = new[] {
                Task.Factory.StartNew(() => CaptureLoop(captureCts.Token), TaskCreationOptions.LongRunning),
                Task.Factory.StartNew(() => DetectionLoop(detectionCts.Token), TaskCreationOptions.LongRunning),
                Task.Factory.StartNew(() => RecognitionLoop(recognitionCts.Token), TaskCreationOptions.LongRunning),
                Task.Factory.StartNew(() => RecognitionLoop2(recognition2Cts.Token), TaskCreationOptions.LongRunning),
                Task.Factory.StartNew(() => TimeoutCheck(timeoutCts.Token))
            };
        }

        private void Initialize() {
            faceMainEngine = FaceRecognitionHelper.GetMainInstance();
            faceSecondEngine = FaceRecognitionHelper.GetSecondInstance();
            faceThirdEngine = FaceRecognitionHelper.GetThirdInstance();
        }

        private void CaptureLoop(CancellationToken token) {
            try {
                while (!token.IsCancellationRequested && !hasClosedWindow) {
                    using (var frame = new Mat()) {
                        // A failed read shows a check-device message and retries after 200 ms; the
                        // wait returns true only when the capture token is cancelled, which ends
                        // the loop.
                        if (!capture.Read(frame) || frame.Empty()) {
                            SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_CHECK_DEVICE"), false);
                            if (token.WaitHandle.WaitOne(200)) {
                                break; // 相机读取失败时延长延时减轻CPU负担
                            }
                            cameraEnable = false;
                            continue;
                        }

                        // Each slot gets its own clone, because the source frame is disposed when
                        // this using block ends and each consumer disposes or replaces its copy
                        // independently.
                        lock (frameLock) {
                            latestFrameForRecognition?.Dispose();
                            latestFrameForRecognition = frame.Clone();
                        }
                        frameAvailableEvent?.Set();

                        // With the toggle starting at 0, frame 1 gives 1 and goes to the first
                        // comparison slot, frame 2 gives 2 and goes to the second, and so on.
                        int toggle = Interlocked.Increment(ref recognitionThreadToggle);
                        if (toggle % 2 == 1) {
                            //秒单
                            lock (frameLock) {
                                latestFrameForComparison?.Dispose();
                                latestFrameForComparison = frame.Clone();
                            }
                            comparisonFrameAvailableEvent?.Set();
                        } else {
                            //妙双
                            lock (frameLock) {
                                latestFrameForComparison2?.Dispose();
                                latestFrameForComparison2 = frame.Clone();
                            }
                            comparisonFrameAvailableEvent2?.Set();
                        }


                        // The preview is a centred square: for 320x240, side is 240, x is 40 and y
                        // is 0, so columns 40 to 279 are kept and then mirrored left to right.
                        var renderFrame = frame.Clone();
                        int w = renderFrame.Width, h = renderFrame.Height;
                        int side = Math.Min(w, h);
                        int x = (w - side) / 2, y = (h - side) / 2;
                        Mat cropped = new Mat(renderFrame, new Rect(x, y, side, side));
                        renderFrame.Dispose();
                        renderFrame = cropped;
                        Cv2.Flip(renderFrame, renderFrame, FlipMode.Y);

                        // 先画外圈矩形
                        if (cachedFaceRect.HasValue) {
                            Scalar color = cachedOutOfRange ? Scalar.Red : Scalar.White;
                            // The cached rectangle is in full-frame coordinates, so it is shifted
                            // by the crop offset and then mirrored. Example: X=100 and width 80
                            // become 60 after the crop, then 240-60-80 = 100 after the mirror.
                            Rect rect = new Rect(cachedFaceRect.Value.X - x, cachedFaceRect.Value.Y - y, cachedFaceRect.Value.Width, cachedFaceRect.Value.Height);
                            Rect mirrorRect = new Rect(
                                renderFrame.Width - rect.X - rect.Width,
                                rect.Y,
                                rect.Width,
                                rect.Height
                            );
                            Cv2.Rectangle(renderFrame, mirrorRect, color, 2);
                        }

                        // 转为WPF图像
                        var imageSource = BitmapSourceConverter.ToBitmapSource(renderFrame);
                        // Freezing lets the bitmap built on this thread be handed to the UI
                        // thread.
                        imageSource.Freeze();
                        renderFrame.Dispose();
                        // Invoke blocks until the UI thread has applied the image, so the capture
                        // loop is paced by the UI. The ready flag and the centring prompt are set
                        // only on the first frame that arrives.
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            // 更新UI
                            CameraImageSource = imageSource;
                            if (!IsCameraReady) {
                                IsCameraReady = true;
                                LiveMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_KEEP_CENTER");
                            }

                        }));
                    }
                }

                //线程退出
                Close();
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        private void DetectionLoop(CancellationToken token) {
            try {
                while (!token.IsCancellationRequested && !hasClosedWindow) {
                    // The 300 ms limit lets the loop recheck the stop conditions even when no
                    // frames arrive.
                    if (!frameAvailableEvent.WaitOne(300)) continue;
                    // Consumes any signal set during the wait, so a frame that arrived meanwhile
                    // does not cause an extra pass; the clone below always takes the newest frame
                    // anyway.
                    while (frameAvailableEvent.WaitOne(0)) { }

                    if (faceMainEngine == null || latestFrameForRecognition == null) {
                        continue;
                    }

                    Mat frame;
                    lock (frameLock) {
                        frame = latestFrameForRecognition.Clone();
                    }

                    using (frame) {
                        // Detection uses the main engine on the full, unmirrored frame; its face
                        // count, rectangle and range flag are cached for the preview overlay
                        // before any state message is chosen.
                        using (var resultFrame = processor.ProcessFrame(faceMainEngine, frame, false, false, out int faceCount, out var recognizedUser, out var faceRect, out bool outOfRange)) {
                            cachedFaceCount = faceCount;
                            cachedFaceRect = faceRect;
                            cachedOutOfRange = outOfRange;

                            // === 状态机判断主逻辑 ===
                            if (faceCount == 0 && !hasRecognitionSuccessful) {
                                SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_NO_FACE_DETECTED"), false);
                                continue;
                            }
                            if (faceCount > 1 && !hasRecognitionSuccessful) {
                                SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MULTIPLE_FACES"), false);
                                continue;
                            }
                            if (outOfRange && faceRect.HasValue && !hasRecognitionSuccessful) {
                                Rect rect = faceRect.Value;
                                // The hint is measured against the full frame rather than the
                                // cropped preview.
                                string hint = GetPositionHint(rect, frame);
                                SetState(hint, false);
                                nextToShowRecognizing = true;
                                // Moving back into guidance resets the unregistered count, so the
                                // person gets another attempt before the no-registration message
                                // appears.
                                notRegisterCount = 0;//识别到就清除
                                continue;
                            }
                            if (nextToShowRecognizing && !hasRecognitionSuccessful) SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_RECOGNIZING"), false);
                        }
                    }
                }
                Close();
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        private void RecognitionLoop(CancellationToken token) {
            try {
                while (!token.IsCancellationRequested && !hasClosedWindow) {
                    if (!comparisonFrameAvailableEvent.WaitOne(300)) continue; // 超时则继续
                    while (comparisonFrameAvailableEvent.WaitOne(0)) { }        // 清除队列中堆积的信号量

                    if (faceSecondEngine == null) {
                        continue;
                    }

                    Mat frame = null;
                    if (latestFrameForComparison == null) {
                        continue;
                    }
                    lock (frameLock) {
                        frame = latestFrameForComparison.Clone();
                    }

                    using (frame) {
                        // Both recognition loops act only on a frame with exactly one face that is
                        // in range; other frames are skipped without a message, because the
                        // detection loop reports those cases.
                        using (var resultFrame = processor.ProcessFrame(faceSecondEngine, frame, true, false, out var faceCount, out var recognizedUser, out var faceRect, out bool outOfRange)) {
                            if (faceCount != 1 || outOfRange) continue;
                            if (recognizedUser == null) {
                                nextToShowRecognizing = false;
                                // Shared with RecognitionLoop2: the first unrecognised frame from
                                // either loop only raises the count to 1, and the second one shows
                                // the no-registration message.
                                if (notRegisterCount < 1) {
                                    notRegisterCount++;
                                } else {
                                    if (!hasRecognitionSuccessful) SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_NOREGISTRATION"), false);
                                }
                                continue;
                            }
                            cachedRecognizedUser = recognizedUser;
                            // Cancelling the timeout first keeps TimeoutCheck from setting the
                            // close flag during the one-second welcome pause.
                            timeoutCts?.Cancel();
                            SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_WELCOME") + " " + recognizedUser.UserName, true);
                            hasRecognitionSuccessful = true; // 识别成功
                            // The pause keeps the welcome message and the success mark visible;
                            // LogInUser is set before the close flag, so whoever reads it after
                            // the close sees the matched user.
                            Thread.Sleep(1000);
                            LogInUser = recognizedUser;
                            hasClosedWindow = true; // 识别成功关闭窗口
                        }
                    }
                }
                Close();
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Same steps as RecognitionLoop, using the third engine and the even-numbered frames.
        /// </summary>
        private void RecognitionLoop2(CancellationToken token) {
            try {
                while (!token.IsCancellationRequested && !hasClosedWindow) {
                    if (!comparisonFrameAvailableEvent2.WaitOne(300)) continue;
                    while (comparisonFrameAvailableEvent2.WaitOne(0)) { }

                    if (faceThirdEngine == null) {
                        continue;
                    }

                    Mat frame = null;
                    if (latestFrameForComparison2 == null) {
                        continue;
                    }
                    lock (frameLock) {
                        frame = latestFrameForComparison2.Clone();
                    }

                    using (frame) {
                        using (var resultFrame = processor.ProcessFrame(faceThirdEngine, frame, true, false, out var faceCount, out var recognizedUser, out var faceRect, out bool outOfRange)) {
                            if (faceCount != 1 || outOfRange) continue;
                            if (recognizedUser == null) {
                                nextToShowRecognizing = false;
                                if (notRegisterCount < 1) {
                                    notRegisterCount++;
                                } else {
                                    if (!hasRecognitionSuccessful) SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_NOREGISTRATION"), false);
                                }
                                continue;
                            }
                            cachedRecognizedUser = recognizedUser;
                            timeoutCts?.Cancel();
                            SetState(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_WELCOME") + " " + recognizedUser.UserName, true);
                            hasRecognitionSuccessful = true; // 识别成功
                            Thread.Sleep(1000);
                            LogInUser = recognizedUser;
                            hasClosedWindow = true; // 识别成功关闭窗口
                        }
                    }
                }
                Close();
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// 获取用户移动位置
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="frame"></param>
        /// <returns></returns>
        private string GetPositionHint(Rect rect, Mat frame) {
            // Example for a 320x240 frame with a face at X=100, Y=60 and an 80x80 box: the centre
            // is (140,100) against (160,120), giving offsets 20/320 = 0.0625 and 20/240 ≈ 0.083,
            // both within 0.12.
            int frameWidth = frame.Width;
            int frameHeight = frame.Height;
            // The horizontal centre is also offset by half the height, the same offset as the
            // vertical centre.
            double faceCenterX = rect.X + rect.Height / 2.0;
            double faceCenterY = rect.Y + rect.Height / 2.0;  // 考虑出现矩形大小不匹配，这样就看上去比较正中
            double frameCenterX = frameWidth / 2.0;
            double frameCenterY = frameHeight / 2.0;
            double offsetX = Math.Abs(faceCenterX - frameCenterX) / frameWidth;
            double offsetY = Math.Abs(faceCenterY - frameCenterY) / frameHeight;

            // 偏心
            if (offsetX > 0.12 || offsetY > 0.12) {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_KEEP_CENTER");
            }
            // 远近
            double faceFrameRatio = (double)rect.Width / frameWidth;
            if (faceFrameRatio < 0.18) {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MOVE_CLOSER");
            }
            if (faceFrameRatio > 0.4) {
                return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_MOVE_BACK");
            }
            // A centred face with an acceptable size still gets the keep-centre prompt.
            return LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_KEEP_CENTER");
        }

        /// <summary>
        /// Called from worker threads as well as the processor; an opacity of 1 shows the success
        /// mark and 0 hides it.
        /// </summary>
        private void SetState(string title, bool hasSuccessed = false) {
            LiveMessage = title;
            SuccessCheckOpacity = hasSuccessed ? 1 : 0;
        }

        private void TimeoutCheck(CancellationToken token) {
            try {
                // Polls every 100 ms; when the limit is reached it only sets the close flag, and
                // the other loops then exit and call Close.
                while (!token.IsCancellationRequested) {
                    TimeSpan elapsed = DateTime.Now - startTime;
                    if (elapsed >= timeoutDuration) {
                        hasClosedWindow = true;
                        return;
                    }
                    // Returns true when timeoutCts is cancelled, which happens on a match or in
                    // Cleanup, and then stops the poll without touching the close flag.
                    if (token.WaitHandle.WaitOne(100)) {
                        break;
                    }
                }
            } catch (Exception) {
                return;
            }
        }

        #region Commands
        private void CancleRecognition() {
            // With the camera running, the flag alone is enough, because the loops exit and call
            // Close themselves.
            hasClosedWindow = true;
            // 没有启用摄像头的情况下，直接关闭
            if (!cameraEnable)
                Close();
        }
        #endregion

        #region Close Dialog
        public void Close() {
            // Passes false to the view's close request, for a match, a cancel and a timeout alike.
            RaiseCloseRequest(false);
        }
        #endregion

        // 可在窗口关闭时调用以清理
        public void Cleanup() {
            // Every source is cancelled first; sources, camera, frames and events are released
            // only after the worker loops have ended.
            captureCts?.Cancel();
            // The token of each loop is cancelled as well as the flag being checked, so waits
            // blocked on a token handle also return.
            detectionCts?.Cancel();
            recognitionCts?.Cancel();
            recognition2Cts?.Cancel();
            timeoutCts?.Cancel();

            // Taking the array and setting the field to null means a second call does not schedule
            // the release again.
            var tasks = workerTasks;
            workerTasks = null;
            if (tasks != null) {
                // The continuation runs after every task has finished, even ones that failed, so
                // the frames and events are never disposed while a loop is still waiting on or
                // cloning them.
                Task.Factory.ContinueWhenAll(tasks, _ => ReleaseResources());
                return;
            }
            ReleaseResources();
        }

        private void ReleaseResources() {
            // Each member is set to null after disposal, so the null-conditional calls make a
            // repeated release do nothing.
            captureCts?.Dispose();
            captureCts = null;

            detectionCts?.Dispose();
            detectionCts = null;

            recognitionCts?.Dispose();
            recognitionCts = null;

            recognition2Cts?.Dispose();
            recognition2Cts = null;

            timeoutCts?.Dispose();
            timeoutCts = null;

            // The device is released before it is disposed, and the frame slots are freed only
            // after the capture that fills them has stopped.
            capture?.Release();
            capture?.Dispose();
            capture = null;

            latestFrameForRecognition?.Dispose();
            latestFrameForRecognition = null;

            latestFrameForComparison?.Dispose();
            latestFrameForComparison = null;

            latestFrameForComparison2?.Dispose();
            latestFrameForComparison2 = null;

            frameAvailableEvent?.Dispose();
            frameAvailableEvent = null;

            comparisonFrameAvailableEvent?.Dispose();
            comparisonFrameAvailableEvent = null;

            comparisonFrameAvailableEvent2?.Dispose();
            comparisonFrameAvailableEvent2 = null;

        }
    }
}
