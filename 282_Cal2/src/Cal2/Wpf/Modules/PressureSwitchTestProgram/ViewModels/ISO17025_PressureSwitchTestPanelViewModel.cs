/*
 * View model for one unit's pressure-switch test panel that records ISO17025 test data. It takes
 * switch readings, decides when the switch has actioned, and writes the action pressure into the
 * matching set-point record. Calls must come in order: ResetSwitchStatus arms a flag, and the next
 * valid reading set on SwitchValue is cloned into OccurringSwitchValue as the reference.
 * IsSwitchActioned then compares later readings with that reference, and
 * WriteDownSwitchActionValue stores its pressure as a set or reset value. Text-box commands switch
 * grid cells between read-only display and editing, and recalculate a point when its data loses
 * focus.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public class ISO17025_PressureSwitchTestPanelViewModel : UUTTestPanelViewModelBase
    {
        
        /// <summary>
        /// Set to true only by ResetSwitchStatus and cleared by the SwitchValue setter, so only the
        /// first valid reading after a reset becomes OccurringSwitchValue.
        /// </summary>
        bool _NeedUpdateOccurringSwitchValue = false;
        SwitchValue _SwitchValue = null;
        /// <summary>
        /// Read by IsSwitchActioned: in the single-contact branch it must equal the reading's
        /// Status2, while in the multiplex branch Unknown also passes.
        /// </summary>
        SwitchStatus _FirstSwitchStatus = SwitchStatus.Unknown;
        SwitchValue _OccurringSwitchValue = null;
        ObservableCollection<SwitchActionValue> _SwitchValueList = new ObservableCollection<SwitchActionValue>();
        /// <summary>
        /// Source of switch status: ResetSwitchStatus casts its CommInstance to IMultimeter, and
        /// CloseDevice closes it; when null, writing results needs the parallel collector or the
        /// multiplex switch instead.
        /// </summary>
        ConfigurableDevice _WorkingMultimeter = null;
        bool _IsOpenChannelMenu = false;

        public IDelegateCommand EditMultimeterInfoCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataLostFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataDoubleClickCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataMouseLeaveCommand
        {
            get;
            private set;
        }

        public ISO17025_PressureSwitchTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The multimeter edit command can run only while CanEditMultimeterInfo is true, that
            // is, while the test program is not calibrating.
            EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => CanEditMultimeterInfo);
            CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
        }

        /// <summary>
        /// Parameters that are not a TextBox are ignored, so the command can be bound to any
        /// element without failing.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                TextBox currClickTextBox = obj as TextBox;
                currClickTextBox.Focusable = currClickTextBox.IsReadOnly ? false : true;//如果单击的是可编辑则鼠标离开后保持焦点不变
            }
        }

        /// <summary>
        /// Ends editing mode: it undoes everything CalibrationDataDoubleClick set and makes the box
        /// read-only and non-focusable again.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                TextBox currTextBox = obj as TextBox;
                currTextBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));//设置背景色为透明
                currTextBox.TextAlignment = System.Windows.TextAlignment.Center;
                currTextBox.IsReadOnly = true;
                currTextBox.Focusable = false;
            }
        }

        /// <summary>
        /// Enters editing mode on a cell; selecting all the text lets the first keystroke replace
        /// the whole value.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox currTextBox = obj as TextBox;
                currTextBox.IsReadOnly = false;
                currTextBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                currTextBox.TextAlignment = System.Windows.TextAlignment.Left;
                currTextBox.SelectAll();
            }
        }

        /// <summary>
        /// The parameter here is the set-point data item, not a control. Inside DispatcherInvoke
        /// the whole test data runs AssignmentData first, then that point runs Calculate.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (sender is ISO17025_PressureSwitchSetPointData)
            {
                DispatcherInvoke(() =>
                {
                    (UUTTestData as ISO17025_PressureSwitch_TestData).AssignmentData();
                    (sender as ISO17025_PressureSwitchSetPointData).Calculate();
                });
            }
        }

        /// <summary>
        /// Plain backing property with no change notification, so bindings do not see updates to
        /// it.
        /// </summary>
        public SwitchStatus FirstSwitchStatus
        {
            get
            {
                return _FirstSwitchStatus;
            }
            set
            {
                _FirstSwitchStatus = value;
            }
        }

        public SwitchValue SwitchValue
        {
            get
            {
                return _SwitchValue;
            }
            set
            {
                // The follow-up runs only when SetPropertyValue reports a change. IsSwitchOn is
                // raised by hand because it is computed from SwitchValue.
                if(SetPropertyValue(ref _SwitchValue, value, () => SwitchValue))
                {
                    RaisePropertyChanged(() => IsSwitchOn);
                    if (_NeedUpdateOccurringSwitchValue && _SwitchValue != null && _SwitchValue.IsValid())
                    {
                        // The reference is a clone, not the live instance, so later readings set
                        // on SwitchValue do not replace it. Its occurring status is computed from
                        // the reading that triggered the snapshot.
                        OccurringSwitchValue = (_SwitchValue.Clone() as SwitchValue);
                        OccurringSwitchValue.CalculateOccurringStatus(_SwitchValue);
                        _NeedUpdateOccurringSwitchValue = false;
                    }
                }
            }
        }

        public SwitchValue OccurringSwitchValue
        {
            get
            {
                return _OccurringSwitchValue;
            }
            set
            {
                SetPropertyValue(ref _OccurringSwitchValue, value, () => OccurringSwitchValue);
            }
        }

        public ObservableCollection<SwitchActionValue> SwitchValueList
        {
            get
            {
                return _SwitchValueList;
            }
            set
            {
                SetPropertyValue(ref _SwitchValueList, value, () => SwitchValueList);
            }
        }

        /// <summary>
        /// A null reading, for example right after ResetSwitchStatus, gives false.
        /// </summary>
        public bool IsSwitchOn
        {
            get
            {
                return SwitchValue?.CurrentStatus == SwitchStatus.On;
            }
        }

        public bool CanEditMultimeterInfo
        {
            get
            {
                // Without a test program view model the command stays disabled instead of
                // throwing.
                if (TestProgramViewModel == null)
                    return false;
                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }

        public ConfigurableDevice WorkingMultimeter
        {
            get
            {
                return _WorkingMultimeter;
            }
            set
            {
                if (SetPropertyValue(ref _WorkingMultimeter, value, () => WorkingMultimeter))
                {
                   
                }
            }
        }

        public bool IsOpenChannelMenu
        {
            get
            {
                return _IsOpenChannelMenu;
            }
            set
            {
                SetPropertyValue(ref _IsOpenChannelMenu, value, () => IsOpenChannelMenu);
            }
        }

        /// <summary>
        /// Passes WorkingMultimeter as it stands, including null when no multimeter is selected.
        /// </summary>
        private void EditMultimeterInfo()
        {
            TestProgramViewModel.EditLabDeviceInfo(WorkingMultimeter);
        }

        public override void InitializeTestData()
        {
            // Without a calibration profile, UUTTestData is left as it was.
            if(TestProgramViewModel.CalibrationProfile != null)
            {
                // After building the test data, the profile rounds its set points against the
                // calibration points of every SourcePressureData entry.
                UUTTestData = new ISO17025_PressureSwitch_TestData(UUTInfo as PressureSwitchInfo, TestProgramViewModel.CalibrationProfile as PressureSwitchCalibrationProfile, GlobalParam.Instance.PressureSwitch.Accuracy);
                //重新计算对应的点
                TestProgramViewModel.CalibrationProfile.RoundSetPoint((UUTTestData as ISO17025_PressureSwitch_TestData).SourcePressureData.Select(t => t.CalibrationPoint));
            }
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Both objects are rebuilt from BuildInfo output. _tempUUTBaseInfo keeps the pre-edit
            // state that IsIndictorInfoChange compares against.
            PressureSwitchInfo pressureSwitchInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureSwitchInfo;
            //保存编辑前的.
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(pressureSwitchInfo.BuildInfo());

            //通过新仪器信息构建UUT 信息。
            var pressureSwitch = (_tempUUTBaseInfo as PressureSwitchInfo).ConvertToUUT();
            // Carries the existing profile data over to the unit being edited, so the editor does
            // not start without it.
            if (UUTInfo.UUT != null)
                pressureSwitch.CalProfileData = UUTInfo.UUT.CalProfileData;

            // The editor opens with the unit type locked and in test-program mode.
            EditUUTViewModel vm = new EditUUTViewModel(pressureSwitch, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false //测试程序中编辑仪器没有批次概念了
            };
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            // Only a true result applies the edit; cancel or null leaves UUTInfo and dialogResult
            // untouched.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                // If the edited unit does not produce a PressureSwitchInfo, dialogResult is
                // already true, but UUTInfo is not replaced and the base check is skipped.
                pressureSwitchInfo = UUTBaseInfo.CreateInstance(pressureSwitch) as PressureSwitchInfo;
                if (pressureSwitchInfo != null)
                {
                    UUTInfo = pressureSwitchInfo;
                    //判断该仪器信息是否发生改变了，是否影响现有测试程序
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Compares the snapshot saved by EditUUTInfo with a fresh rebuild of UUTInfo; any one of
        /// the four differences makes the result true.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            //比较仪器类型,仪器范围,仪器准确度和仪器分辨力
            var tempPressureSwitchInfo = _tempUUTBaseInfo as PressureSwitchInfo;
            var pressureSwitchInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureSwitchInfo;

            bool isChanged = false;
            if (tempPressureSwitchInfo.SensorType != pressureSwitchInfo.SensorType)
                isChanged = true;
            if (tempPressureSwitchInfo.Range != pressureSwitchInfo.Range)
                isChanged = true;
            if (tempPressureSwitchInfo.Accuracy != pressureSwitchInfo.Accuracy)
                isChanged = true;
            if (tempPressureSwitchInfo.Resolution != pressureSwitchInfo.Resolution)
                isChanged = true;

            return isChanged;
        }

        #region 多表有关

        /// <summary>
        /// Closes the multimeter connection only when both the device and its CommInstance exist.
        /// </summary>
        public override void CloseDevice()
        {
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                WorkingMultimeter.CommInstance.Close();
        }

        #endregion

        /// <summary>
        /// Returns the fixed code "SW" whatever the panel's state.
        /// </summary>
        public override string GetOutputSignalType()
        {
            return "SW";
        }

        /// <summary>
        /// Clears every source of the last reading before a new action is awaited, then arms
        /// _NeedUpdateOccurringSwitchValue so the next valid reading becomes the reference.
        /// </summary>
        public void ResetSwitchStatus()
        {
            if (WorkingMultimeter != null)
            {
                (WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();
            }
            if (TestProgramViewModel.EnabledParallelCollector)
            {
                // Finds the channel on the selected board whose position matches the selected
                // channel; First throws if no channel matches.
                var parallelChannelInfo = SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(p => p.Positioin == SelectedParallelCollectorChannelParameterInfo.Positioin).First().ChannelDataInfo;
                parallelChannelInfo.OriginalStatus = SwitchStatus.Unknown;
            }
            //重置上次的开关值信息
            SwitchValue = null;
            // Together with the next line, this makes the next valid SwitchValue replace
            // OccurringSwitchValue.
            FirstSwitchStatus = SwitchStatus.Unknown;
            _NeedUpdateOccurringSwitchValue = true;
        }

        /// <summary>
        /// Returns true when the current reading shows an action that matches the reference
        /// snapshot. On success, actionedSwitchValue holds a copy converted to the unit of the UUT
        /// range, and OccurringSwitchValue.ActionPressure2 is updated.
        /// </summary>
        public bool IsSwitchActioned(out SwitchValue actionedSwitchValue)
        {
            bool result = false;
            actionedSwitchValue = new SwitchValue();

            // No reading yet (for example right after ResetSwitchStatus) is reported as not
            // tripped, with an empty SwitchValue in actionedSwitchValue.
            if (SwitchValue == null)
            {
                return false;
            }

            #region 触点多路开关
            // For a multiplex switch, modular chooses the contact to check: -1 checks both, 1 only
            // the main contact, 0 only the L contact.
            if (TestProgramViewModel.EnabledPressureMultiplexSwitch)
            {
                int modular = -1;
                var psCalProfile = TestProgramViewModel?.CalibrationProfile as PressureSwitchCalibrationProfile;
                if (psCalProfile != null)
                {
                    if (!psCalProfile.IsManual)
                    {
                        if (psCalProfile.TestProgramPoints?.Count > 1)//如果曲线只有一个测试点则无需设置信号端
                        {
                            // Example: PointIndex 0 gives pointNum 1 and modular 1, so the main
                            // contact is checked; PointIndex 1 gives 2 and modular 0, so the L
                            // contact is checked. A null result leaves modular at -1.
                            if (TestProgramViewModel?.PointIndex + 1 is int pointNum)
                            {
                                modular = pointNum % 2;
                            }
                        }
                    }
                }
                //只有当仪器-多路开关信息对应设备类型为自动获取通道数，可以判断需设置信号端；
                if (modular == -1 || modular == 1 || TestProgramViewModel.WorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount && (TestProgramViewModel.WorkingPressureMultiplexSwitch?.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount) //升压端信号端开关(确实已经开关了2端才可以判断已动作)
                {
                    // Reached when modular is -1 or 1, or when the multiplex device gets its
                    // channel count automatically (&& binds tighter than ||). An action needs
                    // IsOccurred and a current status equal to the snapshot's.
                    if (SwitchValue.IsOccurred && OccurringSwitchValue != null && SwitchValue.CurrentStatus == OccurringSwitchValue.CurrentStatus)
                    {
                        if (FirstSwitchStatus == SwitchStatus.Unknown || FirstSwitchStatus == SwitchValue.Status2)
                        {
                            result = true;
                            actionedSwitchValue = SwitchValueConvertTo(SwitchValue, (UUTInfo as PressureSwitchInfo).Range.Unit);
                            OccurringSwitchValue.ActionPressure2 = actionedSwitchValue.ActionPressure2;//动作后此值会改变
                        }
                    }
                }
                // With modular -1, both contacts are checked and a passing L check overwrites
                // actionedSwitchValue from the main check.
                if (modular == -1 || modular == 0)
                {
                    if (SwitchValue.IsOccurredL && OccurringSwitchValue != null && SwitchValue.CurrentStatusL == OccurringSwitchValue.CurrentStatusL)
                    {
                        if (FirstSwitchStatus == SwitchStatus.Unknown || FirstSwitchStatus == SwitchValue.Status2L)
                        {
                            result = true;
                            actionedSwitchValue = SwitchValueConvertTo(SwitchValue, (UUTInfo as PressureSwitchInfo).Range.Unit);
                            // The L action pressure goes into ActionPressure2 as well, so
                            // WriteDownSwitchActionValue reads one field whichever contact
                            // actioned.
                            OccurringSwitchValue.ActionPressure2 = actionedSwitchValue.ActionPressure2L;//动作后此值会改变
                        }
                    }
                }
            }
            #endregion
            #region 单触点
            else
            {
                // Unlike the multiplex branch, FirstSwitchStatus must equal Status2; Unknown
                // passes only if Status2 is also Unknown.
                if (SwitchValue.IsOccurred && OccurringSwitchValue != null && SwitchValue.CurrentStatus == OccurringSwitchValue.CurrentStatus)
                {
                    if (FirstSwitchStatus == SwitchValue.Status2)
                    {
                        result = true;
                        actionedSwitchValue = SwitchValueConvertTo(SwitchValue, (UUTInfo as PressureSwitchInfo).Range.Unit);
                        OccurringSwitchValue.ActionPressure2 = actionedSwitchValue.ActionPressure2;//动作后此值会改变
                    }
                }
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Returns a clone whose four action pressures, main and L, are converted to targetUnit;
        /// the source reading is not modified.
        /// </summary>
        private SwitchValue SwitchValueConvertTo(SwitchValue sourceSwitchValue, Unit targetUnit)
        {
            SwitchValue switchValue = sourceSwitchValue.Clone() as SwitchValue;

            switchValue.ActionPressure1 = Pressure.Empty;//清空一次
            switchValue.ActionPressure1 = Pressure.ConvertTo(sourceSwitchValue.ActionPressure1, targetUnit);
            switchValue.ActionPressure1L = Pressure.Empty;//清空一次
            switchValue.ActionPressure1L = Pressure.ConvertTo(sourceSwitchValue.ActionPressure1L, targetUnit);

            switchValue.ActionPressure2 = Pressure.Empty;//清空一次
            switchValue.ActionPressure2 = Pressure.ConvertTo(sourceSwitchValue.ActionPressure2, targetUnit);
            switchValue.ActionPressure2L = Pressure.Empty;//清空一次
            switchValue.ActionPressure2L = Pressure.ConvertTo(sourceSwitchValue.ActionPressure2L, targetUnit);

            return switchValue;
        }

        /// <summary>
        /// Set-point records are stored flat, cycles inside set points. Example: cycleCount 3, set
        /// point 2, cycle 1 gives index 2*3+1 = 7.
        /// </summary>
        public void WriteDownSwitchActionValue(int setPointIndex, int cycleIndex, PressureSwitchTestStroke currentStroke, SwitchValue actionedSwitchValue)
        {
            ISO17025_PressureSwitch_TestData data = this.UUTTestData as ISO17025_PressureSwitch_TestData;
            int cycleCount = TestProgramViewModel.CycleCount;
            ISO17025_PressureSwitchSetPointData setPointData = data.SourcePressureData[setPointIndex * cycleCount + cycleIndex];
            WriteDownSwitchActionValue(ref setPointData, currentStroke, actionedSwitchValue);
        }

        public void WriteDownSwitchActionValue(ref ISO17025_PressureSwitchSetPointData spData, PressureSwitchTestStroke currentStroke, SwitchValue actionedSwitchValue)
        {
            // Nothing is recorded when no switch source is configured at all.
            if (WorkingMultimeter == null && !TestProgramViewModel.EnabledParallelCollector && !TestProgramViewModel.EnabledPressureMultiplexSwitch)
                return;
            // With no value passed in, the current reading is checked; a negative result leaves
            // actionedSwitchValue null and the method returns next.
            if (actionedSwitchValue == null)
            {
                SwitchValue switchValue = null;
                if (IsSwitchActioned(out switchValue))
                {
                    //表示它已经被动作
                    actionedSwitchValue = switchValue;
                }
            }

            if (actionedSwitchValue == null)
                return;


            // The stored number comes from OccurringSwitchValue.ActionPressure2, which
            // IsSwitchActioned sets in the UUT range unit, not from actionedSwitchValue directly.
            var actionPressure2 = OccurringSwitchValue.ActionPressure2;
            double actionValue = actionPressure2.P;
            // Ascending with a High point writes ResetValue, otherwise SetValue. Descending
            // reverses this, and any other stroke writes nothing.
            if (currentStroke.Stroke == TestStroke.Asc)
            {
                if ((spData.CalibrationPoint as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.High)
                {
                    spData.ResetValue = actionValue;//开
                }
                else
                {
                    spData.SetValue = actionValue;
                }
            }
            else if (currentStroke.Stroke == TestStroke.Desc)
            {
                if ((spData.CalibrationPoint as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.High)
                {
                    spData.SetValue = actionValue;//开
                }
                else
                {
                    spData.ResetValue = actionValue;
                }
            }
        }
    }
}
