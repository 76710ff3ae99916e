/*
 * Declares what a view model implements to switch between internal and external input modes: a
 * settable command, the OnCJCModeChanged callback run on a change, and the Visibility of the value
 * input.
 */
using Cal2.Windows.Interfaces;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// 为标准直阻，标准温度源设置增值冷端补偿状态接口
    /// </summary>
    public interface ICJCChanged
    {
        /// <summary>
        /// 切换内冷端与外冷端输入值命令
        /// </summary>
        IDelegateCommand CJCModeSelectionChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 切换内冷端与外冷端输入值命令
        /// </summary>
        void OnCJCModeChanged();


        /// <summary>
        /// 冷端补偿输入是否可见
        /// </summary>
        Visibility IsCJCVlaueVisible
        {
            get;
            set;
        }
    }
}
