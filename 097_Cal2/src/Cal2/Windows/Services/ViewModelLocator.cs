// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System.ComponentModel.Composition;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Windows.Services
{
    /// <summary>
    /// Finds view models exported with [ExportViewModel]; MEF creates them, so a shared view
    /// model is the same instance each time and a NonShared one is new each time.
    /// </summary>
    [Export(typeof(IViewModelLocator))]
    public class ViewModelLocator : IViewModelLocator
    {
        public bool TryLocate(string key, out object returnValue)
        {
            returnValue = ServiceLocator.Instance.Locate(ExportViewModelAttribute.ContractName, key);
            return returnValue != null;
        }
    }
}
