/*
 * Connects the machine to a network share by typing net use commands into a hidden cmd.exe with
 * redirected streams. The shorter overloads pass empty credentials and drop the error text, ending
 * in the four-argument Connect. Inputs are screened for command-special characters before any
 * process starts. Any existing connection to the path is then deleted and a new non-persistent one
 * made. Success means the connect step wrote nothing to standard error; any exception becomes the
 * returned message with a false result.
 */
using System;
using System.Diagnostics;
using System.Xml.Schema;

namespace BrasaVo.Common.Utils
{
    /// <summary>
    /// 网络文件共享帮助类，通过cmd的方式来实现动态访问网络文件
    /// </summary>
    public class NetworkFileShare
    {
        /// <summary>
        /// Characters rejected in the path, user name and password, since those values are written
        /// straight into a cmd command line.
        /// </summary>
        private static readonly char[] UnsafeCommandChars = new char[] { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' };

        public static bool Connect(String path)
        {
            return Connect(path, "", "");
        }

        public static bool Connect(String path, String userName, String passWord)
        {
            string errMsg;
            return Connect(path, userName, passWord, out errMsg);
        }

        /// <summary>
        /// 连接共享目录时这里应注意一点，用户名的写法
        /// 我们在计算机管理中给共享用户起的名字前加了一个点，这是为隐藏序列主机
        /// 所以，这里的用户名应减去这个点
        /// 用户名应写为：主机名\用户名
        /// </summary>
        /// <param name="path"></param>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <returns></returns>
        public static bool Connect(String path, String userName, String passWord, out string errorMessage)
        {
            bool Flag = false;
            errorMessage = string.Empty;
            // Quotes are trimmed from the path before checking, matching the trim inside the try.
            // A null path passes this check, then fails on Trim inside the try, so Connect returns
            // false with that exception's message.
            if (ContainsUnsafeChars(path == null ? null : path.Trim(new char[] { '"' })) || ContainsUnsafeChars(userName) || ContainsUnsafeChars(passWord))
            {
                errorMessage = "Path, user name or password contains unsupported characters.";
                return false;
            }
            Process proc = new Process();
            try
            {
                string path1 = "\"" + path.Trim(new char[] { '"' }) + "\"";
                proc.StartInfo.FileName = "cmd.exe";
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();

                // delete existing net use
                string sInput1 = "net use " + path1 + " /delete /y";
                proc.StandardInput.WriteLine(sInput1);
                proc.StandardInput.WriteLine("exit");
                // This error text is overwritten later, so a failed delete, such as when no
                // connection exists yet, does not fail the connect.
                string sErrInfo = proc.StandardError.ReadToEnd();

                string sInput = "net use " + path1 + (string.IsNullOrEmpty(userName) ? "" : " /user:" + userName) + " " + passWord + " /persistent:no";
                proc.Start();
                proc.StandardInput.WriteLine(sInput);
                proc.StandardInput.WriteLine("exit");
                while (!proc.HasExited)
                {
                    proc.WaitForExit(1000);
                }
                sErrInfo = proc.StandardError.ReadToEnd();
                proc.StandardError.Close();

                // Any standard-error text is thrown and caught below, so it ends up in
                // errorMessage.
                if (string.IsNullOrEmpty(sErrInfo))
                {
                    Flag = true;
                }
                else
                {
                    throw new Exception(sErrInfo);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                // Kills the cmd process if it is still running after an exception, so it is not
                // left behind.
                if (!proc.HasExited)
                {
                    proc.Kill();
                    proc.WaitForExit(1000);
                }
                proc.Close();
                proc.Dispose();
            }
            return Flag;

        }

        private static bool ContainsUnsafeChars(string value)
        {
            return !string.IsNullOrEmpty(value) && value.IndexOfAny(UnsafeCommandChars) >= 0;
        }
    }
}
