/*
 * Static helpers for an FTP server: uploading, probing, renaming, deleting, listing and creating
 * directories. Each call builds one WebClient or FtpWebRequest. Every bool operation turns any
 * exception into false, so callers get no failure detail. URLs are built by plain string
 * concatenation, so the pieces passed in must already carry their slashes. fileCheckExist calls
 * FtpCheckDirectoryExist, which uses FtpParseDirectory and FtpMakeDir to create each directory of
 * the path before the listing is read.
 */
using System;
using System.IO;
using System.Net;

namespace Cal2.Util
{
    /// <summary>
    /// FTP操作助手类
    /// </summary>
    public class FTPHelper
    {
        #region 构造函数

        public FTPHelper()
        {
            
        }

        #endregion

        #region 上传文件，采用webClient方式

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="url">ftp路径 url=ftp://192.168.1.1/myfolder</param>
        /// <param name="uploadFileName">本地文件路径</param>
        /// <param name="ftpUser">ftp用户名</param>
        /// <param name="ftpPwd">ftp用户密码</param>
        /// <returns></returns>
        public static bool UpLoadFile(string url, string uploadFileName, string ftpUser, string ftpPwd)
        {
            string Url = url;
            string ServerFileName = uploadFileName.Substring(uploadFileName.LastIndexOf("\\") + 1);//文件名
            string strFile = ServerFileName;//文件名
            string fileExt = ServerFileName.Substring(ServerFileName.LastIndexOf(".") + 1);
            if (!Url.EndsWith("/")) Url += "/";
            Url += strFile;

            try
            {
                System.Net.WebClient webclient = new System.Net.WebClient();
                // HTTP targets use the process's default credentials. For other schemes, explicit
                // credentials are set only when both user name and password are non-empty;
                // otherwise the WebClient's own default is kept.
                if (Url.ToLower().StartsWith("http"))
                {
                    webclient.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    //用户名和密码
                    if (!String.IsNullOrEmpty(ftpUser) && !String.IsNullOrEmpty(ftpPwd)) webclient.Credentials = new NetworkCredential(ftpUser, ftpPwd);
                }
                // Blocks until the upload finishes. A missing local file or a server error lands
                // in the catch and returns false.
                webclient.UploadFile(Url, uploadFileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 测试ftp服务器是否连通

        /// <summary>
        /// 测试ftp服务器是否连通
        /// </summary>
        /// <param name="url">ftp目标路径</param>
        /// <param name="userName">ftp用户名</param>
        /// <param name="passWord">ftp用户密码</param>
        /// <returns></returns>
        public static bool TestFTPConnection(string url, string userName, string passWord)
        {
            try
            {
                // Listing the target directory serves as the probe. Any response within 3000 ms
                // counts as connected; any exception or timeout counts as not. A non-FTP URL makes
                // the cast fail, and that is caught too.
                System.Net.FtpWebRequest ftpRequest = (System.Net.FtpWebRequest)WebRequest.Create(url);
                ftpRequest.Credentials = new NetworkCredential(userName, passWord);
                ftpRequest.Method = System.Net.WebRequestMethods.Ftp.ListDirectory;
                ftpRequest.Timeout = 3000;
                System.Net.FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                response.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region 文件重命名

        /// <summary>
        /// 文件改名
        /// </summary>
        /// <param name="ftpRootURL">FTP目标根目录 格式如 ftp://服务器ip/</param>
        /// <param name="ftpPath">FTP目标子路径  格式如  myfolder/</param>
        /// <param name="userName">FTP用户名</param>
        /// <param name="passWord">FTP用户密码</param>
        /// <param name="currentFileName">FTP原始文件名</param>
        /// <param name="newFileName">FTP目标文件名</param>
        /// <returns></returns>
        public static bool fileRename(string ftpRootURL, string ftpPath, string userName, string passWord, string currentFileName, string newFileName)
        {
            bool success = false;
            FtpWebRequest reqFTP = null;
            FtpWebResponse response = null;
            Stream ftpStream = null;
            try
            {
                //更改目录
                string urlStr = ftpRootURL + ftpPath + currentFileName;
                reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(urlStr));
                reqFTP.Credentials = new NetworkCredential(userName, passWord);
                reqFTP.UseBinary = true;
                reqFTP.Method = System.Net.WebRequestMethods.Ftp.Rename;
                reqFTP.RenameTo = newFileName;
                response = (FtpWebResponse)reqFTP.GetResponse();
                // The response stream is opened only so it can be closed in finally. Reaching this
                // point means the server accepted the rename.
                ftpStream = response.GetResponseStream();
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
            }
            finally
            {
                if (ftpStream != null)
                {
                    ftpStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return success;
        }

        #endregion

        #region 文件删除

        /// <summary>
        /// 文件删除
        /// </summary>
        /// <param name="ftpRootURL">FTP目标根目录 格式如 ftp://服务器ip/</param>
        /// <param name="ftpPath">FTP目标子路径  格式如  myfolder/</param>
        /// <param name="userName">FTP用户名</param>
        /// <param name="passWord">FTP用户密码</param>
        /// <param name="ftpName">FTP目标文件名</param>
        /// <returns></returns>
        public static bool fileDelete(string ftpRootURL, string ftpPath, string userName, string passWord, string ftpName)
        {
            bool success = false;
            FtpWebRequest reqFTP = null;
            FtpWebResponse response = null;
            Stream ftpStream = null;
            StreamReader streamReader = null;
            try
            {
                //目标路径
                string uri = ftpRootURL + ftpPath + ftpName;
                //删除文件
                reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(uri));
                reqFTP.Credentials = new NetworkCredential(userName, passWord);
                // KeepAlive false closes the control connection after this request instead of
                // leaving it pooled.
                reqFTP.KeepAlive = false;
                reqFTP.Method = System.Net.WebRequestMethods.Ftp.DeleteFile;
                // GetResponse throws for a failed delete, such as a missing file, and that becomes
                // false. The response body is then read to the end and discarded.
                response = (FtpWebResponse)reqFTP.GetResponse();

                long size = response.ContentLength;
                ftpStream = response.GetResponseStream();
                streamReader = new StreamReader(ftpStream);
                string lines = string.Empty;
                lines = streamReader.ReadToEnd();
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
                if (ftpStream != null)
                {
                    ftpStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return success;
        }

        #endregion

        #region 文件存在检查

        /// <summary>
        /// 文件存在检查
        /// </summary>
        /// <param name="ftpRootURL">FTP目标根目录 格式如 ftp://服务器ip/myfolder/</param>
        /// <param name="userName">FTP用户名</param>
        /// <param name="passWord">FTP用户密码</param>
        /// <param name="ftpName">FTP文件名</param>
        /// <returns></returns>
        public static bool fileCheckExist(string ftpRootURL, string userName, string passWord, string ftpName)
        {
            bool success = false;
            FtpWebRequest reqFTP = null;
            WebResponse ftpResponse = null;
            StreamReader streamReader = null;
            try
            {

                string uri = ftpRootURL;
                reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(uri));
                reqFTP.Credentials = new NetworkCredential(userName, passWord);
                reqFTP.Method = System.Net.WebRequestMethods.Ftp.ListDirectory;
                reqFTP.KeepAlive = false;
                // Creates every directory on the path before listing. Checking for a file in a
                // missing folder therefore leaves that folder created on the server and then
                // reports false.
                FtpCheckDirectoryExist(ftpRootURL, userName, passWord);
                ftpResponse = (FtpWebResponse)reqFTP.GetResponse();
                streamReader = new StreamReader(ftpResponse.GetResponseStream());
                string tmpFileName = streamReader.ReadLine();

                // Compares each listed name with ftpName by exact, case-sensitive string equality.
                // The first match stops the scan; an empty listing leaves the result false.
                while (tmpFileName != null)
                {
                    if (tmpFileName == ftpName)
                    {
                        success = true;
                        break;
                    }
                    tmpFileName = streamReader.ReadLine();
                }
            }
            catch (Exception ex)
            {
                success = false;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                }
            }
            return success;
        }

        #endregion

        #region 检查目标路径是否存在，如果没有则自动创建

        /// <summary>
        /// 检查目标路径是否存在，如果没有则自动创建
        /// </summary>
        /// <param name="destFilePath"></param>
        public static void FtpCheckDirectoryExist(string destFilePath, string ftpUserID, string ftpPassword)
        {
            string fullDir = FtpParseDirectory(destFilePath);
            string[] dirs = fullDir.Split('/');
            // Fewer than three parts means no host part was found, so nothing is created.
            if (dirs.Length < 3) return;
            string curDir = dirs[0] + "//" + dirs[2] + "/";
            for (int i = 3; i < dirs.Length; i++)
            {
                string dir = dirs[i];
                //如果是以/开始的路径,第一个为空   
                if (dir != null && dir.Length > 0)
                {
                    try
                    {
                        curDir += dir + "/";
                        // Every level is attempted even when an earlier one fails, for example
                        // because that directory already exists.
                        FtpMakeDir(curDir, ftpUserID, ftpPassword);
                    }
                    catch (Exception) { }
                }
            }
        }

        #endregion

        #region  取路径的文件夹部分

        /// <summary>
        /// 取路径的文件夹部分   
        /// </summary>
        /// <param name="destFilePath"></param>
        /// <returns></returns>
        public static string FtpParseDirectory(string destFilePath)
        {
            // Keeps everything before the last '/', so a URL ending in '/' loses only that slash.
            // A string with no '/' makes Substring throw ArgumentOutOfRangeException.
            return destFilePath.Substring(0, destFilePath.LastIndexOf("/"));
        }

        #endregion

        #region 建立目录

        /// <summary>
        /// 建立目录
        /// </summary>
        /// <param name="ftpPath"></param>
        /// <returns></returns>
        public static bool FtpMakeDir(string ftpPath, string ftpUserID, string ftpPassword)
        {
            //创建WebRequest对象  
            FtpWebRequest request = (FtpWebRequest)System.Net.WebRequest.Create(ftpPath);
            //指定执行什么命令  
            request.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
            request.Method = System.Net.WebRequestMethods.Ftp.MakeDirectory;
            try
            {
                // Any server refusal, including an already existing directory, is reported as
                // false. The request is aborted on both paths.
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
            }
            catch (Exception)
            {
                request.Abort();
                return false;
            }
            request.Abort();
            return true;
        }
        #endregion
    }
}
