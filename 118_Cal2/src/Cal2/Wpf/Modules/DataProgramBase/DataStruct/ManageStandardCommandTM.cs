/*
 * Lets the user choose the standard devices used for a calibration record, then rewrites the
 * record's device list from the selection. After a confirmed choice it refreshes each device's
 * certificate number and due date from that device's latest lab calibration record, and sets the
 * test data's reference accuracy from the first listed device. Visualizer, record and parent view
 * key come from the constructor and are shared by every command run.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Linq;
using Cal2.DataAccess.Config;
using ManageStandardViewModel = Cal2.Wpf.Modules.DataCenter.Controls.ManageStandardViewModel;

namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    public class ManageStandardCommandTM : ViewModel
    {
        IDelegateCommand _ManageStandardCommand;
        public IDelegateCommand ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageStandardCommand, value, () => this.ManageStandardCommand);
            }
        }

        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        string parentViewKey = string.Empty;
        public ManageStandardCommandTM(IUIVisualizer iUIVisualizer, CalibrationRecord calRe, string parentView)
        {
            this.ManageStandardCommand = new DelegateCommand(this.ManageStandard);
            this.uiVisualizer = iUIVisualizer;
            this.calRecord = calRe;
            this.parentViewKey = parentView;
        }

        //管理考核设备
        public void ManageStandard()
        {
            try
            {
                // The dialog starts from the record's current device list so existing choices are
                // shown.
                var vm = new ManageStandardViewModel(calRecord.CalibrationInfo.CalibrationDeviceList);
                var isOK = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageStandardView", vm, parentViewKey,this.MyViewWindow);


                if (isOK.HasValue && isOK.Value)
                {
                    // The list is cleared before refilling, so it ends up holding exactly the
                    // devices marked IsSelect, in the dialog's order.
                    calRecord.CalibrationInfo.CalibrationDeviceList.Clear();

                    for (int i = 0; i < vm.LabDeviceList.Count; i++)
                    {
                        if (vm.LabDeviceList[i].IsSelect)
                        {
                            calRecord.CalibrationInfo.CalibrationDeviceList.Add(vm.LabDeviceList[i]);
                        }
                    }


                    // Each selected device takes the certificate number from its latest
                    // calibration record; the due date is overwritten only when that record has
                    // one. Devices with no calibration record keep their current values.
                    for (int i = 0; i < calRecord.CalibrationInfo.CalibrationDeviceList.Count; i++)
                    {
                        LabDeviceCalibrationRecord deviceCalibrationRecord = LabDeviceCalibrationRecordDAO.GetLastCalibrationRecordByLabDeviceID(calRecord.CalibrationInfo.CalibrationDeviceList[i].DeviceID);
                        if (deviceCalibrationRecord != null)
                        {
                            calRecord.CalibrationInfo.CalibrationDeviceList[i].CalibrationNo = deviceCalibrationRecord.CertNo;
                            if (deviceCalibrationRecord.DueDate.HasValue)
                            {
                                calRecord.CalibrationInfo.CalibrationDeviceList[i].CalibrationDue = deviceCalibrationRecord.DueDate.Value;
                            }
                        }
                    }

                    // Reference accuracy comes from the first device in the list, so the selection
                    // order decides it; with no devices selected it becomes null.
                    ReferenceAccuracy pressureReferenceAccuracy = null;
                    var pressureReferenceStandarDevice = calRecord.CalibrationInfo.CalibrationDeviceList.FirstOrDefault();
                    if (pressureReferenceStandarDevice != null)
                    {
                        //压力专用压力参考准确度
                        pressureReferenceAccuracy = pressureReferenceStandarDevice.PressureGauge_AccuracyObject;
                    }
                    // Skipped when the record has no test data yet.
                    if (calRecord.TestData != null) calRecord.TestData.ReferenceAccuracy = pressureReferenceAccuracy;
                }
            }
            catch (Exception ex)
            {
                // Errors anywhere in the dialog or the refresh are passed to ExceptionHelper
                // instead of propagating to the command caller.
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
