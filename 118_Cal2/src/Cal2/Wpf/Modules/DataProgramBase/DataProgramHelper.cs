/*
 * Opens calibration data programs: AddCalibrationTestData starts a new record from a UUT
 * configuration, and OpenCalibrationRecord reloads a saved record picked in the data center view.
 * Both resolve the view model registered under the configuration's data program name through
 * IViewModelLocator, load a CalibrationRecord into it, show its view modally through ModuleManager
 * with the imported visualizer, and dispose the view model once the dialog closes.
 * OpenCalibrationRecord chooses how to load and which editing flags to set from the record's UUT
 * classification. Its finally block disposes any view model still held and forces a full garbage
 * collection.
 */
using Cal2.Core.Extensions;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.DataProgramBase
{
    public class DataProgramHelper : ViewModel
    {
        /// <summary>
        /// MEF fills this field when the instance is composed; it is the visualizer handed to every
        /// ShowView call below.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        IUIVisualizer _uiVisualizer = null;

        public DataProgramHelper()
        {

        }

        public bool AddCalibrationTestData(UUTConfiguration SelectedCalProfile)
        {
            // Only the JJG standard follows the global calibration-mode switch; every other
            // standard always runs in calibration mode (true).
            bool isJJGCalMode = SelectedCalProfile.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;

            string dataProgramName = SelectedCalProfile.DataProcessorDefinition.DataProgram; //获取校准执行程序


            // With no data program configured there is nothing to open, so the method reports
            // false.
            if (!string.IsNullOrEmpty(dataProgramName))
            {
                object vm;

                // The data program name is the key under which the view model is registered; if
                // none is found the method returns false without showing anything.
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramName, out vm))
                    return false;

                DataProgramViewModelBase _viewmodel = vm as DataProgramViewModelBase;

                // A fresh record tied to the chosen profile, marked as coming from a data program
                // so later code can tell it apart from other sources.
                CalibrationRecord record = new DomainModel.Calibration.CalibrationRecord();
                record.UUTConfiguration = SelectedCalProfile;               
                record.JJGCalibrationMode = isJJGCalMode;
                record.DataSource = CalRecordDataSource.DataProgram;

                // The record must be loaded into the view model before it is audited and before
                // the view is shown, since the dialog edits this same record.
                _viewmodel.InitializeCalibrationRecord(record);
                CalibrationDataDAO.SmartAuditRecord(record);//审核记录
                var isOK = ModuleManager.Instance.ShowView(_uiVisualizer, _viewmodel.View, _viewmodel);

                // The view model is disposed as soon as the modal dialog returns, because the
                // helper does not reuse it.
                _viewmodel.Dispose();
                _viewmodel = null;
                // A null dialog result counts as false, so only an explicit true confirmation
                // reports success.
                return isOK.HasValue && isOK.Value;
            }
            return false;
        }

        /// <summary>
        /// 根据CalibrationDataView 中的UUTClassID打开校准记录
        /// </summary>
        /// <param name="calibrationDataView"></param>

        public void OpenCalibrationRecord(CalibrationDataView calibrationDataView)
        {
            object vm;
            bool? result = null;
            DataProgramViewModelBase _viewmodel = null;
            // Every early return inside this try still passes through the finally block, so
            // disposal and collection happen on all paths.
            try
            {

                // The profile is reloaded by its ID to find which data program handles this
                // record.
                UUTConfiguration uutConfig = UUTProfileDAO.GetUUTProfile(calibrationDataView.UUTConfigurationID);
                var dataprogramName = uutConfig.DataProcessorDefinition.DataProgram;

                if (!string.IsNullOrEmpty(dataprogramName))
                {
                    if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataprogramName, out vm))
                        return;

                    // The branch is chosen by UUT classification; each branch loads the stored
                    // data, builds a record from it and shows the same view model's view.
                    if (calibrationDataView.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                    {
                        _viewmodel = vm as DataProgramViewModelBase;

                        CalibrationData data = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibrationDataView);

                        CalibrationRecord record = CalibrationDataDAO.CreateCalibrationRecord(data);

                        // When no stored data matches the view, an info box is shown and nothing
                        // is opened.
                        if (data == null)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATADOESNOTEXIST"));
                            return;
                        }
                        //DMM在打开选择记录时，双击进编辑界面禁用项选择，再根据项结果选中测试组
                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                            record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                            _viewmodel.IsEnableEditSelectItem = false;
                        // Saving is turned off after loading, so a record reopened here is shown
                        // with saving disabled.
                        _viewmodel.CreateByCalibrationRecord(record);
                        _viewmodel.CanSavedReacord = false;

                        result = ModuleManager.Instance.ShowView(_uiVisualizer, _viewmodel.View, _viewmodel);


                    }
                    else if (calibrationDataView.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                    {
                        _viewmodel = vm as DataProgramViewModelBase;

                        CalibrationData data = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibrationDataView);

                        // The collection holds exactly the one record built from the stored data,
                        // because CreateByCalibrationRecord takes a collection in this branch.
                        ObservableCollection<CalibrationRecord> records = new ObservableCollection<CalibrationRecord>() { CalibrationDataDAO.CreateCalibrationRecord(data) };

                        if (records != null && records.Count > 0)
                        {
                            //Sensor在打开选择记录时，查找全部数据结果，有禁用项选择，通过结果选中测试组
                            if (records.All(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                            {
                                _viewmodel.IsEnableEditSelectItem = false;
                            }
                            records.ForEach(@record =>
                            {
                                //发现类似于残缺数据,无校准设备和温度控制器信息.......
                                if (@record.CalibrationInfo.CalibrationDeviceList != null && @record.CalibrationInfo.CalibrationDeviceList.Count == 0)
                                {
                                    (@record.TestData as TemperatureTestData).TemperatureControllers?.ForEach(device =>
                                    {
                                        if (!@record.CalibrationInfo.CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID))
                                            @record.CalibrationInfo.CalibrationDeviceList.Add(device);
                                    });
                                    (@record.TestData as TemperatureTestData).TemperatureFields?.ForEach(device =>
                                    {
                                        if (!@record.CalibrationInfo.CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID))
                                            @record.CalibrationInfo.CalibrationDeviceList.Add(device);
                                    });
                                }
                            });
                        }
                        _viewmodel.CreateByCalibrationRecord(records);
                        _viewmodel.CanSavedReacord = false;
                        result = ModuleManager.Instance.ShowView(_uiVisualizer, _viewmodel.View, _viewmodel);

                    }
                    else if (UUTClassificationConstant.IsProcessInstrument((int)calibrationDataView.UUTClassID))
                    {
                        _viewmodel = vm as DataProgramViewModelBase;

                        CalibrationData data = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibrationDataView);

                        CalibrationRecord record = CalibrationDataDAO.CreateCalibrationRecord(data);

                        if (data == null)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATADOESNOTEXIST"));
                            return;
                        }
                        //sensor在打开选择记录时候，单点数据不禁用数据，全部数据禁用项
                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                            record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                            _viewmodel.IsEnableEditSelectItem = true;
                        _viewmodel.CreateByCalibrationRecord(record);
                        _viewmodel.CanSavedReacord = false;

                        result = ModuleManager.Instance.ShowView(_uiVisualizer, _viewmodel.View, _viewmodel);


                    }
                    else if (calibrationDataView.UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                    {
                        _viewmodel = vm as DataProgramViewModelBase;

                        CalibrationData data = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibrationDataView);

                        CalibrationRecord record = CalibrationDataDAO.CreateCalibrationRecord(data);
                        if (data == null)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATADOESNOTEXIST"));
                            return;
                        }
                        // TC在打开选择记录时，单点数据不禁用数据，全部选择调用统一禁用项的处理方式
                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                            record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                            _viewmodel.IsEnableEditSelectItem = false;

                        _viewmodel.CreateByCalibrationRecord(record);
                        _viewmodel.CanSavedReacord = false;

                        result = ModuleManager.Instance.ShowView(_uiVisualizer, _viewmodel.View, _viewmodel);

                    }
                    // Disposing here and nulling the field makes the finally block's Dispose a
                    // no-op for these branches.
                    if (_viewmodel != null)
                    {
                        _viewmodel.Dispose();
                        _viewmodel = null;
                    }


                    else if (calibrationDataView.UUTClassID == UUTClassificationConstant.ELECTRICAL_INSTRUMENTS)
                    {
                        _viewmodel = vm as DataProgramViewModelBase;

                        CalibrationData data = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibrationDataView);
                        CalibrationRecord record = CalibrationDataDAO.CreateCalibrationRecord(data);
                        //DMM在打开选择记录时，双击进编辑界面禁用项选择，再根据项结果选中测试组
                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                            record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                            _viewmodel.IsEnableEditSelectItem = false;

                        _viewmodel.CreateByCalibrationRecord(record);
                        // Only this branch asks the view model to clear its cached images.
                        _viewmodel.IsClearCacheImage = true;
                        _viewmodel.CanSavedReacord = false;

                        result = ModuleManager.Instance.ShowView(_uiVisualizer, _viewmodel.View, _viewmodel);


                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                _viewmodel?.Dispose();
                _viewmodel = null;
                // Collect, wait for finalizers, then collect again so that objects released by
                // those finalizers are reclaimed in the same pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

    }
}
