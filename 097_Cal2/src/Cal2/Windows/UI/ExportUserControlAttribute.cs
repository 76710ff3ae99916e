// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.ComponentModel.Composition;

namespace Cal2.Windows.UI
{
    /// <summary>
    /// Exports a user control through MEF under a key, for IUserControlLocator.TryLocate; one
    /// shared instance unless the class is marked [PartCreationPolicy(CreationPolicy.NonShared)].
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportUserControlAttribute : ExportAttribute
    {
        /// <summary>
        /// The MEF contract that all exported user controls share.
        /// </summary>
        public const string ContractName = "Cal2.Windows.UI.UserControl";

        public ExportUserControlAttribute(string key)
            : base(ContractName, typeof(object))
        {
            Key = key;
        }

        /// <summary>
        /// The key the user control is located by.
        /// </summary>
        public string Key { get; private set; }
    }
}
