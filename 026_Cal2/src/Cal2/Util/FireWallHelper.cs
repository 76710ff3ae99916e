using System.Diagnostics;

namespace Cal2.Util
{
    /// <summary>
    /// Runs netsh to add and remove Windows Firewall rules; netsh needs administrator rights, and
    /// all errors and output are dropped.
    /// </summary>
    public class FireWallHelper
    {
        /// <summary>
        /// 将参数值加上引号，并去除其中的引号，防止命令注入
        /// </summary>
        private static string QuoteArg(string value)
        {
            // Inner quotes are dropped, not escaped, so the value cannot end the quoted argument
            // early; null becomes an empty "" argument.
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }

        /// <summary> 
        /// 构建防火墙规则  到入  端口 
        /// </summary> 
        /// <param name="portName">端口</param> 
        /// <param name="ruleName">自定名</param> 
        private static void BulidFirewallInRuleToAllowPort(string portNmae, string ruleName)
        {
            // Any failure, such as netsh not starting, is swallowed, so callers never learn
            // whether the rule exists.
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName = ruleName + "In" + portNmae;

                #region 命令行格式 
                //netsh advfirewall firewall add rule name=“foo TCP Port 12321" dir=in action=allow protocol=TCP localport=12321 
                //netsh advfirewall firewall add rule name="foo UDP Port 12321" dir=in action=allow protocol=UDP localport=12321 
                //netsh advfirewall firewall add rule name="foo TCP+UDP Port 12321" dir=in action=allow protocol=TCP localport=12321 
                //netsh advfirewall firewall add rule name="foo TCP+UDP Port 12321" dir=in action=allow protocol=UDP localport=12321 
                #endregion

                string cmd = "advfirewall firewall add rule name=" + QuoteArg(ruleName) + " dir=in action=allow protocol=TCP localport=" + QuoteArg(portNmae);
                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // Both streams are read before WaitForExit so netsh cannot block on a full pipe;
                // reading them one after the other still relies on stderr being small.
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Deletes only a rule that matches this name, TCP and this port; if none exists netsh
        /// reports an error, which is ignored.
        /// </summary>
        private static void DeleteFirewallInRuleToAllowPort(string portNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName = ruleName + "In" + portNmae;

                #region 命令行格式 
                //netsh advfirewall firewall delete rule name=“foo TCP Port 12321"  protocol=TCP localport=12321 
                //netsh advfirewall firewall delete rule name="foo UDP Port 12321"   protocol=UDP localport=12321 
                //netsh advfirewall firewall delete rule name="foo TCP+UDP Port 12321" protocol=TCP localport=12321 
                //netsh advfirewall firewall delete rule name="foo TCP+UDP Port 12321"  protocol=UDP localport=12321 
                #endregion

                string cmd = "advfirewall firewall delete rule name=" + QuoteArg(ruleName) + " protocol=TCP localport=" + QuoteArg(portNmae);
                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary> 
        /// 构建防火墙规则  到出  端口 
        /// </summary> 
        /// <param name="portName">端口</param> 
        /// <param name="ruleName">自定名</param> 
        private static void BulidFirewallOutRuleToAllowPort(string portNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName = ruleName + "Out" + portNmae;

                #region 命令行格式 
                //netsh advfirewall firewall add rule name=“foo TCP Port 12321" dir=out action=allow protocol=TCP localport=12321 
                //netsh advfirewall firewall add rule name="foo UDP Port 12321" dir=out action=allow protocol=UDP localport=12321 
                //netsh advfirewall firewall add rule name="foo TCP+UDP Port 12321" dir=out action=allow protocol=TCP localport=12321 
                //netsh advfirewall firewall add rule name="foo TCP+UDP Port 12321" dir=out action=allow protocol=UDP localport=12321 
                #endregion

                string cmd = "advfirewall firewall add rule name=" + QuoteArg(ruleName) + " dir=out action=allow protocol=TCP localport=" + QuoteArg(portNmae);
                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The name must match the one built by BulidFirewallOutRuleToAllowPort.
        /// </summary>
        private static void DeleteFirewallOutRuleToAllowPort(string portNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName = ruleName + "Out" + portNmae;

                #region 命令行格式 
                //netsh advfirewall firewall delete rule name=“foo TCP Port 12321"  protocol=TCP localport=12321 
                //netsh advfirewall firewall delete rule name="foo UDP Port 12321"   protocol=UDP localport=12321 
                #endregion

                string cmd = "advfirewall firewall delete rule name=" + QuoteArg(ruleName) + " protocol=TCP localport=" + QuoteArg(portNmae);
                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary> 
        /// 构建防火墙规则  进入  Exe应用程序 
        /// </summary> 
        /// <param name="exeName">Exe应用程序名字,通常是绝对路径</param> 
        /// <param name="ruleName">自定名</param> 
        private static void BulidFirewallRuleInToAllowExe(string exeNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName += "In";

                #region 命令行格式 
                //netsh advfirewall firewall add rule name=yourexename dir=in action=allow program=c:\visualmrk\yourexename.exe   允许exe应用通过防火墙传入 
                //netsh advfirewall firewall add rule name=yourexename dir=out action=allow program=c:\visualmrk\yourexename.exe    允许exe应用通过防火墙传出 
                #endregion

                string cmd = "advfirewall firewall add rule name=" + QuoteArg(ruleName) + " dir=in action=allow program=" + QuoteArg(exeNmae);
                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary> 
        /// 构建防火墙规则  出去  Exe应用程序 
        /// </summary> 
        /// <param name="portName">端口</param> 
        /// <param name="ruleName">自定名</param> 
        private static void BulidFirewallRuleOutToAllowExe(string exeNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName += "Out";

                #region 命令行格式 
                //netsh advfirewall firewall add rule name=yourexename dir=in action=allow program=c:\visualmrk\yourexename.exe   允许exe应用通过防火墙传入 
                //netsh advfirewall firewall add rule name=yourexename dir=out action=allow program=c:\visualmrk\yourexename.exe    允许exe应用通过防火墙传出 
                #endregion

                string cmd = "advfirewall firewall add rule name=" + QuoteArg(ruleName) + " dir=out action=allow program=" + QuoteArg(exeNmae);

                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary> 
        /// 删除防火墙规则  进入  Exe应用程序 
        /// </summary> 
        /// <param name="exeName">Exe应用程序名字,通常是绝对路径</param> 
        /// <param name="ruleName">自定名</param> 
        private static void DeleteFirewallInRuleToAllowExe(string exeNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName += "In";

                #region 命令行格式 
                //netsh advfirewall firewall delete rule name=yourexename program=c:\visualmrk\yourexename.exe 
                #endregion

                string cmd = "advfirewall firewall delete rule name=" + QuoteArg(ruleName) + " program=" + QuoteArg(exeNmae);

                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary> 
        /// 删除防火墙规则  出去  Exe应用程序 
        /// </summary> 
        /// <param name="portName">端口</param> 
        /// <param name="ruleName">自定名</param> 
        private static void DeleteFirewallOutRuleToAllowExe(string exeNmae, string ruleName)
        {
            try
            {
                //防火墙规则的名字3种，1入/2出/3入出端口名ocTransport 
                ruleName += "Out";

                #region 命令行格式 
                //netsh advfirewall firewall delete rule name=yourexename program=c:\visualmrk\yourexename.exe 
                #endregion

                string cmd = "advfirewall firewall delete rule name=" + QuoteArg(ruleName) + " program=" + QuoteArg(exeNmae);

                //4.执行防火墙命令 
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string str1 = p.StandardOutput.ReadToEnd();
                string str2 = p.StandardError.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception)
            {
            }
        }



        /// <summary> 
        ///  构建防火墙 对某个应用程序的监听，  既可以进入也可以出去 
        /// </summary> 
        /// <param name="exeName">应用程序名字</param> 
        /// <param name="ruleName">防火墙规则命名</param> 
        public static void BulidFirewallRuleToExe(string exeName, string ruleName)
        {
            //先删除，在添加 
            DeleteFirewallInRuleToAllowExe(exeName, ruleName);
            // Existing rules are deleted first so repeated calls do not pile up rules with the
            // same name.
            DeleteFirewallOutRuleToAllowExe(exeName, ruleName);

            //添加 进入 和出去 
            BulidFirewallRuleInToAllowExe(exeName, ruleName);
            // Each step runs netsh on its own and ignores errors, so one failed add does not stop
            // the other.
            BulidFirewallRuleOutToAllowExe(exeName, ruleName);
        }

        /// <summary> 
        /// 构建防火墙  对端口的监听 ，  既可以进入也可以出去 
        /// </summary> 
        /// <param name="portNmae">端口</param> 
        /// <param name="ruleName">防火墙规则命名</param> 
        public static void BulidFirewallRuleToAllowPort(string portNmae, string ruleName)
        {
            //先删除，在添加 
            DeleteFirewallInRuleToAllowPort(portNmae, ruleName);
            // Delete before add, as for programs, keeps one rule for each direction.
            DeleteFirewallOutRuleToAllowPort(portNmae, ruleName);

            //添加 进入 和出去 
            BulidFirewallInRuleToAllowPort(portNmae, ruleName);
            // portNmae is passed to netsh as given, so it may also be a range or list that netsh
            // accepts.
            BulidFirewallOutRuleToAllowPort(portNmae, ruleName);
        }
    }
}
