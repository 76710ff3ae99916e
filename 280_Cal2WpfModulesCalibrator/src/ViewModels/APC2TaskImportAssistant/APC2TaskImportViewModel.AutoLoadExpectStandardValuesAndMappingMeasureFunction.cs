/*
 * Overrides the base import step. It asks the device for its folder list, and if that list comes
 * back non-empty it marks every result's feature point as a CAL calibration point. Otherwise the
 * results are returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices;
using Cal2.Wpf.CommonResx.Treeview;
using System.Windows;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        protected override List<TestPointResult> AutoLoadExpectStandardValuesAndMappingMeasureFunction(List<TestPointResult> results)
        {
            // A null or empty list is returned as it is, before any device call is made.
            if (results == null || results.Count < 1) return results;
            List<DITGroup> ditGroups = new List<DITGroup>();
            int count = this.FoldersCount;
            string folderId = string.Empty;
            // Reads from offset 0, up to FoldersCount folders, with an empty folder ID. The groups
            // returned are only checked for being non-empty below.
            iResponse<List<DITGroup>> getFolderList = APC2.GetFolderList(0, count, folderId);
            if (getFolderList.IsCorrect)
            {
                ditGroups = getFolderList.Result;
            }
            if (getFolderList.IsCorrect && ditGroups != null && ditGroups.Count > 0 && results != null && results.Count > 0)
            {
                foreach (TestPointResult item in results)
                {
                    item.FeaturePoint.CalibrationType = CalibrationPointType.CAL;
                }
            }

            return results;
        }
    }
}
