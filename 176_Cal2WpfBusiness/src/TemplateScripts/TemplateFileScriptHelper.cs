using System.IO;
using Cal2.SpreadSheet.Interfaces;
using Cal2.Wpf.ModuleBase.Scripts;
using Python.Runtime;

namespace Cal2.Wpf.Business.TemplateScripts
{
    /// <summary>
    /// Runs the script of a certificate template at the points where data is written. The script
    /// is the Python file beside the template, of the same name (template.xls -> template.py); it
    /// defines a function per invoke point (BeforeWritingData, AfterWritingData) that takes the
    /// workbook. A template without a script file has nothing to run.
    /// </summary>
    public class TemplateFileScriptHelper
    {
        private readonly IExcelBuilder _Workbook;
        private readonly string _ScriptCode;

        /// <summary>
        /// Reads the script of the template the workbook was opened from.
        /// </summary>
        public TemplateFileScriptHelper(IExcelBuilder workbook)
        {
            _Workbook = workbook;
            string templatePath = workbook == null ? null : workbook.WorkbookFilePath;
            if (!string.IsNullOrEmpty(templatePath))
            {
                string scriptPath = Path.ChangeExtension(templatePath, ".py");
                if (File.Exists(scriptPath))
                {
                    _ScriptCode = File.ReadAllText(scriptPath);
                }
            }
        }

        /// <summary>
        /// Whether the template has a script.
        /// </summary>
        public bool HasScript
        {
            get { return !string.IsNullOrWhiteSpace(_ScriptCode); }
        }

        /// <summary>
        /// Runs the script's function for the point on the workbook the helper was made for.
        /// </summary>
        public void ExecuteScript(ScriptInvokePoint invokePoint)
        {
            ExecuteScript(_Workbook, invokePoint);
        }

        /// <summary>
        /// Runs the script's function for the point on the given workbook; nothing when the
        /// template has no script or the script has no function for the point.
        /// </summary>
        public void ExecuteScript(IExcelBuilder workbook, ScriptInvokePoint invokePoint)
        {
            if (!HasScript || invokePoint == ScriptInvokePoint.None)
            {
                return;
            }

            ScriptEngineProvider.GetEngine(ScriptEngineType.Python).InitEngine();
            using (ScriptEngineProvider.AcquireLock(ScriptEngineType.Python))
            using (PyModule scope = Py.CreateScope())
            {
                scope.Exec(_ScriptCode);
                string functionName = invokePoint.ToString();
                if (scope.Contains(functionName))
                {
                    scope.Get(functionName).Invoke(workbook.ToPython());
                }
            }
        }
    }
}
