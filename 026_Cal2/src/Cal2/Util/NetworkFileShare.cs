/*
 * Connects the machine to a network share by running the Windows net use command in a hidden
 * cmd.exe with redirected streams. The two shorter Connect overloads forward to the full one. That
 * overload first drops any existing connection to the path, then opens a fresh non-persistent one,
 * and treats any text on standard error as failure.
 */
using System;
using System.Diagnostics;

namespace Cal2.Util
{
    /// <summary>
    /// 连接局域网共享文件夹绝对路径类
    /// </summary>
    public class NetworkFileShare
    {
        #region 构造函数

        public NetworkFileShare()
        {
        }

        #endregion

        #region 连接

        public static bool Connect(string path)
        {
            return Connect(path, "", "");
        }

        public static bool Connect(string path, string userName, string passWord)
        {
            bool isok;
            String errInfo;
            isok= Connect(path, userName, passWord, out errInfo);
            return isok;
        }

        public static bool Connect(string path, string userName, string passWord,out string errorMessage)
        {
            bool Flag = false;
            errorMessage = string.Empty;
            Process proc = new Process();
            try
            {
                // Surrounding quotes from the caller are trimmed and then re-added by
                // QuoteArgument, so the path gives the same argument with or without them.
                string dosLine = QuoteArgument(path.Trim(new char[] { '"' }));
                proc.StartInfo.FileName = "cmd.exe";
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                string delCmd = "net use " + dosLine + " /delete /y";
                proc.StandardInput.WriteLine(delCmd);
                proc.StandardInput.WriteLine("exit");
                // Reading standard error to the end waits for this first shell to exit. Its
                // output, such as a complaint that no connection existed, is overwritten below and
                // never causes failure.
                string errormsg = proc.StandardError.ReadToEnd();
                // Example: user "u" and password "p" give net use "<path>" /user:"u" "p"
                // /persistent:no. An empty user drops /user, and an empty password leaves only a
                // space.
                string sEcho = "net use " + dosLine + (string.IsNullOrEmpty(userName) ? "" : " /user:" + QuoteArgument(userName)) + " " + (string.IsNullOrEmpty(passWord) ? passWord : QuoteArgument(passWord)) + " /persistent:no";
                // Starts a second shell with the same start settings to run the connect command.
                proc.Start();
                proc.StandardInput.WriteLine(sEcho);
                proc.StandardInput.WriteLine("exit");
                while (!proc.HasExited)
                {
                    proc.WaitForExit(1000);
                }
                errormsg = proc.StandardError.ReadToEnd();
                proc.StandardError.Close();
                // Success depends only on standard error being empty. Otherwise the message is
                // rethrown, caught below, logged through Cal2Logger and returned in errorMessage.
                if (String.IsNullOrEmpty(errormsg))
                {
                    Flag = true;
                }
                else
                {
                    throw new Exception(errormsg);
                }
            }
            catch (Exception ee)
            {
                errorMessage = ee.Message;
                Cal2Logger.Instance.Exception(ee);
            }
            finally
            {
                // A shell that is still running, for example after an early exception, is killed
                // so no hidden cmd.exe is left behind.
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

        private static string QuoteArgument(string value)
        {
            // Strips embedded quotes, CR and LF, then wraps the result in quotes so each value
            // stays a single quoted argument on the one command line. A null value becomes an
            // empty quoted argument.
            return "\"" + (value ?? string.Empty).Replace("\"", "").Replace("\r", "").Replace("\n", "") + "\"";
        }

        #endregion
    }
}
