/*
 * Turns one camera frame into detection results and optional recognition. The frame is converted
 * to a Bitmap for the engine, and the first detected face box is padded by half its size on every
 * side. If the padded box leaves the frame, the raw box is reported and recognition is skipped.
 * With recognition on and exactly one face in range, features are extracted and passed to
 * FaceFeatureExtractionService for matching, whose cache must already be loaded.
 */
using Cal2.Device.Interfaces.Others;
using Cal2.Wpf.ModuleBase.Localization;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.FaceRecognition
{
    /// <summary>
    /// 人脸识别，可以直接引用 OpenCV 依赖库。
    /// </summary>
    public sealed class FaceRecognitionProcessor
    {
        // 主窗口用来更新提示文字，默认没有
        public Action<string/*text*/, bool/*isWarn*/> UpdateTip { get; set; } = null;


        public Mat ProcessFrame(
            IFaceEngine faceEngine,
            Mat frame,
            bool recognizeMode,
            bool tipRecognizing,
            out int faceCount,
            out User user,
            out Rect? faceRect,
            out bool outOfRange)
        {
            // All out values are reset first, so every early return leaves them defined.
            faceCount = 0; user = null; faceRect = null; outOfRange = false;
            if (faceEngine == null)
            {
                // The caller always receives a clone it owns, even when there is no engine.
                return frame.Clone();
            }

            using (var bmp = BitmapConverter.ToBitmap(frame))
            {
                // 1) 检测
                var dets = faceEngine.Detect(bmp);
                faceCount = dets.Count;

                var show = frame.Clone();

                if (faceCount > 0)
                {
                    // Only the first detection is used for the box, even when several faces are
                    // found.
                    var detected = ToRect(dets[0]);

                    // ===== 向四周扩张 50% =====
                    int padX = (int)(detected.Width * 0.5);
                    int padY = (int)(detected.Height * 0.5);

                    // For example, a face detected at (200,150) with size 100x80 gives pads of 50
                    // and 40. The new box is then (150,110) with size 200x160, which fits inside a
                    // 640x480 frame.
                    int newX = detected.Left - padX;
                    int newY = detected.Top - padY;
                    int newW = detected.Width + padX * 2;
                    int newH = detected.Height + padY * 2;

                    // ===== 如果扩张后越界，返回原始检测框 =====
                    if (newX < 0 || newY < 0 ||
                        newX + newW > show.Width ||
                        newY + newH > show.Height)
                    {
                        outOfRange = true;
                        faceRect = detected;     // 检测到的人脸
                    }
                    else
                    {
                        faceRect = new Rect(newX, newY, newW, newH);         // 扩张后的新脸框
                    }

                    // Returning here, before recognition, means a face near the edge is never
                    // matched.
                    if (outOfRange) return show;
                }

                // Recognition needs exactly one face; with two or more, faceRect is still set but
                // user stays null.
                if (recognizeMode && faceCount == 1 && !outOfRange)
                {
                    if (tipRecognizing) this.UpdateTip?.Invoke(LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_RECOGNIZING"), false);
                    // 2) 提特征 + 比对
                    var embedding = faceEngine.Extract(bmp, dets);


                    if (embedding != null)
                    {
                        // The bool result is ignored; a failed match leaves user null.
                        FaceFeatureExtractionService.TryFindBestMatch(embedding, faceEngine, out user);
                    }
                }

                return show;
            }
        }

        private static Rect ToRect(Cal2.Device.Base.FaceRecognition.FaceDetection d)
        {
            int x = d.Left;
            int y = d.Top;      // 左上
            // Right and bottom are converted to width and height; for example, Left 10 and Right
            // 60 give a width of 50.
            int w = d.Right - d.Left;
            int h = d.Bottom - d.Top;        // 右下-左上
            return new Rect(x, y, w, h);
        }
    }
}
