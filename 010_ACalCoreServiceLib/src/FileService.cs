/*
 * Exposes upload, listing and download of files kept under the root folder held by
 * FileServiceHelper. Each operation checks the client ID and turns the request's folder (Default
 * when null) into a path under that root. It then refuses any path that IsPathUnderRoot finds
 * outside the root before touching the disk. Uploads are copied from the incoming stream in
 * 4096-byte chunks, while downloads are read fully into memory and returned as a stream with its
 * length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Cal2.Util;


namespace ACalCoreServiceLib
{
    public class FileService : IFileService
    {
        /// <summary>
        /// 埠例化 FileService 类的新执行个体
        /// </summary>
        public FileService()
        {
        }


        /// <summary>
        /// 档案上传
        /// </summary>
        /// <param name="request">上传档案请求信息以及上传的档案串流</param>
        /// <returns> 上传结果信息,保存到伺服器的路径url</returns>
        ///<exception cref="Exception">檔转储失败</exception>
        public FileUploadResult UploadFile(FileUploadMessage request)
        {            
            FileUploadResult result = new FileUploadResult();
            string sourceClientID = "";
            // On this and every other early return, FilePath stays null.
            if (!ClientIDHelper.IsValidClientID(request.ClientID, out sourceClientID))
            {
                result.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                return result;
            }

            Cal2Logger.Instance.Debug(string.Format("Starting receive upload file,Filename={0}", request.FileName));
            string rootSavePath = FileServiceHelper.GetRootPath();//档案服务路径          
             string savePath = request.SavePath;//档案存储路径
            string fileName = request.FileName;//档案名称 
                       
            FileStream localFile = null;
            Stream clientFile = request.FileData;//档案内容           

            // The stream is checked before any directory is created, so an unreadable stream
            // leaves nothing on disk.
            if (!clientFile.CanRead)
            {
                result.Status = CoreServiceResponseStatus.UPLOADFILE_DATASTREAM_READFAILED;
                return result;
            }
            // Both parts end with a backslash so that plain concatenation gives root, then folder,
            // then separator: root C:\Files and folder A\B become C:\Files\A\B\.
            if (savePath == null)
                savePath = "Default\\";
            if (!savePath.EndsWith("\\"))
                savePath += "\\";
            if (!rootSavePath.EndsWith("\\"))
                rootSavePath += "\\";
            string rootBasePath = rootSavePath;
            rootSavePath += savePath;

            // GetFullPath inside the check resolves ".." segments, so a folder such as ..\Other is
            // rejected before any directory is created.
            if (!IsPathUnderRoot(rootBasePath, rootSavePath))
            {
                result.Status = CoreServiceResponseStatus.UPLOADFILE_DATASTREAM_WRITEFAILED;
                return result;
            }

            if (!Directory.Exists(rootSavePath))
            {
                Directory.CreateDirectory(rootSavePath);
            }

            int totalSize = 0;
 
            // Path.Combine returns fileName alone when it is rooted, and fileName may contain
            // separators or "..", which is why the final name is checked again below.
            string destFileName = Path.Combine(rootSavePath, fileName);
            // When overwriting is requested the name is kept, and FileMode.Create replaces any
            // existing file.
            if(!request.IsOverrideRenameFile)
                destFileName = FileSysHelper.ChangeConflictFileName(destFileName);

            if (!IsPathUnderRoot(rootBasePath, destFileName))
            {
                result.Status = CoreServiceResponseStatus.UPLOADFILE_DATASTREAM_WRITEFAILED;
                return result;
            }

            try
            {
                using (localFile = new FileStream(destFileName, FileMode.Create, FileAccess.Write, FileShare.None))
	            {                        
	                byte[] bytes = new byte[4096];
	                int readSize = 0;
	                // Read returns 0 only at end of stream; a chunk may be shorter than 4096
	                // bytes, so only readSize bytes are written and counted.
	                while ((readSize = clientFile.Read(bytes, 0, 4096)) > 0)
	                {
	                    localFile.Write(bytes, 0, readSize);
	                    totalSize += readSize;
	                }
	                localFile.Close();
	                clientFile.Close();
	            }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                result.Status =  CoreServiceResponseStatus.UPLOADFILE_DATASTREAM_WRITEFAILED;
                result.ErrorMessage = ex.Message;
                return result;
            }        

            Cal2Logger.Instance.Debug(string.Format("FileUpload finished! Filename={0},Filesize={1}", request.FileName, totalSize));
            // The returned path is relative to the root and uses the name actually written, which
            // can differ from request.FileName after ChangeConflictFileName.
            result.FilePath = Path.Combine(savePath, Path.GetFileName(destFileName));
            result.Status = CoreServiceResponseStatus.OK;
            return result;
        }

        /// <summary>
        /// 获取伺服器上档案名称列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="Exception">获取档案路径失败</exception>
        public DownFileResult GetDownloadFileNames(DownFileRequest request)
        {
            DownFileResult fileResult = new DownFileResult();
            fileResult.FileNameList = new List<string>();
            fileResult.FileSize = 0;
            // Every return, failures included, carries an empty list and an empty stream rather
            // than null.
            fileResult.FileStream = new MemoryStream();

            string sourceClientID = "";
            if (!ClientIDHelper.IsValidClientID(request.ClientID, out sourceClientID))
            {
                fileResult.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                return fileResult;
            } 

            string rootSavePath = FileServiceHelper.GetRootPath();//档案服务路径         
            string localPath = request.Directory;

            if (!rootSavePath.EndsWith("\\"))
                rootSavePath += "\\";
            if (localPath == null)
                localPath = "Default\\";
            if (!localPath.EndsWith("\\"))
                localPath += "\\";
            string rootBasePath = rootSavePath;
            // Path.Combine yields localPath alone when it is rooted, and the check below then
            // rejects it as outside the root.
            rootSavePath = System.IO.Path.Combine(rootSavePath, localPath);

            if(!IsPathUnderRoot(rootBasePath, rootSavePath) || !Directory.Exists(rootSavePath))
            {
                // A path outside the root and a missing folder get the same status.
                fileResult.Status = CoreServiceResponseStatus.DOWNLOADFILE_NOFOUND_FILE;
                return fileResult;
            }

            // SearchCondition is a Directory.GetFiles wildcard pattern and defaults to every file;
            // subfolders are not searched, and only bare file names are returned.
            string searchPattern = "*.*";
            if (!string.IsNullOrEmpty(request.SearchCondition))
                searchPattern = request.SearchCondition;

            string[] files = System.IO.Directory.GetFiles(rootSavePath, searchPattern, SearchOption.TopDirectoryOnly);

            if (files != null)
            {
                for (int i = 0; i < files.Length ; i++)
				{
                     fileResult.FileNameList.Add(Path.GetFileName(files[i]));
				}   
            }

            fileResult.Status = CoreServiceResponseStatus.OK;
            return fileResult;
        }

        /// <summary>
        /// 档案下载
        /// </summary>
        /// <param name="request">下载档案请求信息</param>
        /// <returns>伺服器响应的下载档案串流资料</returns>
        /// <exception cref="Exception">档案下载失败</exception>
        public DownFileResult DownLoadFile(DownFileRequest request)
        {
            DownFileResult fileResult = new DownFileResult();
            string sourceClientID = "";
            if (!ClientIDHelper.IsValidClientID(request.ClientID, out sourceClientID))
            {
                fileResult.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                fileResult.FileSize = 0;
                fileResult.FileStream = new MemoryStream();
                return fileResult;
            }
            string rootSavePath = FileServiceHelper.GetRootPath();//档案服务路径 
            string localPath = request.Directory;

            if (!rootSavePath.EndsWith("\\"))
                rootSavePath += "\\";
            if (localPath == null)
                localPath = "Default\\";
            if (!localPath.EndsWith("\\"))
                localPath += "\\";

            // Unlike the listing, this check is against the root itself, so the file may sit in
            // any folder under the root.
            string fileName = System.IO.Path.Combine(rootSavePath, localPath, request.FileName);
            // 档案是否存在
            if (!IsPathUnderRoot(rootSavePath, fileName) || !System.IO.File.Exists(fileName))
            {
                fileResult.Status = CoreServiceResponseStatus.DOWNLOADFILE_NOFOUND_FILE;
                fileResult.FileSize = 0;
                fileResult.FileStream = new MemoryStream();
                return fileResult;
            }

            // The whole file is copied into memory and rewound to position 0 so the transport
            // reads it from the start; FileSize is its length in bytes.
            Stream stream = new MemoryStream();

            using (FileStream localFile = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                localFile.CopyTo(stream);
                stream.Position = 0;
            }
            fileResult.Status = CoreServiceResponseStatus.OK;
            fileResult.FileSize = stream.Length;
            fileResult.FileStream = stream;

            return fileResult;
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath and compared case-insensitively. The trailing
        /// backslash added to the root stops C:\Files from matching C:\FilesOld\a.txt, and the
        /// first test accepts the root itself written without its trailing backslash.
        /// </summary>
        private static bool IsPathUnderRoot(string rootPath, string path)
        {
            string root = Path.GetFullPath(rootPath);
            if (!root.EndsWith("\\"))
                root += "\\";
            string target = Path.GetFullPath(path);
            if (!target.EndsWith("\\") && string.Equals(target + "\\", root, StringComparison.OrdinalIgnoreCase))
                return true;
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
