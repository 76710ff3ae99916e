// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Windows.Markup;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;

namespace Cal2.Windows.Mvvm
{
    /// <summary>
    /// Gives a view its view model from XAML: DataContext="{mvvm:ViewModelLocator Key}" sets the
    /// view model exported with [ExportViewModel("Key")], located through IViewModelLocator, so
    /// the view has it as soon as InitializeComponent returns. Null when nothing is exported
    /// under the key.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class ViewModelLocatorExtension : MarkupExtension
    {
        public ViewModelLocatorExtension()
        {
        }

        public ViewModelLocatorExtension(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The key the view model is exported under.
        /// </summary>
        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            object viewModel;
            return ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(Key, out viewModel) ? viewModel : null;
        }
    }
}
