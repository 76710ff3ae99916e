using System.Collections.Generic;
using Cal2.Device.Base.FaceRecognition;
using System.Drawing;

namespace Cal2.Device.Interfaces.Others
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
