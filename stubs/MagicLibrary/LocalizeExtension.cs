// Stand-in for MagicLibrary's Localize markup extension: {Localize KEY} shows the application
// resource of that key (the language dictionaries hold the texts under upper-case keys) and
// follows it when the language dictionary is replaced.
using System;
using System.Windows;
using System.Windows.Markup;

namespace MagicLibrary
{
    /// <summary>
    /// The localized text of a key.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class LocalizeExtension : MarkupExtension
    {
        public LocalizeExtension()
        {
        }

        public LocalizeExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Key))
                return string.Empty;
            return new DynamicResourceExtension(Key.ToUpperInvariant()).ProvideValue(serviceProvider);
        }
    }
}
