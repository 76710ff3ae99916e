/*
 * Runs the pressure-side working steps of a calibration program. These steps are adding devices
 * under test, judging whether the reference pressure has settled, finding an external pressure
 * module and rebuilding the reference list, driving a step-type pressure controller from a
 * background thread, assigning multiplex switch channels to the test panels, blowing the system
 * down before calibration, and reading ambient conditions. State is shared through view-model
 * members such as WorkingPressureController, UsingReferences, CalibrationProfile,
 * TestConfiguration and ProgramStatus, which other parts of the class also read. The step
 * controller is coordinated through the _IsBeginStepControl and _IsUp fields, so
 * StartStepControllerThread must run first for later Start, Pause, Continue and Stop calls to have
 * a loop to act on. Blowdown and the stability wait block the calling thread and poll
 * RealControllerValue, so they depend on that value being refreshed elsewhere while they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.ModuleBase.ViewModels;

using Cal2.Core;
using Cal2.DataAccess;

using Cal2.DataAccess.Config;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;

using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.Profiles;

using Cal2.MetrologyBase.MeasureValue;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;

using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 测压程序运行ViewModel的基类，继承自TestProgramViewModel抽象类
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {

        #region 功能方法
        /// <summary>
        /// 手动添加被校表
        /// </summary>
        public UUTTestPanelViewModelBase AddUserUUT()
        {
            // Only the first entry of UserUUTs, as it stands after ViewUserUUT, is turned into a
            // panel; any further entries are ignored here.
            this.ViewUserUUT();
            if (this.UserUUTs.Count > 0)
            {
                UUTTestPanelViewModelBase uutPanel = this.CreateUUTTestPanel(this.UserUUTs[0]);
                this.UUTTestPanels.Add(uutPanel);
                return uutPanel;
            }
            // Null tells the caller that no user UUT was available, so no panel was added.
            return null;
        }

        /// <summary>
        /// 添加被校表
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void AddUUTPanel(UUT uut)
        {
            // The UUT is copied into a UUTBaseInfo before use; when no instance can be built, the
            // profile and panel list stay as they were, but the task list below is still rebuilt.
            UUTBaseInfo copiedUUT = UUTBaseInfo.CreateInstance(uut);

            if (copiedUUT != null)
            {
                // The copied UUT's profile becomes the program's calibration profile, and a
                // profile of any other type becomes null through the as cast. The call below goes
                // to the overload taking UUTBaseInfo, not back into this method.
                this.CalibrationProfile = (copiedUUT.DUTProfile as PressureCalibrationProfile);
                this.AddUUTPanel(copiedUUT);
            }
            // 记录检定/校准任务
            this.TestConfiguration.UUTObjects.Clear();
            // UUTObjects is cleared and refilled from every panel, so it mirrors UUTTestPanels in
            // order, including panels added earlier.
            foreach (UUTTestPanelViewModelBase uutPanel in this.UUTTestPanels)
            {
                this.TestConfiguration.UUTObjects.Add(uutPanel.UUTInfo);
            }
        }
        #endregion

        #region 关于外部压力附加模块
        #region 弹窗标志模块（可动态加载）
        /// <summary>
        /// 是否打开周期稳定性界面
        /// </summary>
        public bool IsOpenCycleStabilityDataPanel
        {
            get
            {
                return _IsOpenCycleStabilityDataPanel;
            }
            set
            {
                SetPropertyValue(ref _IsOpenCycleStabilityDataPanel, value, "IsOpenCycleStabilityDataPanel");
            }
        }
        // 确认周期稳定性最后一轮数据
        public virtual void ConfirmStabilityLatestCycleData()
        {
            // The base versions of confirm and skip differ only in name: each just closes the
            // panel, leaving any handling of the last cycle's data to overrides.
            IsOpenCycleStabilityDataPanel = false;
        }
        // 跳过周期稳定性最后一轮数据
        public virtual void SkipStabilityLatestCycleData()
        {
            IsOpenCycleStabilityDataPanel = false;
        }

        // 压力模组设置
        /// <summary>
        /// 是否开启附加压力模块界面
        /// </summary>
        public bool IsShowDUTPressureControllerToolbar
        {
            get
            {
                return _IsShowDUTPressureControllerToolbar;
            }
            set
            {
                SetPropertyValue(ref _IsShowDUTPressureControllerToolbar, value, "IsShowDUTPressureControllerToolbar");
            }
        }
        #endregion
        #region 关于判断稳定
        /// <summary>
        /// （暂时）通过基准判断是否稳定，maxTolerance为程序配置检查稳定性时的匹配度参数
        /// </summary>
        /// <returns></returns>
        protected bool IsStableByReferenceJudge(double maxTolerance)
        {
            // Without a BalanceInstance the result is false, so a program with no balance never
            // passes this judgement. With one, both the set point match and the balance's own
            // IsStable must hold.
            if (this.BalanceInstance != null)
            {
                return this.IsReferencePressureCloseToCurrentSetPoint(maxTolerance) && BalanceInstance.IsStable;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 标准器压力值与当前设定值接近，设备控制精度的容限倍数为maxTolerance,maxTolerance是通用配置参数
        /// </summary>
        /// <returns></returns>
        public virtual bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // Returns false when there is no current set point, no live reference reading, or the
            // tolerance is NaN.
            if ((this.CurrentSetPoint != null) && (!double.IsNaN(maxTolerance)) && (this.RealReferencePressure != null))
            {
                // The set point is read in the range unit of the calibration profile. Example: set
                // point 100, reference reading 100.02, PressureControlAccuracy 0.01 and
                // maxTolerance 3 give 0.02 ≤ 0.03, so the reference counts as close.
                Pressure setReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                // 标准器误差维度
                return Math.Abs((setReferencePressure - this.RealReferencePressure).P) <= this.CalibrationProfile.PressureControlAccuracy * maxTolerance;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 通过压力控制实时数据判断是否稳定
        /// </summary>
        /// <returns></returns>
        protected bool WaitRealControllerValueUntil(Predicate<PressureControllerMeasureValue> condition, TimeSpan timeout, TimeSpan period)
        {
            // Polls the condition against RealControllerValue on the calling thread, sleeping for
            // the given period between checks. The first check always happens, because the
            // deadline lies ahead of the start. Example: a 10 s timeout and a 500 ms period give
            // about 20 checks before false is returned; true comes back at the first check that
            // passes.
            DateTime startTime = DateTime.Now;
            DateTime endTime = startTime + timeout;
            while (DateTime.Now <= endTime)
            {
                if (condition(this.RealControllerValue))
                {
                    return true;
                }
                Thread.Sleep(period);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 刷新外部压力模组设备信息和其他对象关联的属性
        /// </summary>
        protected void RefreshReferencePressureModuleInfo()
        {
            // Only a controller whose comm instance is both an IPressureController and an
            // IAutoApplyExternalPressureModuleForMeasure is handled; any other controller leaves
            // everything unchanged.
            if (this.WorkingPressureController != null)
            {
                IPressureController pcOnDevice = this.WorkingPressureController.CommInstance as IPressureController;
                if (pcOnDevice != null)
                {
                    IAutoApplyExternalPressureModuleForMeasure pcOnDeviceMeasureMode = this.WorkingPressureController.CommInstance as IAutoApplyExternalPressureModuleForMeasure;
                    if (pcOnDeviceMeasureMode != null)
                    {
                        // The update flag is set on the device before the module info is read from
                        // it.
                        pcOnDeviceMeasureMode.IsUpdateExternalPressureModuleInfo = true;
                        PressureModuleInfo pModuleInfo = pcOnDevice.GetExtenalPressureModuleInfo();
                        // A module without a serial number is ignored, since the serial is the key
                        // used to match it against known devices.
                        if (pModuleInfo != null && !string.IsNullOrEmpty(pModuleInfo.SerialNumber))
                        {
                            LabDevice pressureModuleDevice = null;
                            if (this.WorkingPressureController.ExternalDevices != null)
                            {
                                // If the module's serial already appears among ExternalDevices,
                                // nothing more is done. The lookup, saving and reference rebuild
                                // below run only for a module not yet listed on this controller.
                                pressureModuleDevice = this.WorkingPressureController.ExternalDevices.FirstOrDefault(t => t.DeviceNo == pModuleInfo.SerialNumber);
                            }
                            if (pressureModuleDevice == null)
                            {
                                if (this.WorkingPressureController.ExternalDevices == null) this.WorkingPressureController.ExternalDevices = new List<LabDevice>();
                                // A device already stored under this serial replaces whatever
                                // external devices were listed, so the list holds one module at a
                                // time.
                                pressureModuleDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(pModuleInfo.SerialNumber);
                                if (pressureModuleDevice != null)
                                {
                                    this.WorkingPressureController.ExternalDevices.Clear();
                                    this.WorkingPressureController.ExternalDevices.Add(pressureModuleDevice);
                                }
                                else
                                {
                                    // For a serial not found in storage, a device record is built
                                    // from the module info. Its accuracy indicators are filled
                                    // from the module's ranges and serialized into
                                    // TechnicalSpecification, and it is saved. It is attached to
                                    // the controller only when Save reports success.
                                    pressureModuleDevice = this.WorkingPressureController.CreateExtenalPressureModuleInstance(pModuleInfo);
                                    List<PressureRange> ranges = GetPressureRangeFromPressureModuleInfo(pModuleInfo);
                                    // 更新设备的技术指标
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref pressureModuleDevice, ranges);
                                    pressureModuleDevice.DeviceNo = pModuleInfo.SerialNumber;
                                    pressureModuleDevice.TechnicalSpecification = pressureModuleDevice.TechnicalIndicatorManager.BuildXml();
                                    // 保存测通的设备信息
                                    if (LabDeviceDAO.Save(pressureModuleDevice))
                                    {
                                        this.WorkingPressureController.ExternalDevices.Clear();
                                        this.WorkingPressureController.ExternalDevices.Add(pressureModuleDevice);
                                    }
                                }
                                // 重新获取基准设备列表和当前选择的基准
                                CompleteUsingReferences();
                                // The reference list is rebuilt before the working reference is
                                // chosen again, so the new module can be among the candidates;
                                // both steps run whether or not Save succeeded.
                                this.WorkingReference = GetWorkingPressureReferences(null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 完善基准列表
        /// </summary>
        protected virtual void CompleteUsingReferences()
        {
            // The solution's devices for the UUT type are always refreshed first. When the
            // configuration names its own references, those replace the list and its stored
            // measurement reference ID is used as is.
            this.UsingSolutionDevices = this.TestConfiguration.TestSolution.GetUsingSolutionDevices(this.TestConfiguration.UUTType);
            if (this.TestConfiguration.IsUsingSpecifiedReference && (this.TestConfiguration.UsingReferences != null) && this.TestConfiguration.UsingReferences.Count > 0)
            {
                this.UsingReferences = this.TestConfiguration.UsingReferences;
                this.MeasurementReferenceDeviceID = this.TestConfiguration.MeasurementReferenceDeviceID;
            }
            else
            {
                // Otherwise the existing UsingReferences list is kept and added to, never cleared,
                // so devices found on earlier calls stay in it.
                if (UsingReferences == null) UsingReferences = new ObservableCollection<ConfigurableDevice>();
                foreach (ConfigurableDevice usingSolutionDevice in this.UsingSolutionDevices)
                {
                    // Only devices with a real, non-virtual comm instance are taken as references.
                    if (usingSolutionDevice.CommInstance != null && !usingSolutionDevice.CommInstance.IsVirtualed)
                    {
                        this.AddNotContainsConfigurableDevice(this.UsingReferences, usingSolutionDevice);
                    }
                }
                ConfigurableDevice pmWorkingReference = GetWorkingPressureReferences(null);
                ConfigurableDevice pmWorkingPressureController = GetWorkingPressureController(null);
                // The controller's inner pressure gauges are added only when the controller is a
                // different device from the working reference. When they are the same device, the
                // reference block below covers its inner devices.
                if (!object.Equals(pmWorkingReference, pmWorkingPressureController))
                {
                    if (!this.TestConfiguration.IsUsingSpecifiedReference && this.TestConfiguration.IsAddInnerModuleInfo && pmWorkingPressureController != null && pmWorkingPressureController.InnerDevices != null)
                    {
                        ObservableCollection<ConfigurableDevice> workingReferenceDeviceSubDevices = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(pmWorkingPressureController.InnerDevices));
                        if (workingReferenceDeviceSubDevices != null)
                        {
                            foreach (ConfigurableDevice subDevice in workingReferenceDeviceSubDevices)
                            {
                                if (subDevice.CommInstance != null && !subDevice.CommInstance.IsVirtualed)
                                {
                                    if (subDevice.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                    {
                                        // Each gauge added moves MeasurementReferenceDeviceID to
                                        // itself, so the last qualifying gauge found wins.
                                        if (subDevice.LabDeviceInfo != null) this.MeasurementReferenceDeviceID = subDevice.LabDeviceInfo.DeviceID;
                                        this.AddNotContainsConfigurableDevice(this.UsingReferences, subDevice);
                                    }
                                }
                            }
                        }
                    }
                }
                if (pmWorkingReference != null && pmWorkingReference.LabDeviceInfo != null)
                {
                    // The working reference's own ID is set first. Any of its inner gauges then
                    // override it, and finally any external module gauge does, so the precedence
                    // is external module, then inner module, then the reference itself. Because
                    // AddNotContainsConfigurableDevice inserts at the front, later additions also
                    // appear first in the list.
                    this.MeasurementReferenceDeviceID = pmWorkingReference.LabDeviceInfo.DeviceID;
                    if (!this.TestConfiguration.IsUsingSpecifiedReference && this.TestConfiguration.IsAddInnerModuleInfo && pmWorkingReference.InnerDevices != null)
                    {
                        ObservableCollection<ConfigurableDevice> workingReferenceDeviceSubDevices = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(pmWorkingReference.InnerDevices));
                        if (workingReferenceDeviceSubDevices != null)
                        {
                            foreach (ConfigurableDevice subDevice in workingReferenceDeviceSubDevices)
                            {
                                if (subDevice.CommInstance != null && !subDevice.CommInstance.IsVirtualed)
                                {
                                    if (subDevice.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                    {
                                        if (subDevice.LabDeviceInfo != null) this.MeasurementReferenceDeviceID = subDevice.LabDeviceInfo.DeviceID;
                                        this.AddNotContainsConfigurableDevice(this.UsingReferences, subDevice);
                                    }
                                }
                            }
                        }
                    }
                    // 外部压力模块转为setReference
                    if (pmWorkingReference.ExternalDevices != null)
                    {
                        // External devices of the working reference are added whatever
                        // IsAddInnerModuleInfo says, as long as they are real pressure gauges.
                        ObservableCollection<ConfigurableDevice> pmSettedReferenceSubDevices = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(pmWorkingReference.ExternalDevices));
                        if (pmSettedReferenceSubDevices != null)
                        {
                            foreach (ConfigurableDevice subDevice in pmSettedReferenceSubDevices)
                            {
                                if (subDevice.CommInstance != null && !subDevice.CommInstance.IsVirtualed)
                                {
                                    if (subDevice.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                    {
                                        if (subDevice.LabDeviceInfo != null) this.MeasurementReferenceDeviceID = subDevice.LabDeviceInfo.DeviceID;
                                        this.AddNotContainsConfigurableDevice(this.UsingReferences, subDevice);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加不包含指定设备的设备列表
        /// </summary>
        /// <param name="deviceList"></param>
        /// <param name="deviceToAdd"></param>
        protected void AddNotContainsConfigurableDevice(ObservableCollection<ConfigurableDevice> deviceList, ConfigurableDevice deviceToAdd)
        {
            // Devices are matched by the DeviceNo of their LabDeviceInfo, so two entries with the
            // same number count as one. New devices go to index 0, so the most recent addition is
            // listed first.
            if (!deviceList.Any(d => d.LabDeviceInfo.DeviceNo == deviceToAdd.LabDeviceInfo.DeviceNo))
            {
                deviceList.Insert(0, deviceToAdd);
            }
        }

        #region 目标压力设定
        /// <summary>
        /// Starts a background loop that drives a step-type controller from the _IsBeginStepControl
        /// and _IsUp flags; the thread is kept in thrStepController. Nothing happens for a null
        /// controller, and exceptions while creating or starting the thread are swallowed.
        /// </summary>
        public void StartStepControllerThread(IStepPressureController stepController)
        {
            if (stepController != null)
            {
                try
                {
                    // The lambda reads ProgramStatus and the two flags on the background thread,
                    // while other methods of the view model set them from other threads.
                    thrStepController = new Thread(() =>
                    {
                        // Each pass takes one step, idles for 500 ms, or ends the thread. The loop
                        // exits only when stepping is off and ProgramStatus is Stopped, so
                        // stepping must be turned off for the thread to end.
                        while (true)
                        {
                            if (_IsBeginStepControl)
                            {
                                if (_IsUp)
                                {
                                    // Steps are sent only while calibrating or adjusting. In any
                                    // other status the begin flag is cleared, so stepping does not
                                    // resume on its own when the status returns; another Start or
                                    // Continue call is needed.
                                    if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.Adjusting)
                                    {
                                        stepController.StepAddPressure(out _);
                                    }
                                    else
                                    {
                                        _IsBeginStepControl = false;
                                    }
                                }
                                else
                                {
                                    if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.Adjusting)
                                    {
                                        stepController.StepLessPressure(out _);
                                    }
                                    else
                                    {
                                        _IsBeginStepControl = false;
                                    }
                                }
                                // The 300 ms pause sets the step rate: for example, 10 steps take
                                // roughly 3 s plus the device's own time.
                                Thread.Sleep(300);
                            }
                            else if (this.ProgramStatus == TestProgramStatus.Stopped)
                            {
                                break;
                            }
                            else
                            {
                                // While idle, the flags are checked every 500 ms, so a Start or
                                // Continue can take up to that long before the first step.
                                Thread.Sleep(500);
                            }
                        }
                    });
                    // A background thread does not keep the process alive when the application
                    // exits.
                    thrStepController.IsBackground = true;
                    thrStepController.Start();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// With isFirst, the controller is put into measure mode and given the global step value
        /// before the flags are set; the background loop then picks up the direction and starts
        /// stepping. The working controller's comm instance must implement both interfaces, since a
        /// failed as cast gives null and the call then throws.
        /// </summary>
        public void StartStepControl(bool isUp, bool isFirst)
        {
            if (isFirst)
            {
                (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                (this.WorkingPressureController.CommInstance as IStepPressureController).SetStepValue(GlobalParam.Instance.StepControllerStepValue);
            }
            this._IsBeginStepControl = true;
            this._IsUp = isUp;
        }
        /// <summary>
        /// StopStepControl, PauseStepControl and StopStepControllerThread all clear the same flag.
        /// After the first two the thread keeps running, and ContinueStepControl can resume
        /// stepping.
        /// </summary>
        public void StopStepControl()
        {
            this._IsBeginStepControl = false;
        }
        /// <summary>
        /// Sets the direction, measure mode and step size without starting; ContinueStepControl is
        /// the call that begins stepping, as SetTargetPressureLowSpeed does.
        /// </summary>
        public void InitializeStepControl(bool isUp, double stepControllerStepValue)
        {
            this._IsUp = isUp;
            (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();   // 进入测量模式;
            (this.WorkingPressureController.CommInstance as IStepPressureController).SetStepValue(stepControllerStepValue);
        }
        public void PauseStepControl()
        {
            this._IsBeginStepControl = false;
        }
        public void ContinueStepControl()
        {
            this._IsBeginStepControl = true;
        }
        /// <summary>
        /// Clears the flag first so the loop sends no further steps, then aborts the thread; any
        /// exception here is swallowed.
        /// </summary>
        public void StopStepControllerThread()
        {
            try
            {
                this._IsBeginStepControl = false;
                if (thrStepController != null)
                    thrStepController.Abort();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        /// <summary>
        /// 设置目标压力值(优先使用步进式控制器)
        /// </summary>
        protected bool SetTargetPressureLowSpeed(IPressureController pressureController, Pressure targetPressure, PressureSwitchTestStroke currentStroke)
        {
            // Returns true when there is nothing to do (no controller or an empty target), and
            // also for a step controller, whose path never reports failure.
            bool re = true;
            if (pressureController != null && !targetPressure.IsEmpty())
            {
                // A step controller is not given the target. It only gets a direction from the
                // stroke sign (positive means up) and keeps stepping until paused, so the caller
                // has to watch the pressure and call PauseLowSpeedControl once the target is
                // reached.
                if (pressureController is IStepPressureController)
                {
                    bool isUp = (currentStroke.Sign > 0);
                    double stepControllerStepValue = GlobalParam.Instance.StepControllerStepValue;
                    this.InitializeStepControl(isUp, stepControllerStepValue);
                    this.ContinueStepControl();
                }
                else
                {
                    // Any other controller goes straight to the target through SetTargetPressure,
                    // and that result is returned.
                    re = this.SetTargetPressure(targetPressure);
                }
            }
            return re;
        }

        /// <summary>
        /// Pausing a step controller only clears the stepping flag; any other controller is put
        /// into measure mode, and the device's reply is returned.
        /// </summary>
        protected bool PauseLowSpeedControl(IPressureController pressureController)
        {
            bool re = true;
            if (pressureController != null)
            {
                if (pressureController is IStepPressureController)
                {
                    this.PauseStepControl();
                }
                else
                {
                    re = pressureController.SetMeasureMode();
                }
            }
            return re;
        }

        /// <summary>
        /// Counterpart of PauseLowSpeedControl: stepping resumes in the last direction set, and
        /// other controllers are put back into control mode.
        /// </summary>
        protected bool ContinueLowSpeedControl(IPressureController pressureController)
        {
            bool re = true;
            if (pressureController != null)
            {
                if (pressureController is IStepPressureController)
                {
                    this.ContinueStepControl();
                }
                else
                {
                    re = pressureController.SetControlMode();
                }
            }
            return re;
        }
        #endregion

        #region UUT通道通道选择
        /// <summary>
        /// 被检表通道改变时，调整其他被检表通道顺序
        /// </summary>
        /// <param name="obj"></param>
        public void ChannelSelectionChanged(object obj)
        {
            // Accepts either the panel itself or the SelectionChangedEventArgs of a ComboBox whose
            // DataContext is the panel.
            UUTTestPanelViewModelBase uutTestPanel;
            if (obj is UUTTestPanelViewModelBase)
                uutTestPanel = obj as UUTTestPanelViewModelBase;
            else
                uutTestPanel = ((obj as SelectionChangedEventArgs).Source as ComboBox).DataContext as UUTTestPanelViewModelBase;

            this.SetUUTTestPanelChannel(uutTestPanel);
        }
        /// <summary>
        /// 设置某个UUTTestPanel的通道，并调整其他设置
        /// </summary>
        /// <param name="electricUUTTestPanel"></param>
        public void SetUUTTestPanelChannel(UUTTestPanelViewModelBase electricUUTTestPanel)
        {

            // Makes each panel within the switch's channel count hold a distinct channel from 1 to
            // PressureMultiplexSwitchChannelNums. The choice just made on the given panel is kept,
            // and other panels are moved out of its way. A null panel is ignored.
            if (electricUUTTestPanel == null)
                return;

            int uutTestPanelsIndex = this.UUTTestPanels.IndexOf(electricUUTTestPanel);// 标记行
            // channelNumArray is a working copy of the channels of the first
            // PressureMultiplexSwitchChannelNums panels; panels beyond that count are never read
            // or changed. Zero means no channel is assigned.
            int[] channelNumArray = new int[PressureMultiplexSwitchChannelNums];// 通道编号
            List<int> validChannelList = new List<int>();
            // 设定有效通道 ,和通道数量有关系
            for (int i = 0; i < PressureMultiplexSwitchChannelNums; i++)
            {
                validChannelList.Add(i + 1);
            }
            // Only the edited panel's channel is taken out of the free list here, so it is
            // reserved before any other panel is considered.
            int index = 0;
            foreach (UUTTestPanelViewModelBase item in this.UUTTestPanels)
            {
                if (index == PressureMultiplexSwitchChannelNums) // 超出通道数
                {
                    break;
                }
                // 保存ChannelNum
                channelNumArray[index] = item.ChannelNum;
                // 查找出选定行,并删除已选定的通道号
                if (index == uutTestPanelsIndex)
                {
                    validChannelList.Remove(channelNumArray[index]);
                }
                index = index + 1;
            }

            for (int currentIndex = 0; currentIndex < this.UUTTestPanels.Count; currentIndex++)
            {
                if (currentIndex == PressureMultiplexSwitchChannelNums) // 超出通道数
                {
                    break;
                }
                // Example with 4 channels and panels holding 1, 1, 0 after panel 1 was set to 1:
                // the free list starts as 2, 3, 4. At index 1 the clash with row 0 is found, and
                // since row 0 is not the edited panel, row 0 takes 2. Index 2 has no channel and
                // takes 3. Result: 2, 1, 3.
                if (channelNumArray[currentIndex] == 0) // 如果为0，则没有设置，可以添加一个通道
                {
                    // FirstOrDefault yields 0 once the free list is empty, which leaves the panel
                    // without a channel.
                    channelNumArray[currentIndex] = validChannelList.FirstOrDefault();
                    validChannelList.Remove(channelNumArray[currentIndex]); // 移除第一行
                }
                else if (validChannelList.Contains(channelNumArray[currentIndex])) // 有通道设置，但没有出现过
                {
                    validChannelList.Remove(channelNumArray[currentIndex]);
                }
                // 保证不与上面的通道通道号重复
                for (int row = 0; row < currentIndex; row++)
                {
                    // Any earlier row that shares this channel is resolved so the edited panel
                    // keeps its value. If the earlier row is the edited one, the current row moves
                    // to the next free channel; otherwise the earlier row moves.
                    if (channelNumArray[row] == channelNumArray[currentIndex])
                    {
                        if (uutTestPanelsIndex == row)
                        {
                            channelNumArray[currentIndex] = validChannelList.FirstOrDefault();
                            validChannelList.Remove(channelNumArray[currentIndex]);
                        }
                        else
                        {
                            channelNumArray[row] = validChannelList.FirstOrDefault();
                            validChannelList.Remove(channelNumArray[row]);
                        }
                    }
                }

            }
            // Results are written back only after all clashes are settled, so each ChannelNum
            // setter receives only its final value.
            index = 0;
            foreach (UUTTestPanelViewModelBase item in this.UUTTestPanels)
            {
                if (index == PressureMultiplexSwitchChannelNums)
                {
                    break;
                }
                item.ChannelNum = channelNumArray[index];
                index++;
            }

        }
        #endregion

        #region 操作方法
        /// <summary>
        /// 正式校准前的泄压准备
        /// </summary>
        public virtual void BlowndownBeforeCalibration()
        {
            // Blowdown runs only for a real, non-virtual controller that supports both
            // IPressureBlowdown and IPressureController, and only when the configuration has a
            // profile; otherwise the method returns without action.
            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed &&
                this.WorkingPressureController.CommInstance is IPressureBlowdown && this.WorkingPressureController.CommInstance is IPressureController
                 && this.TestConfiguration.Profile != null)
            {
                bool isExec = false; // 是否执行泄压
                // The first test panel's UUT decides the blowdown; it must be a PressureGaugeInfo,
                // or nothing is done.
                UUTBaseInfo utttestPanel = this.UUTTestPanels.FirstOrDefault().UUTInfo;
                PressureCalibrationProfile profile = this.TestConfiguration.Profile as PressureCalibrationProfile;
                if (!(utttestPanel == null || profile == null || profile.Range == null))
                {
                    PressureGaugeInfo pgInfo = utttestPanel as PressureGaugeInfo;

                    if (pgInfo == null) return;

                    PressureSensorType sensorType = pgInfo.SensorType;
                    double upValue = profile.Range.Up.P;
                    double blowdownValue = 0; // 泄压值
                    // The venting target defaults to 0 kPa for a gauge sensor; for an absolute
                    // sensor it is replaced below by the profile's atmosphere.
                    Pressure atmPressure = new Pressure(0, PressureUnit.kPa.Name); // 泄压到的大气压
                    string measureUnit = profile.Range.Unit.Name;
                    double accuracy = pgInfo.Accuracy.FSPercent;
                    // Whether to blow down depends on the sensor type. A gauge sensor qualifies
                    // only with a vacuum range whose upper limit reaches 40 kPa; an absolute
                    // sensor qualifies with an upper limit of at least 140 kPa in any range type;
                    // other sensor types never do. Both limits are converted into the range unit
                    // before comparing.
                    if (sensorType == PressureSensorType.G)
                    {
                        if (profile.Range.RangeType == PressureRangeType.Vacuum) // 真空
                        {
                            if (upValue >= Pressure.ConvertTo(new Pressure(40, "kPa"), Unit.GetUnit(measureUnit)).P) // 40kPa
                            {
                                isExec = true;
                            }
                        }
                    }
                    else if (sensorType == PressureSensorType.A)
                    {
                        if (upValue >= Pressure.ConvertTo(new Pressure(140, "kPa"), Unit.GetUnit(measureUnit)).P) // 140kPa
                        {
                            isExec = true;
                        }
                        atmPressure = GetAtmosphericPressureFromProfile(profile);
                    }
                    if (isExec == false) // 若不满足泄压条件，则返回
                    {
                        return;
                    }
                    // A missing BlowdownProfile is created with its defaults and kept on the
                    // configuration, so later runs reuse it.
                    if (this.TestConfiguration.BlowdownProfile == null)
                    {
                        this.TestConfiguration.BlowdownProfile = new BlowdownProfile();
                    }

                    // The blowdown value, stored in kPa, is the range upper limit capped at
                    // MaxDischargePressure. Example: an upper limit of 1 MPa against a cap of 600
                    // kPa gives 600, while an upper limit of 200 kPa gives 200.
                    if (upValue >= Pressure.ConvertTo(new Pressure(this.TestConfiguration.BlowdownProfile.MaxDischargePressure, "kPa"), Unit.GetUnit(measureUnit)).P)
                    {
                        blowdownValue = this.TestConfiguration.BlowdownProfile.MaxDischargePressure;
                    }
                    else
                    {
                        blowdownValue = Pressure.ConvertTo(new Pressure((double)upValue, measureUnit), Unit.GetUnit("kPa")).P;
                    }
                    this.TestConfiguration.BlowdownProfile.PressureValue = blowdownValue;
                    // With Tip set, the user sees the blowdown setup dialog first and can disable
                    // the blowdown; a value below 40 kPa after the dialog is raised to 40.
                    if (this.TestConfiguration.BlowdownProfile.Tip)
                    {
                        BlowdownSetUpViewModel blowdownSetUpViewModel = new BlowdownSetUpViewModel();
                        blowdownSetUpViewModel.BlowdownProfile = this.TestConfiguration.BlowdownProfile;
                        bool visualizerClosed = true;
                        // The dialog is shown through the dispatcher while this thread spins until
                        // the flag drops, which happens once ShowView returns. This method
                        // therefore has to run on a thread other than the dispatcher's, or the
                        // queued action could not run during the wait.
                        base.DispatcherBeginInvoke(new Action(() =>
                        {
                            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "BLOWNDOWNSETUPVIEW", blowdownSetUpViewModel, this.View, MyWindow);
                            visualizerClosed = false;
                        }));

                        // 等待界面设置
                        while (visualizerClosed) ;
                        this.TestConfiguration.BlowdownProfile.Enable = blowdownSetUpViewModel.BlowdownProfile.Enable;
                        if (blowdownSetUpViewModel.BlowdownProfile.Enable == false) return;
                        if (this.TestConfiguration.BlowdownProfile.PressureValue<40)
                        {
                            this.TestConfiguration.BlowdownProfile.PressureValue = 40;
                        }
                    }

                    // Also reached when Tip is off, in which case the stored Enable value decides
                    // on its own.
                    if (this.TestConfiguration.BlowdownProfile.Enable == false) return;

                    // From here ProgramStatus reads Blowdown, and each wait below returns at once
                    // when the status becomes Stopping or Stopped.
                    this.ProgramStatus = TestProgramStatus.Blowdown;

                    
                    (this.WorkingPressureController.CommInstance as IPressureController).SetSlewrate(SlewRateMode.High);// 配置速率
                    // Each cycle pressurizes to the blowdown value, waits, vents, then waits for
                    // the pressure to fall near atmosphere. Cycle sets the number of repetitions,
                    // and zero goes straight to restoring the rate.
                    for (int rfCount = 0; rfCount < this.TestConfiguration.BlowdownProfile.Cycle; rfCount++)
                    {
                        if (this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                        {
                            return;
                        }
                        Pressure setPressure = Pressure.ConvertTo(new Pressure(this.TestConfiguration.BlowdownProfile.PressureValue, "kPa"), Unit.GetUnit(measureUnit));
                        // A set point the controller refuses ends the blowdown at once.
                        if (!SetTargetPressure(setPressure))// 设置目标压力
                            return;
                        Thread.Sleep(300);
                        PressureControllerMeasureValue pcMeasureValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        pcMeasureValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcMeasureValue.CurrentPressure.P, pcMeasureValue.CurrentPressure.Unit, profile.Range.Unit), profile.Range.Unit.Name);
                        while (true)// 等待压力稳定或接近泄压值
                        {
                            if (this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                                return;
                            // Waits while the pressure is still below the set value minus twice
                            // the accuracy percent and the controller is not yet stable; reaching
                            // that band or becoming stable ends the wait. Example: 600 kPa with
                            // accuracy 0.05 gives 600 × (1 − 0.001) = 599.4. There is no timeout;
                            // only a stop status breaks the wait otherwise.
                            if (RealControllerValue.CurrentPressure.P < (setPressure.P * (1 - 2 * accuracy * 0.01))
                                && !RealControllerValue.StableState)
                            {
                                Thread.Sleep(50);
                                continue;
                            }
                            Thread.Sleep(50);
                            break;
                        }
                        this.Vent();
                        Pressure p = Pressure.ConvertTo(atmPressure, setPressure.Unit);
                        while (true)
                        {
                            if (this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                                return;

                            // After venting, waits until the pressure is within twice the accuracy
                            // percent of the set value above atmosphere, or until the controller
                            // is stable. Example: 600 kPa, accuracy 0.05 and atmosphere 0 give a
                            // limit of 0.6.
                            if (RealControllerValue.CurrentPressure.P > (((setPressure.P * 2 * accuracy) / 100) + p.P)
                                && !RealControllerValue.StableState)
                            {
                                Thread.Sleep(50);
                                continue;
                            }
                            Thread.Sleep(50);
                            break;
                        }

                    }
                    // After all cycles, the controller's working rate replaces the high slew rate
                    // used for the blowdown.
                    this.SetWorkingPressureControllerRate();
                }
            }
        }

        /// <summary>
        /// 获取大气压
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public Pressure GetAtmosphericPressureFromProfile(PressureCalibrationProfile profile)
        {
            Pressure newAtmInfo = null;
            if (profile != null)
            {
                double atmValue;
                // An atmosphere value that does not parse as a number falls back to 101 kPa, the
                // same as a null profile.
                if (double.TryParse(profile.AtmosphereValue, out atmValue))
                {
                    string atmUnit = profile.AtmosphereUnit;
                    newAtmInfo = new Pressure(atmValue, atmUnit);
                }
            }
            if (newAtmInfo == null)
            {
                // 默认定义为101kPa，若不存在则约定为绝压
                newAtmInfo = new Pressure(101, PressureUnit.kPa.Name);// 默认
            }
            return newAtmInfo;
        }

        /// <summary>
        /// 获取温度
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public Temperature GetAmbientTemperatureFromProfile(PressureCalibrationProfile profile)
        {
            Temperature newTempInfo = null;
            if (profile != null)
            {
                // The profile's temperature is taken as degrees Celsius; the 20 °C default applies
                // only when no profile is given.
                double tempValue = profile.TemperatureValueWithUnitC;
                newTempInfo = new Temperature(tempValue, Selbera.Domain.Thermology.TemperatureUnit.Parse("°C"));
            }
            if (newTempInfo == null)
            {
                // 默认定义为20℃
                newTempInfo = new Temperature(20, Selbera.Domain.Thermology.TemperatureUnit.Parse("°C"));// 默认
            }
            return newTempInfo;
        }
        private PressureRange TransformPressureTypeToFirstDutPressureType(PressureRange sourcePressureRange, PressureSensorType sourcePressureType)
        {
            PressureRange newPressureRange = sourcePressureRange;
            // Converts only between gauge and absolute, and only when the first DUT's type is
            // known; any other combination returns the source range itself.
            PressureSensorType dutPressureType = this.GetDUTPressureType();
            if (!dutPressureType.IsUnknown())
            {
                PressureSensorType[] gaugeAndAbsolute = new PressureSensorType[] { PressureSensorType.G, PressureSensorType.A };
                if (gaugeAndAbsolute.Contains(sourcePressureType) && gaugeAndAbsolute.Contains(dutPressureType))
                {
                    newPressureRange = this.TransformPressureTypeBetweenGaugeAndAbsolute(sourcePressureRange, sourcePressureType, dutPressureType);
                }

            }
            return newPressureRange;
        }
        private PressureRange TransformPressureTypeBetweenGaugeAndAbsolute(PressureRange sourcePressureRange, PressureSensorType sourcePressureType, PressureSensorType targetPressureType)
        {
            PressureRange newPressureRange = sourcePressureRange;
            if (sourcePressureRange != null && this.CalibrationProfile != null)
            {
                double atmValue;
                // Conversion needs the profile's atmosphere; without a parseable value, the source
                // range is returned unchanged.
                if (double.TryParse(this.CalibrationProfile.AtmosphereValue, out atmValue))
                {
                    Pressure atmInfo = new Pressure(atmValue, this.CalibrationProfile.AtmosphereUnit);
                    newPressureRange = PressureRange.TransformPressureType(sourcePressureRange, sourcePressureType, atmInfo, targetPressureType);
                }
            }
            return newPressureRange;
        }
        #endregion

        #region 环境因素
        /// <summary>
        /// 获取环境信息
        /// </summary>
        /// <param name="msg"></param>
        [MessageMediatorTarget("ENVIRONMENTINFO_UPDATE_MESSAGE")]
        public void UpdateEnvironmentInfo(EnvironmentInfoUpdateMessage msg)
        {
            // Runs when an ENVIRONMENTINFO_UPDATE_MESSAGE arrives. The validity flag is stored
            // first because GetEnvironmentInfo uses it to decide whether to write into the
            // profile.
            this.IsValidEnvironmentData = msg.IsValidData;
            this.GetEnvironmentInfo();
        }
        /// <summary>
        /// 取得环境传感器温度湿度和大气压
        /// </summary>
        private void GetEnvironmentInfo()
        {
            // Any exception while reading or copying is swallowed, so a failed read can leave the
            // fields partly updated.
            try
            {
                string temperature;
                string humidity;
                // The display strings are refreshed on every message, whether or not the data is
                // flagged valid.
                MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveDataString(out temperature, out humidity, true);
                string baroPressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveDataString(true);

                this.Temperature = temperature;
                this.Humidity = humidity;
                this.BarometricPressure = baroPressure;
                this.EnvironmentDataUtcDateTimeStr = MyEnvironmentMonitorService.Instance.GetLastDataUtcDateTimeString();
                // 如果标志可用，且测试站配置为是，且校准方案存在，并且校准方案的环境范围为非
                if (this.IsValidEnvironmentData && !this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation && this.CalibrationProfile != null && !this.CalibrationProfile.IsEnvironmentRange)
                {
                    // Readings are copied into the calibration profile only when the data is
                    // valid, the traditional model is off, IsSupportStation is set and the profile
                    // has no environment range of its own. Temperature and humidity are read again
                    // with false as the flag, and an empty reading leaves the profile's value in
                    // place.
                    string temperature1;
                    string humidity1;
                    MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveDataString(out temperature1, out humidity1, false);
                    string baroPressure1 = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveDataString(true);
                    if (!string.IsNullOrEmpty(temperature1))
                    {
                        this.CalibrationProfile.Temperature = temperature1;
                    }
                    if (!string.IsNullOrEmpty(humidity1))
                    {
                        this.CalibrationProfile.Humidity = humidity1;
                    }
                    if (!string.IsNullOrEmpty(baroPressure1))
                    {
                        // The barometric string is stored as AtmosphereValue, which
                        // GetAtmosphericPressureFromProfile and the gauge-absolute conversion
                        // later parse as a number.
                        this.CalibrationProfile.AtmosphereValue = baroPressure1;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
