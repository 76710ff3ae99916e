/*
 * Handles the home page's clicks and shortcut reordering. A label click opens the web dashboard in
 * the default browser on a cloud installation, and otherwise sends a navigation message to the
 * my-information module. The shortcut list box LBoxSort supports drag reordering. Mouse movement
 * starts a Move drag of the selected item, and a drop swaps SortID with the target shortcut. It
 * then moves the dragged shortcut to the target's index in the HomePageViewModel's ShortcutList
 * and saves the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cal2.Core.Services;
using Cal2.Core.Interfaces;
using Cal2.DomainModel;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Business;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Wpf.Modules.HomePage.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase.Installer;


namespace Cal2.Wpf.Modules.HomePage.Views
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : ModuleViewBase
    {
        public HomeView()
        {
            InitializeComponent();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Any exception in the cloud branch is swallowed, including a service that fails
                // the cast and comes back null. Control then falls through to local navigation.
                if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.CloudVersion)
                {
                    var ws = MimeZo.Dto.Account.LimsPlatform.Default.LimsApiService as MimeZo.Services.ILimsWebPageService;
                    var uriBuilder = ws.GetAddressDashboard();
                    var url = uriBuilder.Uri.OriginalString;
                    System.Diagnostics.Process.Start(url);
                    return;
                }
            }
            catch (Exception)
            {
            }

            //避免云版本无法跳转至本地账户管理界面
            IMessageMediator messageMediator = ServiceLocator.Instance.Resolve<IMessageMediator>();
           
            var message = new NavigationMessage("Module_System_MyInformation","ABC");

            // The message's own Key is used as the routing key for the mediator.
            messageMediator.SendMessage<NavigationMessage>(message.Key,message);
        }

        //   第一步：  从快捷方式菜单中选中该快捷方式菜单并拖拽
        //   第二步：  松开鼠标拖拽到指定位置，然后将选中shortcut所绑定的
        //             shortcut object删除并通过索引index重新插入至目标位置
        //             以实现"拖拽"的功能
        private void LBoxSort_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only a held left button starts a drag; plain hovering is ignored.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var position = e.GetPosition(LBoxSort);
            var hit = VisualTreeHelper.HitTest(LBoxSort, position);
            if (hit == null)
            {
                return;
            }

            var listBoxItem = Utils.FindVisualParent<ListBoxItem>(hit.VisualHit);
            // A drag starts only over the currently selected item, so moving across other items
            // does nothing.
            if (listBoxItem != null && listBoxItem.Content == LBoxSort.SelectedItem)
            {
                DragDrop.DoDragDrop(LBoxSort, listBoxItem.Content, DragDropEffects.Move);
            }
        }

        private void LBoxSort_OnDrop(object sender, DragEventArgs e)
        {
            var position =e.GetPosition(LBoxSort);

            var hit = VisualTreeHelper.HitTest(LBoxSort, position);
            if (hit == null)
            {
                return;
            }

            // The typed Shortcut format is tried first. Failing that, every offered format is
            // tried, stopping at the first that yields a Shortcut.
            Shortcut shortcut = e.Data.GetData(typeof (Shortcut)) as Shortcut;
            foreach (var format in e.Data.GetFormats())
            {
                if (shortcut != null)
                {
                    break;
                }
                shortcut = e.Data.GetData(format) as Shortcut;
            }
            if (shortcut == null)
            {
                return; //此处如果拖进listbox的不是子项则直接返回
            }

            var listBoxItem = Utils.FindVisualParent<ListBoxItem>(hit.VisualHit);
            if (listBoxItem == null)
            {
                return;
            }

            var changedItem = listBoxItem.Content as Shortcut;
            // Dropping a shortcut onto itself changes nothing.
            if (changedItem == shortcut)
            {
                return;
            }

            // The two SortIDs are swapped. Example: dragged 5 onto target 2 leaves dragged 2 and
            // target 5.
            var oldID = shortcut.SortID;
            shortcut.SortID = changedItem.SortID;
            changedItem.SortID = oldID;
            // Without a HomePageViewModel as DataContext, the SortIDs are still swapped, but the
            // list is neither reordered nor saved.
            HomePageViewModel HomePageVm = DataContext as HomePageViewModel;
            if (HomePageVm != null)
            {
                // The index is taken before removal. For [A,B,C,D], dropping D onto B gives index
                // 1, so the list becomes [A,D,B,C]. Dropping A onto C gives index 2, so the list
                // becomes [B,C,A,D].
                int changedItemIndex = HomePageVm.ShortcutList.IndexOf(changedItem);

                HomePageVm.ShortcutList.Remove(shortcut);
                HomePageVm.ShortcutList.Insert(changedItemIndex, shortcut);
                
                //保存已经更改的shortcut list
                ShortcutManagementViewModel.SaveShortcutList(HomePageVm.ShortcutList);
            }
        }
    }
}
