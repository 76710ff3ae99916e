/*
 * Holds up to three face engine objects, one per slot for the main, second and third camera. Each
 * slot is created lazily by its getter or by PreloadEngine and kept until Shutdown disposes and
 * clears it. Engines are built by reflection: the folder of the executing assembly is searched for
 * Cal2.dll, and the first concrete class implementing IFaceEngine is instantiated. A creation that
 * finds nothing leaves the slot null, so the getter returns null and tries again on its next call.
 * The remaining methods read registry values to report the OS build, the .NET Framework release
 * and whether the VC++ runtime is present.
 */
using Cal2.Device.Interfaces.Others;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Cal2.Wpf.Business.FaceRecognition
{
    /// <summary>
    /// 统一管理 FaceRecognition 实例，避免重复加载
    /// </summary>
    public static class FaceRecognitionHelper
    {
        /// <summary>
        /// Typed as object because the instance comes from reflection; each slot receives its own
        /// CreateNewInstance result.
        /// </summary>
        private static object _cachedMainEngine;
        private static object _cachedSecondEngine;
        private static object _cachedThirdEngine;

        /// <summary>
        /// 预加载缓存实例（在用户登录后调用）
        /// </summary>
        public static void PreloadEngine()
        {
            // 预加载第一个引擎
            if (_cachedMainEngine == null)
            {
                // Only empty slots are filled, so calling this again, or after a getter has run,
                // creates nothing new.
                _cachedMainEngine = CreateNewInstance();
            }

            // 预加载第二个引擎
            if (_cachedSecondEngine == null)
            {
                _cachedSecondEngine = CreateNewInstance();
            }

            // 预加载第三个引擎
            if (_cachedThirdEngine == null)
            {
                _cachedThirdEngine = CreateNewInstance();
            }
        }

        /// <summary>
        /// 获取缓存引擎实例（用于后续模块）
        /// </summary>
        public static IFaceEngine GetMainInstance()
        {
            if (_cachedMainEngine == null)
            {
                _cachedMainEngine = CreateNewInstance();
            }

            // CreateNewInstance returns either an IFaceEngine implementation or null, so this cast
            // yields null only when creation found nothing.
            if (_cachedMainEngine is IFaceEngine typedEngine)
            {
                return typedEngine;
            }

            return null;
        }

        /// <summary>
        /// 获取第二个引擎实例（第二摄像头）
        /// </summary>
        public static IFaceEngine GetSecondInstance()
        {
            if (_cachedSecondEngine == null)
            {
                _cachedSecondEngine = CreateNewInstance();
            }

            if (_cachedSecondEngine is IFaceEngine typedEngine)
            {
                return typedEngine;
            }

            return null;
        }

        /// <summary>
        /// 获取第三个引擎实例（第三摄像头）
        /// </summary>
        public static IFaceEngine GetThirdInstance()
        {
            if (_cachedThirdEngine == null)
            {
                _cachedThirdEngine = CreateNewInstance();
            }

            if (_cachedThirdEngine is IFaceEngine typedEngine)
            {
                return typedEngine;
            }

            return null;
        }

        /// <summary>
        /// 卸载引擎实例（在软件关闭时调用）
        /// </summary>
        public static void Shutdown()
        {
            // 释放第一个引擎
            if (_cachedMainEngine is IDisposable disposableEngine)
            {
                // Engines are disposed only if they implement IDisposable. The fields are nulled
                // afterwards so that a later getter builds a fresh engine instead of returning a
                // disposed one.
                disposableEngine.Dispose();
            }

            // 释放第二个引擎
            if (_cachedSecondEngine is IDisposable disposableSecondEngine)
            {
                disposableSecondEngine.Dispose();
            }

            // 释放第三个引擎
            if (_cachedThirdEngine is IDisposable disposableThirdEngine)
            {
                disposableThirdEngine.Dispose();
            }

            _cachedMainEngine = null;
            _cachedSecondEngine = null;
            _cachedThirdEngine = null;
        }

        /// <summary>
        /// 创建新的引擎实例
        /// </summary>
        private static object CreateNewInstance()
        {
            // The search uses this assembly's own location, so Cal2.dll must sit in the same
            // folder as the business assembly.
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            var allDllFiles = Directory.GetFiles(Path.GetDirectoryName(assemblyLocation));
            foreach (var path in allDllFiles)
            {
                // Equals here is an ordinal, case-sensitive comparison on the file name, so the
                // name must match exactly.
                if (Path.GetFileName(path).Equals("Cal2.dll"))
                {
                    // 在该程序集中查找实现 IFaceEngine 的类型
                    var assembly = Assembly.LoadFrom(path);
                    var interfaceType = typeof(IFaceEngine);
                    // Any exception from LoadFrom or GetTypes is not caught here and reaches the
                    // caller of the getter or PreloadEngine.
                    var instanceType = assembly.GetTypes().FirstOrDefault(t =>
                        interfaceType.IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);

                    if (instanceType != default(Type))
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // found type.
                        return Activator.CreateInstance(instanceType);
                    }
                }
            }

            // Null is returned when there is no Cal2.dll or it holds no implementing class.
            return null;
        }

        /// <summary>
        /// 检测当前操作系统是否为 Windows 7 SP1
        /// </summary>
        public static bool IsWindows7SP1OrLater()
        {
            try
            {
                // A missing key, a missing or non-numeric CurrentBuildNumber, or any exception all
                // yield false.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key == null)
                {
                    return false;
                }

                try
                {
                    string buildStr = key.GetValue("CurrentBuildNumber") as string;
                    if (string.IsNullOrEmpty(buildStr))
                    {
                        return false;
                    }

                    if (!int.TryParse(buildStr, out int build))
                    {
                        return false;
                    }

                    // Windows 7 SP1: Build >= 7601
                    return build >= 7601;
                }
                finally
                {
                    // The key is closed in finally so its handle is released on every return path.
                    key.Close();
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// 检测 .NET Framework 4.6.1 是否已安装
        /// </summary>
        public static bool Is461Installed()
        {
            try
            {
                // .NET Framework 4.6.1 版本号: 394254
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full");

                if (key == null)
                {
                    return false;
                }

                try
                {
                    // A missing Release value returns false; a value that Convert.ToInt32 cannot
                    // handle throws, and the catch below also returns false.
                    object releaseObj = key.GetValue("Release");
                    if (releaseObj == null)
                    {
                        return false;
                    }

                    int releaseKey = Convert.ToInt32(releaseObj);

                    // 版本号 >= 394254 表示已安装 .NET 4.6.1 或更高版本
                    if (releaseKey >= 394254)
                    {
                        return true;
                    }

                    return false;
                }
                finally
                {
                    key.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsVCRedist2015To2022Installed()
        {
            bool x64Installed = CheckVCRedistInstalled(is64Bit: true);
            bool x86Installed = CheckVCRedistInstalled(is64Bit: false);
            // Non-short-circuit OR means both architectures are always checked; either one being
            // present is enough.
            return x64Installed | x86Installed;
        }

        private static bool CheckVCRedistInstalled(bool is64Bit)
        {
            // The two paths differ only in the final architecture segment.
            string regPath = is64Bit
                ? @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64"
                : @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x86";

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (key != null)
                    {
                        object installed = key.GetValue("Installed");
                        object major = key.GetValue("Major");

                        // Installed must equal 1, and a missing Major counts as 0 and so fails the
                        // >= 14 test. For example, Installed=1 with Major=14 gives true, while
                        // Installed=0 gives false regardless of Major.
                        if (installed != null && Convert.ToInt32(installed) == 1)
                        {
                            // Major >= 14 确认是 VS2015-2022 版本（2015=14, 2017=14.1, 2019=14.2, 2022=14.3）
                            int majorVersion = Convert.ToInt32(major ?? 0);
                            return majorVersion >= 14;
                        }
                    }
                }
            }
            catch (Exception) { }

            return false;
        }
    }
}
