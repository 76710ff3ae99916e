/*
 * Saves the results of one temperature calibration set point and keeps the task's progress in step
 * with them. SaveOnePointData is the entry point. Depending on the item type and the strategy
 * settings, it saves at once, waits on the operator's Ok or Redo flags, or asks through a dialog.
 * It returns Save, Redo, Stop, Exception or None. A save always runs SaveCurrentPointData, then
 * RefreshCalPointStatus, then RefreshCalTaskStatus, and a failed or abandoned automatic point is
 * undone by clearing indicator data and resetting group state. The other methods detect an
 * electrical reference and register it as a lab device, and merge the set point's devices and
 * measurement standards into a calibration record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml;

using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;

using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.CalibrationPoint;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
  public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
  {
    #region "For electrical reference"

    /// <summary>
    /// Auto detect electrical reference and add to system.
    /// </summary>
    /// <param name="systemDevice">Specify device on configurate.</param>
    /// <returns>LabDevice instance.</returns>
    public virtual LabDevice DetectAndAddReference(ConfigurableDevice systemDevice)
    {
      // In developer mode no device is probed, so callers always get null here.
      if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
        return null;

      // Null also comes back when there is no device or no task running, so callers must treat
      // null as no reference detected.
      if (systemDevice == null || !this.IsTaskRunning())
        return null;

      // Stays null unless a device code is read, so a comm instance that cannot be created, a
      // virtual one, or an empty code all return null.
      LabDevice labDevice = null;
      string deviceNo = "";

      //Detect.
      if (systemDevice.CreateCommInstance() && systemDevice.CommInstance != null &&
        !systemDevice.CommInstance.IsVirtualed)
      {
        if (systemDevice.CommInstance != null)
        {
          // A null or empty code means the connection did not succeed without throwing; the method
          // then writes nothing to the database.
          deviceNo = systemDevice.CommInstance.GetDeviceCode();

          //If device no is null, means connect NOT success but no exception, this is not disconnect.
          if (!string.IsNullOrEmpty(deviceNo))
          {
            //Add to database.
            labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(systemDevice.ID, deviceNo);

            //Create or use is exist.
            if (labDevice == null)
            {
              // Only a device not yet stored under this system ID and device code is created and
              // saved; an existing record is returned as it is, without rebuilding its technical
              // specification.
              labDevice = LabDevice.CreateInstanceByConfigurableDevice(systemDevice, deviceNo);

              //Count device tech indicator as default and save to database.
              if (systemDevice.CommInstance is IMultimeterAccuracyInfo)
              {
                // Any exception while building the specification is swallowed, and the new lab
                // device is still saved below with whatever was set before the failure.
                try
                {
                  IMultimeterAccuracyInfo multimeterAccuracyInfo = systemDevice.CommInstance as IMultimeterAccuracyInfo;

                  // The configuration is read again from the database by the new lab device's
                  // system ID, and its assembly entry gives the type whose declared interfaces
                  // decide which indicators are built.
                  ConfigurableDevice temperatureDevice = DeviceDAO.GetSpecifyDevice(labDevice.SystemDeviceID);
                  Type deviceType = TypeLoader.GetTypeWithCache(temperatureDevice.AssemblyEntry);

                  if (deviceType != null)
                  {
                    ObservableCollection<DeviceInterfaceAttribute> deviceInterfaces =
                      DeviceInterfaceHelper.GetDefinedInterfaces(deviceType, true);

                    // A multi-channel collector drops its IMultimeter interface, so no separate
                    // multimeter indicator is built for it and its readings go into the collector
                    // indicator instead.
                    if (temperatureDevice.DeviceType.ID == DeviceType.MultiChannelTemperatureCollector.ID)
                    {
                      DeviceInterfaceAttribute multimeterInterfaceAttribute =
                        deviceInterfaces.FirstOrDefault(t => t.InterfaceID == typeof(IMultimeter).Name);
                      if (multimeterInterfaceAttribute != null)
                        deviceInterfaces.Remove(multimeterInterfaceAttribute);
                    }

                    // Builds a Root element with one empty child per remaining interface ID; for
                    // example, two interfaces give Root with two children. New indicator view
                    // models receive this document when they are created.
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement xmlRoot = xmlDoc.CreateElement("Root");
                    xmlDoc.AppendChild(xmlRoot);

                    if (deviceInterfaces != null)
                    {
                      for (int i = 0; i < deviceInterfaces.Count; i++)
                      {
                        XmlElement xmlElement = xmlDoc.CreateElement(deviceInterfaces[i].InterfaceID);
                        xmlRoot.AppendChild(xmlElement);
                      }
                    }

                    foreach (DeviceInterfaceAttribute deviceInterface in deviceInterfaces)
                    {
                      TechnicalIndicatorViewModelBase technicalIndicatorViewModelBase =
                        deviceInterface.Tag as TechnicalIndicatorViewModelBase;

                      // A view model already held in the interface's Tag is reused; only a missing
                      // one is created against this lab device and document.
                      if (technicalIndicatorViewModelBase == null)
                      {
                        technicalIndicatorViewModelBase =
                          TechnicalIndicatorViewModelBase.Create(deviceInterface, labDevice, xmlDoc);
                      }

                      if (technicalIndicatorViewModelBase != null)
                      {
                        // Collector and multimeter indicators both take their range and accuracy
                        // tables from the detected instrument and start with an empty correction
                        // list; other indicator types are written without these values.
                        if (technicalIndicatorViewModelBase.TechnicalIndicator is MultiChannelTemperatureCollectorTechnicalIndicator)
                        {
                          MultiChannelTemperatureCollectorTechnicalIndicator mctci =
                            technicalIndicatorViewModelBase.TechnicalIndicator as
                            MultiChannelTemperatureCollectorTechnicalIndicator;

                          mctci.MeasureRangeInfo = multimeterAccuracyInfo.GetRangeInfo();
                          mctci.AccuracyInfo = multimeterAccuracyInfo.GetAccuracyInfo();
                          mctci.CorrectionList = new ObservableCollection<CorrectionBase>();
                        }
                        else if (technicalIndicatorViewModelBase.TechnicalIndicator is MultimeterTechnicalIndicator)
                        {
                          MultimeterTechnicalIndicator mti =
                            technicalIndicatorViewModelBase.TechnicalIndicator as MultimeterTechnicalIndicator;

                          mti.MeasureRangeInfo = multimeterAccuracyInfo.GetRangeInfo();
                          mti.AccuracyInfo = multimeterAccuracyInfo.GetAccuracyInfo();
                          mti.CorrectionList = new ObservableCollection<CorrectionBase>();
                        }

                        //Write to lab device instance.
                        technicalIndicatorViewModelBase.WriteTechnicalIndicator();
                      }
                    }

                    // The whole document, taken after every indicator has been written, becomes
                    // the lab device's technical specification as an XML string.
                    labDevice.TechnicalSpecification = xmlDoc.InnerXml;
                  }
                }
                catch
                {
                }
              }

              // Reached only on the create path, including when the specification step threw.
              LabDeviceDAO.Save(labDevice);
            }
          }
        }
      }

      return labDevice;
    }

    #endregion

    #region "For calibration record and real time data"

    /// <summary>
    /// Get calibration devices for current calibration, return null if has NO specified ones,
    /// then we will write lab devices of some default devices to calibration record.
    /// </summary>
    /// <returns>Some lab device list.</returns>
    public virtual List<LabDevice> GetCurrentSetPointOtherTemperatureCalDevices()
    {
      // With specified references, the solution's stored codes decide the list, and each
      // configurable device found for them contributes its lab info; a null lookup result is
      // passed on as null.
      if (this.CurrentSetPoint.SubscribedTestSolution.IsUsingSpecifiedReferences)
      {
        List<string> codeList = this.CurrentSetPoint.SubscribedTestSolution.LoadReferenceConfig();
        ObservableCollection<ConfigurableDevice> devices = LabDeviceDAO.GetConfigurableDevices(codeList);
        if (devices != null)
          return new List<LabDevice>(devices.Select(t => t.LabDeviceInfo));
        else
          return null;
      }
      else
      {
        // The reference list holds the working temperature reference and the electrical reference;
        // it only serves to keep those devices out of the returned list.
        List<LabDevice> referenceList = new List<LabDevice>();
        List<LabDevice> otherList = new List<LabDevice>();

        //Working temperature reference, working electrical reference, working multi-channel switch.
        if (this.WorkingTemperatureReference != null && this.WorkingTemperatureReference.LabDeviceInfo != null)
        {
          referenceList.Add(this.WorkingTemperatureReference.LabDeviceInfo);
        }

        if (this.ElectricalReference != null && !referenceList.Contains(this.ElectricalReference))
        {
          referenceList.Add(this.ElectricalReference);
        }

        // The controller and the multiplexing switch join the result only when their lab info is
        // set and is not already a reference, so the returned list holds at most these two
        // devices.
        if (this.WorkingTemperatureController != null && this.WorkingTemperatureController.LabDeviceInfo != null &&
          !referenceList.Contains(this.WorkingTemperatureController.LabDeviceInfo))
        {
          otherList.Add(this.WorkingTemperatureController.LabDeviceInfo);
        }

        if (this.WorkingMultiplexChannelSwitch != null && this.WorkingMultiplexChannelSwitch.LabDeviceInfo != null &&
          !referenceList.Contains(this.WorkingMultiplexChannelSwitch.LabDeviceInfo))
        {
          otherList.Add(this.WorkingMultiplexChannelSwitch.LabDeviceInfo);
        }

        return otherList;
      }
    }

    /// <summary>
    /// Write current lab device to calibration record.
    /// </summary>
    /// <param name="record">CalibrationRecord instance.</param>
    public virtual void WriteCurrentSetPointOtherTemperatureCalDevicesToRecord(CalibrationRecord record)
    {
      // Creating the list first means the record always ends up with a device list, even when no
      // devices are found.
      if (record.CalibrationInfo.CalibrationDeviceList == null)
        record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

      // Devices are merged by DeviceID: a match is replaced in place, keeping its position, and
      // anything new is appended. For example, record [A(1), B(2)] merged with [B'(2), C(3)]
      // becomes [A, B', C].
      List<LabDevice> tempList = this.GetCurrentSetPointOtherTemperatureCalDevices();
      if (tempList != null)
      {
        foreach (LabDevice device in tempList)
        {
          int theIndex = 0;
          LabDevice theDevice = record.CalibrationInfo.CalibrationDeviceList
            .FirstOrDefault(t => t.DeviceID == device.DeviceID);
          if (theDevice != null)
          {
            //Replace the new one.
            theIndex = record.CalibrationInfo.CalibrationDeviceList.IndexOf(theDevice);
            record.CalibrationInfo.CalibrationDeviceList[theIndex] = device;
          }
          else
          {
            //Add to calibration record.
            record.CalibrationInfo.CalibrationDeviceList.Add(device);
          }
        }
      }
    }

    /// <summary>
    /// Write standard information for current set point to record.
    /// </summary>
    /// <param name="record">Calibration record instance.</param>
    public virtual void WriteCurrentSetPointMeasurementStandardToRecord(CalibrationRecord record)
    {
      // Same merge as for devices, keyed on ID; a missing or empty list on the set point leaves
      // the record's entries as they were.
      if (record.CalibrationInfo.MeasurementStandarList == null)
        record.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();

      if (this.CurrentSetPoint.MeasurementStandardList != null && this.CurrentSetPoint.MeasurementStandardList.Count > 0)
      {
        foreach (MeasurementStandardInfo msi in this.CurrentSetPoint.MeasurementStandardList)
        {
          int theIndex = 0;
          MeasurementStandardInfo theMeasurementStandardInfo = record.CalibrationInfo.MeasurementStandarList
            .FirstOrDefault(t => t.ID == msi.ID);
          if (theMeasurementStandardInfo != null)
          {
            //Replace the new one.
            theIndex = record.CalibrationInfo.MeasurementStandarList.IndexOf(theMeasurementStandardInfo);
            record.CalibrationInfo.MeasurementStandarList[theIndex] = msi;
          }
          else
          {
            //Add to calibration record.
            record.CalibrationInfo.MeasurementStandarList.Add(msi);
          }
        }
      }
    }

    #endregion

    #region "For common actions"

    /// <summary>
    /// Process save one point test data.
    /// The process will change between ok, redo and stop button.
    /// </summary>
    /// <returns>Calibration point return code.</returns>
    public virtual SetPointCalibrationReturnType SaveOnePointData()
    {
      // None is returned when no path sets a result, for example manual collection with neither
      // Save nor Redo flagged, or a wait loop that ends because the task stops.
      SetPointCalibrationReturnType result = SetPointCalibrationReturnType.None;

      // Laboratory and switch items are decided from collected data; every other item type asks
      // the operator through a dialog.
      if (this.CurrentCalibrationItem.Type == Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.LaboratoryItem ||
        this.IsSwitchItem)
      {
        // With manual collection enabled, and not every test panel using a recognizer, the
        // operator's choice is already held in flags, so nothing waits here.
        if (EnableManualCollectData && !AllTestPanelWithRecognizer)
        {
          if (this.IsSaveManualCollectData)
          {
            // The three steps run in order and stop at the first failure, so a failed save leaves
            // point and task status unchanged by this call.
            if (this.SaveCurrentPointData() && this.RefreshCalPointStatus() &&
              this.RefreshCalTaskStatus())
            {
              result = SetPointCalibrationReturnType.Save;
            }
            else
            {
              result = SetPointCalibrationReturnType.Exception;
            }
          }
          else if (this.IsCollectionPanelClickRedo)
          {
            result = SetPointCalibrationReturnType.Redo;
          }
        }
        else
        {
          //Show indicator.
          this.IsAutoCollectDataFinished = true;
          bool isSetPointDataComplete;
          // Indicators are calculated for every panel calibrating this point before the strategy
          // decides whether and when to save.
          this.ShowCurrentPointIndicatorData(out isSetPointDataComplete);

          //May should check whether set point data has accept then decided if save it.
          if (this.CalibrationTask.CalStrategySettings == null ||
            this.CalibrationTask.CalStrategySettings.SaveCollectedDataMethod == TemperatureCalStrategySaveDataMethod.Directly)
          {
            //Auto save if every thing is OK.
            if (this.SaveCurrentPointData() && this.RefreshCalPointStatus())
            {
              //should refresh calibration task.
              if (!this.RefreshCalTaskStatus())
                result = SetPointCalibrationReturnType.Exception;
            }
            else
            {
              // Saving failed; the point is rolled back below.
              result = SetPointCalibrationReturnType.Exception;
            }

            //Will continue next point calibration.
            if (result != SetPointCalibrationReturnType.Exception)
              result = SetPointCalibrationReturnType.Save;
          }
          else
          {
            //是否存在数据采集异常（每次刷新）
            bool hasException = this.DUTTestPanelList.Any(t => t.CollectDataList.Any(x => x.IsExistException));

            // In this branch the settings are non-null, because the null case took the direct-save
            // path. hasException is true when any panel has any collected value flagged with an
            // exception.
            if (this.CalibrationTask.CalStrategySettings.SaveCollectedDataMethod ==
              TemperatureCalStrategySaveDataMethod.ValidateIncompleteDataManually)
            {
              //No exception collect data can be auto finished.
              this.IsStartCollectDataFinishedCountDown = !hasException;

              // Incomplete data stops the automatic countdown and announces the exception, leaving
              // Ok or Redo to the operator.
              if (this.IsStartCollectDataFinishedCountDown == false)
              {
                ExceptionDataVoiceBroadcast();
              }
            }
            else if (this.CalibrationTask.CalStrategySettings.SaveCollectedDataMethod ==
                TemperatureCalStrategySaveDataMethod.ValidateUnqualifiedManually)
            {
              //No exception and one of the calibration result pass then auto finish collect data.
              bool hasPassResult = this.DUTTestPanelList.Any(t => t.CurrentSetPointData?.Passed == false);

              // hasPassResult is true when any panel's current point data has Passed equal to
              // false; a panel with null data does not count. The countdown starts only when both
              // flags are false.
              this.IsStartCollectDataFinishedCountDown = !hasException && !hasPassResult;

              if (this.IsStartCollectDataFinishedCountDown == false)
              {
                ExceptionDataVoiceBroadcast();
              }
            }
            else if (this.CalibrationTask.CalStrategySettings.SaveCollectedDataMethod ==
                TemperatureCalStrategySaveDataMethod.Countdown)
            {
              //One point no restriction.
              this.IsStartCollectDataFinishedCountDown = true;
            }
            else if (this.CalibrationTask.CalStrategySettings.SaveCollectedDataMethod ==
                     TemperatureCalStrategySaveDataMethod.Manually)
            {
              // Manual mode only announces that collection finished and sets no countdown flag, so
              // the loop below waits for an explicit Ok or Redo.
              this.CollectFinishedVoiceBroadcast();
            }

            //Wait for ok or redo or continue calibration.
            while (true)
            {
              // When the task stops, the wait ends with result still None, which leads to the
              // rollback after the loop.
              if (this.IsContinueRunningTask() == false)
              {
                break;
              }

              //Ok.
              if (this.IsCollectionPanelClickOk)
              {
                // The panel is closed before saving, so it is closed even when the save fails.
                this.IsOpenDataCollectionPanel = false; //Close data collection panel.

                if (this.SaveCurrentPointData() && this.RefreshCalPointStatus())
                {
                  //should refresh calibration task.
                  if (!this.RefreshCalTaskStatus())
                    return SetPointCalibrationReturnType.Exception;
                }
                else
                {
                  // Returning here skips the clearing and status reset after the loop.
                  return SetPointCalibrationReturnType.Exception;
                }

                result = SetPointCalibrationReturnType.Save;

                //Clear queue strings if exists.
                if (this.CalibrationTask.CalStrategySettings.IsCheckedVoiceBroadcast)
                  ACalSpeechHelper.Instance?.ClearQueue();

                break;
              }

              if (this.IsCollectionPanelClickRedo)
              {
                this.IsOpenDataCollectionPanel = false; //Close data collection panel.

                // Redo saves nothing; because the result is not Save, the point's data is cleared
                // and its group state is reset after the loop.
                result = SetPointCalibrationReturnType.Redo;

                //Clear queue strings if exists.
                if (this.CalibrationTask.CalStrategySettings.IsCheckedVoiceBroadcast)
                  ACalSpeechHelper.Instance?.ClearQueue();

                break;
              }

              // Polls the operator flags every 200 ms and blocks the calling thread between checks
              // until Ok, Redo or a stop.
              Thread.Sleep(200);
            }
          }

          // Any automatic result other than Save, that is Exception from the direct path, Redo or
          // None, clears the calculated data, resets the point's group state and saves task status
          // again; the outcome of that last refresh is not checked.
          if (result != SetPointCalibrationReturnType.Save)
          {
            this.ClearCurrentPointIndicatorData();
            this.ResetCalPointStatus(this.IsAscCalibration);
            this.RefreshCalTaskStatus();
          }
        }
      }
      else
      {
        // The dialog's three buttons map Save, Redo and Stop to Yes, No and Cancel, with Yes as
        // the default; any other answer, None included, falls through to Stop.
        MessageBoxResult confirmResult = MessageBoxResult.None;
        confirmResult = this.ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_BUTTON_SAVE"),
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SAVE_CURRENT_CAL_RESULT"),
                new Cal2.Wpf.ModuleBase.ACalMessageBoxButton()
                {
                  Content = LanguageHelper.Instance.GetString("LANG_BUTTON_SAVE"),
                  ClickResult = MessageBoxResult.Yes,
                  IsDefault = true,
                  Visibility = Visibility.Visible
                },
                new Cal2.Wpf.ModuleBase.ACalMessageBoxButton()
                {
                  Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REDOCALIBRATION"),
                  ClickResult = MessageBoxResult.No,
                  IsDefault = false,
                  Visibility = Visibility.Visible
                },
                new Cal2.Wpf.ModuleBase.ACalMessageBoxButton()
                {
                  Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                  ClickResult = MessageBoxResult.Cancel,
                  IsDefault = false,
                  Visibility = Visibility.Visible
                },
                MessageBoxResult.Yes, 60);

        if (confirmResult == MessageBoxResult.Yes)
        {
          // Same save chain as the automatic path, but a failure returns Exception at once without
          // clearing indicator data.
          if (this.SaveCurrentPointData() && this.RefreshCalPointStatus())
          {
            //should refresh calibration task.
            if (!this.RefreshCalTaskStatus())
              return SetPointCalibrationReturnType.Exception;
          }
          else
          {
            return SetPointCalibrationReturnType.Exception;
          }

          result = SetPointCalibrationReturnType.Save;
        }
        else if (confirmResult == MessageBoxResult.No)
        {
          result = SetPointCalibrationReturnType.Redo;
        }
        else
        {
          result = SetPointCalibrationReturnType.Stop;
        }
      }

      return result;
    }

    /// <summary>
    /// Refresh indicator for current calibration point.
    /// </summary>
    /// <param name="isSetPointDataComplete">Whether set point data is complete.</param>
    protected void ShowCurrentPointIndicatorData(out bool isSetPointDataComplete)
    {
      // Starts true and turns false once any panel's Calculate fails; an exception is logged, ends
      // the loop, and keeps the value reached so far.
      isSetPointDataComplete = true;

      try
      {
        if (this.DUTTestPanelList != null)
        {
          foreach (TemperatureDUTTestPanel panel in this.DUTTestPanelList)
          {
            // Only panels calibrating the current set point are written, filled from their
            // collected data, and calculated.
            if (panel.IsCalibrating(this.CurrentSetPoint))
            {
              this.WriteCurrentSetPointDataToTestData(panel, this.tdType);

              if (panel.CurrentSetPointData != null)
              {
                panel.CurrentSetPointData.AssignmentData();

                if (!panel.CurrentSetPointData.Calculate())
                  isSetPointDataComplete = false;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Cal2Logger.Instance.Exception(ex);
      }
    }

    /// <summary>
    /// Clear indicator.
    /// </summary>
    protected void ClearCurrentPointIndicatorData()
    {
      try
      {
        if (this.DUTTestPanelList != null)
        {
          foreach (TemperatureDUTTestPanel panel in this.DUTTestPanelList)
          {
            // Chooses the same panels as the indicator display, so only data of panels calibrating
            // this point is cleared; errors are logged, not thrown.
            if (panel.IsCalibrating(this.CurrentSetPoint))
            {
              if (panel.CurrentSetPointData != null)
                panel.CurrentSetPointData.ClearTestData();
            }
          }
        }
      }
      catch (Exception ex)
      {
        Cal2Logger.Instance.Exception(ex);
      }
    }

    /// <summary>
    /// Save current point data into database.
    /// </summary>
    /// <returns>Whether save successful.</returns>
    protected bool SaveCurrentPointData()
    {
      int calibrationPointCount = 0; //Calibration point count.
      // Every record saved in one call shares this second-resolution timestamp, a 14-digit string,
      // as its batch number.
      string batchNo = DateTime.Now.ToString("yyyyMMddHHmmss");
      ObservableCollection<CalibrationRecord> calibrationRecords = new ObservableCollection<CalibrationRecord>();

      //Calibration point.
      this.CurrentSetPoint.IsFinished = true;
      // The set point is marked finished before anything is saved, and it stays marked even when
      // the database save fails.
      this.CurrentSetPoint.FinishTestDate = DateTime.Now;

      // Each panel calibrating this point gets a record; a panel whose record cannot be built is
      // skipped without failing the save.
      foreach (TemperatureDUTTestPanel panel in this.DUTTestPanelList)
      {
        if (panel.IsCalibrating(this.CurrentSetPoint))
        {
          //Save standard test data first. for manual collection.
          if (this.StandardTestDataPanel != null && !this.StandardTestDataPanel.SupportAutoReadingReference &&
            this.StandardTestDataPanel.CollectDataList != null)
          {
            //Collect data into current set points.
            this.StandardTestDataPanel.CollectDataList.AssignmentData();
          }

          // The second standard panel follows the same rule: only a panel that cannot read the
          // reference automatically has its data copied in, and this repeats for every calibrating
          // panel.
          if (this.StandardTestDataPanel2 != null && !this.StandardTestDataPanel2.SupportAutoReadingReference &&
            this.StandardTestDataPanel2.CollectDataList != null)
          {
            //Collect data into current set points.
            this.StandardTestDataPanel2.CollectDataList.AssignmentData();
          }

          // A built record is stamped with the task ID, the shared batch number and the panel
          // remark before it joins the batch.
          if (this.BuildCalibrationRecord(panel, this.tdType))
          {
            panel.CalRecord.TemperatureTaskID = this.CalibrationTask.TaskID;

            //Should be validate by calibrator manually.
            panel.CalRecord.CalibrationInfo.AuditStatus = null;

            //Get or set batch no.
            panel.CalRecord.TestBatchNo = batchNo;

            //Remark.
            panel.CalRecord.CalibrationInfo.Remark = panel.CalRemark;

            calibrationRecords.Add(panel.CalRecord);

            panel.RefreshGraph();

            calibrationPointCount++;
          }
        }
      }

      // Uncertainty is calculated on the whole batch before it is saved, with the old or new
      // method chosen by a global setting.
      if (!GlobalParam.Instance.IsEnableNewUncertaintySystem)
        TemperatureMeasuringUncertaintyBAO.CalculateTestDataUncertainty(calibrationRecords);
      else
        TemperatureMeasuringUncertaintyBAO.AutoCalculateTestDataUncertainty(calibrationRecords);

      // A failed save returns false and leaves the task's DUTRecords as they were.
      if (!CalibrationDataBAO.Save(calibrationRecords))
      {
        return false;
      }
      else
      {
        // On success DUTRecords is replaced, not extended. It holds only this batch, one record
        // per UUT in the task's UUT list, and the first record wins when two share an ID.
        this.CalibrationTask.DUTRecords = new Dictionary<string, CalibrationRecord>();
        foreach (CalibrationRecord record in calibrationRecords)
        {
          //Keep final record.
          if (this.CalibrationTask.UUTList.Count(t => t.UUTID == record.UUTInfo.UUTID) > 0)
          {
            if (!this.CalibrationTask.DUTRecords.ContainsKey(record.UUTInfo.UUTID))
            {
              this.CalibrationTask.DUTRecords.Add(record.UUTInfo.UUTID, record);
            }
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Refresh calibration progress data of set point, status is used to detect ASC_DESC applications.
    /// </summary>
    /// <param name="status">Status of group index.</param>
    protected bool RefreshCalPointStatus(bool status = false)
    {
      // A set point not found in the profile is skipped, yet the method still returns true, as it
      // does in every case.
      GeneralTemperatureTaskCalPointInfo setPoint = this.CalibrationTask.CalProfile.GetSetPoint(this.CurrentSetPoint.InnerID);
      if (setPoint != null)
      {
        // Switch and thermal simulation points mark only the current group in the current
        // direction.
        if (setPoint is TemperatureSwitchCalPointInfo || setPoint is ThermalSimulationCalPointInfo)
        {
          setPoint.SetTestGroupState(this.CurrentGroupIndex, this.IsAscCalibration, status);
        }
        else
        {
          //Set group status.
          if (this.IsAscCalibration)
          {
            // Other points mark their own direction. When a trip point is being changed and
            // over-temperature is disabled, the opposite direction is marked too; for example, an
            // ascending run with a trip change marks both the ascending and descending state of
            // the current group.
            setPoint.SetTestGroupState(this.CurrentGroupIndex, true, status);

            //Trip point.
            if (this.IsChangingTripSetPoint && !this.CurrentCalibrationParameter.EnableOverTemperature)
              setPoint.SetTestGroupState(this.CurrentGroupIndex, false, status);
          }
          else
          {
            setPoint.SetTestGroupState(this.CurrentGroupIndex, false, status);

            //Trip point.
            if (this.IsChangingTripSetPoint && !this.CurrentCalibrationParameter.EnableOverTemperature)
              setPoint.SetTestGroupState(this.CurrentGroupIndex, true, status);
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Reset for status is finished.
    /// </summary>
    /// <param name="isAscCalibration">Indicate whether is asc calibration.</param>
    protected bool ResetCalPointStatus(bool isAscCalibration)
    {
      GeneralTemperatureTaskCalPointInfo setPoint = this.CalibrationTask.CalProfile.GetSetPoint(this.CurrentSetPoint.InnerID);
      if (setPoint != null)
      {
        // The type test is exact, so only TemperatureSwitchCalPointInfo itself resets every group
        // in both directions. Any other point resets the current group's descending state, and
        // also its ascending state when isAscCalibration is true.
        if (setPoint.GetType() != typeof(TemperatureSwitchCalPointInfo))
        {
          if (isAscCalibration)
            setPoint.SetTestGroupState(this.CurrentGroupIndex, true, true);

          setPoint.SetTestGroupState(this.CurrentGroupIndex, false, true);
        }
        else
        {
          // Both paths pass true as the third argument, where RefreshCalPointStatus passes its
          // status argument, which is false by default.
          foreach (TestGroupProgress ggp in setPoint.TestGroupProgress)
          {
            setPoint.SetTestGroupState(ggp.GroupNo, true, true);
            setPoint.SetTestGroupState(ggp.GroupNo, false, true);
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Refresh Calibration task process progress.
    /// </summary>
    protected bool RefreshCalTaskStatus()
    {
      //All panel must finished to set task status to finish.
      if (this.DUTTestPanelList.All(p => p.CalRecord != null && p.CalRecord.CalibrationInfo.CalibrationResult.HasResult))
        this.CalibrationTask.Status = TemperatureCalTaskStatus.Finished;
      else
        this.CalibrationTask.Status = TemperatureCalTaskStatus.Calibrating;

      //Refresh to database.
      if (!CalibrationTaskDataDAO.Save(this.CalibrationTask))
        return false;

      // Reaching here means the task was saved with status Finished when every panel has a record
      // with a result, an empty panel list counting as finished, and with status Calibrating
      // otherwise.
      return true;
    }
    #endregion
  }
}
