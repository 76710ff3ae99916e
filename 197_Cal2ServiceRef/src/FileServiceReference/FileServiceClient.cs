/*
 * Defines the file service contract and its typed client. Each client method forwards the request
 * message to the ClientBase channel. The download operations return DownFileResult, whose status
 * and names travel as SOAP headers and whose file travels as a streamed body.
 */
namespace Cal2.ServiceRef.FileServiceReference
{
    using System.ServiceModel;

    /// <summary>
    /// The result of a file list or download request: the status, the names found, and the file
    /// as the message body.
    /// </summary>
    [MessageContract(WrapperName = "DownFileResult", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DownFileResult
    {
        /// <summary>
        /// Every member but the stream is a header, since a streamed message body may hold only the
        /// stream.
        /// </summary>
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public CoreServiceResponseStatus Status;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string ErrorMessage;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string[] FileNameList;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public long FileSize;

        /// <summary>
        /// Order 0 makes the stream the first and only body part.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public System.IO.Stream FileStream;
    }

    /// <summary>
    /// ConfigurationName must match the contract name of the client endpoint in configuration,
    /// which the parameterless client constructor uses.
    /// </summary>
    [ServiceContract(ConfigurationName = "FileServiceReference.IFileService")]
    public interface IFileService
    {
        /// <summary>
        /// Action and ReplyAction must equal the service's values, or the messages won't be
        /// dispatched to the operation.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IFileService/UploadFile", ReplyAction = "http://tempuri.org/IFileService/UploadFileResponse")]
        FileUploadResult UploadFile(FileUploadMessage request);

        /// <summary>
        /// Listing and downloading share DownFileResult; for a list, FileNameList carries the
        /// names.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IFileService/GetDownloadFileNames", ReplyAction = "http://tempuri.org/IFileService/GetDownloadFileNamesResponse")]
        DownFileResult GetDownloadFileNames(DownFileRequest request);

        [OperationContract(Action = "http://tempuri.org/IFileService/DownLoadFile", ReplyAction = "http://tempuri.org/IFileService/DownLoadFileResponse")]
        DownFileResult DownLoadFile(DownFileRequest request);

        [OperationContract(Action = "http://tempuri.org/IFileService/DeleteFile", ReplyAction = "http://tempuri.org/IFileService/DeleteFileResponse")]
        DeleteFileResult DeleteFile(DeleteFileRequest request);
    }

    /// <summary>
    /// The WCF client of the file service; its address is set by FileServiceHelper.
    /// </summary>
    public class FileServiceClient : ClientBase<IFileService>, IFileService
    {
        /// <summary>
        /// Uses the configured endpoint named by the contract's ConfigurationName.
        /// </summary>
        public FileServiceClient()
        {
        }

        public FileServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public FileUploadResult UploadFile(FileUploadMessage request)
        {
            return base.Channel.UploadFile(request);
        }

        public DownFileResult GetDownloadFileNames(DownFileRequest request)
        {
            return base.Channel.GetDownloadFileNames(request);
        }

        public DownFileResult DownLoadFile(DownFileRequest request)
        {
            return base.Channel.DownLoadFile(request);
        }

        public DeleteFileResult DeleteFile(DeleteFileRequest request)
        {
            return base.Channel.DeleteFile(request);
        }
    }
}
