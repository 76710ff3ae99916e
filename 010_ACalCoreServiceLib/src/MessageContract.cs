/*
 * Defines the WCF message contracts of the file service. Request details travel in SOAP headers
 * and the file content travels as the single stream body member, which streamed transfer requires.
 */
using System.Collections.Generic;

using System.ServiceModel;
using System.IO;


namespace ACalCoreServiceLib
{
    /// <summary>
    /// 档案上传消息体，包括目标路径、档案名和档案串流
    /// </summary>
    [MessageContract]
    public class FileUploadMessage
    {
        /// <summary>
        /// MustUnderstand = true requires the receiving side to process this header or reject the
        /// message.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string ClientID;

        /// <summary>
        /// Folder relative to the server root; null means Default, and a trailing backslash is
        /// added if missing.
        /// </summary>
        [MessageHeader(MustUnderstand=true)]
        public string SavePath;//保存路径 ex: TestRoot/A/B/

        [MessageHeader(MustUnderstand=true)]
        public string FileName;//档案名称

        /// <summary>
        /// True keeps the name and overwrites any existing file; false passes the name through
        /// FileSysHelper.ChangeConflictFileName first.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public bool IsOverrideRenameFile;

        [MessageBodyMember(Order = 1)]
        public Stream FileData;//档案串流
    }

    //档案上传结果的类
    [MessageContract]
    public class FileUploadResult
    {
        [MessageHeader(MustUnderstand = true)]
        public CoreServiceResponseStatus Status;

        /// <summary>
        /// Relative to the server root and includes the file name actually written.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string FilePath; //保存路径 ex: TestRoot/A/B/,若上传失败则路径为空

        [MessageHeader(MustUnderstand=true)]
        public string ErrorMessage;
    }

    /// <summary>
    /// 档案下载请求的类实体
    /// </summary>
    [MessageContract]
    public class DownFileRequest
    {
        [MessageHeader(MustUnderstand=true)]
        public string ClientID;

        [MessageHeader(MustUnderstand=true)]
        public string Directory { get; set; } //档案所在目录

        [MessageHeader(MustUnderstand=true)]
        public string FileName { get; set; }  //档案名称

        /// <summary>
        /// The only optional header; when it is empty, the listing matches every file.
        /// </summary>
        [MessageHeader(MustUnderstand=false)]
        public string SearchCondition { get; set; } 
    }

    /// <summary>
    /// 档案下载返回结果
    /// </summary>
    [MessageContract]
    public class DownFileResult
    {
        [MessageHeader]
        public CoreServiceResponseStatus Status { get; set; }

        [MessageHeader]
        public string ErrorMessage { get; set; }

        [MessageHeader]
        public List<string> FileNameList { get; set; }


        [MessageHeader]
        public long FileSize { get; set; }

        /// <summary>
        /// Holds the whole file in a MemoryStream for downloads, and an empty stream for listings
        /// and failures.
        /// </summary>
        [MessageBodyMember]
        public Stream FileStream { get; set; }
    }
}
