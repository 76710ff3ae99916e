/*
 * Holds one uncertainty evaluation: the calibration record it draws from, the EvaluationProfile it
 * follows, the CompleteEvaluationData built from them, and display and file details.
 * RefreshEvaluationData rebuilds the evaluation data in four steps. It creates a new
 * CompleteEvaluationData from Profile and the record, links the record through
 * SetCalibrationRecord, sets the repetitive-data flag, and then extracts the data. Profile should
 * therefore be assigned before that call.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    public class UncertaintyEvaluationRecord : ViewModel
    {
        public UncertaintyEvaluationRecord()
        {

        }



        private string _ID;
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        /// <summary>
        /// Paired with CalRecordID. SetCalibrationRecord sets both of them and the record held by
        /// EvaluationData together, while assigning either property alone leaves the others
        /// untouched.
        /// </summary>
        private CalibrationRecord _CalRecord;
        public CalibrationRecord CalRecord
        {
            get
            {
                return _CalRecord;
            }
            set
            {
                SetPropertyValue(ref _CalRecord, value, () => CalRecord);
            }
        }

        private string _CalRecordID;
        public string CalRecordID
        {
            get
            {
                return _CalRecordID;
            }
            set
            {
                SetPropertyValue(ref _CalRecordID, value, () => CalRecordID);
            }
        }


        private string _DataNo;
        public string DataNo
        {
            get
            {
                return _DataNo;
            }
            set
            {
                SetPropertyValue(ref _DataNo, value, () => DataNo);
            }
        }

        /// <summary>
        /// 量測計算不確定度的設定
        /// </summary>
        public EvaluationProfile Profile
        {
            get
            {
                return _Profile;
            }
            set
            {
                SetPropertyValue(ref _Profile, value, () => Profile);
            }
        }

        private EvaluationProfile _Profile;

        /// <summary>
        /// 記錄要拿來做計算不確定度校正資料的來源
        /// </summary>
        public UncertaintyAccessData AccessSourceData
        {
            get
            {
                return _AccessSourceData;
            }
            set
            {
                SetPropertyValue(ref _AccessSourceData, value, () => AccessSourceData);
            }
        }

        private UncertaintyAccessData _AccessSourceData;


        private DateTime _EvaluationDate;
        public DateTime EvaluationDate
        {
            get
            {
                return _EvaluationDate;
            }
            set
            {
                SetPropertyValue(ref _EvaluationDate, value, () => EvaluationDate);
            }
        }



        private DateTime? _CreateDate;
        public DateTime? CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                SetPropertyValue(ref _CreateDate, value, () => CreateDate);
            }
        }


        private DateTime? _UpdateDate;
        public DateTime? UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, () => UpdateDate);
            }

        }


        private string _Operator;
        public string Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                SetPropertyValue(ref _Operator, value, () => Operator);
            }

        }


        private CompleteEvaluationData _EvaluationData;
        public CompleteEvaluationData EvaluationData
        {
            get
            {
                return _EvaluationData;
            }
            set
            {
                SetPropertyValue(ref _EvaluationData, value, () => EvaluationData);
            }
        }

        /// <summary>
        /// A plain stored value; unlike UncertaintyConfiguration.CurrentUUTType, it does no lookup.
        /// </summary>
        private UUTType _CurrentUUTType;
        public UUTType CurrentUUTType
        {
            get
            {
                return _CurrentUUTType;
            }
            set
            {
                SetPropertyValue(ref _CurrentUUTType, value, () => CurrentUUTType);
            }
        }

        private bool _IsFromCalRecord;

        public bool IsFromCalRecord
        {
            get
            {
                return _IsFromCalRecord;
            }
            set
            {
                SetPropertyValue(ref _IsFromCalRecord, value, () => IsFromCalRecord);
            }
        }


        private UUTConfiguration _UUTConfiguration;

        public UUTConfiguration UUTConfiguration
        {
            get
            {
                return _UUTConfiguration;
            }
            set
            {
                SetPropertyValue(ref _UUTConfiguration, value, () => UUTConfiguration);
            }
        }



        private string _ModelID;

        public string ModelID
        {
            get
            {
                return _ModelID;
            }
            set
            {
                SetPropertyValue(ref _ModelID, value, () => ModelID);
            }
        }

        private bool _IsPreview;

        public bool IsPreview
        {
            get
            {
                return _IsPreview;
            }
            set
            {
                SetPropertyValue(ref _IsPreview, value, () => IsPreview);
            }
        }



        private string _Description;

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetPropertyValue(ref _Description, value, () => Description);
            }
        }




        /// <summary>
        /// An auto-property, so unlike the other properties it raises no change notification when
        /// set.
        /// </summary>
        public string CertificateTemplateFilePath { get; set; }

        private string _RecordFilePath;

        public string RecordFilePath
        {
            get
            {
                return _RecordFilePath;
            }
            set
            {
                SetPropertyValue(ref _RecordFilePath, value, () => RecordFilePath);
            }
        }

        public string BindingString
        {
            get
            {

                // Requires EvaluationData and its SetPointDatas to be set. Example: DataNo "D1"
                // and two set points whose ResultBindingString values are "a" and "b" give "D1 / a
                // b".
                return string.Format("{0} / {1}", DataNo, string.Join(" ", EvaluationData.SetPointDatas.Select(t => t.ResultBindingString)));
            }
        }

        public void SetCalibrationRecord(CalibrationRecord record)
        {
            // A null record clears the link, and CalRecordID becomes an empty string rather than
            // null.
            if (record != null)
            {
                this.CalRecord = record;
                this.CalRecordID = record.RecordID;

                // Keeps the evaluation data's record in step with this one; the step is skipped
                // when no evaluation data exists yet.
                if (this.EvaluationData != null)
                    this.EvaluationData.CalRecord = record;
            }
            else
            {
                this.CalRecord = null;
                this.CalRecordID = string.Empty;
                if (this.EvaluationData != null)
                    this.EvaluationData.CalRecord = null;
            }

        }


        public void RefreshEvaluationData(CalibrationRecord calRecord, bool refreshRepetitiveData)
        {
            // Replaces any earlier evaluation data with a new object, so references to the old
            // object are no longer updated here.
            this.EvaluationData = new CompleteEvaluationData(this.Profile, calRecord);
            // Runs after the new data exists, so SetCalibrationRecord also sets the record on it.
            this.SetCalibrationRecord(calRecord);

            // Set before ExtractDataFromCalRecord runs, so the extraction sees this value.
            this.EvaluationData.NeedRefreshRepetitiveData = refreshRepetitiveData;

            this.EvaluationData.ExtractDataFromCalRecord();

        }
    }
}
