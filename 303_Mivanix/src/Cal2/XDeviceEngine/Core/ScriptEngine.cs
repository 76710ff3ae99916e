using System;
using Jint;

namespace Cal2.XDeviceEngine.Core
{
    /// <summary>
    /// Runs the JavaScript (JScript) functions of script methods: the script code is loaded, then
    /// its entry method is called with the given arguments. A run that goes on longer than
    /// ten seconds raises RunTimeout, a script that fails raises RunError; the exception then goes on
    /// to the caller.
    /// </summary>
    public class ScriptEngine
    {
        public event RunTimeoutHandler RunTimeout;

        public event RunErrorHandler RunError;

        /// <summary>
        /// The longest a run may take, in milliseconds.
        /// </summary>
        private const int TimeoutMilliseconds = 10000;

        public object Run(string entryMethod, object[] parameters, string scriptCode)
        {
            try
            {
                Engine engine = new Engine(options => options.TimeoutInterval(TimeSpan.FromMilliseconds(TimeoutMilliseconds)));
                engine.Execute(scriptCode ?? string.Empty);
                return engine.Invoke(entryMethod, parameters ?? new object[0]).ToObject();
            }
            catch (TimeoutException)
            {
                RunTimeout?.Invoke();
                throw;
            }
            catch (Exception)
            {
                RunError?.Invoke();
                throw;
            }
        }
    }
}
