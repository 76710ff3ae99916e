/*
 * Creates a single UserPluginScriptContract the first time ScriptContract is read and returns that
 * same instance on every later read.
 */
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugs.UserPlugsBase.Entities;
using Cal2.UserPlugs.UserPlugsBase.Utils;

namespace Cal2.Wpf.Business.Base.UserPlugin
{
    public partial class UserPluginHelper
    {
        private static UserPluginScriptContract scriptContract;

        public static UserPluginScriptContract ScriptContract {
            get {
                if (scriptContract == null) {
                    scriptContract = new UserPluginScriptContract();
                }
                return scriptContract;
            }
        }
    }
}
