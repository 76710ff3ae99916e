/*
 * Hosts an embedded Python runtime through Python.NET for the application's scripts.
 * InstallEnvironment unzips the bundled runtime from the SysTools folder into the deploy path.
 * InitEngine points the process environment at that folder, starts the interpreter and then
 * releases the GIL, so every later Python call must run while the caller holds
 * ScriptEngineProvider.AcquireLock. ImportModule appends each distinct search folder to sys.path
 * once, tracked in appendedSysPaths, and imports the module by its file name. CloseEngine retakes
 * the thread state saved by InitEngine before it shuts the interpreter down.
 */
namespace Cal2.Wpf.ModuleBase.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Python.Runtime;
    using System.IO;
    using System.Windows.Controls;
    using Cal2.Util;

    /// <summary>
    /// 封装了acal使用的python脚本执行环境
    /// </summary>
    public class PythonScriptEngine : IScriptEngine
    {
        #region 成员字段集

        private IntPtr threadPtr = IntPtr.Zero;

        private IntPtr gilState = IntPtr.Zero;

        #endregion

        #region 需要的一些字段

        /// <summary>
        /// python环境的版本
        /// </summary>
        private static string _TargetPythonVersion = "Python37";

        /// <summary>
        /// 获取 python环境的版本
        /// </summary>
        public static string TargetPythonVersion
        {
            get { return PythonScriptEngine._TargetPythonVersion; }
        }

        /// <summary>
        /// python脚本引擎的环境
        /// </summary>
        private string PythonEnvironmentZipFile
        {
            get
            {
                // Resolves to <SysToolsPath>/Python37.zip, the archive that InstallEnvironment
                // extracts.
                return Path.Combine(Cal2FileSystem.Instance.SysToolsPath, string.Format("{0}.zip", PythonScriptEngine.TargetPythonVersion));
            }
        }

        /// <summary>
        /// 脚本引擎的安装路径
        /// </summary>
        public string TargetPythonEnvironmentPath
        {
            get
            {
                // For example <EnvironmentDepolyPath>/Python/Python37; InitEngine refuses to start
                // unless this folder exists.
                return Path.Combine(Cal2FileSystem.Instance.EnvironmentDepolyPath, "Python", TargetPythonVersion);
            }
        }

        /// <summary>
        /// 脚本引擎的入口程序路径
        /// </summary>
        private string TargetPythonEntryProgram
        {
            get
            {
                return Path.Combine(TargetPythonEnvironmentPath, "Python.exe");
            }
        }

        #endregion

        internal PythonScriptEngine()
        {
        }

        /// <summary>
        /// 获取 当前容器是否已经被创建
        /// </summary>
        public bool IsInitialized
        {
            // Reads static Python.NET state, so it reports whether the interpreter is running in
            // the process, not whether this instance started it.
            get { return PythonEngine.IsInitialized; }
        }

        /// <summary>
        /// 初始化当前环境
        /// </summary>
        public void InitEngine()
        {
            // Once the interpreter is running, later calls do nothing, so both InstallEnvironment
            // and the ScriptContract constructor can call this.
            if (!PythonEngine.IsInitialized)
            {
                if (!Directory.Exists(TargetPythonEnvironmentPath))
                {
                    throw new ArgumentException("Please install acal python eninge firstly.");
                }

                /**
                 * PATH和PYTHONHOME环境变量告诉Python在哪里进行查找；
                 * sys.argv变量告诉Python关于它将要运行的脚本的一些信息。
                 */
                WindowHelper.SetProcessEnvironmentVariable(TargetPythonEnvironmentPath);
                // Must come after the environment variables are set, because the interpreter reads
                // them while it starts.
                PythonEngine.Initialize();

                // Releases the GIL held by the initializing thread and keeps that thread's state
                // in threadPtr for CloseEngine. From here on, every Python call must run inside a
                // Py.GIL scope, such as the one AcquireLock returns.
                threadPtr = PythonEngine.BeginAllowThreads();
            }
        }

        /// <summary>
        /// Holds the paths this instance has already added to sys.path. The provider keeps a single
        /// Python engine, so this stops a folder from being appended twice across calls.
        /// </summary>
        private List<string> appendedSysPaths = new List<string>();

        /// <summary>
        /// 导入一个脚本模块.
        /// </summary>
        /// <param name="moduleType">只用于定义匹配的搜索路径.
        /// 注：固有类型是在plugin/scripts下面的，在开发middleware的时候，要注意添加到环境变量sys.path中.</param>
        /// <param name="moduleName">脚本模块的搭配名称</param>
        /// <returns>返回导入的模块</returns>
        public dynamic ImportModule(string moduleType, string moduleName)
        {
            // The module is imported by its file name without the extension; for example,
            // moduleName "meter.py" gives "meter".
            string strPythonModuleName = Path.GetFileNameWithoutExtension(moduleName);
            
            // 设定那些导入的路径
            // 先搜索境内
            if (moduleType.Equals("Devices"))
            {
                // 找到境内搜索路径
                string deviceScriptPath = Cal2FileSystem.Instance.GetDeviceScriptCachePath();

                // The shared folder for "Devices", or for "UserPlugin" below, is appended before
                // the per-module path, so Python searches it earlier. The moduleType match is
                // exact and case-sensitive.
                if (!appendedSysPaths.Contains(deviceScriptPath))
                {
                    AppendSysPath(deviceScriptPath);
                }
            }

            // 用户插件环境下的搜索路径
            if (moduleType.Equals("UserPlugin"))
            {
                string userPluginScriptPath = Cal2FileSystem.Instance.GetUserPluginScriptCachePath();

                if (!appendedSysPaths.Contains(userPluginScriptPath))
                {
                    AppendSysPath(userPluginScriptPath);
                }
            }
            
            // 定义正常的搜索路径
            string moduleScriptPath = Path.Combine(Cal2FileSystem.Instance.GetUserScriptCachePath(), moduleType, moduleName);
            // Trace for moduleType "Devices" and moduleName "meter.py": the device cache folder is
            // added first, then <user script cache>/Devices/meter.py, and then "meter" is
            // imported.
            if (!appendedSysPaths.Contains(moduleScriptPath))
            {
                AppendSysPath(moduleScriptPath);
            }

            // The caller must hold the GIL. Python caches imported modules, so a second call with
            // the same name returns the module that is already loaded.
            return Py.Import(strPythonModuleName);
        }

        /// <summary>
        /// 将路径添加到sys.path中并记录
        /// </summary>
        /// <param name="path">搜索路径</param>
        private void AppendSysPath(string path)
        {
            dynamic sys = Py.Import("sys");
            sys.path.append(new PyString(path));
            // The path is recorded only after the append succeeds, so if the append throws, the
            // path can still be added on a later call.
            appendedSysPaths.Add(path);
        }

        /// <summary>
        /// 开启一个后台任务，用于测试脚本
        /// </summary>
        /// <param name="type">脚本类型</param>
        /// <param name="name">脚本名称</param>
        /// <param name="txtOutput">文本输出</param>
        public void TestModule(string type, string name, TextBox txtOutput)
        {
            // 蛋疼的py不支持多线程(逻辑上是处理多线程，但是他解决问题的方式，是让你用C或者C++写代码，思考...)
            using (ScriptEngineProvider.AcquireLock(ScriptEngineType.Python))
            {
                // Both the import and the test() call stay inside the lock, because InitEngine
                // released the GIL.
                dynamic adScript = ImportModule(type, name);

                // 注入输出对象acalout
                TestScriptOutput output = new TestScriptOutput(txtOutput);
                // Gives the script a module-level acalout attribute, through which it can call
                // TestScriptOutput.append.
                adScript.acalout = output;
                adScript.test();

                // 测试完成以后，清空数据，防止冲击脚本运行接口
                output.Dispose();
            }
        }
        
        /// <summary>
        /// 执行代码
        /// </summary>
        /// <param name="code">代码文本</param>
        public void RunCode(string code)
        {
            // Runs the code in the interpreter's __main__ module and takes no lock itself, so the
            // caller must already hold the GIL.
            PythonEngine.RunSimpleString(code);
        }

        /// <summary>
        /// 这个脚本是否包含函数调用特定对象
        /// </summary>
        /// <param name="scriptObject">script对象</param>
        /// <param name="memberName">成员名称</param>
        public bool IsContainMember(dynamic scriptObject, string memberName)
        {
            // A null module counts as having no members. Otherwise the member names are scanned
            // one by one with an exact, case-sensitive match.
            if (scriptObject == null) return false;

            IEnumerable<string> memberNames = scriptObject.GetDynamicMemberNames();
            foreach (string name in memberNames)
            {
                if (memberName.Equals(name))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 关闭引擎
        /// </summary>
        public void CloseEngine()
        {
            // Order matters: EndAllowThreads restores the thread state saved by InitEngine and
            // retakes the GIL, which Shutdown needs.
            PythonEngine.EndAllowThreads(threadPtr);
            PythonEngine.Shutdown();
        }

        /// <summary>
        /// 当前环境是否存在
        /// </summary>
        public bool CheckEnvironment()
        {
            // Checks only that Python.exe exists in the install folder; it does not check whether
            // the engine is initialized.
            return System.IO.File.Exists(TargetPythonEntryProgram);
        }

        public bool InstallEnvironment()
        {
            // 解压缩放置于SysTools下的python
            ZipHelper zip = new ZipHelper();
            if (Directory.Exists(TargetPythonEnvironmentPath) == false)
                Directory.CreateDirectory(TargetPythonEnvironmentPath);

            zip.UnZip(PythonEnvironmentZipFile, TargetPythonEnvironmentPath, "", true);

            // 要在安装成功以后再尝试初始化执行环境
            this.InitEngine();

            // No path returns false, so a failed install can only show up as an exception.
            return true;
        }
    }
}
