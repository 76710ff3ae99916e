/*
 * Serves as the base for classes that each wrap one imported script module. The constructor gets
 * the shared engine from ScriptEngineProvider, starts it if needed, and imports the module while
 * holding that engine's lock. Subclasses then call functions on scriptModule and can use
 * IsContainMember to test for optional ones. CloseScriptContract clears both references before it
 * runs the OnClosingScriptContract hook, so overrides of that hook can no longer reach the module
 * or the engine.
 */
namespace Cal2.Wpf.ModuleBase.Scripts
{

    /// <summary>
    /// 脚本契约
    /// 这里定义好的是脚本导出的接口的一个抽象类
    /// 你必须在脚本中实现的接口包括 dispose, init, D, A_GO, CAL
    /// </summary>
    public abstract class ScriptContract
    {
        #region 成员字段和属性

        /// <summary>
        /// 脚本容器提供者
        /// </summary>
        protected IScriptEngine scriptEngine;

        /// <summary>
        /// 脚本模块
        /// </summary>
        protected dynamic scriptModule;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScriptContract(ScriptEngineType engineType, string moduleType, string moduleName)
        {
            this.scriptEngine = ScriptEngineProvider.GetEngine(engineType);

            if (!this.scriptEngine.IsInitialized)
                this.scriptEngine.InitEngine();

            // 这是你要测试的Python Module
            using (ScriptEngineProvider.AcquireLock(engineType))
            {
                this.scriptModule = this.scriptEngine.ImportModule(moduleType, moduleName);
            }
        }

        /// <summary>
        /// 这个脚本是否包含函数调用特定对象
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        protected virtual bool IsContainMember(string memberName)
        {
            return this.scriptEngine.IsContainMember(this.scriptModule, memberName);
        }

        public void CloseScriptContract()
        {
            scriptEngine = null;
            scriptModule = null;
            OnClosingScriptContract();
        }

        public virtual void OnClosingScriptContract()
        {

        }
    }
}
