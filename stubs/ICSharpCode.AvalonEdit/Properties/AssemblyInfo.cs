// Stand-in for ICSharpCode.AvalonEdit (the WPF text editor): the editor's default template is in
// Themes/Generic.xaml; the XAML namespace it is known by.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
