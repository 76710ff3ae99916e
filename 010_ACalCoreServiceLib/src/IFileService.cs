/*
 * WCF service contract for uploading, listing and downloading files under the server's file root,
 * using the message contracts defined with it.
 */
using System.ServiceModel;

namespace ACalCoreServiceLib
{
    [ServiceContract]
    public interface IFileService
    {
        [OperationContract]
        FileUploadResult UploadFile(FileUploadMessage request);

        [OperationContract]
        DownFileResult GetDownloadFileNames(DownFileRequest request);

        [OperationContract]
        DownFileResult DownLoadFile(DownFileRequest request);
    }
}
