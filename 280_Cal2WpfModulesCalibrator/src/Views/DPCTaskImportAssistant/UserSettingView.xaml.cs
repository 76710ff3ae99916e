/*
 * Code-behind for a MetroWindow registered under a fixed string key through ExportUIVisualizer. It
 * lets a click anywhere on a card-like Border toggle the first CheckBox nested inside it. The
 * mouse handler ignores clicks that start on the CheckBox itself, so the CheckBox is not toggled
 * twice. It then searches the Border's visual tree for a CheckBox and inverts that box's state.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPCTaskImportAssistant
{
    /// <summary>
	/// UserSettingView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.DPCTaskImportAssistant.UserSettingView")]
    public partial class UserSettingView : MetroWindow
    {
        public UserSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 点击区块时切换其中 CheckBox 的选中状态
        /// </summary>
        private void TaskTypeCard_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 如果点击的来源是 CheckBox 自身，不处理（让其自然切换）
            if (e.OriginalSource is CheckBox)
                return;

            // 查找触发区块内的 CheckBox
            var border = sender as Border;
            if (border == null) return;

            var checkBox = FindDescendantCheckBox(border);
            if (checkBox != null)
            {
                // A null (indeterminate) state counts as unchecked, so a box in that state becomes
                // checked.
                checkBox.IsChecked = !(checkBox.IsChecked ?? false);
            }
        }

        /// <summary>
        /// 递归查找指定 Border 内的第一个 CheckBox
        /// </summary>
        private static CheckBox FindDescendantCheckBox(DependencyObject parent)
        {
            // Walks depth-first in child order, so the first CheckBox found in a pre-order walk
            // wins; returns null when the subtree has none.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is CheckBox checkBox)
                    return checkBox;

                var found = FindDescendantCheckBox(child);
                if (found != null)
                    return found;
            }
            // Reached only when no child or grandchild at any depth is a CheckBox, and the caller
            // then does nothing.
            return null;
        }
    }
}
