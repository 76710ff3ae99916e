using System;

namespace Telveria.FW.ApplicationData
{
    /// <summary>
    /// An entry of the download queue tb_DownloadTaskList; Id is its ListID.
    /// </summary>
    [Serializable]
    public class DownloadTaskListData
    {
        public int Id { get; set; }
    }
}
