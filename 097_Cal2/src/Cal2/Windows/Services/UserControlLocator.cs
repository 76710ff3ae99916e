// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System.ComponentModel.Composition;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;

namespace Cal2.Windows.Services
{
    /// <summary>
    /// Finds user controls exported with [ExportUserControl]; MEF creates them, so a NonShared
    /// control is new each time.
    /// </summary>
    [Export(typeof(IUserControlLocator))]
    public class UserControlLocator : IUserControlLocator
    {
        public bool TryLocate(string key, out object returnValue)
        {
            returnValue = ServiceLocator.Instance.Locate(ExportUserControlAttribute.ContractName, key);
            return returnValue != null;
        }
    }
}
