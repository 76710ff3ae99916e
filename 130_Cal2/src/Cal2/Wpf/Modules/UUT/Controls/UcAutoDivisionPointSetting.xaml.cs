/*
 * Backs a user control for editing a temperature calibration item's automatic division point
 * ranges. The constructor creates the Add, Delete and Cancel commands, and each one calls a method
 * that forwards to TestItemOfIndicator. That property must therefore be set, usually by binding,
 * before any of those commands runs. The Save command is left at its null default unless a binding
 * or caller supplies it. Cancel clears the item's range list, adds one row back through the item,
 * and then lowers IsOpenAutoDivideSetPointMenu.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Microsoft.Win32;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Device;
using Cal2.Device.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UUT.Controls
{
    public partial class UcAutoDivisionPointSetting : UserControl
    {


        /// <summary>
        /// Default is null, and the add, delete and cancel paths all dereference it directly, so a
        /// command fired before this is set fails at the first member access.
        /// </summary>
        public static readonly DependencyProperty TestItemOfIndicatorProperty =
                DependencyProperty.Register("TestItemOfIndicator", typeof(TemperatureCalibrationItemViewModel), typeof(UcAutoDivisionPointSetting),
                    new PropertyMetadata(null));

        /// <summary>
        /// The default metadata value is false, matching the bool property type.
        /// </summary>
        public static readonly DependencyProperty IsOpenAutoDivideSetPointMenuProperty =
        DependencyProperty.Register("IsOpenAutoDivideSetPointMenu", typeof(bool), typeof(UcAutoDivisionPointSetting),
            new PropertyMetadata(false));



        public TemperatureCalibrationItemViewModel TestItemOfIndicator
        {
            get { return (TemperatureCalibrationItemViewModel)base.GetValue(TestItemOfIndicatorProperty); }
            set { base.SetValue(TestItemOfIndicatorProperty, value); }
        }

        /// <summary>
        /// CancelAutoDividRangeTools writes false here with SetValue. Under a TwoWay binding that
        /// false is pushed back to the source; under a OneWay binding the local value replaces the
        /// binding.
        /// </summary>
        public bool IsOpenAutoDivideSetPointMenu
        {
            get { return (bool)base.GetValue(IsOpenAutoDivideSetPointMenuProperty); }

            set { base.SetValue(IsOpenAutoDivideSetPointMenuProperty, value); }
        }


        /// <summary>
        /// Falls back to 100 when neither a binding nor a caller assigns a height.
        /// </summary>
        public static readonly DependencyProperty RangeListDataGridHeightProperty =
        DependencyProperty.Register("RangeListDataGridHeight", typeof(int), typeof(UcAutoDivisionPointSetting), new PropertyMetadata(100));

        public int RangeListDataGridHeight
        {
            get { return (int)base.GetValue(RangeListDataGridHeightProperty); }
            set { base.SetValue(RangeListDataGridHeightProperty, value); }
        }


        /// <summary>
        /// 保存自动分度点设置工具。
        /// </summary>
        public static readonly DependencyProperty SaveAutoDividRangeToolsCommandProperty =
        DependencyProperty.Register("SaveAutoDividRangeToolsCommand", typeof(ICommand), typeof(UcAutoDivisionPointSetting),
            new PropertyMetadata(null));
        /// <summary>
        /// 取消自动分度点设置工具。
        /// </summary>
        public static readonly DependencyProperty CancelAutoDividRangeToolsCommandProperty =
        DependencyProperty.Register("CancelAutoDividRangeToolsCommand", typeof(IDelegateCommand), typeof(UcAutoDivisionPointSetting),
            new PropertyMetadata(null));

        /// <summary>
        /// 增加行。
        /// </summary>
        public IDelegateCommand AddAutoDividRangeCommand
        {
            get { return (IDelegateCommand)base.GetValue(AddAutoDividRangeCommandProperty); }
            set { base.SetValue(AddAutoDividRangeCommandProperty, value); }
        }

        /// <summary>
        /// 删除行。
        /// </summary>
        public IDelegateCommand DelAutoDividRangeCommand
        {
            get { return (IDelegateCommand)base.GetValue(DelAutoDividRangeCommandProperty); }
            set { base.SetValue(DelAutoDividRangeCommandProperty, value); }
        }


        public ICommand SaveAutoDividRangeToolsCommand
        {
            get { return (ICommand)base.GetValue(SaveAutoDividRangeToolsCommandProperty); }
            set { base.SetValue(SaveAutoDividRangeToolsCommandProperty, value); }
        }

        public IDelegateCommand CancelAutoDividRangeToolsCommand
        {
            get { return (IDelegateCommand)base.GetValue(CancelAutoDividRangeToolsCommandProperty); }
            set { base.SetValue(CancelAutoDividRangeToolsCommandProperty, value); }
        }




        /// <summary>
        /// The static registrations run in textual order, but the wrapper properties above only
        /// read these fields at run time, so declaring them after the wrappers has no effect.
        /// </summary>
        public static readonly DependencyProperty AddAutoDividRangeCommandProperty =
           DependencyProperty.Register("AddAutoDividRangeCommand", typeof(IDelegateCommand), typeof(UcAutoDivisionPointSetting),
               new PropertyMetadata(null));
        public static readonly DependencyProperty DelAutoDividRangeCommandProperty =
        DependencyProperty.Register("DelAutoDividRangeCommand", typeof(IDelegateCommand), typeof(UcAutoDivisionPointSetting),
            new PropertyMetadata(null));




        /// <summary>
        /// 构造函数
        /// </summary>
        public UcAutoDivisionPointSetting()
        {
            // Runs first so the XAML-defined elements exist before the command properties are
            // assigned.
            InitializeComponent();
            // Each command wraps a parameterless lambda, so command parameters from the view are
            // not passed to the range methods.
            AddAutoDividRangeCommand = new DelegateCommand(new Action(() =>
            {
                AddAutoDividRange();
            }));
            //删除工具按钮的命令
            DelAutoDividRangeCommand = new DelegateCommand(new Action(() =>
            {
                DelAutoDividRange();
            }));

            CancelAutoDividRangeToolsCommand = new DelegateCommand(new Action(() =>
            {
                CancelAutoDividRangeTools();
            }));




        }
        #region 添加行 and 删除行 and 取消窗口 

        /// <summary>
        /// 添加行。
        /// </summary>
        private void AddAutoDividRange()
        {
            TestItemOfIndicator.AddAutoDividRange();
        }
        /// <summary>
        /// 删除行。
        /// </summary>
        public void DelAutoDividRange()
        {
            TestItemOfIndicator.DelAutoDividRange();
        }

        /// <summary>
        /// 取消窗口。
        /// </summary>
        public void CancelAutoDividRangeTools()
        {
            // Clearing comes before the add, so the item's AddAutoDividRange always starts from an
            // empty range collection and the cancelled edits are discarded.
            TestItemOfIndicator.AutoDividePointProfile.AutoDividRangeInfos.Clear();
            TestItemOfIndicator.AddAutoDividRange();

            // The menu flag is lowered only after the list has been reset, so the menu closes on
            // the rebuilt state.
            IsOpenAutoDivideSetPointMenu = false;
        }



        #endregion
    }
}
