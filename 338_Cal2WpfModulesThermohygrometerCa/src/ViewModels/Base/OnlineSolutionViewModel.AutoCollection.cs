/*
 * Handles reference readings, data-acquisition channel setup and per-cycle data collection for a
 * thermohygrometer calibration run. RecoverChannelConfig first clears every test program's
 * channels. It then matches the saved default channel profile against the board and channel layout
 * reported by the multichannel temperature collector, and VerifyChannelSettingAndConfig writes the
 * resulting channels back to that device. Each collection cycle fills one indexed entry in the
 * reference panel and in the DUT panels, under the shared autoCollection lock. While a cycle runs,
 * IsStopReadREFValue pauses other reference reads. CanEnterDataCollection locks the shared
 * collector before collecting, and UnlockSharingDevice releases it once no program of the current
 * set point is still collecting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Data.Common;
using Selbera.DynamicDataDisplay.Controls.Points;
using Cal2.DataAccess.Config;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Base;
using Selbera.Comm.Common;
using Selbera.ACal.Dto;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    public partial class OnlineSolutionViewModel : ViewModel, ILockSharingDeviceViewModel
    {
        #region 参数


        #endregion

        #region 方法

        #region 参考即时值读取

        #region 湿度/露点

        /// <summary>
        /// 读取参考露点值
        /// </summary>
        public Temperature ReadREFDewpointValue()
        {
            // When the dewpoint reference and the dewpoint generator are the same configured
            // device, no separate read is made: the generator's current dewpoint becomes the
            // reference and is also stored in ReferenceDewpoint.
            if(WorkingDewpointReference == WorkingDewpointGenerator)
            {
                ReferenceDewpoint = CurrentDewpoint;
                return CurrentDewpoint;
            }
            // Only a device implementing IDewpointMeter is queried; for any other device neither
            // reference field changes and the previously stored ReferenceDewpoint is returned.
            if (WorkingDewpointReference.CommInstance is IDewpointMeter)
            {
                DewDataInfo rData = (WorkingDewpointReference.CommInstance as IDewpointMeter).GetDewDataInfo();
                // Built with the reading's own unit, so the returned Temperature keeps whatever
                // unit the meter reported.
                ReferenceDewpoint = new Temperature(rData.DewPointTemperature.Value, rData.DewPointTemperature.Unit);
                //湿度为100  手动纠偏
                if (rData.RelativeHumidity.Value > 100)
                {
                    // Readings above 100 are clamped, e.g. 100.4 from the meter is stored as
                    // Humidity(100); a reading of exactly 100 goes through the else branch
                    // unchanged.
                    ReferenceHumidity = new Humidity(100);
                }
                else
                {
                    ReferenceHumidity = new Humidity(rData.RelativeHumidity.Value);
                }
            }
            // Returning the field rather than a local gives callers the last known dewpoint when
            // the device is not a dewpoint meter.
            return ReferenceDewpoint;
        }

        #endregion

        #endregion

        #region 通道配置

        /// <summary>
        /// 多功能通道自己配置
        /// </summary>
        public void MuiltiChannelSetting()
        {
            // When the solution needs no channel configuration, the user only gets an information
            // message and no dialog opens.
            if (!IsNeedChannelConfig)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIGURECHANNEL_NO"));
                
                return;
            }
           
            MulitFunctionChannelSettingViewModel channelVM = new MulitFunctionChannelSettingViewModel(this, WorkingSolution);
            // The view is located by its full type name, and the dialog is owned by MyViewWindow.
            bool? result = _uiVisualizer.ShowDialog(
                         "Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.MulitFunctionChannelSettingView",
                               channelVM, this.MyViewWindow);
            // ShowDialog returns a nullable bool; only an explicit true re-applies the saved
            // channel configuration, while null or false leaves the panels as they were.
            if (result.HasValue && result.Value)
            {
                //设置通道
                RecoverChannelConfig();

            }
        }

        /// <summary>
        /// 复位上次通道配置
        /// </summary>
        public void RecoverChannelConfig()
        {
            // Every program's channel profile is cleared first. If the saved profile is missing or
            // empty, the panels therefore end up with no channels rather than stale ones.
            foreach (var panel in TestProgramViewModels)
            {
                panel.ClearChannelProfile();
            }

            // Without a default profile, or with one holding no channels, nothing beyond the
            // clearing happens.
            if (WorkingSolution.DefaultChannelProfile != null && WorkingSolution.DefaultChannelProfile.AllChannels.Count > 0)
            {
                // The channel layout is read from the live collector so that saved profile entries
                // can be matched to actual board and channel objects.
                IGetDataAcquisitionChannelProfile device = WorkingMultiChannelTemperatureCollector.CommInstance as IGetDataAcquisitionChannelProfile;


                List<DataAcquisitionBoardInfo> dataAcquisitionBoardInfos = device.GetChannelProfile();
                // If the device reports no layout, the method stops after the clearing above. The
                // panels are left without channels, and TemperatureReferenceSensorChannel is
                // unchanged.
                if (dataAcquisitionBoardInfos == null) return;


                // A channel for the temperature reference is looked up only in reference-sensor
                // mode.
                if (IsTemperatureReferenceSensor)
                {
                    // Saved channels are scanned for one whose associated instrument ID equals the
                    // reference lab device's DeviceID. The break below ends the scan at the first
                    // such channel whose board exists in the live layout.
                    foreach (var channelProfile in WorkingSolution.DefaultChannelProfile.AllChannels)
                    {
                        if (channelProfile.AssociateInstrument != null &&
                            channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                        {
                            DataAcquisitionChannelAssociatedReference instance =
                                channelProfile.AssociateInstrument as DataAcquisitionChannelAssociatedReference;

                            if (WorkingTemperatureReference.LabDeviceInfo != null &&
                                WorkingTemperatureReference.LabDeviceInfo.DeviceID == channelProfile.AssociateInstrument.InstrumentID)
                            {
                                // A board matches only when both its type and its number agree
                                // with the saved entry; a saved board number 2 of another type
                                // does not match.
                                var dataAcquisitionBoardInfo = dataAcquisitionBoardInfos.Where(
                                    t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber).
                                    FirstOrDefault();
                                if (dataAcquisitionBoardInfo != null)
                                {
                                    // Within the matched board, the channel is chosen by channel
                                    // number alone.
                                    var curChannelInfo = dataAcquisitionBoardInfo.Channels.Where(
                                        t => t.ChannelNumber == channelProfile.ChannelNumber).
                                        FirstOrDefault();

                                    // This live channel object goes to the reference device info,
                                    // has cold-junction compensation set to none and is linked to
                                    // its saved profile. Stored as
                                    // TemperatureReferenceSensorChannel, it is later sent to the
                                    // device by WriteChannelProfile.
                                    WorkingTemperatureReference.LabDeviceInfo.SetTSensorChannelInfo(curChannelInfo);
                                    curChannelInfo.CJCType = CJCType.None;
                                    curChannelInfo.ChannelProfile = channelProfile;
                                    TemperatureReferenceSensorChannel = curChannelInfo;
                                    break;
                                }
                            }
                        }
                        //对于多通道，只要有一个通道恒温
                        else if(channelProfile.SubChannelProfile != null)
                        {
                            // The sub-channel's instrument ID decides the match, but the board and
                            // channel lookups use the parent channelProfile's numbers, and the
                            // parent profile is the one attached.
                            foreach(var subChannelProfile in channelProfile.SubChannelProfile)
                            {
                                if(subChannelProfile != null && subChannelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                                {
                                    if (WorkingTemperatureReference.LabDeviceInfo != null &&
                                        WorkingTemperatureReference.LabDeviceInfo.DeviceID == subChannelProfile.AssociateInstrument.InstrumentID)
                                    {
                                        var dataAcquisitionBoardInfo = dataAcquisitionBoardInfos.Where(
                                            t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber).
                                            FirstOrDefault();
                                        if (dataAcquisitionBoardInfo != null)
                                        {
                                            var curChannelInfo = dataAcquisitionBoardInfo.Channels.Where(
                                                t => t.ChannelNumber == channelProfile.ChannelNumber).
                                                FirstOrDefault();

                                            WorkingTemperatureReference.LabDeviceInfo.SetTSensorChannelInfo(curChannelInfo);
                                            curChannelInfo.CJCType = CJCType.None;
                                            curChannelInfo.ChannelProfile = channelProfile;
                                            TemperatureReferenceSensorChannel = curChannelInfo;
                                            // This break leaves only the sub-channel loop. The
                                            // outer scan continues, so a later matching channel
                                            // can replace TemperatureReferenceSensorChannel.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each program then rebuilds its own DUT channels from the same saved profile and
                // live layout. Every item must be a ThermohygrometerTestProgramViewModelBase, or
                // the explicit foreach cast throws.
                foreach (ThermohygrometerTestProgramViewModelBase tProgram in TestProgramViewModels)
                {
                    tProgram.RecoverChannelConfig(WorkingSolution.DefaultChannelProfile, dataAcquisitionBoardInfos);
                }
            }
        }

        #endregion








        #region 其他方法


        #region 自动化相关


        /// <summary>
        /// 校验通道配置
        /// </summary>
        /// <returns></returns>
        public bool VerifyChannelSettingAndConfig()
        {
            // The saved configuration is restored first, so verification checks the stored profile
            // rather than whatever the panels held before.
            RecoverChannelConfig();

            // When the restored settings are invalid, the channel dialog is requested on the UI
            // thread through DispatcherInvoke.
            if (!VerifyChannelSetting())
            {
                DispatcherInvoke(new Action(() =>
                {
                    MuiltiChannelSetting();
                }));
            }

            // Settings are verified again after the dialog step. If they pass, the device write
            // decides the result; if they still fail, false is returned and nothing is written.
            if (VerifyChannelSetting())
            {
                return WriteChannelProfile();
            }
            return false;
        }

        /// <summary>
        /// 校验通道设置
        /// </summary>
        /// <returns></returns>
        public bool VerifyChannelSetting()
        {
            // Stops at the first program reporting invalid settings; with no programs the result
            // is true.
            foreach (ThermohygrometerTestProgramViewModelBase tProgram in TestProgramViewModels)
            {
                if (!tProgram.VerifyChannelSetting()) return false;
            }
            return true;
        }

        /// <summary>
        /// 写入通道配置
        /// </summary>
        /// <returns></returns>
        public bool WriteChannelProfile()
        {
            // Fails when there is no collector or it lacks communication capability.
            if (WorkingMultiChannelTemperatureCollector == null || !HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
                return false;

            // The collector must implement ISetDataAcquisitionChannelProfile to accept a channel
            // list; otherwise the result is false.
            ISetDataAcquisitionChannelProfile device = WorkingMultiChannelTemperatureCollector.CommInstance as ISetDataAcquisitionChannelProfile;
            if (device == null) return false;

            // Channels are collected in order: the reference sensor channel first, then per
            // program and per panel, with the temperature channel before the humidity channel.
            List<DataAcquisitionChannelInfoBase> channels = new List<DataAcquisitionChannelInfoBase>();

            if (IsTemperatureReferenceSensor && TemperatureReferenceSensorChannel != null)
                channels.Add(TemperatureReferenceSensorChannel);

            foreach (ThermohygrometerTestProgramViewModelBase tProgram in TestProgramViewModels)
            {
                // Programs that need no channels, and panels not flagged IsNeedConfigChannel,
                // contribute nothing.
                if (!tProgram.IsNeedChannels) continue;

                foreach (var item in tProgram.DUTTestPanelList)
                {
                    if ( !item.IsNeedConfigChannel) continue;
                    if (item.TemperatureChannelInfo != null )
                        channels.Add(item.TemperatureChannelInfo);
                    if (item.HumidityChannelInfo != null )
                        channels.Add(item.HumidityChannelInfo);
                }
            }

            // With nothing to configure, success is reported without contacting the device.
            if (channels.Count == 0)
                return true;
            // The device's own result becomes the method's result.
            return device.SetChannelProfile(channels, false);
        }

        #endregion

        /// <summary>
        /// Collects the entry at index cycle for units with electrical outputs. Reference values
        /// are read first, then each electrical DUT channel through the shared multichannel
        /// collector.
        /// </summary>
        public void AutoCollectionOneCycleElectricData(ThermohygrometerTestProgramViewModelBase vm, int cycle)
        {
            // Uses the same lock object as AutoCollectionOneCycleDigitalData, so on one view model
            // the two collection methods never overlap.
            lock (autoCollection)
            {
                try
                {
                    // In reference-sensor mode, the method waits until any reference read in
                    // progress ends, then raises IsStopReadREFValue. The finally block clears the
                    // flag again, including after the early returns below.
                    if (IsTemperatureReferenceSensor)
                    {
                        while (IsReadingREFValue);
                        IsStopReadREFValue = true;
                    }  

                    // If no sharing device is registered for the collector, the cycle ends with
                    // nothing recorded.
                    SharingDevice sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
                    if (sharingDevice == null)
                        return;

                    // Checked after the pause is set, so a stopped run records nothing.
                    if (!IsRunning ) return;

                    // cycle is a zero-based index: with five collect entries, cycles 0 to 4 fill
                    // the reference panel and cycle 5 skips it.
                    if (vm.REFTestPanel.CollectDataList != null && cycle < vm.REFTestPanel.CollectDataList.Count)
                    {
                        vm.REFTestPanel.CollectDataList[cycle].IsCollecting = true;

                        // The temperature reference is read for temperature and humidity points,
                        // and for single-humidity points only when a temperature reference is
                        // configured.
                        if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.TemperaturePoint ||
                            CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint ||
                            (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && WorkingTemperatureReference != null))
                        {
                            Thread.Sleep(WorkingSolution.DataCollectProfile.ChannelReadingDealy);
                            vm.REFTestPanel.CollectDataList[cycle].TemperatureValue =  ReadREFTemperatureValue();
                        }
                        //露点发生器
                        if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.DewpointPoint )
                        {
                            // Dewpoint points read the dewpoint reference, which may also update
                            // ReferenceHumidity.
                            vm.REFTestPanel.CollectDataList[cycle].DewPointTemperature = ReadREFDewpointValue();
                        }
                        //气象站有参考
                        if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint||
                            CurrentSetPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                        {
                                // The dewpoint entry takes whatever ReferenceDewpoint currently
                                // holds, alongside the fresh humidity reading.
                                vm.REFTestPanel.CollectDataList[cycle].HumidityValue = ReadREFHumidityValue();
                                vm.REFTestPanel.CollectDataList[cycle].DewPointTemperature = ReferenceDewpoint;
                            

                        }

                        vm.REFTestPanel.CollectDataList[cycle].IsCollecting = false;
                    }



                    // Only panels showing electrical values are read here. Panels are read one
                    // after another because they share one collector.
                    foreach (ThermohygrometerDUTTestPanel dutPanel in vm.DUTTestPanelList)
                    {
                        if (dutPanel.CollectDataList != null && cycle < dutPanel.CollectDataList.Count && dutPanel.IsShowElectricalValue)
                        {
                            dutPanel.CollectDataList[cycle].IsCollecting = true;

                            //温度/湿度
                            if (dutPanel.TemperatureChannelInfo != null &&( CurrentSetPoint.PointType == ThermohygroCalibrationPointType.TemperaturePoint ||
                                CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint))
                            {
                                // The temperature channel is read only for temperature and
                                // humidity points; a null result leaves the entry unchanged.
                                DataAcquisitionChannelData temData = ReadingMultiCollectorData(sharingDevice, dutPanel.TemperatureChannelInfo);
                                if (temData != null)
                                {
                                    temData.ChannelData = temData.ChannelData.ToOtherUnit(dutPanel.CollectDataList[cycle].HumidityElectricalValue.Unit);
                                    dutPanel.CollectDataList[cycle].TemperatureElectricalValue = temData.ChannelData;
                                    if (dutPanel.UUTInfo is TemperatureHumidityTransmitterInfo)
                                    {
                                        // Transmitter units also convert the electrical reading
                                        // into a temperature value through ESVToTemperature.
                                        dutPanel.CollectDataList[cycle].TemperatureValue = (dutPanel.UUTInfo as TemperatureHumidityTransmitterInfo).ESVToTemperature(temData.ChannelData.Value);
                                    }
                                }
                            }
                            //湿度
                            if (dutPanel.HumidityChannelInfo != null && (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint ||
                                CurrentSetPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint))
                            {
                                // The humidity channel is read for humidity and single-humidity
                                // points.
                                DataAcquisitionChannelData humData = ReadingMultiCollectorData(sharingDevice, dutPanel.HumidityChannelInfo);
                                if (humData != null)
                                {
                                    // The unit-converted value va drives the humidity conversion,
                                    // while the stored electrical value keeps the unit returned by
                                    // the collector.
                                    PhysicalQuantity  va=humData.ChannelData.ToOtherUnit(dutPanel.CollectDataList[cycle].HumidityElectricalValue.Unit);

                                    dutPanel.CollectDataList[cycle].HumidityElectricalValue = humData.ChannelData;

                                    if (dutPanel.UUTInfo is TemperatureHumidityTransmitterInfo)
                                    {
                                        dutPanel.CollectDataList[cycle].HumidityValue = (dutPanel.UUTInfo as TemperatureHumidityTransmitterInfo).ESVToHumidity(va.Value);
                                    }
                                    // Transmitters and humidity sensors both get a humidity value;
                                    // any other UUT type gets only the electrical value.
                                    if (dutPanel.UUTInfo is HumiditySensorInfo)
                                    {
                                        dutPanel.CollectDataList[cycle].HumidityValue = (dutPanel.UUTInfo as HumiditySensorInfo).ESVToHumidity(va.Value);
                                    }

                                }
                            }

                            dutPanel.CollectDataList[cycle].IsCollecting = false;
                        }
                    }
                }
                catch
                {

                }
                finally
                {
                    // The reference-read pause is always released, even after an early return or
                    // an exception that the empty catch absorbed.
                    IsStopReadREFValue = false;
                }
            }
        }


        /// <summary>
        /// Collects the entry at index cycle for units with digital outputs. Reference reads happen
        /// only when isReadReference is true, and DUT values are taken from data each panel's
        /// device already publishes.
        /// </summary>
        public void AutoCollectionOneCycleDigitalData(ThermohygrometerTestProgramViewModelBase vm, int cycle,bool isReadReference=true)
        {
            lock (autoCollection)
            {
                    try
                    {
                        // 测试项目onNext里调用
                        // 恒温情况下 只为温度参考量采集读数（导致测试项目相互等待，湿度多协议采集投入测试，若项目中添加湿度多协议，则不需要判断） 
                        if (IsTemperatureReferenceSensor)
                        {
                            while (IsReadingREFValue);
                            // Same pause of reference reads as in the electrical method, released
                            // in finally.
                            IsStopReadREFValue = true;
                        }

                        if (!IsRunning) return;
                        // Callers pass false to record only DUT values for this cycle.
                        if (isReadReference)
                        {
                            if (vm.REFTestPanel.CollectDataList != null && cycle < vm.REFTestPanel.CollectDataList.Count)
                            {
                                vm.REFTestPanel.CollectDataList[cycle].IsCollecting = true;

                                //露点发生器
                                if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                                {
                                    // The dewpoint and the ReferenceHumidity left by
                                    // ReadREFDewpointValue are stored as a pair.
                                    vm.REFTestPanel.CollectDataList[cycle].DewPointTemperature = ReadREFDewpointValue();
                                    vm.REFTestPanel.CollectDataList[cycle].HumidityValue = ReferenceHumidity;
                                }

                                //气象站有参考          这里修改为多功能校准器模式  湿度作为生点读取值
                                if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                                {
                                        // Single-humidity points read only the humidity reference.
                                        vm.REFTestPanel.CollectDataList[cycle].HumidityValue = ReadREFHumidityValue();
                                    
                                }
                                vm.REFTestPanel.CollectDataList[cycle].IsCollecting = false;
                            }
                        }
                      

                        // PLINQ ForAll processes panels concurrently, so one panel waiting for
                        // fresh data does not delay the others. The whole ForAll still finishes
                        // before the lock is released.
                        vm.DUTTestPanelList.AsParallel().ForAll(dutPanel =>
                        {
                            // Only digital panels qualify here: panels not showing electrical
                            // values, flagged for auto collection and with a communicating device.
                            if (dutPanel.CollectDataList != null && cycle < dutPanel.CollectDataList.Count && !dutPanel.IsShowElectricalValue && dutPanel.IsAutoCollectData)
                            {
                                if (dutPanel.CommunicableDUTDevice != null)
                                {
                                    dutPanel.CollectDataList[cycle].IsCollecting = true;

                                    //单湿度
                                    if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                                    {
                                        // IsNewData is cleared, then polled every 100 ms for up to
                                        // 120 seconds until other code sets it. If data arrives at
                                        // 3.2 s, it is taken at the roughly 3.3 s check; after a
                                        // timeout, no humidity is stored.
                                        DateTime start = DateTime.Now;
                                        dutPanel.IsNewData = false;
                                        do
                                        {
                                            if (dutPanel.IsNewData)
                                            {
                                                dutPanel.CollectDataList[cycle].HumidityValue = dutPanel.CurrentHumidityValue;
                                                break;
                                            }
                                            Thread.Sleep(100);
                                        } while (DateTime.Now - start < new TimeSpan(0, 0, 120));
                                    }
                                    //湿度作为露点
                                    if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                                    {
                                        // Dewpoint points copy the panel's current dewpoint and
                                        // humidity at once, without waiting for fresh data.
                                        dutPanel.CollectDataList[cycle].DewPointTemperature = dutPanel.CurrentDewPointValue;
                                        dutPanel.CollectDataList[cycle].HumidityValue = dutPanel.CurrentHumidityValue;
                                    }
                                    dutPanel.CollectDataList[cycle].IsCollecting = false;
                                }

                            }
                        });

                    }
                    catch 
                    {

                    }
                    finally
                    {
                        // The reference-read pause is always released here as well.
                        IsStopReadREFValue = false;
                    }
            }
           
        }


        /// <summary>
        /// Selects the channel on the shared collector, waits, then reads with up to three
        /// attempts; the result is null if every attempt fails.
        /// </summary>
        private DataAcquisitionChannelData ReadingMultiCollectorData(SharingDevice sharingDevice, DataAcquisitionChannelInfoBase channelInfo)
        {
            // Compared before the scan call, so it reflects the channel that was selected before
            // this read; the extra settling wait applies only when switching channels.
            bool isNextTime = !(sharingDevice.CurrentChannelInfo == channelInfo);

            sharingDevice.ScanChannelOfMultiTemperatureCollector(channelInfo);
            if (isNextTime)
            {
                Thread.Sleep(WorkingSolution.DataCollectProfile.ChannelReadingDealy);
            }

            sharingDevice.DelayOfMultiTemperatureCollector(channelInfo);

            DataAcquisitionChannelData dataVO = null;

            IReadingMultiChannelData device = sharingDevice.WorkingDevice.CommInstance as IReadingMultiChannelData;
            DataAcquistionChannelDataAnalysis dataAnalysisVO;

            // Up to three attempts are made, e.g. null, null, value returns the value from the
            // third. Three nulls return null, and the analysis output is discarded.
            for (int i = 0; i < 3; i++)
            {
                dataVO = device.GetChannelData(channelInfo, out dataAnalysisVO);
                if (dataVO != null)
                {
                    break;
                }
            }

            return dataVO;

        }


        #endregion

        #region 锁定共享设备
        /// <summary>
        /// Reports this view model's run state to the sharing device manager.
        /// </summary>
        bool ILockSharingDeviceViewModel.IsRunning()
        {
            return IsRunning;
        }

        bool ILockSharingDeviceViewModel.IsContinueRunning()
        {
            // Always reports that running may continue.
            return true;
        }

        /// <summary>
        /// Device sharing is disabled when the temperature reference is a temperature sensor, and
        /// enabled when there is no solution or no reference.
        /// </summary>
        bool ILockSharingDeviceViewModel.IsEnabledDeviceSharingMode()
        {
            //恒温模式禁用
            if (WorkingSolution != null && WorkingTemperatureReference != null)
            {
                return WorkingTemperatureReference.DeviceTypeID != DeviceType.TemperatureSensor.ID;
            }
            return true;
        }

        public bool CanEnterDataCollection(ThermohygrometerTestProgramViewModelBase vm)
        {
            // Only programs that need channels lock the collector, and the lock result decides
            // entry; other programs always enter.
            if (vm.IsNeedChannels)
            {
                bool isLock = SharingDeviceManager.Instance.LockSharingDevice(new List<ConfigurableDevice>() { WorkingMultiChannelTemperatureCollector }, this);
                return isLock;
            }

            return true;
        }

        /// <summary>
        /// Unlocking is skipped while any program of the current set point is still
        /// auto-collecting, so the collector is released only once none is.
        /// </summary>
        public void UnlockSharingDevice()
        {
            //CurrentSetPointTestProgramViewModels中仍然有测试项目正在采集 
            if (CurrentSetPointTestProgramViewModels.Any(t => t.IsAutoCollectProcess && !t.IsAutoCollectFinished))
                return;

            //解锁多通道温度扫描仪
            SharingDeviceManager.Instance.UnLockSharingDevice(new List<ConfigurableDevice>() { this.WorkingMultiChannelTemperatureCollector }, this);

        }
        #endregion

        #region 系统模型公用方法
        /// <summary>
        /// Finds the lab device record for a configured instrument by the code the instrument
        /// reports, creating and saving one if none exists. Returns null for a null device, a
        /// failed comm instance, a virtual instrument or an empty code.
        /// </summary>
        private LabDevice DetectAndAddReference(ConfigurableDevice systemDevice)
        {

            if (systemDevice == null)
                return null;
            LabDevice labDevice = null;
            string strDeviceArtifacts = "";
            if (systemDevice.CreateCommInstance() && systemDevice.CommInstance != null && !systemDevice.CommInstance.IsVirtualed && systemDevice.CommInstance != null)
            {
                strDeviceArtifacts = systemDevice.CommInstance.GetDeviceCode();
                if (!string.IsNullOrEmpty(strDeviceArtifacts))
                {
                    // The lookup is keyed by both the configured device ID and the reported code.
                    labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(systemDevice.ID, strDeviceArtifacts);
                    if (labDevice == null)
                    {
                        labDevice = LabDevice.CreateInstanceByConfigurableDevice(systemDevice, strDeviceArtifacts);
                        // A new record is saved immediately, so a later call with the same ID and
                        // code finds it.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
            }
            return labDevice;



        }
        #endregion

        #endregion

    }
}
