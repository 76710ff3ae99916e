/*
 * One progress event whose handlers receive two int values.
 */
using System;

namespace Cal2.Device.Interfaces.Others
{
    public interface ISavingProgress
    {
        /// <summary>
        /// 当前上传或下载进度
        /// </summary>
        event Action<int, int> SavingProgressChanged;
    }
}
