/*
 * A view model for one data-entry program over a calibration record. It builds a list of cycle
 * numbers from the record's profile and a grouped list of the devices the record uses, taken from
 * each set point's two reference lists and the record's peripheral devices. The
 * reference-selection methods open a browser dialog and ask for confirmation. After that they load
 * the chosen device by ID, store it on the set point, and then run the same chain of refreshes
 * ending in Calculate. EditUUT works on a clone of the device-under-test data and writes it back
 * only after the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows;

using Cal2.Windows.Mvvm;

using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.LabDevices.ViewModels;


using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Selbera.Domain;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Business;

using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so every open data program has its
    /// own lists and record state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1098_2003_ParasiticPotentialDataProgramViewModel")] 
    internal class JJF1098_2003_ParasiticPotentialDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region 属性

        /// <summary>
        /// Set once in the constructor and exposed only through the read-only View override.
        /// </summary>
        private string _View = string.Empty;
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// The type that CalRecord.TestData is cast to below. When the cast fails, the set point
        /// and device lists are built without any test data.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJF1098_2003_ParasiticPotential_TestData); }
        }
       
        /// <summary>
        /// Holds the cycle numbers 1 to Cycles from the parasitic potential item's profile.
        /// InitializeSetPointDatas replaces it, and the setter goes through SetPropertyValue so
        /// bindings see the new collection.
        /// </summary>
        private ObservableCollection<int> _SequenceNumberList;
        public ObservableCollection<int> SequenceNumberList
        {
            get { return _SequenceNumberList; }
            set { SetPropertyValue("SequenceNumberList", ref _SequenceNumberList, value); }
        }
         

        #endregion
       
        public JJF1098_2003_ParasiticPotentialDataProgramViewModel()
        {
            // The view key is the string the framework resolves to this view model's view. The
            // switch-data-model button is turned off for this program.
            _View = "Cal2UI_PressureDataProgram_JJF1098_2003_ParasiticPotentialDataProgramView";
            IsShowSwitchDataModelButton = false;

        }
 
        #region 方法

        public override void InitializeCalibrationRecord(DomainModel.Calibration.CalibrationRecord record)
        {
            // Title is assigned after the base call, so it replaces any Title the base
            // initialization set.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_PARASITICPOTENTIAL");

        }

        public override void CreateByCalibrationRecord( ObservableCollection<DomainModel.Calibration.CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Same order as for a new record, but with the edit title.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_PARASITICPOTENTIAL");
            
        }


        protected override void InitializeSetPointDatas()
        {
            // A new collection on each call. If TestData is not this program's type, the list
            // stays empty.
            SequenceNumberList = new ObservableCollection<int>();
            JJF1098_2003_ParasiticPotential_TestData testData = CalRecord.TestData as JJF1098_2003_ParasiticPotential_TestData;
            if (testData != null)
            {
                // Cycles = 3 gives the list 1, 2, 3. Cycles = 0 or less gives an empty list.
                for (int i = 1; i <= testData.TestItemOfParasiticPotential.CalibrationItemProfile.Cycles; i++)
                {
                    SequenceNumberList.Add(i);
                }
            }
        }

        public override void RefreshCalInfoDeviceList()
        {
            // Returns before touching CalibrationDeviceList, so without a record or calibration
            // info the previous list stays shown.
            if (CalRecord == null || CalRecord.CalibrationInfo == null ) return;
            // The list is rebuilt from scratch, so a device that is no longer referenced anywhere
            // drops out after a reference change.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();

            JJF1098_2003_ParasiticPotential_TestData testData = CalRecord.TestData as JJF1098_2003_ParasiticPotential_TestData;


            #region 查找敏感系数计算中使用的计量器具

            // If there are no set points, only the peripheral devices from the calibration info
            // end up in the list.
            if (testData != null && testData.TestItemOfParasiticPotential != null && testData.TestItemOfParasiticPotential.SetPointDatas != null)
            {
                foreach (ParasiticPotentialSetPointData item in testData.TestItemOfParasiticPotential.SetPointDatas)
                {
                    List<LabDevice> references;
                    List<LabDevice> references2;
                    // The first list fills the temperature-reference group and the second fills
                    // the electrical-reference group.
                    item.GetReferences(out references, out references2);
                    foreach (var device in references)
                    {
                        // Duplicates are detected on DeviceID together with type. A device used as
                        // temperature reference in three set points is listed once, but the same
                        // device can still appear once under each of the three types.
                        if (!(from t in CalibrationDeviceList where t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.T_Reference select t).Any())
                        {
                            CalibrationDeviceInfo info = new CalibrationDeviceInfo();
                            info.Device = device;
                            info.DeviceType = TemperatureCalibrationDeviceType.T_Reference;
                            info.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE");
                            CalibrationDeviceList.Add(info);
                        }
                    }

                    foreach (var device in references2)
                    {
                        if (!(from t in CalibrationDeviceList where t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.E_Reference select t).Any())
                        {
                            CalibrationDeviceInfo info = new CalibrationDeviceInfo();
                            info.Device = device;
                            info.DeviceType = TemperatureCalibrationDeviceType.E_Reference;
                            info.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_REFERENCE");
                            CalibrationDeviceList.Add(info);
                        }
                    }
                }
            }

            #endregion


            #region 查找外围设备

            // Peripheral devices follow the same ID-plus-type rule, with the type OtherDevice.
            if (CalRecord.CalibrationInfo.CalibrationDeviceList != null)
            {

                foreach (var device in CalRecord.CalibrationInfo.CalibrationDeviceList)
                {
                    if (!(from t in CalibrationDeviceList where t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.OtherDevice select t).Any())
                    {
                        CalibrationDeviceInfo info = new CalibrationDeviceInfo();
                        info.Device = device;
                        info.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                        info.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                        CalibrationDeviceList.Add(info);
                    }
                }

            }


            #endregion

            // Groups by the localized DeviceTypeStr, so the group headers are the localized labels
            // set above.
            GroupedCalibrationDeviceList = TestDataBase.CreateGroupedTestDataList(CalibrationDeviceList, "DeviceTypeStr");

        }

        #region 新增设计 [2011-11-15 15:40]

        /// <summary>
        /// 选择温度现场量值溯源的温度标准
        /// </summary>
        public void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Fills the first temperature reference slot of the set point.
            SelectTemperatureReference(spData, false);
        }
        public void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            // Fills the second temperature reference slot.
            SelectTemperatureReference(spData, true);
        }
        private void SelectTemperatureReference(TemperatureFieldTestSetPointDataBase spData,bool isReference2)
        {
            // A null set point, or a set point temperature that parses as empty, ends the method
            // before any dialog opens.
            if (spData == null) return;

            Temperature t = Temperature.Parse(spData.CalibrationPoint.SetPoint, spData.CalibrationPoint.Unit);
            if (t.IsEmpty()) return;
            // The browser is seeded with the set point temperature parsed in its own unit.
            var viewmodel = new TemperatureReferenceBrowserViewModel(t, false, true);
            bool? dr = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", viewmodel, MyViewWindow);
            // A cancelled or closed dialog, where the result is false or null, leaves the set
            // point unchanged.
            if (dr != null && dr.Value == true)
            {
                //显示标准器具变动对话框


                if ((!isReference2 && spData.ReferenceID2 == viewmodel.SelectedLabDevice.DeviceID) || (isReference2 && spData.ReferenceID == viewmodel.SelectedLabDevice.DeviceID))
                {
                    // The two slots must hold different devices. Picking for slot 1 the device
                    // already in slot 2, or the reverse, shows a notice and returns with nothing
                    // changed.
                    ACalMessageBox.ShowInfo(
                          LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                          LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_REPEAT"));

                    return;
                }

                string strTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string changeMessage = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                // Any answer other than Yes abandons the change after the dialog.
                bool returnValue = ACalMessageBox.ShowQuestion(strTitle, changeMessage) == MessageBoxResult.Yes;
                if (!returnValue) return;

                // The full device is reloaded by ID from the data access layer rather than taken
                // from the browser's selection object.
                LabDevice reference = LabDeviceDAO.GetLabDeviceByDeviceID(viewmodel.SelectedLabDevice.DeviceID);
                if (!isReference2)
                    spData.SetReference_T(reference);
                else
                    spData.SetReference_T2(reference);

                // The refreshes run in this order so that Calculate, which comes last, sees the
                // new reference on the set points, the profile and the device list.
                RefreshSetPointDatasReference(reference);
                RefreshProfileReference(reference);
                RefreshCalInfoDeviceList();
                RefreshTestDataPorfile();

                
                Calculate();


            }
        }


        /// <summary>
        /// 选择温度现场量值溯源的电学标准
        /// </summary>
        public void SelectTemperatureFieldTestElectricityReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Unlike temperature references, this needs no parsed set point temperature. The
            // browser lists only multimeters and parallel collectors, and there is no check
            // against the temperature slots.
            if (spData == null) return;
            var viewmodel = new TemperatureReferenceBrowserViewModel(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SELECT_ELECTRICAL_REFERENCE"), new List<Device.Base.DeviceType>() { Device.Base.DeviceType.Multimeter, Device.Base.DeviceType.ParallelCollecter }, false);
            bool? dr = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", viewmodel, MyViewWindow);
            if (dr != null && dr.Value == true)
            {
                //显示标准器具变动对话框
                string strTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string changeMessage = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                bool returnValue = ACalMessageBox.ShowQuestion(strTitle, changeMessage) == MessageBoxResult.Yes;
                if (!returnValue) return;

                LabDevice reference = LabDeviceDAO.GetLabDeviceByDeviceID(viewmodel.SelectedLabDevice.DeviceID);
                // Only the electrical slot changes. The refresh chain that follows is the same as
                // for temperature references.
                spData.SetReference_E(reference);

                

                RefreshSetPointDatasReference(reference);
                RefreshProfileReference(reference);
                RefreshCalInfoDeviceList();
                RefreshTestDataPorfile();
                
                Calculate();


            }
        }





        #endregion


        /// <summary>
        /// Any exception from the dialogs, the cloning or the recalculation is passed to
        /// ExceptionHelper rather than propagated.
        /// </summary>
        public override void EditUUT(string uutTile)
        {
            try
            {
                var UUTInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                // Only records whose UUT info is lab-device based can be edited here. For any
                // other kind the method returns silently.
                if (UUTInfo == null) return;
                // The dialog edits a clone, so cancelling or answering No leaves the record's
                // device data untouched.
                LabDevice dut = ObjectCloner.Clone(UUTInfo.DUTInfo);
                var m = new NewLabDeviceViewModelV2(dut);
                m.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");
                bool? dr = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", m, MyViewWindow);
                if (dr != null && dr.Value == true)
                {
                    string strTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string changeMessage = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DUT_CHANGE_MSG");
                    bool returnValue = ACalMessageBox.ShowQuestion(strTitle, changeMessage) == MessageBoxResult.Yes;
                    if (!returnValue) return;


                    // The record takes the dialog's NewLabDevice. SetLabDeviceDUTInfo then runs on
                    // it, and after that UUTInfoChange and Calculate propagate the change.
                    UUTInfo.DUTInfo = m.NewLabDevice;
                    UUTInfo.SetLabDeviceDUTInfo();


                    UUTInfoChange(CalRecord);
                    Calculate();


                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
