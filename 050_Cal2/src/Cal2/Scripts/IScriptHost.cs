/*
 * Contract for a script host that adds assembly references, loads code from a string or file,
 * reports Error and invokes methods by type and method name.
 */
namespace Cal2.Scripts
{
    public interface IScriptHost
    {
        void AddReference(string assemblyFile);
        bool DebugMode { get; set; }
        bool IsLoaded { get; }
        bool Load(string code);
        bool LoadFile(string file);
        string Error { get; }
        object Invoke(string type, string method, object[] args);
    }
}
