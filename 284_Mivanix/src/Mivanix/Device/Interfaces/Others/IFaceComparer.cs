using Cal2.Device.Base.FaceRecognition;

namespace Cal2.Device.Interfaces.Others
{
    /// <summary>
    /// 面部比较器
    /// </summary>
    public interface IFaceComparer
    {
        /// <summary>
        /// 面部比较 
        /// <para>
        /// Base64字符串参考；data:image/jpeg;base64,...
        /// </para>
        /// </summary>
        FaceMatchResult Compare(string first, string second);

        /// <summary>
        /// Match threshold used for Compare results when the caller sets none.
        /// </summary>
        float DefaultMatchThreshold { get; }
    }
}
