/*
 * A shared base that temperature-field test program views derive from. It adds no members to
 * UcTestProgramBase.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TempFieldTestProgram
{
    /// <summary>
    /// 环境试验设备检定测试程序
    /// </summary>
    public class UcTempFieldTestProgramBase : Cal2.Wpf.Modules.TestProgramBase.Controls.UcTestProgramBase
    {
        public UcTempFieldTestProgramBase()
        {
        }
    }
}
