/*
 * Migrates instrument (UUT), calibration-record and certificate data for a list of UUT type IDs,
 * limited to an inclusive date range, and reports its progress through bindable properties.
 * Migrate loops over the type IDs and, for each one, runs up to three passes chosen by flags:
 * instruments, then calibration data, then certificates. Each pass sets CurrentItem to a localized
 * heading, resets the child counters and calls SetProgressInfo once before its items and once
 * after each item. Failed items are gathered in per-kind error lists, and the method returns true
 * only when all three lists stay empty.
 */
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using ProcessDataMigration.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// Holds the progress state that a view model watches while Migrate runs; the CurrntChild*
    /// properties describe the position inside the current pass.
    /// </summary>
    public class ProcessDataSyncTool : SimpleViewModel
    {
        /// <summary>
        /// Holds the type IDs handed to the most recent Migrate call; the main loop iterates this
        /// property rather than the parameter.
        /// </summary>
        List<int> MigrationUUTTypeIDs { get; set; }

        string _CurrentItem;
        public string CurrentItem
        {
            get { return _CurrentItem; }
            set
            {
                // SetPropertyValue returns true only when the value actually changed, so the child
                // text is cleared only when a new heading is set, not when the same heading is
                // assigned again.
                if (SetPropertyValue<string>(ref _CurrentItem, value, "CurrentItem"))
                    CurrntChildItemName = "";
            }
        }

        string _currentChildItemName;
        public string CurrntChildItemName
        {
            get { return _currentChildItemName; }
            set
            {
                SetPropertyValue<string>(ref _currentChildItemName, value, "CurrntChildItemName");
            }
        }

        int _currentChildItemCount;
        public int CurrntChildItemCount
        {
            get { return _currentChildItemCount; }
            set
            {
                SetPropertyValue(ref _currentChildItemCount, value, "CurrntChildItemCount");
            }
        }

        int _currentChildItemNum;
        public int CurrntChildItemNum
        {
            get { return _currentChildItemNum; }
            set
            {
                SetPropertyValue(ref _currentChildItemNum, value, "CurrntChildItemNum");
            }
        }

        #region Publics
        public ProcessDataSyncTool()
        {

        }

        /// <summary>
        /// Takes no action with its arguments and always returns true.
        /// </summary>
        public bool Archive(bool isArchiveBusinessData, List<int> uutTypeIDs)
        {
            return true;
        }


        /// <summary>
        /// Migrate the data of the given UUT types within the date range
        ///  Including the Instruments, calibration records and certificates
        /// </summary>
        /// <returns></returns>
        public bool Migrate(bool IsMigratingDUTs, bool IsMigratingCalibrate, bool IsMigratingCertificate, List<int> uutTypeIDs, DateTime startDate, DateTime endDate)
        {
            // Starts as true and is overwritten from the error lists, so an empty type list, or
            // passes that find no items, yields true.
            bool result = true;

            try
            {
                // Stored before the loop because the loop reads the property, not the parameter.
                MigrationUUTTypeIDs = uutTypeIDs;

                #region Migrate calibration records
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_BASICDATA");
                List<Cal2.DomainModel.TestConfiguration.CalibrationData> errorCalibrationDatas = new List<Cal2.DomainModel.TestConfiguration.CalibrationData>();
                List<Cal2.DomainModel.Calibration.Certificate> errorCerts = new List<Cal2.DomainModel.Calibration.Certificate>();
                List<Cal2.DomainModel.UUT> errorUUTs = new List<Cal2.DomainModel.UUT>();

                string currentTaskTitle = string.Empty;
                foreach (var migrationUUTTypeID in MigrationUUTTypeIDs)
                {
                    #region Print the current task description progress

                    // Looked up once per type ID and reused as the prefix of every progress line
                    // for that type in all three passes.
                    currentTaskTitle = RecordDataConversionAssistant.GetCurrentTaskTitle(migrationUUTTypeID);

                    #endregion

                    #region Migrating UUT

                    if (IsMigratingDUTs)
                    {
                        CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");

                        // Both date bounds are inclusive, so an item created exactly at startDate
                        // or endDate is included.
                        var uuts = UUTDataConversionAssistant.GetUUTs.Where(t => t.UUTTypeID == migrationUUTTypeID &&
                                                                                 t.CreateDate >= startDate && t.CreateDate <= endDate).ToList();
                        CurrntChildItemCount = uuts.Count;
                        CurrntChildItemNum = 0;
                        // The post-increment passes the value before it is raised, so this first
                        // call shows 0 of the count. With 3 items, the following calls show 1/3,
                        // 2/3 and 3/3, and an empty list shows only 0/0.
                        SetProgressInfo(currentTaskTitle, CurrntChildItemNum++, CurrntChildItemCount);
                        foreach (var uut in uuts)
                        {
                            // A failed conversion is recorded and the loop moves on, so one bad
                            // instrument does not stop the rest of the pass.
                            if (!UUTDataConversionAssistant.DataConverter(uut))
                            { 
                                errorUUTs.Add(uut);
                            }
                            
                            SetProgressInfo(currentTaskTitle, CurrntChildItemNum++, CurrntChildItemCount);
                        }
                    }

                    #endregion

                    #region Migrating CalibrationData

                    if (IsMigratingCalibrate)
                    {
                        CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TOOLTIP_OPENTESTDATA");

                        var calibrationDatas = RecordDataConversionAssistant.GetCalibrationDatas.Where(t => t.UUTTypeID == migrationUUTTypeID &&
                                                                                                            t.CreateDate >= startDate && t.CreateDate <= endDate).ToList();
                        CurrntChildItemCount = calibrationDatas.Count;
                        CurrntChildItemNum = 0;
                        SetProgressInfo(currentTaskTitle, CurrntChildItemNum++, CurrntChildItemCount);

                        foreach (var calData in calibrationDatas)
                        {
                            // Each stored calibration data row is first turned into a record
                            // object, and that record is what the converter receives; on failure
                            // the original row is kept in the error list.
                            var singleRecord = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calData);

                            if (!RecordDataConversionAssistant.DataConverter(singleRecord, true))
                            {
                                errorCalibrationDatas.Add(calData);
                            }

                            SetProgressInfo(currentTaskTitle, CurrntChildItemNum++, CurrntChildItemCount);
                        }
                    }

                    #endregion

                    #region Migrating Certificates

                    if (IsMigratingCertificate)
                    {
                        CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTWINZARD_CERT");

                        // Certificates are matched by the type ID reached through their
                        // calibration record and filtered on BuildDate rather than CreateDate;
                        // both date bounds are inclusive.
                        var Certificates = CertDataConversionAssistant.GetCertificateDatas.Where(t => t.CalRecord.UUTInfo.UUTType.UUTTypeID == migrationUUTTypeID &&
                                                                                                        t.BuildDate >= startDate && t.BuildDate <= endDate).ToList();
                        CurrntChildItemCount = Certificates.Count;
                        CurrntChildItemNum = 0;
                        SetProgressInfo(currentTaskTitle, CurrntChildItemNum++, CurrntChildItemCount);

                        foreach (var cert in Certificates)
                        {
                            // The certificate's calibration record is converted first, with false
                            // as the second argument instead of the true used in the calibration
                            // pass, and the certificate is rebuilt only if that conversion
                            // succeeds.
                            if (RecordDataConversionAssistant.DataConverter(cert.CalRecord, false))
                            {
                                // A certificate goes into errorCerts only when BuildCertificate
                                // returns false.
                                if (!Cal2.DataAccess.DataClass.CertificateDAO.BuildCertificate(cert))
                                {
                                    errorCerts.Add(cert);
                                }              
                            }

                            SetProgressInfo(currentTaskTitle, CurrntChildItemNum++, CurrntChildItemCount);
                        }
                    }

                    #endregion
                }
                #endregion

                // Migration succeeds only if no instrument, calibration record or certificate
                // landed in an error list.
                result = errorUUTs.Count == 0 && errorCalibrationDatas.Count == 0 && errorCerts.Count == 0;
                return result;
            }
            catch (Exception exc)
            {
                // Any exception ends the whole migration at that point, so items later in the loop
                // are not processed, and the call returns false.
                ExceptionHelper.HandleException(exc);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Formats the child text as a leading space, then the title, then "(index/count)", for
        /// example " X(2/5)".
        /// </summary>
        private void SetProgressInfo(string resxSubItemName, int index, int count)
        {
            CurrntChildItemName = string.Format(" {0}({1}/{2})", resxSubItemName, index, count);
            // Raises a change for CurrentItem even when the heading string has not changed, so
            // anything watching CurrentItem is told about every progress step.
            RaisePropertyChanged("CurrentItem");
        }
    }
}
