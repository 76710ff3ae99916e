/*
 * Looks up icon resources by key in Icons.xaml from the Cal2.Metro.Resources assembly, which is
 * merged once into a shared, never-shown ContentControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.ModuleBase
{
  public class IconProvider
  {
      private static ContentControl iconHost;

      static IconProvider()
      {
          iconHost = new ContentControl();
          iconHost.Resources.MergedDictionaries.Add(new ResourceDictionary() {Source =  new Uri("pack://application:,,,/Cal2.Metro.Resources;component/Icons.xaml") }); 
      }

      public static  object  GetIcon(string key)
      {
         // TryFindResource returns null for an unknown key instead of throwing.
         return  iconHost.TryFindResource(key);
      }
  }
}
