/*
 * Backs the dialog that creates or edits a single measurement standard record, including the set
 * of UUT types it applies to. One constructor starts from the most recent stored record marked as
 * new, and the other edits a given record in place. ReadAppropriateTypesInfo checks type entries
 * in the classification list from either the passed UUT type or the record's stored string. On OK,
 * IsValidData writes the checked types back as a pipe-delimited string before the record is saved,
 * and the dialog then closes with true.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class NewMeasurementStandardViewModel : ViewModel
    {
        private MeasurementStandardInfo _MStandarInfo;
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public string Title { get; set; }

        public MeasurementStandardInfo MStandarInfo
        {
            get { return _MStandarInfo; }
            set
            {
                SetPropertyValue(ref _MStandarInfo, value, () => MStandarInfo);
            }
        }

        /// <summary>
        /// When false, OK validates and closes without writing to the database, leaving the caller
        /// to store the record.
        /// </summary>
        public bool SaveChangedToDB { get { return _SaveChangedToDB; } set { _SaveChangedToDB = value; } }
        private bool _SaveChangedToDB = true;

        public NewMeasurementStandardViewModel(string uutTypeID)
        {
            Init();
            // Field values are prefilled from the last stored record, or from an empty record if
            // there is none, and the record is flagged as new.
            MStandarInfo = MeasurementStandarDAO.GetLastData();
            if (MStandarInfo == null)
                MStandarInfo = new MeasurementStandardInfo();
            MStandarInfo.IsNew = true;

            // Must be set before ReadAppropriateTypesInfo, which checks this type first.
            UUTTypeID = uutTypeID;
            ReadAppropriateTypesInfo();
        }

        public NewMeasurementStandardViewModel(MeasurementStandardInfo mStandarInfo)
        {
            Init();

            MStandarInfo = mStandarInfo;
            ReadAppropriateTypesInfo();
        }

        /// <summary>
        /// Classifications must be loaded before ReadAppropriateTypesInfo, because every branch
        /// looks them up.
        /// </summary>
        private void Init()
        {
            UUTClassifications = UUTTypeHelper.LoadUUTClassifications();
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
        }

        /// <summary>
        /// 格式设置为:|ID1|ID2|
        /// </summary>
        /// <returns></returns>
        private bool WriteAppropriateTypesInfo()
        {
            // Needs a selected classification, and the class ID is written even when the method
            // then returns false.
            MStandarInfo.UUTClassID = ApplicableUUTClassification.ClassID.ToString();
            // Checked types 3 and 7 give "3|7", which is wrapped below as "|3|7|"; no checked type
            // gives an empty string and a false result.
            MStandarInfo.UUTTypeID = string.Join<int>("|", ApplicableUUTTypesList.Where(t => t.IsChecked).Select(t => t.UUTTypeID).ToList());
            if (string.IsNullOrEmpty(MStandarInfo.UUTTypeID))
                return false;
            else
            {
                MStandarInfo.UUTTypeID = string.Format("|{0}|", MStandarInfo.UUTTypeID);
                return true;
            }
        }

        private void ReadAppropriateTypesInfo()
        {
            // Setting the classification clears every check in its type list through the setter,
            // so the types must be checked after it in each branch.
            if (!string.IsNullOrEmpty(UUTTypeID))
            {
                var uutType = UUTTypeHelper.GetUUTType(int.Parse(UUTTypeID));
                ApplicableUUTClassification = UUTClassifications.Where(t => t.ClassID == uutType.ClassID).FirstOrDefault();
                // First throws if the type is not in its classification's list.
                ApplicableUUTTypesList.Where(t => t.UUTTypeID == uutType.UUTTypeID).First().IsChecked = true;

            }
            else if (MStandarInfo != null && MStandarInfo.UUTClassID != null)
            {
                ApplicableUUTClassification = UUTClassifications.Where(t => t.ClassID == int.Parse(MStandarInfo.UUTClassID)).FirstOrDefault();
                // For a stored "|3|7|", trimming and splitting gives "3" and "7", and each type
                // found in the current list is checked; IDs missing from it are skipped.
                MStandarInfo.UUTTypeID.Trim(new char[] { '|' }).Split(new char[] { '|' }).ToList().
                    ForEach(uutTypeID =>
                    {
                        var type = ApplicableUUTTypesList.Where(t => t.UUTTypeID == int.Parse(uutTypeID)).FirstOrDefault();
                        if (type != null)
                        {
                            type.IsChecked = true;
                        }
                    });
            }
            else
            {
                // With neither a UUT type nor a stored class, the first classification and its
                // first type are preselected.
                ApplicableUUTClassification = UUTClassifications.FirstOrDefault();
                if (ApplicableUUTTypesList.FirstOrDefault() != null)
                    ApplicableUUTTypesList.FirstOrDefault().IsChecked = true;
            }
        }

        private bool IsValidData()
        {
            bool isValid = true;

            // Short-circuit order means the type string is written only when all five text fields
            // are non-empty; an empty field returns false before the record's type fields change.
            if (string.IsNullOrEmpty(MStandarInfo.CertNo)
                || string.IsNullOrEmpty(MStandarInfo.SN)
                || string.IsNullOrEmpty(MStandarInfo.Accuracy)
                || string.IsNullOrEmpty(MStandarInfo.Name)
                || string.IsNullOrEmpty(MStandarInfo.Range)
                || !WriteAppropriateTypesInfo())
            {
                isValid = false;
            }
            return isValid;
        }

        private void OK()
        {
            if (!IsValidData())
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER");
                return;
            }

            // A failed update shows a message, but the dialog still closes with true below.
            if (SaveChangedToDB)
            {
                if (!MeasurementStandarDAO.Update(MStandarInfo))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULESETTINGS_MEASUREMENT_STANDARD_ADDORUPDATEERROR");
                }
            }
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        #region 可选UUTType

        /// <summary>
        /// UUT类型
        /// </summary>
        public string UUTTypeID { get; set; }

        private List<UUTClassification> _UUTClassifications;
        public List<UUTClassification> UUTClassifications
        {
            get { return _UUTClassifications; }
            set
            {
                SetPropertyValue(ref _UUTClassifications, value, () => UUTClassifications);
            }
        }

        private UUTClassification _ApplicableUUTClassification;
        public UUTClassification ApplicableUUTClassification
        {
            get { return _ApplicableUUTClassification; }
            set
            {
                // Changing the classification swaps in its own type list and unchecks every entry,
                // which changes the IsChecked state of the shared type objects.
                if (SetPropertyValue(ref _ApplicableUUTClassification, value, () => ApplicableUUTClassification))
                {
                    ApplicableUUTTypesList = value.UUTTypeList;
                    ApplicableUUTTypesList.ToList().ForEach(t => t.IsChecked = false);
                }
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<UUTType> _ApplicableUUTTypeLIst;
        public System.Collections.ObjectModel.ObservableCollection<UUTType> ApplicableUUTTypesList
        {
            get { return _ApplicableUUTTypeLIst; }
            set
            {
                SetPropertyValue(ref _ApplicableUUTTypeLIst, value, () => ApplicableUUTTypesList);
            }
        }

        private string _ApplicableUUTTypeString;
        public string ApplicableUUTTypeString
        {
            get { return _ApplicableUUTTypeString; }
            set
            {
                SetPropertyValue(ref _ApplicableUUTTypeString, value, () => ApplicableUUTTypeString);
            }
        }
        #endregion
    }
}
