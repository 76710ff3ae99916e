/*
 * Hands out one shared engine per script type, along with the matching lock object. GetEngine
 * creates and caches the engine on the UI thread, and goes through the WPF dispatcher whenever the
 * calling thread is not named ACAL_UI_THREAD, so the cache dictionary is only touched there.
 * AcquireLock returns a new GIL holder each time. Only Python is handled; every other type gets
 * null from both methods.
 */
namespace Cal2.Wpf.ModuleBase.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;

    using ExposedObject;

    /// <summary>
    /// 脚本容器提供者(基础类)
    /// 注意这是基础类，所有的引擎类针对接口不会是这个
    /// 这是一个单例模式系统将维护一个脚本运行时环境
    /// 因为脚本存在不能重用的可能性
    /// </summary>
    public class ScriptEngineProvider
    {
        /// <summary>
        /// Provider of script engines.
        /// </summary>
        static Dictionary<ScriptEngineType, IScriptEngine> loadedEngines = new Dictionary<ScriptEngineType, IScriptEngine>();

        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <param name="type">The type.</param>
        public static IScriptEngine GetEngine(ScriptEngineType type)
        {
            // 定义委托
            Func<IScriptEngine> callee = () =>
            {
                if (type == ScriptEngineType.Python)
                {
                    if (!loadedEngines.ContainsKey(type))
                    {
                        PythonScriptEngine python = new PythonScriptEngine();
                        loadedEngines.Add(type, python);
                    }
                    return loadedEngines[type];
                }
                else
                {
                    // 不支持的脚本不予解析.
                    return null;
                }
            };

            // A thread counts as the UI thread only by its name. An unnamed thread, or one with
            // any other name, goes through Dispatcher.Invoke, which waits for the result.
            if (string.IsNullOrWhiteSpace(Thread.CurrentThread.Name) || !Thread.CurrentThread.Name.Equals("ACAL_UI_THREAD"))
            {
                // 调度器跳转到UI线程....
                return Application.Current.Dispatcher.Invoke(callee, new object[0]) as IScriptEngine;
            }
            else
            {
                // UI线程直接调用
                return callee();
            }
        }

        /// <summary>
        /// 获取某种脚本引擎的线程独站排重的锁，为了在这个对象上挂载一个脚本执行锁保证
        /// 脚本执行的状态不会被冲击
        /// </summary>
        /// <param name="type">脚本类型</param>
        public static IScriptEngineGIL AcquireLock(ScriptEngineType type)
        {
            if (type == ScriptEngineType.Python)
            {
                return new PythonScriptGIL();
            }
            else
            {
                // A using block over this null result skips Dispose, so callers do not crash but
                // hold no lock.
                return null;
            }
        }
    }
}
