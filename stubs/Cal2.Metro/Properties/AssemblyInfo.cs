// Stand-in for the Cal2.Metro library (a MahApps.Metro-style window and control set): assembly
// attributes, so that WPF finds the default control templates in Themes/Generic.xaml.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
