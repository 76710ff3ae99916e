/*
 * Chooses, for each temperature calibration point, a test solution and a reference device, and
 * handles the point-level menus and dialogs around them.
 * InitializeSetPointTestSolutionAndReferenceProfile rebuilds the candidate lists from tsDicts,
 * tSensorDicts and thermometerDicts, keeping entries whose value contains the point's temperature.
 * It restores the previous selections by ID, falls back to a default, derives the reference
 * feature and picks a reference to match. SetDefaultReferenceByTestSolution and
 * SetMeasurementStandardByTestSolution read the subscribed test solution view for defaults, and
 * OnSetPointTestSolutionChanged reruns them when a point's solution changes. The other handlers
 * open menus on one point at a time, copy a point's choices to its sibling points, and show
 * dialogs, refreshing state when one is confirmed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using TDAP;
using Cal2.Wpf.Helpers;
using System.Text;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        public void InitializeSetPointTestSolutionAndReferenceProfile(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            // The current selection's ID is captured before the list is replaced, so the same
            // solution can be reselected from the rebuilt list further down.
            string testSolutionID = "";
            if (cpInfo.SelectedTestSolution != null) testSolutionID = cpInfo.SelectedTestSolution.ID;
            cpInfo.AvailableTestSolutionList = new ObservableCollection<NewTestSolution>();
            foreach (var pair in tsDicts)
            {
                // A test solution whose value is null or empty is kept whatever the temperature;
                // only a non-empty value that does not contain the point's temperature causes the
                // solution to be skipped.
                if (!ReferenceEquals(pair.Value, null) && !pair.Value.IsEmpty() && !pair.Value.Contains(cpInfo.BindingCalPointTemperature))
                    continue;

                // A solution that passes the temperature check is still offered only when the UUT
                // type is a thermometer or the solution has a multi-channel device.
                if (SelectedUUTType.IsThermometer || pair.Key.HasMultiChannelDevice())
                    cpInfo.AvailableTestSolutionList.Add(pair.Key);
            }


            // The reference's DeviceID is captured for the same reason as testSolutionID: both
            // candidate lists below are replaced before the reference is chosen.
            string labDeviceID = "";
            if (cpInfo.Reference != null) labDeviceID = cpInfo.Reference.DeviceID;
            cpInfo.AvailableTemperatureSensorList = new ObservableCollection<LabDevice>();
            foreach (var pair in tSensorDicts)
            {
                // Unlike test solutions, a sensor with a null value is never offered; its value
                // must contain the point's temperature.
                if (!ReferenceEquals(pair.Value, null) && pair.Value.Contains(cpInfo.BindingCalPointTemperature))
                {
                    cpInfo.AvailableTemperatureSensorList.Add(pair.Key);
                }
            }

            cpInfo.AvailableThermometerList = new ObservableCollection<LabDevice>();
            foreach (var pair in thermometerDicts)
            {
                if (!ReferenceEquals(pair.Value, null) && pair.Value.Contains(cpInfo.BindingCalPointTemperature))
                {
                    cpInfo.AvailableThermometerList.Add(pair.Key);
                }
            }

            // Selection order: first the solution with the remembered ID, then the first candidate
            // if that ID is empty or no longer in the list.
            if (cpInfo.AvailableTestSolutionList.Count > 0)
            {
                if (!string.IsNullOrEmpty(testSolutionID))
                {
                    // FirstOrDefault gives null when the remembered solution was filtered out for
                    // this temperature, which lets the check below fall back to index 0.
                    cpInfo.SelectedTestSolution = cpInfo.AvailableTestSolutionList.FirstOrDefault(t => t.ID == testSolutionID);
                }

                if (cpInfo.SelectedTestSolution == null)
                {
                    cpInfo.SelectedTestSolution = cpInfo.AvailableTestSolutionList[0];
                }
            }
            else
            {
                // With no candidates, both the object and its ID are cleared, so no stale solution
                // stays on a point whose temperature no longer fits.
                cpInfo.SelectedTestSolution = null;
                cpInfo.TestSolutionID = "";
            }

            if (cpInfo.SelectedTestSolution == null)
            {
                // IsStandaloneTemperatureGauge is left unchanged in this branch, but a None
                // feature falls through to the final else below, which clears Reference anyway.
                cpInfo.ReferenceFeature = TemperatureReferenceFeature.None;
            }
            else
            {
                cpInfo.ReferenceFeature = TestSolutionAuthorityHelper.GetTemperatureReferenceFeature(cpInfo.SelectedTestSolution);

                cpInfo.IsStandaloneTemperatureGauge = TestSolutionAuthorityHelper.IsStandaloneTemperatureGauge(cpInfo.SelectedTestSolution);
            }
            // RTD is tested by equality, while RTDExternalSource is tested as a flag, so any
            // feature that includes that bit takes the second branch and gets no lab-device
            // reference.
            if (cpInfo.ReferenceFeature == TemperatureReferenceFeature.RTD)
            {
                if (cpInfo.AvailableTemperatureSensorList.Count > 0)
                {
                    if (!string.IsNullOrEmpty(labDeviceID))
                    {
                        // The remembered device is looked up only in this point's filtered sensor
                        // list, so a sensor whose value does not contain the point's temperature
                        // is not restored.
                        cpInfo.Reference = cpInfo.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == labDeviceID);
                    }
                    if (cpInfo.Reference == null)
                    {
                        // This may set Reference to the solution's configured default; it sets
                        // null when that default is not among this point's candidates, and then
                        // the first available sensor is used.
                        SetDefaultReferenceByTestSolution(cpInfo);
                        if (cpInfo.Reference == null)
                            cpInfo.Reference = cpInfo.AvailableTemperatureSensorList[0];
                    }
                }
                else
                {
                    cpInfo.Reference = null;
                }
            }
            else if ((cpInfo.ReferenceFeature & TemperatureReferenceFeature.RTDExternalSource) == TemperatureReferenceFeature.RTDExternalSource)
            {
                // With an external source the point keeps no lab-device reference;
                // ApplyReference2OtherPoint handles that case separately through
                // IsAutoConfigExternalSensor.
                cpInfo.Reference = null;
            }
            else if (cpInfo.ReferenceFeature == TemperatureReferenceFeature.Thermometer && cpInfo.IsStandaloneTemperatureGauge)
            {
                if (cpInfo.AvailableThermometerList.Count > 0)
                {
                    if (!string.IsNullOrEmpty(labDeviceID))
                    {
                        cpInfo.Reference = cpInfo.AvailableThermometerList.FirstOrDefault(t => t.DeviceID == labDeviceID);
                    }
                    if (cpInfo.Reference == null)
                    {
                        SetDefaultReferenceByTestSolution(cpInfo);
                        if (cpInfo.Reference == null)
                            cpInfo.Reference = cpInfo.AvailableThermometerList[0];
                    }
                }
                else
                {
                    cpInfo.Reference = null;
                }
            }
            else
            {
                cpInfo.Reference = null;
            }

            // These run after the reference is settled. Measurement standards are read again here
            // because SetDefaultReferenceByTestSolution runs only when no reference was restored.
            SetMeasurementStandardByTestSolution(cpInfo);
            SetOtherDeviceByTestSolution(cpInfo);
            InitializeTestGroupProgress(cpInfo);
        }

        public void SetSwitchControlType()
        {
            // The flag is true when any point is of the high-and-low control type; if the switch
            // item, its test item or its points are null, the flag keeps its previous value.
            if (TestItemOfSwitch != null && TestItemOfSwitch.TestItem != null && TestItemOfSwitch.TestItem.Points != null)
                IsContainUpperLowerControlType = TestItemOfSwitch.TestItem.Points.Any(t => ((t as TemperatureSwitchCalPointInfo).IsHighAndLowControlType));
        }

        private void ApplySetPointToDUT(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            // Does nothing while the task cannot be modified.
            if (!CanModifyTask)
                return;

            TemperatureCalibrationItemViewModel currItem = GetTestItemViewModel(currCalPoint);

            // The point is made the item's selected point before the empty-temperature check, so
            // it stays selected even when the dialog is not shown.
            currItem.SelectedCalPoint = currCalPoint;
            Temperature temp = currCalPoint.BindingCalPointTemperature;
            // An empty set-point temperature cannot be applied; the user is told to set the point
            // first.
            if (temp.IsEmpty())
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SET_POINT_FIRST"));
                return;
            }

            // The dialog gets the whole UUT list, the point, and the UUT IDs already stored for
            // this point under its InnerID.
            ApplyCalPointToUUTViewModel vm = new ApplyCalPointToUUTViewModel(Task.UUTList, currCalPoint, currItem.TestItem.SetPointConfigDicts[currCalPoint.InnerID]);

            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UIApplyCalPointToUUTView", vm, "Cal2UINewTemperatureCalTaskView", MyViewWindow);
            if (result ?? false)
            {
                // On confirmation, the stored list for this point is replaced by the IDs of every
                // checked UUT, in Task.UUTList order.
                currItem.TestItem.SetPointConfigDicts[currCalPoint.InnerID] = (from t in Task.UUTList
                                                                               where t.IsChecked
                                                                               select t.UUTID).ToList();
            }
        }

        private void OpenConfigTestSolutionContextMenu(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            TemperatureCalibrationItemViewModel currItem = GetTestItemViewModel(currCalPoint);
            // All is used only as a loop; the delegate always returns true, so every point of the
            // item is visited and its solution menu is closed, leaving the menu open on the
            // current point only.
            currItem.TestItem.Points.All(delegate(CalibrationPointInfo p)
            {
                (p as GeneralTemperatureTaskCalPointInfo).IsOpenSetPointSolutionMenu = false;
                return true;
            });
            currCalPoint.IsOpenSetPointSolutionMenu = true;
        }

        private void ConfigTestSolution(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            // The menu is closed before anything else, so it closes even when no solution is
            // selected or an exception follows.
            currCalPoint.IsOpenSetPointSolutionMenu = false;
            try
            {
                if (currCalPoint.SelectedTestSolution == null) return;
                // The subscribed view is fetched or created for this client and solution, then
                // tagged with the task's UUT type before the configuration dialog edits it.
                SubscribedTestSolutionDataView newSubscribeTsDataView = Cal2.DataAccess.Config.SubscribedTestSolutionDataViewDAO.GetOrCreateSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, currCalPoint.SelectedTestSolution);

                newSubscribeTsDataView.UUTTypeID = Task.UUTType.UUTTypeID;

                NewTestSolutionConfigurationViewModel vm = new NewTestSolutionConfigurationViewModel(newSubscribeTsDataView);


                bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", vm, MyViewWindow);
                // The dialog result is not acted on here.
                if (result ?? false)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }
        }

        private void OpenTestSolutionLibrary()
        {
            // Both task-level menus are closed before the subscription view opens.
            IsOpenAutoDivideSetPointMenu = false;
            IsOpenTaskCalSolutionMenu = false;
            try
            {
                TestSolutionSubScriptionViewModel vm = new TestSolutionSubScriptionViewModel(200);
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemProfiles_TestSolutionSubScriptionView", vm, null);
                if (result ?? false)
                {
                    // Confirming the subscription view reinitializes the whole task profile, so
                    // every point's candidate lists are rebuilt from the changed subscriptions.
                    InitializeTaskProfile();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }
        }

        private void ApplyTestSolution2OtherPoint(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            var currItem = GetTestItemViewModel(currCalPoint);
            currItem.TestItem.Points.All(delegate(CalibrationPointInfo p)
            {
                GeneralTemperatureTaskCalPointInfo cpInfo = p as GeneralTemperatureTaskCalPointInfo;

                // Nothing is copied when the current point has no solution, and the point itself
                // is skipped.
                if (currCalPoint.SelectedTestSolution == null || cpInfo == currCalPoint) return true;

                // Matching is by ID within the sibling's own filtered list, so a sibling whose
                // temperature excludes the solution keeps its current choice.
                NewTestSolution newTs = cpInfo.AvailableTestSolutionList.FirstOrDefault(t => t.ID == currCalPoint.SelectedTestSolution.ID);
                if (newTs != null)
                    cpInfo.SelectedTestSolution = newTs;
                return true;
            });
            currCalPoint.IsOpenSetPointSolutionMenu = false;
        }

        private void ApplyReference2OtherPoint(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            var currItem = GetTestItemViewModel(currCalPoint);
            currItem.TestItem.Points.All(delegate(CalibrationPointInfo p)
                {
                    GeneralTemperatureTaskCalPointInfo cpInfo = p as GeneralTemperatureTaskCalPointInfo;
                    // Nothing is copied when the current point has no reference; the current point
                    // is skipped.
                    if (currCalPoint.Reference == null || cpInfo == currCalPoint) return true;

                    LabDevice labDevice = null;
                    // The list searched depends on the current point's feature. For an external
                    // source, only siblings that also use an external source receive the
                    // auto-config flag and the matching sensor.
                    if ((currCalPoint.ReferenceFeature & TemperatureReferenceFeature.RTDExternalSource) == TemperatureReferenceFeature.RTDExternalSource)
                    {
                        if ((cpInfo.ReferenceFeature & TemperatureReferenceFeature.RTDExternalSource) == TemperatureReferenceFeature.RTDExternalSource)
                        {
                            cpInfo.IsAutoConfigExternalSensor = currCalPoint.IsAutoConfigExternalSensor;
                            labDevice = cpInfo.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == currCalPoint.Reference.DeviceID);
                        }
                    }
                    else if (currCalPoint.ReferenceFeature == TemperatureReferenceFeature.RTD)
                    {
                        labDevice = cpInfo.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == currCalPoint.Reference.DeviceID);
                    }
                    else if (currCalPoint.ReferenceFeature == TemperatureReferenceFeature.Thermometer && currCalPoint.IsStandaloneTemperatureGauge)
                    {
                        // For any feature not matched above, labDevice stays null and the sibling
                        // is not changed.
                        labDevice = cpInfo.AvailableThermometerList.FirstOrDefault(t => t.DeviceID == currCalPoint.Reference.DeviceID);
                    }
                    // A sibling keeps its own reference when the device is not among its
                    // candidates.
                    if (labDevice != null)
                        cpInfo.Reference = labDevice;
                    return true;
                }
            );



            // All three reference menus are closed, because any of them may have called this
            // method.
            currCalPoint.IsOpenSetPointReferenceMenu = false;
            currCalPoint.IsOpenSetPointExternalReferenceMenu = false;
            currCalPoint.IsOpenSetPointThermometerReferenceMenu = false;
        }

        private void EditReference(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            try
            {
                // The device is reloaded from storage by DeviceID, so the dialog edits the stored
                // record and not the instance held by the point.
                if (currCalPoint.Reference == null) return;

                LabDevice labDevice = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(currCalPoint.Reference.DeviceID);
                Cal2.Wpf.Modules.LabDevices.ViewModels.NewLabDeviceViewModelV2 vm = new Cal2.Wpf.Modules.LabDevices.ViewModels.NewLabDeviceViewModelV2(labDevice);

                vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                vm.IsShowEditRecordButton = true;


                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", vm, MyViewWindow);
                if (result ?? false)
                {
                    // After a confirmed edit, reference sensor and thermometer data are
                    // reinitialized first, and then every test item profile is updated.
                    InitializeReferenceTemperatureSensorAndThermometer();
                    UpdateAllTestItemProfile();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }

        }

        private void OpenConfigReferenceContextMenu(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            var currItem = GetTestItemViewModel(currCalPoint);
            // Same pattern as the solution menu: the reference menu is closed on every point of
            // the item, then opened on the current point.
            currItem.TestItem.Points.All(delegate(CalibrationPointInfo p)
            {
                (p as GeneralTemperatureTaskCalPointInfo).IsOpenSetPointReferenceMenu = false;
                return true;
            });
            currCalPoint.IsOpenSetPointReferenceMenu = true;
        }

        private void OpenConfigExternalReferenceContextMenu(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            var currItem = GetTestItemViewModel(currCalPoint);
            // The external reference menu closes on every point of the item and then opens on the
            // current point only.
            currItem.TestItem.Points.All(delegate(CalibrationPointInfo p)
            {
                GeneralTemperatureTaskCalPointInfo cpInfo = p as GeneralTemperatureTaskCalPointInfo;
                cpInfo.IsOpenSetPointExternalReferenceMenu = false;
                return true;
            });
            currCalPoint.IsOpenSetPointExternalReferenceMenu = true;
        }

        private void OpenConfigThermometerReferenceContextMenu(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            var currItem = GetTestItemViewModel(currCalPoint);
            // The thermometer reference menu closes on every point of the item and then opens on
            // the current point only.
            currItem.TestItem.Points.All(delegate(CalibrationPointInfo p)
            {
                GeneralTemperatureTaskCalPointInfo cpInfo = p as GeneralTemperatureTaskCalPointInfo;
                cpInfo.IsOpenSetPointThermometerReferenceMenu = false;
                return true;
            });
            currCalPoint.IsOpenSetPointThermometerReferenceMenu = true;
        }

        private void SetDefaultReferenceByTestSolution(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            if (cpInfo.SelectedTestSolution != null)
            {
                // The feature and gauge flag are recomputed from the solution, so this method can
                // run before or without InitializeSetPointTestSolutionAndReferenceProfile.
                cpInfo.ReferenceFeature = TestSolutionAuthorityHelper.GetTemperatureReferenceFeature(cpInfo.SelectedTestSolution);
                cpInfo.IsStandaloneTemperatureGauge = TestSolutionAuthorityHelper.IsStandaloneTemperatureGauge(cpInfo.SelectedTestSolution);

                if (cpInfo.ReferenceFeature == TemperatureReferenceFeature.RTD || (cpInfo.ReferenceFeature == TemperatureReferenceFeature.Thermometer && cpInfo.IsStandaloneTemperatureGauge))
                {
                    // Here the subscribed view is only read, not created; with no view the method
                    // returns and leaves Reference, EReference and the standards unchanged.
                    SubscribedTestSolutionDataView sdv = DataAccess.Config.SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, cpInfo.SelectedTestSolution.ID);
                    if (sdv == null) return;
                    sdv.LoadReferenceConfig();
                    // With no configured default ID, Reference is left as it was. When the ID is
                    // set but not among this point's candidates, Reference becomes null so callers
                    // can apply their own fallback.
                    if (!string.IsNullOrEmpty(sdv.DefaultReferenceTemperatureSensorID))
                    {
                        if (cpInfo.ReferenceFeature == TemperatureReferenceFeature.RTD)
                        {
                            LabDevice sensor = cpInfo.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == sdv.DefaultReferenceTemperatureSensorID);
                            if (sensor != null)
                            {
                                cpInfo.Reference = sensor;
                            }
                            else
                            {
                                cpInfo.Reference = null;
                            }
                        }
                        else
                        {
                            LabDevice thermometer = cpInfo.AvailableThermometerList.FirstOrDefault(t => t.DeviceID == sdv.DefaultReferenceTemperatureSensorID);
                            if (thermometer != null)
                            {
                                cpInfo.Reference = thermometer;
                            }
                            else
                            {
                                cpInfo.Reference = null;
                            }
                        }

                    }
                    // The electric reference comes first from ERefereceCacheList and otherwise
                    // from storage, and is added to the cache when found. If it is found nowhere,
                    // EReference keeps its previous value.
                    if (sdv.EnableCustomTemperatureElectricReference && !string.IsNullOrEmpty(sdv.TemperatureElectricReferenceID))
                    {
                        LabDevice eReference = ERefereceCacheList.FirstOrDefault(t => t.DeviceID == sdv.TemperatureElectricReferenceID);
                        if (eReference == null)
                        {
                            eReference = DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(sdv.TemperatureElectricReferenceID);
                            if (eReference != null)
                            {
                                ERefereceCacheList.Add(eReference);
                                cpInfo.EReference = eReference;
                            }
                        }
                        else
                        {
                            cpInfo.EReference = eReference;
                        }
                    }

                    // Each measurement standard ID is resolved one at a time and IDs that do not
                    // resolve are dropped. When the view lists none, MeasurementStandardList is
                    // left unchanged.
                    if (sdv.UsingMeasurementStandardInfos.Count > 0)
                    {
                        List<MeasurementStandardInfo> refs = new List<MeasurementStandardInfo>();
                        foreach (var id in sdv.UsingMeasurementStandardInfos)
                        {
                            MeasurementStandardInfo mseInfo = DataAccess.DataClass.MeasurementStandarDAO.GetMeasurementStandarInfoByID(id);
                            if (mseInfo != null)
                            {
                                refs.Add(mseInfo);
                            }
                        }
                        cpInfo.MeasurementStandardList = refs;
                    }                  
                }
                else
                {
                    // Features other than RTD or a standalone thermometer have no lab-device
                    // reference.
                    cpInfo.Reference = null;
                }
            }
            else
            {
                // Without a solution only the feature is reset; Reference is not cleared here.
                cpInfo.ReferenceFeature = TemperatureReferenceFeature.None;
            }
        }

        private void SetMeasurementStandardByTestSolution(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            // Unlike SetDefaultReferenceByTestSolution, this runs for every reference feature, so
            // standards are loaded for external-source and other solutions too.
            if (cpInfo.SelectedTestSolution != null)
            {
                SubscribedTestSolutionDataView sdv = DataAccess.Config.SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, cpInfo.SelectedTestSolution.ID);
                if (sdv == null) return;
                sdv.LoadReferenceConfig();
                if (sdv.UsingMeasurementStandardInfos.Count > 0)
                {
                    List<MeasurementStandardInfo> refs = new List<MeasurementStandardInfo>();
                    foreach (var id in sdv.UsingMeasurementStandardInfos)
                    {
                        MeasurementStandardInfo mseInfo = DataAccess.DataClass.MeasurementStandarDAO.GetMeasurementStandarInfoByID(id);
                        if (mseInfo != null)
                        {
                            refs.Add(mseInfo);
                        }
                    }
                    cpInfo.MeasurementStandardList = refs;
                }  
            }
        }

        /// <summary>
        /// The candidate lists are not rebuilt here. The default reference is chosen from the lists
        /// already built for the point, and that call also recomputes the feature before standards
        /// and other devices are updated.
        /// </summary>
        private void OnSetPointTestSolutionChanged(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            SetDefaultReferenceByTestSolution(currCalPoint);
            SetMeasurementStandardByTestSolution(currCalPoint);
            SetOtherDeviceByTestSolution(currCalPoint);
        }

    }
}
