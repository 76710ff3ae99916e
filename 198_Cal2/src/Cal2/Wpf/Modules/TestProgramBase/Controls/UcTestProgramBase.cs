/*
 * Empty UserControl subclass with only a parameterless constructor; it adds no members of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    public class UcTestProgramBase : UserControl
    {
        #region Constructor
        public UcTestProgramBase()
        {
        }
        #endregion
    }
}
