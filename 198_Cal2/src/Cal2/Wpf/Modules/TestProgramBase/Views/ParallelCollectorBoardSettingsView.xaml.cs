/*
 * Lets the user assign UUT tiles (UUTChannelInfo controls) to the six channel slots of each
 * enabled collector board, and keeps the board list and the pool of unassigned tiles in step.
 * Tiles move by drag and drop between the pool (uutContainer) and the slots, or in bulk through
 * board checkboxes, the re-configure and auto-configure buttons, and the DUT type combo box. The
 * bulk paths set one of five flags and toggle IsMyTest on channel view models. The tile moves
 * happen in ContentControl_IsEnabledChanged, which acts when a slot's IsEnabled turns false and
 * picks its action from whichever flag is set. Empty slots show copies of a placeholder panel, and
 * the pool is re-sorted by SequenceNumber after most changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using System.Threading;
using System.Windows.Threading;
using Cal2.Device.Base;
namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
	/// <summary>
	/// ParallelCollectorBoardSettingsView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("ParallelCollectorBoardSettingsView")]
    public partial class ParallelCollectorBoardSettingsView : Cal2.Metro.Controls.MetroWindow
	{
        /// <summary>
        /// Placeholder template for empty slots. Slots receive copies made by GetNewStackPanel, not
        /// this instance, because one element can have only one logical parent in WPF.
        /// </summary>
        private StackPanel stackPanel;
		/// <summary>
		/// Builds the placeholder as three centred, faded text lines (opacity 0.30, size 15) from
		/// localized strings. GetNewStackPanel relies on exactly this layout: three TextBlock
		/// children at indexes 0 to 2.
		/// </summary>
		public ParallelCollectorBoardSettingsView()
		{
			this.InitializeComponent();
            stackPanel = new StackPanel();
            TextBlock tb1 = new TextBlock();
            tb1.VerticalAlignment = VerticalAlignment.Center;
            tb1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tb1.Text = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_UUTNAMESTRING1");
            tb1.Opacity = 0.30;
            tb1.FontSize = 15;
            TextBlock tb2 = new TextBlock();
            tb2.VerticalAlignment = VerticalAlignment.Center;
            tb2.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tb2.Text = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_UUTNAMESTRING2");
            tb2.Opacity = 0.30;
            tb2.FontSize = 15;
            TextBlock tb3 = new TextBlock();
            tb3.VerticalAlignment = VerticalAlignment.Center;
            tb3.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tb3.Text = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_UUTNAMESTRING3");
            tb3.Opacity = 0.30;
            tb3.FontSize = 15;
            stackPanel.Children.Add(tb1);
            stackPanel.Children.Add(tb2);
            stackPanel.Children.Add(tb3);
		}
        /// <summary>
        /// Fills the pool with one tile per entry of the view model's UUTInfoList, in list order.
        /// Both DataContext and UUTPanelInfo of each tile point to the same panel view model, so
        /// later code can reach it through DataContext.
        /// </summary>
        private void wndScanUUT_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                foreach (UUTTestPanelViewModelBase uut in (DataContext as ParallelCollectorBoardSettingsViewModel).UUTInfoList)
                {
                    UUTChannelInfo uc = new UUTChannelInfo();
                    uc.Margin = new Thickness(5);
                    uc.DataContext = uut;
                    uc.UUTPanelInfo = uut;
                    uc.ToolTip = uut.UUTInfo.GetUUTToolTip();
                    // A mouse press on a tile starts the drag that the drop handlers below
                    // receive.
                    uc.MouseDown += new System.Windows.Input.MouseButtonEventHandler(UUTChannelInfo_MouseDown);
                    uutContainer.Children.Add(uc);
                }
            }
        }
        /// <summary>
        /// Operation flags read by ContentControl_IsEnabledChanged. Each is set only for the span
        /// of one handler, and that handler's finally block clears it, including when an exception
        /// is swallowed. An IsEnabled change outside those spans finds every flag false and moves
        /// nothing.
        /// </summary>
        bool isCheck = false;
        bool isUnCheck = false;
        bool isReConfig = false;
        bool isAutoConfig = false;
        bool isDUTTypeChanged = false;
        private void uutChannelListBox_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #region Channel setting
        /// <summary>
        /// Central place where tiles move between the pool and a channel slot. The sender is the
        /// slot's ContentControl, whose DataContext is a
        /// ParallelCollectorChannelParameterViewModel. Any exception, such as a failed cast, is
        /// discarded, so the slot and pool stay as they were at that point.
        /// </summary>
        private void ContentControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Only the transition to disabled does anything. The transition back to enabled
                // passes through untouched.
                if (!(bool)e.NewValue)
                {
                    // Board being checked: the pool tile whose panel SequenceNumber equals the
                    // slot's DUTInfo SequenceNumber is moved into the slot. The loop breaks right
                    // after removing it, so enumeration never continues over the changed
                    // collection.
                    if (isCheck)
                    {
                        foreach (UIElement ui in uutContainer.Children)
                        {
                            // A slot with a null DUTInfo throws here. The outer catch swallows the
                            // exception and the slot stays as it was.
                            if (((ui as UUTChannelInfo).DataContext as UUTTestPanelViewModelBase).SequenceNumber == ((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).DUTInfo.SequenceNumber)
                            {
                                UUTChannelInfo getOldUUTChannelInfo = ui as UUTChannelInfo;
                                uutContainer.Children.Remove(getOldUUTChannelInfo);
                                (sender as ContentControl).Content = getOldUUTChannelInfo;
                                break;
                            }
                        }
                    }
                    // Board unchecked or re-configured: an occupied slot gives its tile back to
                    // the pool. It gets a fresh placeholder copy, and its ChannelControl and
                    // MeasureValue are cleared.
                    if (isUnCheck || isReConfig)
                    {
                        if (((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).DUTInfo != null)
                        {
                            // Slots that already show a placeholder StackPanel are left alone, so
                            // a second release of the same slot does nothing.
                            if ((sender as ContentControl).Content.GetType() == typeof(UUTChannelInfo))
                            {
                                UUTChannelInfo cp = (UUTChannelInfo)(sender as ContentControl).Content;
                                (sender as ContentControl).Content = GetNewStackPanel(stackPanel);
                                uutContainer.Children.Add(cp);
                                ((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                                ((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).MeasureValue = string.Empty;
                                // Pumps pending Windows messages, then blocks the UI thread for 30
                                // ms, so each moved tile is rendered before the next slot is
                                // processed.
                                System.Windows.Forms.Application.DoEvents();
                                System.Threading.Thread.Sleep(30);
                            }
                        }
                    }
                    // Auto-configure: an empty slot (DUTInfo null) takes the first pool tile, in
                    // pool order, whose panel is in the owning board's DUTInfoList.
                    if (isAutoConfig)
                    {
                        // An empty pool returns straight away, so the isDUTTypeChanged block below
                        // is also skipped for this call.
                        if (uutContainer.Children != null && uutContainer.Children.Count > 0)
                        {
                            if (((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).DUTInfo == null)
                            {
                                // Reaches the board view model by walking up the fixed layout:
                                // slot, inner Grid, outer Grid, then the board GroupBox. Any
                                // change to that nesting in XAML makes bpvm null, and the slot is
                                // then skipped.
                                ParallelCollectorBoardParameterViewModel bpvm = ((((sender as ContentControl).Parent as System.Windows.Controls.Grid).Parent as System.Windows.Controls.Grid).Parent as System.Windows.Controls.GroupBox).DataContext as ParallelCollectorBoardParameterViewModel;
                                if (bpvm != null && bpvm.DUTType != null && bpvm.DUTInfoList != null && bpvm.DUTInfoList.Count > 0)
                                {
                                    foreach (UIElement ui in uutContainer.Children)
                                    {
                                        // Example: pool holds tiles with SequenceNumber 1, 2, 3
                                        // and the board list contains only the panels of 2 and 3.
                                        // Tile 2 goes into this slot, and the next empty slot
                                        // later receives tile 3.
                                        if (bpvm.DUTInfoList.Contains((ui as UUTChannelInfo).DataContext as UUTTestPanelViewModelBase))
                                        {
                                            uutContainer.Children.Remove(ui as UUTChannelInfo);
                                            (sender as ContentControl).Content = ui as UUTChannelInfo;
                                            ((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).ChannelControl = ui as UUTChannelInfo;
                                            System.Windows.Forms.Application.DoEvents();
                                            System.Threading.Thread.Sleep(30);
                                            // Only one tile per slot. Breaking right after the
                                            // removal keeps the foreach from advancing over the
                                            // modified Children collection.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    // DUT type changed: a slot keeps its tile only if the board's DUTInfoList
                    // contains the tile's panel. Otherwise the tile returns to the pool, as in the
                    // release branch above.
                    if (isDUTTypeChanged)
                    {
                        if (((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).DUTInfo != null)
                        {
                            ParallelCollectorBoardParameterViewModel bpvm = ((((sender as ContentControl).Parent as System.Windows.Controls.Grid).Parent as System.Windows.Controls.Grid).Parent as System.Windows.Controls.GroupBox).DataContext as ParallelCollectorBoardParameterViewModel;
                            // When the board has no DUT type or an empty DUTInfoList, this check
                            // is skipped and the occupant is always released.
                            if (bpvm != null && bpvm.DUTType != null && bpvm.DUTInfoList != null && bpvm.DUTInfoList.Count > 0)
                            {
                                // ChannelControl is set by the drop and auto-configure paths. A
                                // slot filled only through the isCheck branch leaves it null, and
                                // this line then throws into the outer catch.
                                if (bpvm.DUTInfoList.Contains(((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).ChannelControl.DataContext as UUTTestPanelViewModelBase))
                                {
                                    return;
                                }
                            }
                            // Unlike the release branch above, the slot content is cast without a
                            // type check, so a placeholder here throws into the outer catch.
                            UUTChannelInfo cp = (UUTChannelInfo)(sender as ContentControl).Content;
                            (sender as ContentControl).Content = GetNewStackPanel(stackPanel);
                            uutContainer.Children.Add(cp);
                            ((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                            ((sender as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).MeasureValue = string.Empty;
                            System.Windows.Forms.Application.DoEvents();
                            System.Threading.Thread.Sleep(30);
                        }
                    }                      
                }
            }
            catch { }
        }
        #endregion
        /// <summary>
        /// Keeps the pool WrapPanel 30 units smaller than its group box in each direction. A 400 by
        /// 300 box gives a 370 by 270 panel, so tiles wrap inside the visible area.
        /// </summary>
        private void wndScanUUT_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (groupBoxUUTContainer.Content as WrapPanel).Height = groupBoxUUTContainer.ActualHeight - 30;
            (groupBoxUUTContainer.Content as WrapPanel).Width = groupBoxUUTContainer.ActualWidth - 30;
        }
        /// <summary>
        /// Returns a new placeholder panel each time an empty slot needs one, because the template
        /// instance cannot be the content of several slots at once.
        /// </summary>
        private StackPanel GetNewStackPanel(StackPanel oldStackPanel)
        {
            // A XamlWriter.Save and XamlReader.Parse round trip yields a deep, parentless copy of
            // the template. The three TextBlocks are then set to the current localized strings
            // with the same opacity and font size the constructor uses.
            string strXaml = System.Windows.Markup.XamlWriter.Save(oldStackPanel);
            StackPanel returnVal = System.Windows.Markup.XamlReader.Parse(strXaml) as StackPanel;
            (returnVal.Children[0] as TextBlock).Text = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_UUTNAMESTRING1");
            (returnVal.Children[0] as TextBlock).Opacity = 0.30;
            (returnVal.Children[0] as TextBlock).FontSize = 15;
            (returnVal.Children[1] as TextBlock).Text = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_UUTNAMESTRING2");
            (returnVal.Children[1] as TextBlock).Opacity = 0.30;
            (returnVal.Children[1] as TextBlock).FontSize = 15;
            (returnVal.Children[2] as TextBlock).Text = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_UUTNAMESTRING3");
            (returnVal.Children[2] as TextBlock).Opacity = 0.30;
            (returnVal.Children[2] as TextBlock).FontSize = 15;
            return returnVal;
        }

        #region checkbox event
        /// <summary>
        /// Adds the checked board to EnabledBoardList, keeping the list ordered by DisplayIndex,
        /// then sets isCheck and calls ChannelChangedMethod to place tiles into the board's slots.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // While the view model reports IsReadingBoardInfo, checkbox changes are ignored.
                // The finally block still runs and clears isCheck.
                if ((DataContext as ParallelCollectorBoardSettingsViewModel).IsReadingBoardInfo) return;
                int currentChangedIndex = ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).DisplayIndex;
                isCheck = true;
                // First() throws when no enabled board has this DisplayIndex. The insertion in the
                // catch block therefore runs only for a board not yet in the list, and duplicates
                // are never added.
                try
                {
                    (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Where(t => t.DisplayIndex == currentChangedIndex).First();
                }
                catch 
                {
                    // An empty list simply receives the board. Otherwise the loop finds the first
                    // board with a larger DisplayIndex and inserts before it.
                    int count = (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Count;
                    if (count == 0)
                        (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Add((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel);
                    else if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // Example: enabled DisplayIndex values 1 and 4, checking 3. At i=0, 1
                            // is not greater than 3, and i is not the last index. At i=1, 4 is
                            // greater than 3, so 3 is inserted at position 1, giving 1, 3, 4.
                            if ((DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList[i].DisplayIndex > ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).DisplayIndex)
                            {
                                ParallelCollectorBoardParameterViewModel oldParam = (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList[i];
                                ParallelCollectorBoardParameterViewModel newParam = (sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel;                                
                                // A board inserted in front of another copies that board's DUT
                                // type, DUT list, measure type and supply settings. A board
                                // appended at the end keeps its own settings.
                                newParam.DUTType = oldParam.DUTType;        
                                newParam.DUTInfoList = oldParam.DUTInfoList;
                                newParam.MeasureType = oldParam.MeasureType;
                                newParam.SupplyType = oldParam.SupplyType;
                                newParam.SupplyValue = oldParam.SupplyValue;
                                (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Insert(i, (sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel);
                                break;
                            }
                            // Reached only when no larger DisplayIndex was found, so the board
                            // goes to the end. Example: checking 5 with 1 and 4 enabled appends
                            // it.
                            if (i == count - 1)//最后一个
                            {
                                (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Add((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel);
                            }
                        }
                    }
                }
                // Runs after the board is in EnabledBoardList, while isCheck is still true.
                ChannelChangedMethod(sender);
            }
            catch { }
            finally
            {
                isCheck = false;
            }
        }
        /// <summary>
        /// Releases the unchecked board's tiles back to the pool under isUnCheck, then removes the
        /// board from EnabledBoardList and re-sorts the pool.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try 
            {
                if ((DataContext as ParallelCollectorBoardSettingsViewModel).IsReadingBoardInfo) return;
                isUnCheck = true;
                int currentChangedIndex = ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).DisplayIndex;
                // Runs before the removal, so the board's slots are emptied while the board is
                // still listed as enabled.
                ChannelChangedMethod(sender);
                // First() throws when no enabled board has this DisplayIndex, and that exception
                // skips the Remove. Remove itself matches by reference to the checkbox's board
                // view model.
                try
                {
                    (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Where(t => t.DisplayIndex == currentChangedIndex).First();
                    (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Remove((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel);
                }
                catch { }
                // Puts the returned tiles back into SequenceNumber order.
                ReSortUUTContainor(uutContainer);
            }
            catch { }
            finally
            {
                isUnCheck = false;
            }
        }
        #endregion
        /// <summary>
        /// Starts a drag whose payload is the tile control itself, not a copy. The drop handlers
        /// move that same instance.
        /// </summary>
        private void UUTChannelInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {             
            UUTChannelInfo uc = (UUTChannelInfo)sender;
            DragDrop.DoDragDrop(uc, uc, DragDropEffects.Copy);
        }
        #region UUTContainer Drag & Drop
        /// <summary>
        /// Drop onto the pool: a tile coming from a slot leaves a fresh placeholder behind and the
        /// slot's ChannelControl is cleared. The tile then joins the pool, and the pool is
        /// re-sorted.
        /// </summary>
        private void groupBoxUUTContainer_Drop(object sender, DragEventArgs e)
        {
            object orginalParent = (e.Data.GetData(typeof(UUTChannelInfo)) as UUTChannelInfo).Parent;
            // A tile dropped back onto the pool it already sits in is ignored, since adding it
            // again would give it a second parent.
            if (orginalParent == (sender as GroupBox).Content) return;
            try
            {
                // Replacing the old slot's content detaches the tile from that slot first. WPF
                // allows only one logical parent, so the Add below depends on this step running
                // first.
                if (orginalParent != null && orginalParent is ContentControl)
                {
                    (orginalParent as ContentControl).Content = GetNewStackPanel(stackPanel);
                    ((orginalParent as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                }
            }
            catch{ }
            ((sender as GroupBox).Content as WrapPanel).Children.Add(e.Data.GetData(typeof(UUTChannelInfo)) as UUTChannelInfo);
            ReSortUUTContainor(uutContainer);
        }
        /// <summary>
        /// The pool accepts only drags that carry a UUTChannelInfo. Any other payload shows the
        /// no-drop cursor.
        /// </summary>
        private void groupBoxUUTContainer_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(UUTChannelInfo)))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Same acceptance rule as the pool, applied to a board's slot area.
        /// </summary>
        private void Border_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(UUTChannelInfo)))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
          
        }
      
        /// <summary>
        /// Drop onto a board slot. The sender is the board GroupBox, and the target slot is always
        /// Children[0] of the Grid at Children[1] of the GroupBox's content Grid. Each board drop
        /// area therefore addresses one fixed slot through this path.
        /// </summary>
        private void Border_Drop(object sender, DragEventArgs e)
        {
            if (stackPanel == null && ((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content.GetType() == typeof(StackPanel))
            {
                stackPanel = ((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content as StackPanel;
            }
            // Dropping a tile onto the slot that already holds it does nothing.
            if ((((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content as UUTChannelInfo) == e.Data.GetData(typeof(UUTChannelInfo))) return;
            // The board must have a DUT type and a non-empty DUTInfoList that contains the dragged
            // tile's panel. In every other case an information box is shown and nothing moves.
            if (((sender as GroupBox).DataContext as ParallelCollectorBoardParameterViewModel).DUTType != null && ((sender as GroupBox).DataContext as ParallelCollectorBoardParameterViewModel).DUTInfoList != null && ((sender as GroupBox).DataContext as ParallelCollectorBoardParameterViewModel).DUTInfoList.Count > 0)
            {
                if (!((sender as GroupBox).DataContext as ParallelCollectorBoardParameterViewModel).DUTInfoList.Contains((e.Data.GetData(typeof(UUTChannelInfo)) as UUTChannelInfo).DataContext as UUTTestPanelViewModelBase))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_BOARDNOTSUPPORTDUT"));
                    return;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_BOARDNOTSUPPORTDUT"));
                return;
            }
            // The source parent is read before the tile is reassigned, because assigning the tile
            // as the target slot's content changes its Parent.
            object orginalParent = (e.Data.GetData(typeof(UUTChannelInfo)) as UUTChannelInfo).Parent;          
            UUTChannelInfo tempChannelInfo = null;
            // Any tile already in the target slot is set aside and sent to the pool, so the slots
            // do not swap. Example: dragging tile A from slot 1 onto slot 2 that holds B puts B in
            // the pool, leaves slot 1 with a placeholder, and puts A in slot 2.
            if (((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content.GetType() == typeof(UUTChannelInfo))
            {
                tempChannelInfo = (UUTChannelInfo)(((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content);
            }
            // Removes the tile from the pool when it came from there. A tile coming from another
            // slot is detached from that slot further down instead.
            uutContainer.Children.Remove(e.Data.GetData(typeof(UUTChannelInfo)) as UUTChannelInfo);
            (((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content) = e.Data.GetData(typeof(UUTChannelInfo)) as UUTChannelInfo;
            try
            {
                // The displaced tile is no longer the target slot's content after the reassignment
                // above, so it can be added to the pool.
                if (tempChannelInfo != null)  uutContainer.Children.Add(tempChannelInfo);
            }
            catch { }
            try
            {
                // Clears the source slot when the tile came from a different slot. It then records
                // the tile as the target slot's ChannelControl, which the bulk operations use to
                // tell occupied slots from empty ones.
                if (orginalParent != null && orginalParent is ContentControl)
                {
                    (orginalParent as ContentControl).Content = GetNewStackPanel(stackPanel);
                    ((orginalParent as ContentControl).DataContext as ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                }
                ((((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).DataContext) as ParallelCollectorChannelParameterViewModel).ChannelControl = ((((sender as GroupBox).Content as Grid).Children[1] as Grid).Children[0] as ContentControl).Content as UUTChannelInfo;
            }
            catch { }
            // Restores SequenceNumber order after the displaced tile was appended.
            ReSortUUTContainor(uutContainer);
        }
        #endregion
        /// <summary>
        /// Rebuilds the pool in ascending SequenceNumber order. Every child is treated as a
        /// UUTChannelInfo. Example: tiles in order 3, 1, 2 come back as 1, 2, 3, and OrderBy keeps
        /// equal numbers in their current order.
        /// </summary>
        private void ReSortUUTContainor(WrapPanel uutWrapPanel)
        {
            if (uutWrapPanel.Children != null && uutWrapPanel.Children.Count > 0)
            {
                List<UUTChannelInfo> channelInfoList = new List<UUTChannelInfo>();
                foreach (UIElement ui in uutWrapPanel.Children)
                {
                    channelInfoList.Add(ui as UUTChannelInfo);
                }
                // The sorted list is built before the panel is cleared, so no tile is lost while
                // the panel is empty.
                channelInfoList = new List<UUTChannelInfo>(channelInfoList.OrderBy(t => (t.DataContext as UUTTestPanelViewModelBase).SequenceNumber));
                // Each tile must leave the panel before it is added back, because an element can
                // belong to only one panel.
                uutWrapPanel.Children.RemoveRange(0, uutWrapPanel.Children.Count);
                foreach (UUTChannelInfo uui in channelInfoList)
                {
                    uutWrapPanel.Children.Add(uui);
                }
            }
        }
        /// <summary>
        /// For each of the checkbox board's six channels that already has a ChannelControl, writes
        /// IsMyTest false then true. A caller sets the operation flag before calling, so the tile
        /// moves run under that flag.
        /// </summary>
        public void ChannelChangedMethod(object sender)
        {
            if ((((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo1 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
            {
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo1.IsMyTest = false;
                // Blocks the UI thread for 10 ms between the two writes. The same pause appears in
                // every toggle below.
                System.Threading.Thread.Sleep(10);
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo1.IsMyTest = true;
            }
            if ((((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo2 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
            {
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo2.IsMyTest = false;
                System.Threading.Thread.Sleep(10);
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo2.IsMyTest = true;
            }

            if ((((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo3 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
            {
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo3.IsMyTest = false;
                System.Threading.Thread.Sleep(10);
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo3.IsMyTest = true;
            }

            if ((((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo4 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
            {
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo4.IsMyTest = false;
                System.Threading.Thread.Sleep(10);
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo4.IsMyTest = true;
            }

            if ((((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo5 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
            {
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo5.IsMyTest = false;
                System.Threading.Thread.Sleep(10);
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo5.IsMyTest = true;
            }

            if ((((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo6 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
            {
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo6.IsMyTest = false;
                System.Threading.Thread.Sleep(10);
                ((sender as CheckBox).DataContext as ParallelCollectorBoardParameterViewModel).ChannelInfo6.IsMyTest = true;
            }            
        }
        #region Button event
        /// <summary>
        /// Releases every occupied slot of every enabled board back to the pool under isReConfig,
        /// then re-sorts the pool. A null or empty board list does nothing.
        /// </summary>
        private void btnReConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList != null && (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Count > 0)
                {
                    // Set only after the list check, and cleared in finally whether or not a
                    // toggle throws.
                    isReConfig = true;
                    foreach (ParallelCollectorBoardParameterViewModel boardInfo in (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList)
                    {
                        if ((boardInfo.ChannelInfo1 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            boardInfo.ChannelInfo1.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo1.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo2 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            boardInfo.ChannelInfo2.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo2.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo3 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            boardInfo.ChannelInfo3.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo3.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo4 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            boardInfo.ChannelInfo4.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo4.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo5 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            boardInfo.ChannelInfo5.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo5.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo6 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            boardInfo.ChannelInfo6.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo6.IsMyTest = true;
                        }
                    }
                    // Sorts once after all boards are processed, not after each slot.
                    ReSortUUTContainor(uutContainer);
                }
            }
            catch { }
            finally
            {
                isReConfig = false;
            }
        }
        /// <summary>
        /// Fills empty slots under isAutoConfig. Boards are visited in EnabledBoardList order,
        /// which the checkbox handler keeps ordered by DisplayIndex, and channels 1 to 6 within
        /// each board. Lower channels of earlier boards therefore take pool tiles first.
        /// </summary>
        private void btnAutoConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList != null && (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Count > 0)
                {
                    // Set only when at least one board is enabled, and cleared in finally.
                    isAutoConfig = true;
                    foreach (ParallelCollectorBoardParameterViewModel boardInfo in (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList)
                    {
                        // This tests ChannelControl for null, the inverse of the release paths, so
                        // only slots without an assigned tile are toggled.
                        if ((boardInfo.ChannelInfo1 as ParallelCollectorChannelParameterViewModel).ChannelControl == null)
                        {
                            boardInfo.ChannelInfo1.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo1.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo2 as ParallelCollectorChannelParameterViewModel).ChannelControl == null)
                        {
                            boardInfo.ChannelInfo2.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo2.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo3 as ParallelCollectorChannelParameterViewModel).ChannelControl == null)
                        {
                            boardInfo.ChannelInfo3.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo3.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo4 as ParallelCollectorChannelParameterViewModel).ChannelControl == null)
                        {
                            boardInfo.ChannelInfo4.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo4.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo5 as ParallelCollectorChannelParameterViewModel).ChannelControl == null)
                        {
                            boardInfo.ChannelInfo5.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo5.IsMyTest = true;
                        }
                        if ((boardInfo.ChannelInfo6 as ParallelCollectorChannelParameterViewModel).ChannelControl == null)
                        {
                            boardInfo.ChannelInfo6.IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            boardInfo.ChannelInfo6.IsMyTest = true;
                        }
                    }
                }
            }
            catch { }
            finally
            {
                isAutoConfig = false;
            }
        }
        /// <summary>
        /// Applies the default measure and supply settings of the chosen DUT type to the selected
        /// board. It then rebuilds that board's DUT list and re-checks its occupied slots through
        /// DUTTypeChanged.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the bubbling SelectionChanged event handled here, so ancestors of the combo
            // box do not process it too.
            e.Handled = true;
            if ((DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo == null) return;
            ComboBox selectedItem = e.Source as ComboBox;
            if (selectedItem == null || selectedItem.SelectedItem == null) return;
            ParallelCollectorDUTType dutType = selectedItem.SelectedItem as ParallelCollectorDUTType;
            if (dutType == null) return;
            // Creates the default table once and stores it on the view model. Later selections
            // reuse it.
            if ((DataContext as ParallelCollectorBoardSettingsViewModel)._DefaultBoardParameters == null)
            {
                (DataContext as ParallelCollectorBoardSettingsViewModel)._DefaultBoardParameters = new ObservableCollection<ParallelCollectorBoardParameterInfo> 
                { 
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.ConstantCurrentPressureSensorCore, MeasureType=ParallelCollectorDUTMeasureType.Type_300mV,SupplyType=ParallelCollectorSupplyType.Current,SupplyValue=4},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.ConstantVoltagePressureSensorCore, MeasureType=ParallelCollectorDUTMeasureType.Type_300mV,SupplyType=ParallelCollectorSupplyType.Voltage,SupplyValue=24},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.MVVPressureTransmitter, MeasureType=ParallelCollectorDUTMeasureType.Type_300mV,SupplyType=ParallelCollectorSupplyType.Voltage,SupplyValue=24},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.CurrentPressureTransmitter, MeasureType=ParallelCollectorDUTMeasureType.Type_30mA,SupplyType=ParallelCollectorSupplyType.Voltage,SupplyValue=24},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.VoltagePressureTransmitter, MeasureType=ParallelCollectorDUTMeasureType.Type_12V_Transmitter,SupplyType=ParallelCollectorSupplyType.Voltage,SupplyValue=24},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.FrequencyPressureTransmitter, MeasureType=ParallelCollectorDUTMeasureType.Type_Hz,SupplyType=ParallelCollectorSupplyType.Voltage,SupplyValue=0},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.Switch,MeasureType=ParallelCollectorDUTMeasureType.Type_Switch,SupplyType=ParallelCollectorSupplyType.Voltage,SupplyValue=0},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.Custom_Temperature_PT100,MeasureType=ParallelCollectorDUTMeasureType.Type_300mV,SupplyType=ParallelCollectorSupplyType.Current,SupplyValue=1},
                    new ParallelCollectorBoardParameterInfo(){DUTType=ParallelCollectorDUTType.Custom_Resistance,MeasureType=ParallelCollectorDUTMeasureType.Type_Resistance,SupplyType=ParallelCollectorSupplyType.Current,SupplyValue=1},
                };
            }
            // Lookup is by the DUT type's ID, not by reference. A type with no table entry leaves
            // the board unchanged. Example: CurrentPressureTransmitter gives MeasureType
            // Type_30mA, a Voltage supply and SupplyValue 24.
            ParallelCollectorBoardParameterInfo currentBoardType = (DataContext as ParallelCollectorBoardSettingsViewModel)._DefaultBoardParameters.FirstOrDefault(t => t.DUTType.ID == dutType.ID);
            if (currentBoardType == null) return;
            // An Unknown supply type forces SupplyValue to 0 whatever the table holds. Every other
            // supply type copies the table's value.
            if (currentBoardType.SupplyType.ID == ParallelCollectorSupplyType.Unknown.ID)
            {
                (DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo.SupplyValue = 0;
            }
            else
            {
                (DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo.SupplyValue = currentBoardType.SupplyValue;
            }
            (DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo.SupplyType = currentBoardType.SupplyType;
            (DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo.MeasureType = currentBoardType.MeasureType;
            (DataContext as ParallelCollectorBoardSettingsViewModel).SetBoardDUTInfoList((DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo, (DataContext as ParallelCollectorBoardSettingsViewModel).UUTInfoList);
            // Runs after SetBoardDUTInfoList, so the DUTInfoList that the isDUTTypeChanged branch
            // checks is read after that call has updated the board.
            DUTTypeChanged((DataContext as ParallelCollectorBoardSettingsViewModel).SelectedBoardInfo);
        }
        /// <summary>
        /// Re-checks the occupied slots of one board under isDUTTypeChanged. Tiles whose panels are
        /// not in the board's DUTInfoList go back to the pool. Nothing happens when no board is
        /// enabled.
        /// </summary>
        public void DUTTypeChanged(ParallelCollectorBoardParameterViewModel selectedBoardInfo)
        {
            try
            {
                if ((DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList != null && (DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Count > 0)
                {
                    isDUTTypeChanged = true;
                    // A board that is not enabled has none of its slots toggled. The pool is still
                    // re-sorted below.
                    if ((DataContext as ParallelCollectorBoardSettingsViewModel).EnabledBoardList.Contains(selectedBoardInfo))
                    {                        
                        if ((selectedBoardInfo.ChannelInfo1 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            (selectedBoardInfo.ChannelInfo1 as ParallelCollectorChannelParameterViewModel).IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            (selectedBoardInfo.ChannelInfo1 as ParallelCollectorChannelParameterViewModel).IsMyTest = true;
                        }
                        if ((selectedBoardInfo.ChannelInfo2 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            (selectedBoardInfo.ChannelInfo2 as ParallelCollectorChannelParameterViewModel).IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            (selectedBoardInfo.ChannelInfo2 as ParallelCollectorChannelParameterViewModel).IsMyTest = true;
                        }
                        if ((selectedBoardInfo.ChannelInfo3 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            (selectedBoardInfo.ChannelInfo3 as ParallelCollectorChannelParameterViewModel).IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            (selectedBoardInfo.ChannelInfo3 as ParallelCollectorChannelParameterViewModel).IsMyTest = true;
                        }
                        if ((selectedBoardInfo.ChannelInfo4 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            (selectedBoardInfo.ChannelInfo4 as ParallelCollectorChannelParameterViewModel).IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            (selectedBoardInfo.ChannelInfo4 as ParallelCollectorChannelParameterViewModel).IsMyTest = true;
                        }
                        if ((selectedBoardInfo.ChannelInfo5 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            (selectedBoardInfo.ChannelInfo5 as ParallelCollectorChannelParameterViewModel).IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            (selectedBoardInfo.ChannelInfo5 as ParallelCollectorChannelParameterViewModel).IsMyTest = true;
                        }
                        if ((selectedBoardInfo.ChannelInfo6 as ParallelCollectorChannelParameterViewModel).ChannelControl != null)
                        {
                            (selectedBoardInfo.ChannelInfo6 as ParallelCollectorChannelParameterViewModel).IsMyTest = false;
                            System.Threading.Thread.Sleep(10);
                            (selectedBoardInfo.ChannelInfo6 as ParallelCollectorChannelParameterViewModel).IsMyTest = true;
                        }
                    }
                    // Re-sorts the pool whenever at least one board is enabled, including when the
                    // selected board was not among them.
                    ReSortUUTContainor(uutContainer);
                }
            }
            catch { }
            finally
            {
                isDUTTypeChanged = false;
            }
        }
        #endregion                
    }
}
