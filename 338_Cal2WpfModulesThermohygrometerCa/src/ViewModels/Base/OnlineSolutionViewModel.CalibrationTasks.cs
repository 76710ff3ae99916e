/*
 * Coordinates calibration tasks for a thermohygrometer online solution: editing communication
 * lines and handing them to the digital DUT panels, verifying device communication on a background
 * thread, and adding, removing or re-sequencing test program view models. Each add, remove or edit
 * clears CurrentTestItem and calls GetNextSetPoint, which merges every program's test items into
 * TestItems, picks the next set point and current item, and lists the programs that contain that
 * point. Two endless loops, GetPVData and GetREFData, run about every two seconds to refresh live
 * readings, deviations, collectors and the chart, and reference values chosen by UUT type.
 */
namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    #region using

    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Windows;

    using Cal2.Core.Services;
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Device.Base.Communications;
    using Cal2.Device.Interfaces.Thermohygrometer;
    using Cal2.Device.Interfaces.Temperatures;
    using Cal2.Metro;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Humiditys;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.TestSolutions.ViewModels;
    using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
    using Selbera.DynamicDataDisplay.Controls.Points;
    using Selbera.DynamicDataDisplay.Controls.Lines;
    using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;

    #endregion
    public partial class OnlineSolutionViewModel : ViewModel, Cal2.Wpf.Modules.TestProgramBase.ILockSharingDeviceViewModel
    {
        #region Commands

        /// <summary>
        /// 检查通信
        /// </summary>
        protected void CommunicationLinesManagement()
        {
            try
            {
                // The dialog works on the solution's full line list; nothing is applied unless the
                // dialog returns true, so a null result from closing the window is treated like
                // cancel.
                var viewModel = new CommunicationLineManagementViewModel(WorkingSolution.CommunicationLines);
                bool? dialogViewOK = _uiVisualizer.ShowDialog(viewModel.View, viewModel, MyViewWindow);
                if (dialogViewOK.HasValue && dialogViewOK.Value)
                {
                    this.WorkingSolution.CommunicationLines = viewModel.CommunicationLineList;
                    // Only checked lines are offered, with a blank CommunicationLine at index 0,
                    // so panel assignment below starts at index 1.
                    CommunicationLines = new ObservableCollection<CommunicationLine>(viewModel.CommunicationLineList.Where(t => t.IsChecked));
                    CommunicationLines.Insert(0, new CommunicationLine());
                    ////更新订阅方案
                    TestSolutionSubScription subscription = Cal2.DataAccess.Config.TestSolutionSubScriptionDAO.GetTestSolutionSubScription
                    (
                       WorkingSolution.SubScriptionID
                    );
                    // If no subscription matches SubScriptionID, nothing is saved, but the new
                    // lines are still assigned to the panels below.
                    if (subscription != null)
                    {
                        // The chained assignment rebuilds the reference XML once and stores the
                        // same string on both the working solution and the subscription.
                        subscription.ReferenceConfigXML = WorkingSolution.ReferenceConfigXML = WorkingSolution.BuildReferenceConfigXML();
                        subscription.SolutionDeviceConfigXML = WorkingSolution.SolutionDeviceConfigXML;
                        subscription.UpdateDate = DateTime.Now;
                        subscription.Operator = "lsalsdfsd";
                        IApp app = Application.Current as IApp;
                        // The saved operator is the login user of the running application.
                        subscription.Operator = app.LoginUser;
                        Cal2.DataAccess.Config.TestSolutionSubScriptionDAO.Save(subscription);
                    }

                    int index = 1;
                    DigitalDUTPanelList.ToList().ForEach(t =>
                    {
                        // Panels with no device or an unknown device keep their current line and
                        // do not use up an index.
                        if (t.CommunicableDUTDevice != null && !t.CommunicableDUTDevice.IsUnknownDevice)
                        {
                            if (index < CommunicationLines.Count)
                            {
                                t.CommunicationLine = CommunicationLines[index];
                                index++;
                            }
                            else
                            {
                                // With no checked lines Count is 1, so every panel gets the blank
                                // line from index 0.
                                t.CommunicationLine = CommunicationLines.LastOrDefault();
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns true only when every panel that has a device passed verification; with no such
        /// panels, All yields true.
        /// </summary>
        protected bool AutoScanConfigurableDevices(bool isShowMsg)
        {
            // The event is set right after the loop, before any message box, so the waiting caller
            // is not held by the message; the set in finally releases the caller even if the scan
            // throws.
            var scanDone = new System.Threading.ManualResetEvent(false);
            // The worker thread is created and started through DispatcherInvoke, while the wait
            // below runs on the calling thread.
            this.DispatcherInvoke(() =>
            {
                var thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        // This flag stays true for the whole scan and is cleared in finally.
                        this.IsAutoVerifyingCommunication = true;

                        foreach (ThermohygrometerDUTTestPanel tpModel in this.DigitalDUTPanelList)
                        {
                            // Panels without a device are skipped here, and they are left out of
                            // the failure list and the result as well.
                            if (tpModel.CommunicableDUTDevice == null)
                            {
                                continue;
                            }
                            tpModel.VerifyCommunication(false);
                        }
                        scanDone.Set();
                        // A panel counts as failed when it has a device and VerifyPassed is null
                        // or false; the binding sequence numbers of failed panels are joined with
                        // a full-width comma, e.g. panels 2 and 5 give "2，5" followed by the
                        // unconnected text.
                        string failedConnectedDevices = string.Join("，",
                            this.DigitalDUTPanelList.Where(
                            t => t.CommunicableDUTDevice != null &&
                            (!t.VerifyPassed.HasValue || !t.VerifyPassed.Value)).Select(x => x.UUTInfo.BindingSequenceNumber));

                        if (!string.IsNullOrEmpty(failedConnectedDevices))
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), string.Format("{0}{1}", failedConnectedDevices, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED")));
                        }
                        else
                        {
                            // Failures are always reported; the success message appears only when
                            // isShowMsg is true.
                            if (isShowMsg)
                                ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this.IsAutoVerifyingCommunication = false;
                        scanDone.Set();
                    }
                });
                // As a background thread it does not keep the process alive on shutdown.
                thread.IsBackground = true;
                thread.Start();
            });
            // This waits on the calling thread until the scan has passed every panel and no panel
            // is still verifying. The check runs every 100 ms, and the result only counts panels
            // that have a device.
            do
            {
                System.Threading.Thread.Sleep(100);
            }
            while (!scanDone.WaitOne(0) || DigitalDUTPanelList.Any(t => t.VerifyingCommunication));
            return DigitalDUTPanelList.Where(t => t.CommunicableDUTDevice != null).All(t => t.VerifyPassed.HasValue && t.VerifyPassed.Value);

        }
        private void PauseCalibration()
        {
            this.IsPausing = true;
        }
        private void ContinueCalibration()
        {
            this.IsPausing = false;
        }
        #endregion Command
        #region ILockSharingDeviceViewModel

        /// <summary>
        /// 添加TAB
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public bool AddCalibrationTask(ThermohygrometerCalTask task)
        {
            // Any null link in the task, configuration, definition or program name makes the add
            // fail with no state changed.
            var componentName = task?.CalConfiguration?.TestProgramDefinition?.TestProgram;
            if(string.IsNullOrEmpty(componentName))
            {
                return false;
            }
            
            var viewModelLocator = ServiceLocator.Instance.Resolve<IViewModelLocator>();
            // The program name is resolved to a view model through the locator; an unknown name
            // returns false before anything is added.
            if (!viewModelLocator.TryLocate(componentName, out object programViewModelObject))
            {
                return false;
            }

            var viewModel = programViewModelObject as ThermohygrometerTestProgramViewModelBase;
            // The window, task and parent solution are set before InitializeTestProgram, and the
            // view model joins TestProgramViewModels only after initialization.
            viewModel.MyViewWindow = this.MyViewWindow;

            viewModel.CalibrationTask = task;
            viewModel.SolutionViewModel = this;

            viewModel.InitializeTestProgram();
            TestProgramViewModels.Add(viewModel);
            SequencingService.SetCollectionSequence<ThermohygrometerTestProgramViewModelBase>(TestProgramViewModels);

            // Clearing CurrentTestItem first means it holds a value afterward only if some item
            // yields a next set point; otherwise the first test item is used, or null if none
            // remain.
            this.CurrentTestItem = null;
            GetNextSetPoint();

            if (this.CurrentTestItem == null)
            {
                this.CurrentTestItem = TestItems.FirstOrDefault();
            }
            // Adding a task always turns ControllerModel off; the remove and edit paths turn it
            // back on only when no programs remain.
            ControllerModel = false;
            this.IsExpandTaskCard = true;

            // The same panel initializer is used on add and on remove, with false here and true on
            // removal.
            this.InializeDigitalDUTPanelList(viewModel, false);
            
            return true;
        }
        /// <summary>
        /// 删除TAB
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public bool RemoveCalibrationTask(ThermohygrometerTestProgramViewModelBase vm)
        {
            // Removal runs the same refresh as AddCalibrationTask so merged items and the current
            // set point no longer include the removed program.
            TestProgramViewModels.Remove(vm);
            SequencingService.SetCollectionSequence<ThermohygrometerTestProgramViewModelBase>(TestProgramViewModels);

            this.CurrentTestItem = null;
            GetNextSetPoint();

            if (this.CurrentTestItem == null)
            {
                this.CurrentTestItem = TestItems.FirstOrDefault();
            }
            ControllerModel = TestProgramViewModels.Count == 0;

            InializeDigitalDUTPanelList(vm, true);
            return true;
        }

        public void EditCalibrationTask()
        {
            // Re-sequences and reselects the set point for the current program list without adding
            // or removing any program.
            SequencingService.SetCollectionSequence<ThermohygrometerTestProgramViewModelBase>(TestProgramViewModels);
            this.CurrentTestItem = null;
            GetNextSetPoint();

            if (this.CurrentTestItem == null)
            {
                this.CurrentTestItem = TestItems.FirstOrDefault();
            }
            ControllerModel = TestProgramViewModels.Count == 0;
            
        }

        /// <summary>
        /// With no programs, TestItems is emptied and null is returned without touching
        /// CurrentTestItem; otherwise the result is the chosen set point, or null when no item has
        /// one left.
        /// </summary>
        private ThermohygroGeneralCalibrationPoint GetNextSetPoint()
        {
            ThermohygroGeneralCalibrationPoint retVal = null;
            if (TestProgramViewModels == null || TestProgramViewModels.Count == 0)
            {
                TestItems.Clear();
                return null;
            }

            // The merge runs through DispatcherInvoke, so TestItems and its points are rebuilt on
            // the dispatcher's thread.
            DispatcherInvoke(() =>
            {
                #region 合并测试项目

                if (TestItems == null)
                {
                    TestItems = new ObservableCollection<ThermohygrometerCalItem>();
                }
                else
                {
                    // Existing merged items are reused with their points emptied; any item no
                    // program still uses ends up empty and is removed after the merge.
                    foreach (ThermohygrometerCalItem item in TestItems)
                    {
                        item.Points.Clear();
                    }
                }

                foreach (ThermohygrometerTestProgramViewModelBase program in TestProgramViewModels)
                {
                    foreach (ThermohygrometerCalItem item in program.CalibrationTask.CalProfile.TestItems)
                    {
                        // There is one merged item per Type across all programs.
                        var testItem = TestItems.FirstOrDefault(t => t.Type == item.Type);
                        if (testItem == null)
                        {
                            testItem = new ThermohygrometerCalItem { Type = item.Type };
                            this.TestItems.Add(testItem);
                        }
                        foreach (var setpoint in item.Points)
                        {
                            // A point already merged from another program is matched with ==; a
                            // new one is added as its Clone() result rather than the program's own
                            // instance.
                            var testPoint = testItem.Points.FirstOrDefault(t => t == setpoint);
                            if (testPoint == null)
                            {
                                testItem.Points.Add(setpoint.Clone() as ThermohygroGeneralCalibrationPoint);
                            }
                            else
                            {
                                // For a shared point, the merged copy takes whichever process list
                                // has more unfinished entries, assigned by reference: e.g. 1
                                // unfinished merged versus 3 in this program adopts this program's
                                // list.
                                if (testPoint.TestProcessList.Count(t => !t.IsFinished) < setpoint.TestProcessList.Count(t => !t.IsFinished))
                                {
                                    testPoint.TestProcessList = setpoint.TestProcessList;
                                }
                            }
                        }
                        // Points are re-sorted by their default ordering into a new collection and
                        // numbered from 1, e.g. three points get 1, 2, 3; this repeats after each
                        // program's contribution.
                        testItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>(testItem.Points.OrderBy(t => t));
                        var index = 1;
                        foreach (var point in testItem.Points)
                        {
                            point.SequenceNumber = index++;
                        }
                    }
                }
                #endregion
            });

            retVal = null;
            // After a removal, index is stepped back so the item that shifts into this slot is
            // checked too.
            for (var index = 0; index < TestItems.Count; index++)
            {
                if (TestItems[index].Points == null || TestItems[index].Points.Count == 0)
                {
                    TestItems.Remove(TestItems[index]);
                    index--;
                }
            }
            // Each item receives the set point chosen so far (null at first); any non-null result
            // replaces it and makes that item current, so the last item returning a point wins.
            foreach (var item in TestItems)
            {
                var setpoint = item.GetNextSetPoint(retVal);
                if (setpoint != null)
                {
                    this.CurrentTestItem = item;
                    retVal = setpoint;
                }
            }
            if (retVal != null)
            {
                // Only programs whose ContainsSetPoint matches the item type, point, direction and
                // group are listed for the current set point.
                CurrentSetPointTestProgramViewModels = new ObservableCollection<ThermohygrometerTestProgramViewModelBase>();
                foreach (var program in TestProgramViewModels)
                {

                    if (program.ContainsSetPoint(CurrentTestItem.Type, retVal, CurrentTestItem.IsAsc, CurrentTestItem.GroupIndex))
                        CurrentSetPointTestProgramViewModels.Add(program);
                }

                IsAscCal = this.CurrentTestItem.IsAsc;
                GroupIndex = this.CurrentTestItem.GroupIndex;
                // Indicator items show an ascending or descending stroke label, Repeatability
                // items show the cycle number from GroupIndex, and all other types show an empty
                // string.
                if (CurrentTestItem.Type == ThermohygrometerCalItemType.Indicator)
                {
                    CurrentTestItemProcessBindingString = IsAscCal ? "上行程" : "下行程";
                }
                else if (CurrentTestItem.Type == ThermohygrometerCalItemType.Repeatability)
                {
                    CurrentTestItemProcessBindingString = string.Format("循环{0}", GroupIndex);
                }
                else
                {
                    CurrentTestItemProcessBindingString = "";
                }
            }

            // Counted after empty items were pruned.
            IsOnlyOneTestItem = TestItems.Count == 1;
            return retVal;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Endless polling loop: each pass sleeps 2000 ms minus the previous pass's work time,
        /// never less than 100; e.g. a 350 ms pass gives a 1650 ms sleep, and the first pass sleeps
        /// the full 2000 ms.
        /// </summary>
        private void GetPVData()
        {
            Stopwatch watch = new Stopwatch();
            // Chart time is measured from the moment this loop starts.
            _ChartStartTime = DateTime.Now;
            while (true)
            {
                Int32 sleepTimeSpan = 2000 - (int)watch.ElapsedMilliseconds;
                if (sleepTimeSpan < 100) sleepTimeSpan = 100;
                System.Threading.Thread.Sleep(sleepTimeSpan);
                watch.Restart();
                try
                {
                    #region 设置值
                    // A reading is taken only when its chart line and generator exist and the
                    // generator implements the matching gauge interface; a null or empty reading
                    // leaves the previous values.
                    if (BoxTemperatureLine != null && WorkingTemperatureGenerator != null)
                    {
                        Temperature temp = Temperature.Empty;
                        if (WorkingTemperatureGenerator.CommInstance is ITemperatureGauge)
                            temp = (WorkingTemperatureGenerator.CommInstance as ITemperatureGauge).GetTemperature();
                        if (temp != null && !temp.IsEmpty())
                        {
                            this.CurrentTemperature = temp;
                            // The reference value is updated here only when the reference device
                            // is the generator itself.
                            if (WorkingTemperatureReference == WorkingTemperatureGenerator)
                                this.ReferenceTemperature = temp;
                        }
                    }
                    if (BoxHumidityLine != null && WorkingHumidityGenerator != null)
                    {
                        Humidity hum = Humidity.Empty;
                        if (WorkingHumidityGenerator.CommInstance is IHygroGauge)
                            hum = (WorkingHumidityGenerator.CommInstance as IHygroGauge).GetHumidity();
                        if (hum != null && !hum.IsEmpty())
                        {
                            this.CurrentHumidity = hum;
                            if (WorkingHumidityReference == WorkingHumidityGenerator)
                                this.ReferenceHumidity = hum;
                        }
                    }
                    if (BoxDewpointLine != null && WorkingDewpointGenerator != null)
                    {
                        Temperature dewPoint = Temperature.Empty;
                        if (WorkingDewpointGenerator.CommInstance is IDewpointMeter)
                            dewPoint = (WorkingDewpointGenerator.CommInstance as IDewpointMeter).GetDewDataInfo().DewPointTemperature;
                        if (dewPoint != null && !dewPoint.IsEmpty())
                        {
                            this.CurrentDewpoint = dewPoint;
                            if (WorkingDewpointReference == WorkingDewpointGenerator)
                                this.ReferenceDewpoint = dewPoint;
                        }
                    }

                    
                    // Deviation is reference minus set point in the reference unit, e.g. 25.3
                    // against 25.0 gives 0.3; dewpoint meters skip this and use the dewpoint block
                    // below instead.
                    if (ReferenceTemperature != null && !double.IsNaN(ReferenceTemperature.Value) && CurrentUUTType.UUTTypeID != UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        //设置点值
                        CurrentTemperatureDeviation = new Temperature(ReferenceTemperature.Value - this.CurrentSetPoint.SetPoint,
                            ReferenceTemperature.Unit);
                        if (TemperatureCollector != null)
                            TemperatureCollector.Add(ReferenceTemperature.Value);
                    }

                    if (ReferenceHumidity != null && !double.IsNaN(ReferenceHumidity.Value))
                    {
                        // Humidity deviation needs a non-NaN humidity set point, but the collector
                        // still records the reading without one.
                        if (CurrentSetPoint.HumiditySetPoint.HasValue && !double.IsNaN(CurrentSetPoint.HumiditySetPoint.Value))
                        {
                            //设置点值
                            CurrentHumidityDeviation = new Humidity(ReferenceHumidity.Value - (double)CurrentSetPoint.HumiditySetPoint,
                                ReferenceHumidity.Unit);
                        }
                        if (HumidityCollector != null)
                            HumidityCollector.Add(ReferenceHumidity.Value);
                    }

                    // For dewpoint meters, the temperature deviation and the temperature collector
                    // are fed from the dewpoint reading.
                    if (ReferenceDewpoint != null && !double.IsNaN(ReferenceDewpoint.Value) && CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        //设置点值
                        CurrentTemperatureDeviation = new Temperature(ReferenceDewpoint.Value - this.CurrentSetPoint.SetPoint,
                            ReferenceDewpoint.Unit);
                        if (TemperatureCollector != null)
                            TemperatureCollector.Add(ReferenceDewpoint.Value);
                    }
                    #endregion
                    // The chart point is added after all readings and deviations of this pass; any
                    // failure is logged and the loop goes on.
                    AddChartPoint();
                }
                catch (System.Threading.ThreadAbortException)
                {

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    watch.Stop();
                }
            }            
        }
        
        /// <summary>
        /// 获取参考值
        /// </summary>
        private void GetREFData()
        {
            // Uses the same two-second cadence as GetPVData and resets _ChartStartTime when it
            // starts.
            Stopwatch watch = new Stopwatch();
            _ChartStartTime = DateTime.Now;
            while (true)
            {
                Int32 sleepTimeSpan = 2000 - (int)watch.ElapsedMilliseconds;
                if (sleepTimeSpan < 100) sleepTimeSpan = 100;
                System.Threading.Thread.Sleep(sleepTimeSpan);
                watch.Restart();
                try
                {
                    // While IsStopReadREFValue is set, passes are skipped but the loop keeps
                    // running.
                    if (!IsStopReadREFValue)
                    {
                        //获取最新结果进入缓存区域
                        IsReadingREFValue = true;

                        //温湿度露点表
                        if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                        {
                            //露点
                            ReadREFDewpointValue();
                        }
                        //湿度表
                        else if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && (WorkingTemperatureGenerator == null || WorkingTemperatureReference == null))
                        {
                            //湿度
                            ReadREFHumidityValue();
                        }
                        //温度 或者 温湿度 表
                        else
                        {
                            ReadREFTemperatureValue();
                            ReadREFHumidityValue();
                        }                        
                        IsReadingREFValue = false;
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    watch.Stop();
                }
            }            
        }
        #endregion
    }
}
