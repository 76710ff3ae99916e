/*
 * Wraps a client for the file service, opened against baseUri plus "/ACal/FileService". It sends
 * local files up as streamed message bodies, lists and downloads server files, and deletes them.
 * Each request carries a client ID built from the session ID passed in by the caller, not from
 * shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.ServiceRef.FileServiceReference;
using System.ServiceModel;
using System.IO;
using Cal2.Util;

namespace Cal2.ServiceRef
{
	public class FileServiceHelper : IDisposable
	{
		private FileServiceClient serviceClient = new FileServiceClient();

		public FileServiceHelper(string baseUri)
		{
			serviceClient.Endpoint.Address = new EndpointAddress(string.Format("{0}/ACal/FileService", baseUri));
			serviceClient.Open();
		}

		public FileUploadResult UploadFile(string sessionID, string uploadFile, string serverFileName, string savePath)
		{
			FileUploadMessage mms = new FileUploadMessage();
			mms.ClientID = ClientIDHelper.BuildClientID(sessionID);
			// FileMode.Open throws if the local file does not exist. The stream is disposed when
			// the block ends, so the whole file must be read inside the synchronous UploadFile
			// call.
			using(FileStream fs = new FileStream(uploadFile, FileMode.Open))
			{
				fs.Seek(0, SeekOrigin.Begin);
				mms.FileData = fs;
				mms.FileName = serverFileName;
				mms.SavePath = savePath;
				FileUploadResult response = serviceClient.UploadFile(mms);
				return response;
			}
		}

		/// <summary>
		/// Same as the other overload, but it also sends the override/rename flag. The other
		/// overload leaves that flag at its default of false.
		/// </summary>
		public FileUploadResult UploadFile(string sessionID, string uploadFile, string serverFileName, string savePath, bool isOverrideRenameFile)
		{
			FileUploadMessage mms = new FileUploadMessage();
			mms.ClientID = ClientIDHelper.BuildClientID(sessionID);
			using(FileStream fs = new FileStream(uploadFile, FileMode.Open))
			{
				fs.Seek(0, SeekOrigin.Begin);
				mms.FileData = fs;
				mms.FileName = serverFileName;
				mms.SavePath = savePath;
				mms.IsOverrideRenameFile = isOverrideRenameFile;
				FileUploadResult response = serviceClient.UploadFile(mms);
				return response;
			}
		} 

		/// <summary>
		/// The file-name field is sent as an empty string and the search condition as empty. Any
		/// status other than OK returns null rather than an empty array.
		/// </summary>
		public string[] GetDownloadFileNames(string sessionID, string savePath)
		{
			DownFileRequest rs = new DownFileRequest(ClientIDHelper.BuildClientID(sessionID), savePath, "", "");
			DownFileResult result = serviceClient.GetDownloadFileNames(rs);
			if(result.Status == CoreServiceResponseStatus.OK)
			{
				return result.FileNameList.ToArray();
			}
			return null;
		}

		public string[] GetDownloadFileNames(string sessionID, string savePath, string searchCondition)
		{
			DownFileRequest rs = new DownFileRequest(ClientIDHelper.BuildClientID(sessionID), savePath, "", searchCondition);
			DownFileResult result = serviceClient.GetDownloadFileNames(rs);
			if(result.Status == CoreServiceResponseStatus.OK)
			{
				return result.FileNameList.ToArray();
			}
			return null;
		}

		/// <summary>
		/// 从服务器下载文件
		/// </summary>
		/// <param name="serverFileName">要下载的文件名（包括文件后缀）</param>
		/// <param name="saveTolocalFileName">另存为的全路径的文件名</param>
		/// <returns></returns>
		public CoreServiceResponseStatus DownLoadFile(string sessionID, string serverFileName, string savePath, string saveTolocalFileName)
		{
			// The server file name goes in the request's FileName, with an empty search condition.
			DownFileRequest rs = new DownFileRequest(ClientIDHelper.BuildClientID(sessionID), savePath, serverFileName, "");
			DownFileResult res = serviceClient.DownLoadFile(rs);
			// The returned stream is disposed even when the status is not OK.
			using(res.FileStream)
			{
				byte[] buffer = new byte[res.FileSize];
				if(res.Status == CoreServiceResponseStatus.OK)
				{
					// FileMode.Create overwrites any existing local file. FileShare.None keeps
					// other handles off the file while the copy runs.
					using(FileStream localStreamWriter = new FileStream(saveTolocalFileName, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						res.FileStream.CopyTo(localStreamWriter);
						res.FileStream.Close();
					}
				}
			}
			// The status is returned whether or not a local file was written, so callers must
			// check for OK themselves.
			return res.Status;
		}

		public DeleteFileResult DeleteFile(string sessionID, string serverPath, string serverFileName, bool isDeleteDirectory = false)
		{
			DeleteFileRequest quest = new DeleteFileRequest() { ClientID = ClientIDHelper.BuildClientID(sessionID), Directory = serverPath, FileName = serverFileName, DeleteDirectory = isDeleteDirectory };
			return serviceClient.DeleteFile(quest);
		}

		/// <summary>
		/// Close is skipped when the client is already closed. Any exception is swallowed.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if(serviceClient.State != CommunicationState.Closed)
					serviceClient.Close();
			}
			catch(Exception ex)
			{

			}
		}
	}
}
