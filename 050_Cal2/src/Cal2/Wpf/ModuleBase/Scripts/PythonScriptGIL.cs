/*
 * Holds the Python GIL for the life of one instance. The constructor blocks in Py.GIL() until it
 * acquires the GIL, and Dispose releases it, so use an instance in a using block.
 */
namespace Cal2.Wpf.ModuleBase.Scripts
{
    using Python.Runtime;
    using System;

    /// <summary>
    /// python脚本模式的线程排重机制
    /// </summary>
    public class PythonScriptGIL : IScriptEngineGIL
    {
        #region 定义变量

        private Py.GILState gilState;

        #endregion

        public PythonScriptGIL()
        {
            gilState = Py.GIL();
        }

        public void Dispose()
        {
            gilState.Dispose();
        }
    }
}
