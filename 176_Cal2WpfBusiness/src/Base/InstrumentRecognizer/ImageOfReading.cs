/*
 * Holds one instrument-reading image for display: its file ID, the loaded bitmap, the test stroke
 * and the read value. Static helpers manage the image files behind it. New images are written into
 * a per-folder temp cache under Cal2FileSystem.TempImagesPath. The Save overloads later push a
 * cache folder either to the file service (for a network login or a given ServerConfiguration) or
 * to a local folder tree next to the database, and can then delete the cache. Reading, exporting
 * and deleting go back to those stores. Each store path comes from GetServerPath
 * (Record/IRImages/year/month/id), and when that path holds nothing the code falls back to an
 * older layout. Much of the state is shared and global: Cal2Context decides network versus local
 * mode and holds the server configuration, GlobalParam supplies the session ID for every
 * file-service call, and Cal2FileSystem supplies the root folders.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.ServiceRef;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using System.IO;
using Cal2.Core;
using Cal2.ServiceRef.FileServiceReference;
using Newtonsoft.Json;

namespace Cal2.Wpf.Business.Base.InstrumentRecognizer
{
    /// <summary>
    /// Each property setter goes through the base SetPropertyValue with a selector expression
    /// naming the property. The instance only carries data; all file work is done by the static
    /// members.
    /// </summary>
    public class ImageOfReading : SimpleViewModel
    {
        /// <summary>
        /// The file on disk is always named FileId plus ".jpg" (see GetFileNameWithExtension), so
        /// this holds the ID without an extension.
        /// </summary>
        private string _FileId;
        /// <summary>
        /// 图片FileId
        /// </summary>
        public string FileId
        {
            get
            {
                return _FileId;
            }
            set
            {
                SetPropertyValue(ref _FileId, value, () => FileId);
            }
        }

        private BitmapImage _Image;
        /// <summary>
        /// 图片
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                return _Image;
            }
            set
            {
                SetPropertyValue(ref _Image, value, () => Image);
            }
        }

        /// <summary>
        /// Read by ToString to choose the Asc or Desc label placed before Value.
        /// </summary>
        private TestStroke _TestStroke;
        /// <summary>
        /// 测试行程
        /// </summary>
        public TestStroke TestStroke
        {
            get
            {
                return _TestStroke;
            }
            set
            {
                SetPropertyValue(ref _TestStroke, value, () => TestStroke);
            }
        }

        /// <summary>
        /// Separates the GUID part of a file ID from an extra name appended after it, e.g.
        /// "&lt;guid&gt;_m_12.5". Rename and Export look for its first occurrence, so everything
        /// after it is treated as the extra name.
        /// </summary>
        public const string ValueModifyFlag = "_m_";

        /// <summary>
        /// Shown by ToString, after the stroke label when there is one.
        /// </summary>
        private string _Value;
        /// <summary>
        /// 图片值
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                SetPropertyValue(ref _Value, value, () => Value);
            }
        }

        /// <summary>
        /// The bitmap is loaded at construction time through GetImage(record, ...). That call may
        /// copy the file from the file service into the cache, or point at the local database image
        /// folders. A null record, or a file found nowhere, leaves Image null while the other three
        /// properties are still set.
        /// </summary>
        public ImageOfReading(CalibrationRecord record, string fileID, string value, TestStroke stroke)
        {
            FileId = fileID;
            Value = value;
            TestStroke = stroke;
            string tempFile;
            // The resolved file path is not kept; only the bitmap is stored.
            Image = GetImage(record, fileID, out tempFile);
        }

        /// <summary>
        /// 保存图片文件到本地
        /// </summary>
        /// <param name="imageData"></param>
        /// <param name="extraName"></param>
        /// <returns></returns>
        public static string Save(byte[] imageData, string folder, string extraName, int compressionQuality = 90, int compressedSizeLimit = 20)
        {
            // The raw bytes are first written to a tmp_<ticks>.jpg file, then compressed into
            // <fileID>.jpg in the same cache folder, and the new file ID is returned. Null data, a
            // cache folder that cannot be created, a failed byte write or a failed compression all
            // give string.Empty.
            if (imageData != null)
            {
                // The folder is usually a data ID; an empty folder means the cache root itself.
                string dataDirectory = GetImageCachePath(folder);

                if (!Directory.Exists(dataDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(dataDirectory);
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        return string.Empty;
                    }
                }
                string tempFileName = GetTempFileNameWithExtension();
                string tempFilePath = Path.Combine(dataDirectory, tempFileName);
                if (BitmapImageHelper.Save(imageData, tempFilePath))
                {
                    string fileID;
                    // With extraName "12.5" the ID becomes "<guid>_m_12.5"; with an empty
                    // extraName it is just the GUID. The suffix lets Rename and Export recover the
                    // extra name later.
                    if (string.IsNullOrEmpty(extraName))
                    {
                        fileID = Cal2Guid.NewGuid();
                    }
                    else
                    {
                        fileID = Cal2Guid.NewGuid() + ValueModifyFlag + extraName;
                    }
                    string fileName = GetFileNameWithExtension(fileID);
                    string savePath = Path.Combine(dataDirectory, fileName);

                    // With the default limit of 20, a temp file under 20 × 1024 = 20480 bytes is
                    // copied unchanged. A larger one is shrunk and re-encoded as JPEG at
                    // decreasing quality.
                    if (CompressImage(tempFilePath, savePath, compressionQuality, compressedSizeLimit))
                    {
                        try
                        {
                            // Failing to delete the temp file does not undo the save; the
                            // compressed file exists, so the ID is still returned.
                            File.Delete(tempFilePath);
                        }
                        catch { }
                        return fileID;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 重新命名本地图片文件名
        /// </summary>
        /// <param name="oldFileID">原FileID</param>
        /// <param name="extraName">新文件名</param>
        /// <returns></returns>
        public static string Rename(string folder, string oldFileID, string extraName)
        {
            // Works only inside the temp cache folder. Returns string.Empty if the folder or the
            // old file is missing, if the new ID equals the old one ignoring case, or if the copy
            // or delete throws.
            string dataDirectory = GetImageCachePath(folder);

            if (Directory.Exists(dataDirectory))
            {
                string tempFileName = GetFileNameWithExtension(oldFileID);
                string originalFilePath = Path.Combine(dataDirectory, tempFileName);

                if (File.Exists(originalFilePath))
                {
                    // Everything after the first "_m_" is replaced. "g_m_1.2" with extraName "3.4"
                    // gives "g_m_3.4", and a plain "g" gives "g_m_3.4".
                    int index = oldFileID.IndexOf(ValueModifyFlag);
                    string newFile;
                    if (index > -1)
                    {
                        newFile = oldFileID.Substring(0, index + ValueModifyFlag.Length) + extraName;
                    }
                    else
                    {
                        newFile = oldFileID + ValueModifyFlag + extraName;
                    }

                    // The same result for an unchanged name and for a failure (both string.Empty)
                    // means callers cannot tell those two cases apart from the return value.
                    if (!oldFileID.Equals(newFile, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // Copy is done before delete, and File.Copy here does not overwrite.
                            // An existing target throws, is swallowed, and leaves the original in
                            // place. If the delete throws after a successful copy, both files
                            // remain and string.Empty is returned.
                            File.Copy(originalFilePath, Path.Combine(dataDirectory, GetFileNameWithExtension(newFile)));
                            File.Delete(originalFilePath);
                            return newFile;
                        }
                        catch { }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 保存图片文件到服务器
        /// </summary>
        /// <returns></returns>
        public static bool Save(IEnumerable<CalibrationRecord> records, bool clearCache = false)
        {
            // Returns false for null or empty input. Otherwise it returns true only if every
            // record has TestData and each non-empty cache folder was stored. A failure on one
            // record does not stop the loop over the others.
            if (records != null && records.Count() > 0)
            {
                bool isSuccess = true;
                foreach (CalibrationRecord record in records)
                {
                    if (record.TestData == null)
                    {
                        isSuccess = false;
                        continue;
                    }
                    // The cache folder is named by TestData.ID, while the destination path built
                    // below uses RecordID and CreateDate.
                    string cachePath = GetImageCachePath(record.TestData.ID);
                    bool recordSaved = true;
                    // A record with no cache folder counts as saved. A folder with no files stores
                    // nothing but is still removed when clearCache is set.
                    if (Directory.Exists(cachePath))
                    {
                        string[] files = Directory.GetFiles(cachePath);
                        if (files != null && files.Length > 0)
                        {
                            // A network login uploads through the file service into a path that
                            // starts with the database type and database name. A local login
                            // copies into the file-server folder beside CustomDbPath.
                            if (Cal2Context.IsLoginNetworkVersion())
                            {
                                string remoteDirectoryPath = GetServerPath(Cal2Context.ServerConfiguration.Database, record.RecordID, record.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                                if (!SaveFiles(Cal2Context.ServerConfiguration.ServerUri, remoteDirectoryPath, files))
                                {
                                    isSuccess = false;
                                    recordSaved = false;
                                }
                            }
                            else
                            {
                                string calibrationImageDirectoryPath = GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), record.RecordID, record.CreateDate);
                                if (!SaveFiles(calibrationImageDirectoryPath, files))
                                {
                                    isSuccess = false;
                                    recordSaved = false;
                                }
                            }
                        }
                        // The cache is removed when clearCache is set and this record's upload or
                        // copy succeeded.
                        if (clearCache && recordSaved)
                        {
                            // This call is outside any try block, so a delete failure propagates
                            // out of Save to the caller.
                            Directory.Delete(cachePath, true);
                        }
                    }
                }
                return isSuccess;
            }
            return false;
        }

        /// <summary>
        /// 保存所有数据图片
        /// </summary>
        /// <returns></returns>
        public static bool Save(IEnumerable<CalibrationData> calibrationDatas, string connectionStr, bool clearCache = false)
        {
            // Copies cached images into the file-server folder beside the SQLite database named by
            // connectionStr. Both the cache and the destination are keyed by DataID. Null or empty
            // input returns false.
            if (calibrationDatas != null && calibrationDatas.Count() > 0)
            {
                //先上传本地数据库图片
                string imageDirectoryPath = GetLocalDBFileServerPath(GetSqlitePathFromConnectString(connectionStr));
                bool isSuccess = true;
                foreach (CalibrationData calibrationData in calibrationDatas)
                {
                    string calibrationFileDirectory = GetServerPath(imageDirectoryPath, calibrationData.DataID, calibrationData.CreateDate);
                    string cachePath = GetImageCachePath(calibrationData.DataID);

                    if (Directory.Exists(cachePath))
                    {
                        string[] files = Directory.GetFiles(cachePath);
                        if (files != null && files.Length > 0)
                        {
                            // On a failed copy, continue skips the cache deletion below, so the
                            // cached files for that data stay in place.
                            if (!SaveFiles(calibrationFileDirectory, files))
                            {
                                isSuccess = false;
                                continue;
                            }
                        }
                        if (clearCache)
                        {
                            Directory.Delete(cachePath, true);
                        }
                    }
                }

                return isSuccess;
            }
            return false;
        }

        /// <summary>
        /// 保存所有数据图片
        /// </summary>
        /// <returns></returns>
        public static bool Save(IEnumerable<CalibrationData> calibrationDatas, ServerConfiguration serverConfiguration, bool clearCache = false)
        {
            // Same flow as the connection-string overload, but uploads through the given server
            // configuration instead of the current login. A failed upload again keeps the cache
            // folder.
            if (calibrationDatas != null && calibrationDatas.Count() > 0)
            {
                bool isSuccess = true;
                foreach (CalibrationData calibrationData in calibrationDatas)
                {
                    string calibrationFileDirectory = GetServerPath(serverConfiguration.Database, calibrationData.DataID, calibrationData.CreateDate, serverConfiguration.DbSystemType.ToString());
                    string cachePath = GetImageCachePath(calibrationData.DataID);

                    if (Directory.Exists(cachePath))
                    {
                        string[] files = Directory.GetFiles(cachePath);
                        if (files != null && files.Length > 0)
                        {
                            if (!SaveFiles(serverConfiguration.ServerUri, calibrationFileDirectory, files))
                            {
                                isSuccess = false;
                                continue;
                            }
                        }
                        if (clearCache)
                        {
                            Directory.Delete(cachePath, true);
                        }
                    }
                }

                return isSuccess;
            }
            return false;
        }

        //向文件服务器保存文件
        private static bool SaveFiles(string serverUri, string saveDirectory, IEnumerable<string> files)
        {
            // Each file keeps its own name and is uploaded into saveDirectory with the current
            // session ID. A failed upload is logged and the loop goes on, so one bad file does not
            // block the rest. The result is true only if every upload returned OK; an exception or
            // an empty list gives false.
            if (files != null && files.Count() > 0)
            {
                try
                {
                    bool isSuccess = true;
                    //上传到服务器的仪表识读图片目录
                    FileServiceHelper fileHelper = new FileServiceHelper(serverUri);

                    foreach (string file in files)
                    {
                        FileUploadResult uploadedResult = fileHelper.UploadFile(GlobalParam.Instance.SessionID, file, Path.GetFileName(file), saveDirectory);
                        if (uploadedResult.Status != CoreServiceResponseStatus.OK)
                        {
                            isSuccess = false;
                            //可以继续循环上传
                            Cal2Logger.Instance.Info(uploadedResult.ErrorMessage);
                        }
                    }
                    return isSuccess;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            return false;
        }

        //向本地目录保存文件
        private static bool SaveFiles(string saveDirectory, IEnumerable<string> files)
        {
            // Copies with overwrite into saveDirectory, creating it if needed. The first exception
            // ends the loop, leaves the files copied so far in place, and returns false. An empty
            // list also returns false.
            bool isSuccess = false;
            try
            {
                if (files != null && files.Count() > 0)
                {
                    if (!Directory.Exists(saveDirectory))
                    {
                        Directory.CreateDirectory(saveDirectory);
                    }
                    foreach (string file in files)
                    {
                        System.IO.File.Copy(file, Path.Combine(saveDirectory, Path.GetFileName(file)), true);
                    }
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public static BitmapImage GetImage(string folder, string fileID, out string filePath)
        {
            // Looks only in the temp cache and never downloads. filePath is set even when the file
            // is missing, so the caller learns where it would be.
            filePath = Path.Combine(GetImageCachePath(folder), GetFileNameWithExtension(fileID));
            if (System.IO.File.Exists(filePath))
            {
                return BitmapImageHelper.GetBitmapImage(filePath);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the file is missing; the record overload below returns string.Empty
        /// instead.
        /// </summary>
        public static string GetImagePath(string folder, string fileID)
        {
            string filePath = Path.Combine(GetImageCachePath(folder), GetFileNameWithExtension(fileID));
            if (File.Exists(filePath))
            {
                return filePath;
            }
            return null;
        }

        /// <summary>
        /// Unlike the folder overload, this may fetch the file first, and in local mode it may
        /// resolve to a path outside the cache.
        /// </summary>
        public static BitmapImage GetImage(CalibrationRecord record, string fileID, out string filePath)
        {
            if (DownloadImage(record, fileID, out filePath))
            {
                return BitmapImageHelper.GetBitmapImage(filePath);
            }
            return null;
        }
        public static string GetImagePath(CalibrationRecord record, string fileID)
        {
            string filePath;
            if (DownloadImage(record, fileID, out filePath))
            {
                return filePath;
            }
            return string.Empty;
        }

        /// <summary>
        /// 下载数据中所有图片到临时目录
        /// </summary>
        /// <param name="downloadDirectory">文件目录</param>
        /// <returns></returns>
        public static bool DownLoadImages(CalibrationData calibrationData, string connectionStr, out string downloadDirectory)
        {
            // Copies every image of one data item from the local database store into the temp
            // cache folder named by DataID. GetServerPath with an empty root yields the relative
            // path Record\IRImages\<year>\<month>\<DataID>, which the public
            // DownLoadImages(string, ...) joins to the store under the database folder.
            downloadDirectory = string.Empty;
            if (calibrationData != null && !string.IsNullOrEmpty(connectionStr))//查找出本地
            {
                downloadDirectory = GetImageCachePath(calibrationData.DataID);
                string imagePath = GetSqlitePathFromConnectString(connectionStr);
                return DownLoadImages(imagePath, GetServerPath("", calibrationData.DataID, calibrationData.CreateDate), downloadDirectory);
            }
            return false;
        }

        /// <summary>
        /// Network counterpart that downloads from the given server configuration into the temp
        /// cache for DataID. A null calibrationData or serverConfiguration returns false with an
        /// empty downloadDirectory.
        /// </summary>
        public static bool DownLoadImages(CalibrationData calibrationData, ServerConfiguration serverConfiguration, out string downloadDirectory)
        {
            downloadDirectory = string.Empty;
            if (calibrationData != null && serverConfiguration != null)
            {
                downloadDirectory = GetImageCachePath(calibrationData.DataID);
                string calibrationDirectory = GetServerPath(serverConfiguration.Database, calibrationData.DataID, calibrationData.CreateDate, serverConfiguration.DbSystemType.ToString());
                return DownLoadImages(serverConfiguration, calibrationDirectory, downloadDirectory);
            }
            return false;
        }

        /// <summary>
        /// 下载指定数据中所有默认类型的图片
        /// </summary>
        /// <param name="fileDirectory">文件目录</param>
        /// <returns></returns>
        public static bool DownLoadImages(CalibrationData calibrationData, string fileDirectory)
        {
            // The source is chosen by the current login mode; fileDirectory is the destination.
            if (Cal2Context.IsLoginNetworkVersion())
            {
                string serverPath = GetServerPath(Cal2Context.ServerConfiguration.Database, calibrationData.DataID, calibrationData.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                return DownLoadImages(Cal2Context.ServerConfiguration, serverPath, fileDirectory);
            }
            else//查找出本地
            {
                // This is already a full path. The public overload joins it to
                // GetLocalDBFileServerPath(CustomDbPath) again, and Path.Combine returns its
                // second argument unchanged when that argument is rooted. So, with a rooted
                // CustomDbPath, the folder checked first is exactly this path.
                string imagePath = GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), calibrationData.DataID, calibrationData.CreateDate);
                return DownLoadImages(Cal2FileSystem.Instance.CustomDbPath, imagePath, fileDirectory);
            }
        }

        //从文件服务器下载图片
        private static bool DownLoadImages(ServerConfiguration serverConfiguration, string serverPath, string fileDirectory)
        {
            // Lists the files in serverPath and downloads each one under its own name into
            // fileDirectory. A failed file is logged and the loop continues. Returns false when
            // neither the new nor the old layout lists any files, or on an exception.
            try
            {
                FileServiceHelper fileHelper = new FileServiceHelper(serverConfiguration.ServerUri);
                string[] files = fileHelper.GetDownloadFileNames(GlobalParam.Instance.SessionID, serverPath);
                if (files == null || files.Length == 0)
                {
                    // GetServerPath puts the data ID in the last segment, so GetFileName recovers
                    // it for the old InstrumentRecognizerImages\<id> layout.
                    serverPath = GetServerPathOld(Path.GetFileName(serverPath));
                    files = fileHelper.GetDownloadFileNames(GlobalParam.Instance.SessionID, serverPath);
                }
                if (files != null && files.Length > 0)
                {
                    if (!Directory.Exists(fileDirectory))
                    {
                        Directory.CreateDirectory(fileDirectory);
                    }
                    bool isSuccess = true;
                    foreach (string fileName in files)
                    {
                        CoreServiceResponseStatus status = fileHelper.DownLoadFile(GlobalParam.Instance.SessionID, Path.GetFileName(fileName), serverPath, Path.Combine(fileDirectory, fileName));
                        if (status != CoreServiceResponseStatus.OK)
                        {
                            Cal2Logger.Instance.Info(status.ToString());
                            isSuccess = false;
                        }
                    }
                    return isSuccess;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// The serverUri argument is used as a local directory here. It first tries serverUri +
        /// StandaloneFileServerName + serverPath, then serverUri\Images\&lt;last segment of
        /// serverPath&gt;. The result is true only if a folder with at least one file was found and
        /// every copy (with overwrite) succeeded; an empty folder gives false.
        /// </summary>
        public static bool DownLoadImages(string serverUri, string serverPath, string fileDirectory)
        {
            try
            {
                string folder = Path.Combine(GetLocalDBFileServerPath(serverUri), serverPath);
                bool isExist = Directory.Exists(folder);
                if (!isExist)
                {
                    folder = Path.Combine(serverUri, "Images", Path.GetFileName(serverPath));
                    isExist = Directory.Exists(folder);
                }
                //如果没有，从本地图片文件夹查询一次
                if (isExist)
                {
                    string[] files = Directory.GetFiles(folder);
                    if (files != null && files.Length > 0)
                    {
                        //将文件放到产地下载目录
                        if (!Directory.Exists(fileDirectory))
                        {
                            Directory.CreateDirectory(fileDirectory);
                        }
                        foreach (string file in files)
                        {
                            System.IO.File.Copy(file, Path.Combine(fileDirectory, Path.GetFileName(file)), true);
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// 从服务器获取图片，并保存到本地文件
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        private static bool DownloadImage(CalibrationRecord record, string fileID, out string filePath)
        {
            // Resolves one image file. A cached copy at TempImagesPath\<RecordID>\<fileID>.jpg
            // wins immediately. Otherwise a network login downloads into that cache path, while a
            // local login only searches the local stores and returns a path inside them. A null
            // record returns false with an empty filePath.
            filePath = string.Empty;
            if (record == null)
            {
                return false;
            }
            //从服务器读取设备文件，保存到本地文件，并保存到资料的Image中
            string fileName = GetFileNameWithExtension(fileID);
            string dataDirectory = GetImageCachePath(record.RecordID);
            filePath = Path.Combine(dataDirectory, fileName);

            if (File.Exists(filePath))
            {
                return true;
            }
            else
            {
                if (Cal2Context.IsLoginNetworkVersion())
                {
                    if (!Directory.Exists(dataDirectory))
                    {
                        // The cache folder is created before the download so the file has a folder
                        // to be written into.
                        Directory.CreateDirectory(dataDirectory);
                    }
                    string serverPath = GetServerPath(Cal2Context.ServerConfiguration.Database, record.RecordID, record.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                    FileServiceHelper fileHelper = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);//上传到服务器的文件目录
                    CoreServiceResponseStatus status = fileHelper.DownLoadFile(GlobalParam.Instance.SessionID, fileName, serverPath, filePath);
                    // Only the not-found status triggers the retry in the old layout; any other
                    // non-OK status ends with false.
                    if (status == CoreServiceResponseStatus.DOWNLOADFILE_NOFOUND_FILE)
                    {
                        //服务器按照原始方式存放
                        serverPath = GetServerPathOld(record.RecordID);
                        status = fileHelper.DownLoadFile(GlobalParam.Instance.SessionID, fileName, serverPath, filePath);
                    }

                    if (status == CoreServiceResponseStatus.OK)
                    {
                        return true;
                    }
                }
                else//查找出本地
                {
                    // In local mode filePath is reassigned away from the cache. On success it
                    // points into the database store or CustomImagePath, and on failure it holds
                    // the last path probed (the CustomImagePath root).
                    filePath = Path.Combine(GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), record.RecordID, record.CreateDate), fileName);
                    bool isExist = File.Exists(filePath);
                    if (!isExist)//查找操作日志的图片
                    {
                        filePath = Path.Combine(GetLocalDBFileServerPathOld(record.RecordID), fileName);
                        isExist = File.Exists(filePath);
                    }
                    if (!isExist)
                    {
                        filePath = Path.Combine(GetLocalDBFileServerPathOld(null), fileName);
                        isExist = File.Exists(filePath);
                    }
                    return isExist;
                }
            }
            return false;

        }

        /// <summary>
        /// 导出图片到指定目录
        /// </summary>
        /// <param name="fileID"></param>
        /// <param name="targetPath"></param>
        /// <param name="targetFileName"></param>
        /// <returns></returns>
        public static bool Export(CalibrationRecord record, string fileID, string targetPath, string targetFileName)
        {
            string filePath;
            // Needs a non-empty fileID and a file that DownloadImage can resolve. The copy result
            // from BitmapImageHelper.Copy becomes the return value.
            if (!string.IsNullOrEmpty(fileID) && DownloadImage(record, fileID, out filePath))
            {
                int index = fileID.IndexOf(ValueModifyFlag);
                if (index > -1)
                {
                    // The suffix from the flag onward is carried over. fileID "g_m_12.5" with
                    // targetFileName "P1" exports as "P1_m_12.5.jpg".
                    targetFileName += fileID.Substring(index);
                }
                string newPath = Path.Combine(targetPath, GetFileNameWithExtension(targetFileName));
                return BitmapImageHelper.Copy(filePath, newPath);
            }
            return false;
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public static bool DeleteFile(CalibrationRecord record, string fileID)
        {
            // Deletes one image from the permanent store only; a copy in the temp cache is left
            // alone. Exceptions are logged and give false.
            if (record == null)
            {
                return false;
            }
            try
            {
                string fileName = GetFileNameWithExtension(fileID);
                if (Cal2Context.IsLoginNetworkVersion())
                {
                    string fileDirectory = GetServerPath(Cal2Context.ServerConfiguration.Database, record.RecordID, record.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                    FileServiceHelper fileHelper = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);//上传到服务器的文件目录
                    DeleteFileResult deleteResult = fileHelper.DeleteFile(GlobalParam.Instance.SessionID, fileDirectory, fileName, false);
                    // The retry in the old layout happens only when the new folder is missing. A
                    // missing file inside an existing folder returns false without a retry.
                    if (deleteResult.Status == CoreServiceResponseStatus.DeleteFILE_NOFOUND_PATH)
                    {
                        fileDirectory = GetServerPathOld(Path.GetFileName(fileDirectory));
                        deleteResult = fileHelper.DeleteFile(GlobalParam.Instance.SessionID, fileDirectory, fileName, false);
                    }
                    return deleteResult.Status == CoreServiceResponseStatus.OK;
                }
                else
                {
                    // Locally the new layout is checked first, then CustomImagePath\<RecordID>.
                    // Unlike DownloadImage, the CustomImagePath root is not searched. A file found
                    // in neither place gives false.
                    string fileDirectory = Path.Combine(GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), record.RecordID, record.CreateDate), fileName);
                    bool isExist = File.Exists(fileDirectory);
                    if (!isExist)//查找操作日志的图片
                    {
                        fileDirectory = Path.Combine(GetLocalDBFileServerPathOld(record.RecordID), fileName);
                        isExist = File.Exists(fileDirectory);
                    }
                    if (isExist)//删除文件
                    {
                        File.Delete(fileDirectory);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// 删除当前数据中存储的所有图片
        /// </summary>
        /// <returns></returns>
        public static bool DeleteRecordImages(CalibrationDataView calibrationData)
        {
            // A null item still produces a one-item list. Reading its DataID then throws, which
            // both branches catch, so the result is false.
            return DeleteRecordImages(new List<CalibrationDataView>() { calibrationData });
        }

        /// <summary>
        /// 删除当前数据中存储的所有图片
        /// </summary>
        /// <returns></returns>
        public static bool DeleteRecordImages(IEnumerable<CalibrationDataView> calibrationDatas)
        {
            // Removes each data item's whole image folder. Deletions go through the file service
            // with an empty file name and the last flag set to true, or are done directly on disk
            // in local mode. Null or empty input returns false.
            if (calibrationDatas != null && calibrationDatas.Count() > 0)
            {
                try
                {
                    bool isSuccess = true;
                    if (Cal2Context.IsLoginNetworkVersion())
                    {
                        FileServiceHelper fileHelper = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);//上传到服务器的文件目录
                        foreach (CalibrationDataView calibrationData in calibrationDatas)
                        {
                            //删除操作目录和服务图片
                            string fileDirectory = GetServerPath(Cal2Context.ServerConfiguration.Database, calibrationData.DataID, calibrationData.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                            // A failure for one item is logged and marks the result false, but the
                            // remaining items are still processed.
                            DeleteFileResult deleteResult = fileHelper.DeleteFile(GlobalParam.Instance.SessionID, fileDirectory, string.Empty, true);
                            if (deleteResult.Status == CoreServiceResponseStatus.DeleteFILE_NOFOUND_PATH)
                            {
                                fileDirectory = GetServerPathOld(calibrationData.DataID);
                                deleteResult = fileHelper.DeleteFile(GlobalParam.Instance.SessionID, fileDirectory, string.Empty, true);
                            }

                            if (deleteResult.Status != CoreServiceResponseStatus.OK)
                            {
                                isSuccess = false;
                                Cal2Logger.Instance.Info(deleteResult.ErrorMessage);
                            }
                        }
                    }
                    else
                    {
                        //可能从其它操作数据中移动到本地数据,删除原始的图片文件
                        try
                        {
                            // In local mode a single try surrounds the whole loop, so the first
                            // exception stops further deletions and the result is false.
                            foreach (CalibrationDataView calibrationData in calibrationDatas)
                            {
                                string fileDirectory = GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), calibrationData.DataID, calibrationData.CreateDate);
                                if (!Directory.Exists(fileDirectory))
                                {
                                    // Falls back to CustomImagePath\<DataID>. If neither folder
                                    // exists, nothing is deleted and the item still counts as
                                    // success.
                                    fileDirectory = GetLocalDBFileServerPathOld(calibrationData.DataID);
                                }
                                if (Directory.Exists(fileDirectory))
                                {
                                    Directory.Delete(fileDirectory, true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            isSuccess = false;
                        }
                    }
                    return isSuccess;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// 删除当前数据中存储的所有图片
        /// </summary>
        /// <returns></returns>
        public static bool DeleteRecordImages(IEnumerable<CalibrationData> calibrationDatas, ServerConfiguration serverConfiguration)
        {
            // Same per-item deletion and old-layout retry as the network branch above, but against
            // the given server configuration instead of the current login.
            if (calibrationDatas != null && calibrationDatas.Count() > 0)
            {
                try
                {
                    bool isSuccess = true;
                    FileServiceHelper fileHelper = new FileServiceHelper(serverConfiguration.ServerUri);//上传到服务器的文件目录
                    foreach (CalibrationData calibrationData in calibrationDatas)
                    {
                        //删除操作目录和服务图片
                        string fileDirectory = GetServerPath(serverConfiguration.Database, calibrationData.DataID, calibrationData.CreateDate, serverConfiguration.DbSystemType.ToString());
                        DeleteFileResult deleteResult = fileHelper.DeleteFile(GlobalParam.Instance.SessionID, fileDirectory, string.Empty, true);
                        if (deleteResult.Status == CoreServiceResponseStatus.DeleteFILE_NOFOUND_PATH)
                        {
                            fileDirectory = GetServerPathOld(calibrationData.DataID);
                            deleteResult = fileHelper.DeleteFile(GlobalParam.Instance.SessionID, fileDirectory, string.Empty, true);
                        }

                        if (deleteResult.Status != CoreServiceResponseStatus.OK)
                        {
                            isSuccess = false;
                            Cal2Logger.Instance.Info(deleteResult.ErrorMessage);
                        }
                    }
                    return isSuccess;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// 删除当前数据中存储的所有图片
        /// </summary>
        /// <returns></returns>
        public static bool DeleteRecordImages(IEnumerable<CalibrationData> calibrationDatas, string connectionStr)
        {
            // Deletes image folders from the store beside the SQLite database named by
            // connectionStr. If the new layout is absent it falls back to <database
            // folder>\Images\<DataID>, the same old layout that DownLoadImages(string, ...) reads.
            if (calibrationDatas != null && calibrationDatas.Count() > 0)
            {
                try
                {
                    bool isSuccess = true;
                    try
                    {
                        string imagePath = GetSqlitePathFromConnectString(connectionStr);
                        string imageDirectoryPath = GetLocalDBFileServerPath(imagePath);

                        foreach (CalibrationData calibrationData in calibrationDatas)
                        {
                            //没有检测到文件夹，即从老的文件夹下查找和删除
                            string fileDirectory = GetServerPath(imageDirectoryPath, calibrationData.DataID, calibrationData.CreateDate);
                            if (!Directory.Exists(fileDirectory))
                            {
                                fileDirectory = Path.Combine(imagePath, "Images", calibrationData.DataID);
                            }
                            if (Directory.Exists(fileDirectory))
                            {
                                Directory.Delete(fileDirectory, true);
                            }
                        }
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    return isSuccess;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// 清除临时图片
        /// </summary>
        /// <returns></returns>
        public static bool ClearCache(string folder = "")
        {
            // An empty folder clears the whole temp image root, including every data item's cache.
            // Errors are ignored and the result is always true.
            string temPath = Cal2FileSystem.Instance.TempImagesPath;
            if (!string.IsNullOrEmpty(folder))
            {
                temPath = Path.Combine(temPath, folder);
            }
            try
            {
                if (Directory.Exists(temPath))
                {
                    Directory.Delete(temPath, true);
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// 从图片服务拷贝图片到指定数据库目录下
        /// </summary>
        public static void ArchiveImages(CalibrationData calibrationData, string targetDbConnectString)
        {
            // Fills the target database's image store with this data item's images, using the same
            // path layout that Save(..., connectionStr) writes and DeleteRecordImages(...,
            // connectionStr) removes. The images are fetched from the source chosen by the current
            // login mode, and the success flag is discarded.
            if (calibrationData == null || string.IsNullOrEmpty(targetDbConnectString))
            {
                return;
            }

            string imagePath = GetSqlitePathFromConnectString(targetDbConnectString);
            string targetDirectory = GetServerPath(GetLocalDBFileServerPath(imagePath), calibrationData.DataID, calibrationData.CreateDate);

            DownLoadImages(calibrationData, targetDirectory);//下载图片到本地数据中目录
        }

        #region 获取服务端图片路径
        /// <summary>
        /// 获取图片文件名称，包含扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetFileNameWithExtension(string fileName)
        {
            // Every image file uses the ".jpg" extension, whatever the actual encoding. An empty
            // name is replaced by a new GUID.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Cal2Guid.NewGuid();
            }
            return fileName + ".jpg";
        }

        /// <summary>
        /// 获取图片文件名称，包含扩展名
        /// </summary>
        /// <returns></returns>
        private static string GetTempFileNameWithExtension()
        {
            // The tick count gives a name that differs from one call to the next unless two calls
            // land in the same tick.
            return string.Format("tmp_{0}.jpg", DateTime.Now.Ticks);
        }

        //文件服务器根目录 v1.5
        private static string GetServerPath(string fileServer, string dataID, DateTime? dateTime, string databaseType = "")
        {
            // Example: fileServer "DB1", dataID "D42", a date in month 3 of year Y and
            // databaseType "T" give T\DB1\Record\IRImages\Y\3\D42. Empty segments are skipped by
            // Path.Combine, the month is not zero-padded, and a rooted fileServer makes
            // Path.Combine drop the databaseType before it.
            return Path.Combine(databaseType, fileServer, "Record", "IRImages", dateTime.HasValue ? dateTime.Value.Year.ToString() : null, dateTime.HasValue ? dateTime.Value.Month.ToString() : null, dataID);
        }

        //文件服务器根目录 v1.5
        private static string GetLocalDBFileServerPath(string server)
        {
            // The local equivalent of the file-service root: the given folder plus
            // StandaloneFileServerName.
            return Path.Combine(server, Cal2FileSystem.Instance.StandaloneFileServerName);
        }

        //文件服务器根目录 v1.4
        private static string GetServerPathOld(string dataID)
        {
            // The older file-service layout is relative to the service root and has no
            // database-type, database or date segments.
            return Path.Combine("InstrumentRecognizerImages", dataID);
        }

        //本地数据库根目录  v1.4
        private static string GetLocalDBFileServerPathOld(string dataID)
        {
            // The older local layout. A null or empty ID returns the CustomImagePath root, which
            // DownloadImage searches last.
            string path = Cal2FileSystem.Instance.CustomImagePath;
            if (!string.IsNullOrEmpty(dataID))
            {
                path = Path.Combine(path, dataID);
            }
            return path;
        }

        /// <summary>
        /// 获取临时图片缓存文件目录
        /// </summary>
        /// <returns></returns>
        public static string GetImageCachePath(string dataID)
        {
            // An empty ID returns the cache root, which Save(byte[]) uses for an empty folder and
            // which ClearCache() deletes.
            string path = Cal2FileSystem.Instance.TempImagesPath;
            if (!string.IsNullOrEmpty(dataID))
            {
                path = Path.Combine(path, dataID);
            }
            return path;
        }

        /// <summary>
        /// 从默认数据连接获取图片文件存储目录
        /// </summary>
        /// <returns></returns>
        private static string GetSqlitePathFromConnectString(string connectString)
        {
            if (!string.IsNullOrEmpty(connectString))
            {
                // Only the literal "Data Source=" is removed before taking the directory. "Data
                // Source=C:\data\cal.db" gives "C:\data". Null or empty input is returned
                // unchanged.
                return Path.GetDirectoryName(connectString.Replace("Data Source=", ""));
            }
            return connectString;
        }
        #endregion

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="sFile"></param>
        /// <param name="dFile"></param>
        /// <param name="flag"></param>
        /// <param name="size"></param>
        /// <param name="sfsc"></param>
        /// <returns></returns>
        public static bool CompressImage(string sFile, string dFile, int flag = 90, int size = 20, bool sfsc = true)
        {
            System.IO.FileInfo firstFileInfo = new System.IO.FileInfo(sFile);
            // Files under size KB are copied byte for byte when sfsc is true. FileInfo.CopyTo does
            // not overwrite, and this call is outside the try block, so an existing dFile throws
            // to the caller. Recursive passes set sfsc to false and always re-encode.
            if (sfsc == true && firstFileInfo.Length < size * 1024)
            {
                firstFileInfo.CopyTo(dFile);
                return true;
            }
            // The source stays open until the finally block disposes it.
            System.Drawing.Image iSource = System.Drawing.Image.FromFile(sFile);
            System.Drawing.Imaging.ImageFormat tFormat = iSource.RawFormat;

            // The output canvas is always half the source width and half the source height, with
            // integer division.
            int dHeight = iSource.Height / 2;
            int dWidth = iSource.Width / 2;
            int sW = 0, sH = 0;
            //按比例缩放           
            System.Drawing.Size tem_size = new System.Drawing.Size(iSource.Width, iSource.Height);

            // For any source at least one pixel wide, its width exceeds half its width, so the
            // first branch applies. The inner test then reduces to dHeight > dWidth, because both
            // sides share the factor Width.
            if (tem_size.Width > dHeight || tem_size.Width > dWidth)
            {
                if ((tem_size.Width * dHeight) > (tem_size.Width * dWidth))
                {
                    sW = dWidth;
                    sH = (dWidth * tem_size.Height) / tem_size.Width;
                }
                else
                {
                    sH = dHeight;
                    // Example: a 1001×601 source gives a 500×300 canvas; sH = 300 and sW =
                    // 1001·300/601 = 499. The image is centered with a 1-pixel WhiteSmoke strip
                    // left over.
                    sW = (tem_size.Width * dHeight) / tem_size.Height;
                }
            }
            else
            {
                sW = tem_size.Width;
                sH = tem_size.Height;
            }

            System.Drawing.Bitmap ob = new System.Drawing.Bitmap(dWidth, dHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ob);
            g.Clear(System.Drawing.Color.WhiteSmoke);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            // The whole source rectangle is scaled into the centered target rectangle of sW×sH
            // pixels.
            g.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - sW) / 2, (dHeight - sH) / 2, sW, sH), 0, 0, iSource.Width, iSource.Height, System.Drawing.GraphicsUnit.Pixel);
            g.Dispose();

            //以下代码为保存图片时，设置压缩质量
            System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
            // flag is passed as the JPEG quality value. Each retry starts again from the original
            // sFile, so the size stays at half the original and only the quality drops.
            long[] qy = { flag };
            System.Drawing.Imaging.EncoderParameter eParam =
                new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;

            try
            {
                System.Drawing.Imaging.ImageCodecInfo[] arrayICI =
                 System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    // The encoder is matched by its FormatDescription string "JPEG". If none
                    // matches, the else branch saves in the source's raw format with no quality
                    // setting and no size check.
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    ob.Save(dFile, jpegICIinfo, ep);
                    // The size check uses the same size × 1024 byte limit as the early copy above.
                    System.IO.FileInfo fi = new System.IO.FileInfo(dFile);
                    if (fi.Length > 1024 * size)
                    {
                        // Each pass over the size limit retries from the original source with
                        // quality lowered by 10, e.g. 90, then 80, then 70. Below 0 it stops and the
                        // last file, still over the limit, is kept.
                        flag -= 10;
                        if (flag >= 0)
                            return CompressImage(sFile, dFile, flag, size, false);
                    }
                }
                else
                {
                    ob.Save(dFile, tFormat);
                }
                return true;
            }
            catch
            {
                // Any failure while encoding or saving gives false. Save(byte[]) then returns
                // string.Empty.
                return false;
            }
            finally
            {
                // Disposing the source releases its file, so Save(byte[]) can delete the temp file
                // once this returns. A recursive pass disposes its own objects before the outer
                // finally runs.
                iSource.Dispose();
                ob.Dispose();
            }
        }

        public override string ToString()
        {
            // An Asc or Desc stroke gives "<localized label>:<Value>". Any other stroke gives
            // Value alone, which may be null.
            string strokeInfo = "";
            if (TestStroke == TestStroke.Asc)
            {
                strokeInfo = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASC");
            }
            else if (TestStroke == TestStroke.Desc)
            {
                strokeInfo = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DESC");
            }
            if (!string.IsNullOrEmpty(strokeInfo))
                return string.Format("{0}:{1}", strokeInfo, Value);
            else
                return Value;
        }
    }
}
