// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.ComponentModel.Composition;

namespace Cal2.Windows.Mvvm
{
    /// <summary>
    /// Exports a view model through MEF under a key, for IViewModelLocator.TryLocate. MEF's
    /// rules apply: one shared instance unless the class is marked
    /// [PartCreationPolicy(CreationPolicy.NonShared)], and [Import] members are filled after the
    /// constructor has run.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportViewModelAttribute : ExportAttribute
    {
        /// <summary>
        /// The MEF contract that all exported view models share.
        /// </summary>
        public const string ContractName = "Cal2.Windows.Mvvm.ViewModel";

        public ExportViewModelAttribute(string key)
            : base(ContractName, typeof(object))
        {
            Key = key;
        }

        /// <summary>
        /// The key the view model is located by.
        /// </summary>
        public string Key { get; private set; }
    }
}
