/*
 * Provides a bindable command that lets the user pick calibration standards for a calibration
 * record. It opens the standard-management dialog seeded with the record's current device list; on
 * confirmation it replaces that list with the devices marked as selected, then refreshes each
 * device's certificate number and due date from its most recent lab calibration record. Exceptions
 * raised anywhere in this flow are passed to ExceptionHelper instead of propagating to the caller.
 */
using System;
using System.Diagnostics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    public class ManageStandardCommandTM : SimpleViewModel
    {
        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        string parentViewKey = string.Empty;

        /// <summary>
        /// 管理标准器命令
        /// </summary>
        IDelegateCommand _ManageStandardCommand;
        public IDelegateCommand ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        public ManageStandardCommandTM(IUIVisualizer iUIVisualizer,CalibrationRecord calRe,string parentView)
        {
            ManageStandardCommand = new DelegateCommand(ManageStandard);
            uiVisualizer = iUIVisualizer;
            calRecord = calRe;
            parentViewKey = parentView;
        }

        public void ManageStandard()
        {
            try
            {
                // The dialog receives the record's current device list, so it can start from the
                // devices already chosen.
                ManageStandardViewModel vm = new ManageStandardViewModel(calRecord.CalibrationInfo.CalibrationDeviceList);
                var x = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageStandardView", vm,parentViewKey);
                if (x.HasValue && x.Value)
                {

                    // The list is emptied and rebuilt from the dialog's selection, so devices the
                    // user deselected drop out and selected ones are appended in dialog order.
                    calRecord.CalibrationInfo.CalibrationDeviceList.Clear();
                    for (int i = 0; i < vm.LabDeviceList.Count; i++)
                    {

                        if (vm.LabDeviceList[i].IsSelect)
                        {
                            calRecord.CalibrationInfo.CalibrationDeviceList.Add(vm.LabDeviceList[i]);
                        }
                    }
                    // Second pass: for each chosen device, the latest lab calibration record for
                    // its DeviceID supplies the certificate number and, when present, the due
                    // date.
                    for (int i = 0; i < calRecord.CalibrationInfo.CalibrationDeviceList.Count; i++)
                    {
                        LabDeviceCalibrationRecord ldcr = LabDeviceCalibrationRecordDAO.GetLastCalibrationRecordByLabDeviceID(calRecord.CalibrationInfo.CalibrationDeviceList[i].DeviceID);
                        // With no prior record the device keeps the number and due date it already
                        // carried; with a record but no due date only the certificate number is
                        // updated.
                        if (ldcr != null)
                        {
                            calRecord.CalibrationInfo.CalibrationDeviceList[i].CalibrationNo = ldcr.CertNo;
                            if (ldcr.DueDate.HasValue)
                            {
                                calRecord.CalibrationInfo.CalibrationDeviceList[i].CalibrationDue = ldcr.DueDate.Value;

                            }
                        }
                    }
                    Debug.WriteLine("ManageStandard");
                }
            }
            catch (Exception e)
            {
                // If an exception occurs after the list was cleared, the list keeps only the
                // devices added up to that point.
                ExceptionHelper.HandleException(e);
            }

        }
    }
}
