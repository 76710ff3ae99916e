using System.Collections.Generic;
using Cal2.Device.Base.FaceRecognition;
using System.Drawing;

namespace Cal2.Device.Interfaces.Others
{
    /// <summary>
    /// 面部特征提取器
    /// </summary>
    public interface IFaceEmbedder
    {
        /// <summary>
        /// 面部特征提取 
        /// <para>
        /// Base64字符串参考；data:image/jpeg;base64,...
        /// </para>
        /// </summary>
        /// <param name="bitmap">对应的被检测图像（用于抠取目标面部的）</param>
        string Extract(Bitmap bitmap, IList<FaceDetection> faceDetections = null);
    }
}
