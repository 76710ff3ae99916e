/*
 * Lists three script language values, numbered from zero by default.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.XDeviceEngine.Core
{
    /// <summary>
    /// 腳本語言類型
    /// </summary>
    public enum ScriptLanguage
    {
        JScript,

        VBscript,

        JavaScript
    }
}
