using System;

namespace Cal2.Device.Interfaces.Others
{
    /// <summary>
    /// A face recognition engine: detects faces, extracts their signatures and compares them.
    /// It owns native resources, so it is disposed when the program shuts down.
    /// </summary>
    public interface IFaceEngine : IFaceDetector, IFaceEmbedder, IFaceComparer, IDisposable
    {
    }
}
