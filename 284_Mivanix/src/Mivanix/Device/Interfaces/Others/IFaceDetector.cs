using System.Collections.Generic;
using Mivanix.Device.Base.FaceRecognition;
using System.Drawing;

namespace Mivanix.Device.Interfaces.Others
{
    /// <summary>
    /// 面部检测器
    /// </summary>
    public interface IFaceDetector
    {
        /// <summary>
        /// 面部检测
        /// </summary>
        IList<FaceDetection> Detect(Bitmap bitmap);
    }
}
