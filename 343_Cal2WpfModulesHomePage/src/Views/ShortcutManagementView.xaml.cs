/*
 * Lets the user reorder shortcuts in the LBoxSort list by dragging. Moving with the left button
 * held over the selected item starts a move drag that carries that item's shortcut. Dropping it on
 * another item swaps the two SortID values, moves the dragged shortcut to the target's position in
 * the view-model's ShortcutList, and saves the list. Both handlers rely on Utils.FindVisualParent
 * to map a hit-test result to the ListBoxItem that contains it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.HomePage.ViewModels;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.HomePage.Views
{
    /// <summary>
    /// 快捷方式管理页
    /// </summary>
    [ExportUIVisualizer("Cal2_Wpf_Modules_HomePageViews_ShortcutManagemetnView")]
    public partial class ShortcutManagementView : MetroWindow
    {
        public ShortcutManagementView()
        {
            InitializeComponent();
         
        }

        #region  排序
        private void LBoxSort_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(LBoxSort);
                HitTestResult result = VisualTreeHelper.HitTest(LBoxSort, currentPosition);
                if (result == null)
                {
                    return;
                }

                ListBoxItem item = Utils.FindVisualParent<ListBoxItem>(result.VisualHit);
                // Only the selected item can be dragged; moving over any other item with the
                // button down does nothing.
                if ((item != null) && (item.Content == LBoxSort.SelectedItem))
                {
                    // The shortcut object itself is the drag data, and WPF stores it under its
                    // runtime type.
                    DragDrop.DoDragDrop(LBoxSort, item.Content, DragDropEffects.Move);
                }
            }
        }

        private void LBoxSort_OnDrop(object sender, DragEventArgs e)
        {
            Point currentPosition = e.GetPosition(LBoxSort);
            HitTestResult result = VisualTreeHelper.HitTest(LBoxSort, currentPosition);
            if (result == null)
            {
                return;
            }

            Shortcut fromItem = null;

            // Data is looked up by its exact type, so each shortcut subclass needs its own check;
            // the base Shortcut check would not find a subclass instance.
            if (e.Data.GetDataPresent(typeof(Shortcut)))
            {
                fromItem = e.Data.GetData(typeof(Shortcut)) as Shortcut; 
            }
            else if (e.Data.GetDataPresent(typeof(PressureCalShortcut)))
            {
                fromItem = e.Data.GetData(typeof(PressureCalShortcut)) as PressureCalShortcut; 
            }
            else if (e.Data.GetDataPresent(typeof(TemperatureCalShortcut)))
            {
                fromItem = e.Data.GetData(typeof(TemperatureCalShortcut)) as TemperatureCalShortcut; 
            }
            else if (e.Data.GetDataPresent(typeof(ThermohygrometerCalShortcut)))
            {
                fromItem = e.Data.GetData(typeof(ThermohygrometerCalShortcut)) as ThermohygrometerCalShortcut; 
            }

            if (fromItem == null)
            {
                return;
            }

            // The drop target is the ListBoxItem under the pointer, so dropping on empty list
            // space does nothing.
            ListBoxItem toItem = Utils.FindVisualParent<ListBoxItem>(result.VisualHit);
            if (toItem == null)
            {
                return;
            }

            // fromShortcut holds the shortcut under the drop point; dropping an item onto itself
            // changes nothing.
            Shortcut fromShortcut = toItem.Content as Shortcut;
            if (fromShortcut == fromItem)
            {
                return;
            }

            //交换sortID
            var temp = fromItem.SortID;
            fromItem.SortID = fromShortcut.SortID;
            fromShortcut.SortID = temp;

            ShortcutManagementViewModel vm = this.DataContext as ShortcutManagementViewModel;
            if (vm != null)
            {

                // The target's index is read before the removal, so a downward drag lands after
                // the target and an upward drag lands before it. In [A,B,C], dropping A onto C
                // gives [B,C,A], and dropping C onto A gives [C,A,B].
                int index = vm.ShortcutList.IndexOf(fromShortcut);
                vm.ShortcutList.Remove(fromItem);
                vm.ShortcutList.Insert(index, fromItem);

                // The static save receives the list in its new order, with the two SortIDs already
                // swapped.
                ShortcutManagementViewModel.SaveShortcutList(vm.ShortcutList);
            }
        }
        #endregion  排序
    }

    internal static class Utils
    {
        /// <summary>
        /// Walks up the visual tree starting from obj itself and returns the first element of type
        /// T, or null on reaching the root.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            while (obj != null)
            {
                if (obj is T)
                    return obj as T;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return null;
        }
    }
}
