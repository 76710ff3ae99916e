/*
 * Contract for a script engine with an explicit lifecycle: initialize it, import and test modules,
 * run code, query members of script objects, then close it. It can also check and install its
 * environment, and ScriptEngineType offers None or Python.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.ModuleBase.Scripts
{
    public interface IScriptEngine
    {
        bool IsInitialized { get; }
        void InitEngine();
        object ImportModule(string type, string name);
        void TestModule(string type, string name, TextBox output);
        void RunCode(string code);
        bool IsContainMember(object scriptObject, string memberName);
        void CloseEngine();
        bool CheckEnvironment();
        bool InstallEnvironment();
    }

    public enum ScriptEngineType
    {
        None = 0,
        Python = 1
    }
}
