/*
 * Turns a scanned task's raw calibration info into display text and a list of candidate UUT types.
 * It also reads a task's calibration data from the device, and keeps the import view model's
 * selection flags in step. GetUUTOtherInfo decodes the packed input and output app numbers through
 * GetInputAppNumber and GetOutputAppNumber, then builds range, error and transfer-function strings
 * from them. GetTaskCalData skips tasks whose IsHaveReadTask is already set, and closes the device
 * after each read. SelectTypeChanged, SelectedTaskName and TaskSelectionMethod share
 * SelectedTaskType, SelectedTask and the ScanedTaskList collections. TaskSelectionMethod derives
 * IsEnableImport from IsReadingData and whether any task is selected.
 */
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;
using System.Media;


using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Writes the display properties of myTask from its TaskCalInfo and fills its
        /// ImportUUTTypeList. Properties are only assigned on some paths, so any path that skips
        /// one leaves that property with its earlier value.
        /// </summary>
        private void GetUUTOtherInfo(Task22X myTask)
        {
            // These must be set first, because the P900 check below compares the decoded
            // myTask.UUTOutputAppNumber and not the packed value.
            myTask.UUTInputAppNumber = GetInputAppNumber(myTask.TaskCalInfo.UUTInputAppNumber);
            myTask.UUTOutputAppNumber = GetOutputAppNumber(myTask.TaskCalInfo.UUTOutputAppNumber);

            // InputRange is always built. For example, min 0, max 100 and unit kPa give
            // "(0~100)kPa".
            myTask.InputRange = string.Format("({0}~{1}){2}", myTask.TaskCalInfo.UUTInputMin,
                                                              myTask.TaskCalInfo.UUTInputMax,
                                                              myTask.TaskCalInfo.UUTInputUnit);
            if (myTask.TaskCalInfo.UUTAsCalCategory == ADT22XAsCalCategory.ADT22XAsCalCategory_Output)
            {
                // A P900 whose output app is neither mA nor V shows the HART process value in
                // place of a numeric output range.
                if (myTask.TaskCalInfo.UUTType == InstrumentType.UUT38XX_InstrumentType_P900 &&
                  myTask.UUTOutputAppNumber != AppMEANumber.mA &&
                  myTask.UUTOutputAppNumber != AppMEANumber.V)
                {
                    myTask.OutputRange = string.Format("HART  {0}", myTask.TaskCalInfo.TaskSpecialOption.HartProcessValue);

                }
                else
                {
                    myTask.OutputRange = string.Format("({0}~{1}){2}", myTask.TaskCalInfo.UUTOutputMin,
                                                                       myTask.TaskCalInfo.UUTOutputMax,
                                                                       myTask.TaskCalInfo.UUTOutputUnit);
                }

            }

            // The choice is made on the int-cast percentage; if UUTFSPercent is fractional, the
            // cast truncates toward zero, so 100.4 still takes this branch.
            if ((int)myTask.TaskCalInfo.UUTFSPercent == 100)
            {
                // At 100 the whole span is graded against full scale; UUTFSError 0.1 gives
                // "0.1%FS".
                myTask.TaskError = string.Format("{0}%FS", myTask.TaskCalInfo.UUTFSError);
            }
            else if ((int)myTask.TaskCalInfo.UUTFSPercent == 0)
            {
                // At 0 the error is shown as an absolute value in the input unit, for example "0.5
                // kPa".
                myTask.TaskError = string.Format("{0} {1}", myTask.TaskCalInfo.UUTFSError, myTask.TaskCalInfo.UUTInputUnit);

                // For the T3000 the absolute text just written is replaced by a reading-based
                // error.
                if (myTask.TaskCalInfo.UUTType == InstrumentType.UUT38XX_InstrumentType_T3000)
                {
                    myTask.TaskError = string.Format("{0} %RD", myTask.TaskCalInfo.UUTRDError);
                }
            }
            else
            {
                // Split spec: full-scale error below the percentage and reading error above it.
                // FSError 0.05, FSPercent 30 and RDError 0.1 give "0.05%FS(0-30)%
                // 0.1%RD(30-100)%".
                myTask.TaskError = string.Format("{0}%FS(0-{1})%  {2}%RD({3}-100)%", myTask.TaskCalInfo.UUTFSError,
                                                                     myTask.TaskCalInfo.UUTFSPercent,
                                                                     myTask.TaskCalInfo.UUTRDError,
                                                                     myTask.TaskCalInfo.UUTFSPercent);
            }

            // The transfer function is only set for output-category tasks; other categories keep
            // TransferFunc as it was.
            if (myTask.TaskCalInfo.UUTAsCalCategory == ADT22XAsCalCategory.ADT22XAsCalCategory_Output)
            {
                switch (myTask.TaskCalInfo.UUTTransferFunc)
                {
                    case TransferFunction.Linear:
                        // Labels come from LanguageHelper, so they follow the current UI language;
                        // any other function value shows dashes.
                        myTask.TransferFunc = LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_LINEAR");
                        break;

                    case TransferFunction.SquareRoot:
                        myTask.TransferFunc = LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_SQUAREROOT");
                        break;

                    default:
                        myTask.TransferFunc = "-----";
                        break;
                }
            }

            // Each type code maps to fixed UUTTypeIDs looked up in P_uutTypeList. IDs not found
            // are skipped, so the list can end up empty and SelectImportUUTType null. Entries are
            // appended without clearing ImportUUTTypeList, so a second call on the same task adds
            // them again.
            switch ((int)myTask.TaskCalInfo.UUTType)
            {
                case 0:
                    {
                        // The add order below, not this lookup order, sets the default selection:
                        // 400010 is chosen when present.
                        UUTType uut400010 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400010);
                        UUTType uut400040 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400040);
                        UUTType uut400050 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400050);
                        UUTType uut400060 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400060);
                        UUTType uut400070 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400070);
                        UUTType uut400080 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400080);
                        UUTType uut300010 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 300010);
                        if (uut400010 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400010);
                        }
                        if (uut400040 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400040);
                        }
                        if (uut400050 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400050);
                        }
                        if (uut400060 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400060);
                        }
                        if (uut400070 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400070);
                        }
                        if (uut400080 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400080);
                        }
                        if (uut300010 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut300010);
                        }

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                // Two candidates; 400020 comes before 300020 and so becomes the default when both
                // exist.
                case 1:
                    {
                        UUTType uut400020 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400020);
                        UUTType uut300020 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 300020);

                        if (uut400020 != null) myTask.ImportUUTTypeList.Add(uut400020);
                        if (uut300020 != null) myTask.ImportUUTTypeList.Add(uut300020);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 2:
                    {
                        UUTType uut300030 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 300030);
                        UUTType uut400030 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400030);

                        // 400030 is added before 300030 although it is looked up second, so it is
                        // preferred as the default.
                        if (uut400030 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400030);
                        }
                        if (uut300030 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut300030);
                        }

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                // Same candidate set and order as code 0, except the last entry is 310010 instead
                // of 300010.
                case 16:
                    {
                        UUTType uut400010 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400010);
                        UUTType uut400040 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400040);
                        UUTType uut400050 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400050);
                        UUTType uut400060 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400060);
                        UUTType uut400070 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400070);
                        UUTType uut400080 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400080);
                        UUTType uut310010 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 310010);

                        if (uut400010 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400010);
                        }
                        if (uut400040 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400040);
                        }
                        if (uut400050 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400050);
                        }
                        if (uut400060 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400060);
                        }
                        if (uut400070 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400070);
                        }
                        if (uut400080 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400080);
                        }
                        if (uut310010 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut310010);
                        }

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                // Mirrors code 1 with 310020 in place of 300020.
                case 17:
                    {
                        UUTType uut400020 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400020);
                        UUTType uut310020 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 310020);

                        if (uut400020 != null) myTask.ImportUUTTypeList.Add(uut400020);
                        if (uut310020 != null) myTask.ImportUUTTypeList.Add(uut310020);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 18:
                    {
                        UUTType uut310030 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 310030);
                        UUTType uut400030 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 400030);

                        // As in code 2, 400030 is added ahead of the 310030 entry.
                        if (uut400030 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut400030);
                        }
                        if (uut310030 != null)
                        {
                            myTask.ImportUUTTypeList.Add(uut310030);
                        }

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                // The single-candidate cases select that type, or null when its ID is not in
                // P_uutTypeList.
                case 32:
                    {
                        UUTType uut320010 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 320010);

                        if (uut320010 != null) myTask.ImportUUTTypeList.Add(uut320010);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 33:
                    {
                        UUTType uut320020 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 320020);

                        if (uut320020 != null) myTask.ImportUUTTypeList.Add(uut320020);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 34:
                    {
                        UUTType uut320030 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 320030);

                        if (uut320030 != null) myTask.ImportUUTTypeList.Add(uut320030);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 35:
                    {
                        UUTType uut320040 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 320040);

                        if (uut320040 != null) myTask.ImportUUTTypeList.Add(uut320040);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 48:
                    {
                        UUTType uut330010 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 330010);

                        if (uut330010 != null) myTask.ImportUUTTypeList.Add(uut330010);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 49:
                    {
                        UUTType uut330020 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 330020);

                        if (uut330020 != null) myTask.ImportUUTTypeList.Add(uut330020);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 50:
                    {
                        UUTType uut330030 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 330030);

                        if (uut330030 != null) myTask.ImportUUTTypeList.Add(uut330030);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 51:
                    {
                        UUTType uut330040 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 330040);

                        if (uut330040 != null) myTask.ImportUUTTypeList.Add(uut330040);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                // Two candidates, with 100100 ahead of 100200.
                case 64:
                    {
                        UUTType uut100100 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 100100);
                        UUTType uut100200 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 100200);

                        if (uut100100 != null) myTask.ImportUUTTypeList.Add(uut100100);
                        if (uut100200 != null) myTask.ImportUUTTypeList.Add(uut100200);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList.FirstOrDefault();
                    }
                    break;

                case 65:
                    {
                        UUTType uut100300 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 100300);

                        if (uut100300 != null) myTask.ImportUUTTypeList.Add(uut100300);

                        // FirstOrDefault yields null on an empty list; the null-conditional only
                        // matters if the list itself is null.
                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList?.FirstOrDefault();
                    }
                    break;

                case 66:
                    {
                        UUTType uut1001100 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 1001100);

                        if (uut1001100 != null) myTask.ImportUUTTypeList.Add(uut1001100);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList?.FirstOrDefault();
                    }
                    break;

                case 67:
                    {
                        UUTType uut100400 = P_uutTypeList.FirstOrDefault(t => t.UUTTypeID == 100400);

                        if (uut100400 != null) myTask.ImportUUTTypeList.Add(uut100400);

                        myTask.SelectImportUUTType = myTask.ImportUUTTypeList?.FirstOrDefault();
                    }
                    break;

                // Unlisted type codes leave ImportUUTTypeList and SelectImportUUTType unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// The app number sits in bits 16–23 of the packed value; 0x00030001 masks to 0x00030000
        /// and shifts down to 3.
        /// </summary>
        public AppMEANumber GetOutputAppNumber(int _UUTOutputAppNumber)
        {
            return (AppMEANumber)(((int)_UUTOutputAppNumber & 0x00FF0000) >> 16);
        }

        /// <summary>
        /// Uses the same bit 16–23 decoding as GetOutputAppNumber, but yields the source enum.
        /// </summary>
        public AppSourceNumber GetInputAppNumber(int _UUTInputAppNumber)
        {
            return (AppSourceNumber)(((int)_UUTInputAppNumber & 0x00FF0000) >> 16);
        }

        /// <summary>
        /// Reads and stores the calibration data of one task, at most once per task while
        /// IsHaveReadTask stays true. A null task is ignored.
        /// </summary>
        private void GetTaskCalData(Task22X myTask)
        {
            if (myTask != null && !myTask.IsHaveReadTask)
            {
                // While this is true, TaskSelectionMethod keeps IsEnableImport false.
                IsReadingData = true;
                TaskCPPICalDataStruct aCalData = new TaskCPPICalDataStruct();
                // The device index is zero-based, so IndexInMachineTaskList 3 reads slot 2. Result
                // blocks the calling thread until the read finishes.
                aCalData = DPCdeviceInstance.GetTaskCalData(myTask.IndexInMachineTaskList - 1).Result;
                myTask.TaskCalData = aCalData;
                 // Marking the task read means later calls skip the device for this task.
                 myTask.IsHaveReadTask = true;

                 // The device is closed after every single-task read, so each call opens its own
                 // session on the device side.
                 DPCdeviceInstance.Close();
                IsReadingData = false;
                // IsReadingData is cleared before the status change.
                StatusFlag = StatusType.FinishRead;
            }
        }

        /// <summary>
        /// On a type change outside import mode, the first scanned task of that type becomes
        /// current. An empty list leaves SelectedTask unchanged.
        /// </summary>
        private void SelectTypeChanged()
        {
            if (SelectedTaskType != null)
            {
                if (!IsImportTask)
                {
                    if (SelectedTaskType.ScanedTaskList.Count > 0)
                    {
                        SelectedTask = SelectedTaskType.ScanedTaskList[0];
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the current task's selection and recomputes the type's IsAllSelected. When
        /// IsFirstCheckFlag is set, the call only clears that flag and does not toggle.
        /// </summary>
        private void SelectedTaskName()
        {
            if (SelectedTask != null)
            {
                if (!SelectedTask.IsFirstCheckFlag)
                {
                    SelectedTask.IsSelected = !SelectedTask.IsSelected;

                    // Stops at the first unselected task. The return skips clearing
                    // IsFirstCheckFlag, which is already false on this path. An empty list ends
                    // with IsAllSelected true.
                    foreach (Task22X item in SelectedTaskType.ScanedTaskList)
                    {
                        if (!item.IsSelected)
                        {
                            SelectedTaskType.IsAllSelected = false;
                            return;
                        }
                    }

                    SelectedTaskType.IsAllSelected = true;
                }
                SelectedTask.IsFirstCheckFlag = false;
            }
        }

        /// <summary>
        /// Looks across every device type for any selected task and updates IsSelectedTask and
        /// IsEnableImport.
        /// </summary>
        public void TaskSelectionMethod()
        {
            foreach (var aDeviceTaskType in DeviceTypeList)
            {
                foreach (Task22X aTask in aDeviceTaskType.ScanedTaskList)
                {
                    if (aTask.IsSelected)
                    {
                        IsSelectedTask = true;
                        // Import is offered only when something is selected and no device read is
                        // in progress; the scan ends at the first hit.
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        return;
                    }
                }
            }
            // No selected task anywhere, so import is disabled regardless of IsReadingData.
            IsSelectedTask = false;
            IsEnableImport = !IsReadingData && IsSelectedTask;
        }
    }
}
