/*
 * Holds one scanned calibration task as a bindable row: the instrument, a unit type whose numeric
 * ID picks a localized name, and optional as-found and as-left results. Setting either result runs
 * SetMode, which works out the setting flags, the default result, the execution time and three
 * one-item TaskResultInfo collections from whichever results are present. ID builds a key from the
 * result IDs. Every property writes through SetPropertyValue, and the dependent properties it
 * assigns go through that same path.
 */
using System;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Selbera.Comm.Devices.DPC2;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// A row view model that is also sequenced through ISequencedObject, so SequenceNumber holds
    /// its position.
    /// </summary>
    public class ScanedTask : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber = 0;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        public IDelegateCommand SelectedModeChangedCommand
        {
            get;
            private set;
        }

        private string _UUTTypeName;
        public string UUTTypeName
        {
            get { return _UUTTypeName; }
            set { SetPropertyValue(ref _UUTTypeName, value, () => UUTTypeName); }
        }

        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set
            {
                // The name is written after the ID, so any UUTTypeName set before UUTTypeID is
                // overwritten by the localized name for that ID.
                SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID);
                SetNameAccordingID(value);
            }
        }

        private DIInstrument _Instrument;
        public DIInstrument Instrument
        {
            get { return _Instrument; }
            set
            { SetPropertyValue(ref _Instrument, value, () => Instrument); }
        }

        private DITResultInfo _AsLeftResultInfo;
        public DITResultInfo AsLeftResultInfo
        {
            get { return _AsLeftResultInfo; }
            set
            {
                // SetMode reads both results, so setting as-left and as-found in either order
                // gives the same final state; assigning both runs it twice.
                SetPropertyValue(ref _AsLeftResultInfo, value, () => AsLeftResultInfo);
                SetMode();
            }
        }

        private ObservableCollection<TaskResultInfo> _AsLeftTaskResultInfo;
        public ObservableCollection<TaskResultInfo> AsLeftTaskResultInfo
        {
            get { return _AsLeftTaskResultInfo; }
            set { SetPropertyValue(ref _AsLeftTaskResultInfo, value, () => AsLeftTaskResultInfo); }
        }

        private DITResultInfo _AsFoundResultInfo;
        public DITResultInfo AsFoundResultInfo
        {
            get { return _AsFoundResultInfo; }
            set
            {
                // Same recalculation as for as-left; a null here clears the as-found collection
                // and can move the default to the as-left result.
                SetPropertyValue(ref _AsFoundResultInfo, value, () => AsFoundResultInfo);
                SetMode();
            }
        }

        private ObservableCollection<TaskResultInfo> _AsFoundTaskResultInfo;
        public ObservableCollection<TaskResultInfo> AsFoundTaskResultInfo
        {
            get { return _AsFoundTaskResultInfo; }
            set { SetPropertyValue(ref _AsFoundTaskResultInfo, value, () => AsFoundTaskResultInfo); }
        }

        /// <summary>
        /// Normally assigned by SetMode; setting it directly does not rebuild
        /// DefaultTaskResultInfo, which only SetMode refreshes.
        /// </summary>
        private DITResultInfo _DefaultResultInfo;
        public DITResultInfo DefaultResultInfo
        {
            get { return _DefaultResultInfo; }
            set
            {
                SetPropertyValue(ref _DefaultResultInfo, value, () => DefaultResultInfo);
            }
        }


        private ObservableCollection<TaskResultInfo> _DefaultTaskResultInfo;
        public ObservableCollection<TaskResultInfo> DefaultTaskResultInfo
        {
            get { return _DefaultTaskResultInfo; }
            set { SetPropertyValue(ref _DefaultTaskResultInfo, value, () => DefaultTaskResultInfo); }
        }

        private int _RankNumber;
        public int RankNumber
        {
            get { return _RankNumber; }
            set { SetPropertyValue(ref _RankNumber, value, "RankNumber"); }
        }

        /// <summary>
        /// Rows start selected, and both found and left data start checked, so by default the whole
        /// task is included unless the user clears them.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        private bool _IsCheckFoundData = true;
        public bool IsCheckFoundData
        {
            get { return _IsCheckFoundData; }
            set { SetPropertyValue(ref _IsCheckFoundData, value, () => IsCheckFoundData); }
        }

        private bool _IsCheckLeftData = true;
        public bool IsCheckLeftData
        {
            get { return _IsCheckLeftData; }
            set { SetPropertyValue(ref _IsCheckLeftData, value, () => IsCheckLeftData); }
        }

        /// <summary>
        /// Set to true by SetMode only when both results exist, and reset to false otherwise, so
        /// any manual value is lost on the next result change.
        /// </summary>
        private bool _SettingMode;
        public bool SettingMode
        {
            get { return _SettingMode; }
            set { SetPropertyValue(ref _SettingMode, value, "SettingMode"); }
        }

        private bool _IsSettingVisible = false;
        public bool IsSettingVisible
        {
            get { return _IsSettingVisible; }
            set { SetPropertyValue(ref _IsSettingVisible, value, "IsSettingVisible"); }
        }

        /// <summary>
        /// Taken from the default result by SetMode; when both results are null it keeps its
        /// previous value.
        /// </summary>
        private DateTime _ExecuteDateTime;
        public DateTime ExecuteDateTime
        {
            get { return _ExecuteDateTime; }
            set { SetPropertyValue(ref _ExecuteDateTime, value, () => ExecuteDateTime); }
        }

        private string _CertificateNo;
        public string CertificateNo
        {
            get { return _CertificateNo; }
            set { SetPropertyValue(ref _CertificateNo, value, () => CertificateNo); }
        }

        private string _RecordNo;
        public string RecordNo
        {
            get { return _RecordNo; }
            set { SetPropertyValue(ref _RecordNo, value, () => RecordNo); }
        }

        /// <summary>
        /// The key uses the "N" format of each result ID: 32 uppercase hex digits with no hyphens.
        /// With both results the key is the last 16 characters of the as-found ID followed by the
        /// last 16 of the as-left ID, so it is still 32 characters long. With one result it is that
        /// result's full 32 characters, and with none it is an empty string.
        /// </summary>
        public string ID
        {
            get
            {
                string id = string.Empty;
                if (AsFoundResultInfo != null)
                {
                    if (AsLeftResultInfo != null)
                    {
                        // Substring(16) keeps characters 16 to 31, which is the second half of the
                        // 32-digit string.
                        id += AsFoundResultInfo.ID.ToString("N").ToUpper().Substring(16);
                        id += AsLeftResultInfo.ID.ToString("N").ToUpper().Substring(16);
                    }
                    else
                    {
                        id += AsFoundResultInfo.ID.ToString("N").ToUpper();
                    }
                }
                else
                {
                    if (AsLeftResultInfo != null)
                    {
                        id += AsLeftResultInfo.ID.ToString("N").ToUpper();
                    }
                }
                return id;
            }
        }

        private bool _Imported = false;
        public bool Imported
        {
            get
            { return _Imported; }
            set
            {
                SetPropertyValue(ref _Imported, value, () => Imported);
            }
        }


        #region Methods

        /// <summary>
        /// Recomputes every derived value from the current pair of results. With both present, the
        /// settings are shown and SettingMode is on. As-found wins as the default result and
        /// supplies the execution time. As-left is used only when as-found is null.
        /// </summary>
        public void SetMode()
        {
            if (AsLeftResultInfo != null && AsFoundResultInfo != null)
            {
                this.IsSettingVisible = true;
                this.SettingMode = true;
            }
            else
            {
                this.IsSettingVisible = false;
                this.SettingMode = false;
            }
            // This check is separate from the visibility check above, so the default is picked
            // even when only one result exists.
            if (AsFoundResultInfo != null)
            {
                this.DefaultResultInfo = AsFoundResultInfo;
                this.ExecuteDateTime = AsFoundResultInfo.ExecuteDateTime;
            }
            else if (AsLeftResultInfo != null)
            {
                this.DefaultResultInfo = AsLeftResultInfo;
                this.ExecuteDateTime = AsLeftResultInfo.ExecuteDateTime;
            }
            else
                this.DefaultResultInfo = null;

            // All three collections are rebuilt on every call, replacing the old instances instead
            // of editing them; a null result gives a null collection, not an empty one.
            AsLeftTaskResultInfo = ConvertToTaskResultInfo(AsLeftResultInfo);
            AsFoundTaskResultInfo = ConvertToTaskResultInfo(AsFoundResultInfo);
            DefaultTaskResultInfo = ConvertToTaskResultInfo(DefaultResultInfo);


        }

        /// <summary>
        /// Copies IsPassed, ExecuteDateTime and ResultType of one result into a new collection
        /// holding exactly one TaskResultInfo, or returns null when the result is null.
        /// </summary>
        private ObservableCollection<TaskResultInfo> ConvertToTaskResultInfo(DITResultInfo resultInfo)
        {
            ObservableCollection<TaskResultInfo> taskResultInfo = new ObservableCollection<TaskResultInfo>();
            if (resultInfo == null)
                return null;
            taskResultInfo.Add(new TaskResultInfo()
            {
                IsPassed = resultInfo.IsPassed,
                ExecuteDateTime = resultInfo.ExecuteDateTime,
                ResultType = resultInfo.ResultType,
            });
            return taskResultInfo;
        }

        /// <summary>
        /// Maps a unit type ID to a localized name through LanguageHelper. Any ID without a case,
        /// including 0, gets the unknown pressure gauge text, so UUTTypeName is set on every ID
        /// change.
        /// </summary>
        private void SetNameAccordingID(int uutid)
        {

            switch (uutid)
            {
                case 100100:
                    UUTTypeName = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                    break;
                case 100200:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                    break;
                case 100300:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                    break;
                case 100400:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                    break;
                case 1001100:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                    break;
                case 100600:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
                    break;
                case 100105:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT");
                    break;
                default:
                    UUTTypeName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_UNKNOWNPRESSUREGAUGE");
                    break;
            }
        }
        #endregion

    }
    /// <summary>
    /// A flat display copy of three fields of a result, built by ConvertToTaskResultInfo; later
    /// changes to the source result are not reflected until SetMode runs again.
    /// </summary>
    public class TaskResultInfo : SimpleViewModel
    {
        private ResultType _ResutType;
        public ResultType ResultType
        {
            get
            { return _ResutType; }
            set
            {
                SetPropertyValue(ref _ResutType, value, () => ResultType);
            }
        }

        
        private DateTime _ExecuteDateTime;
        public DateTime ExecuteDateTime
        {
            get
            { return _ExecuteDateTime; }
            set
            {
                SetPropertyValue(ref _ExecuteDateTime, value, () => ExecuteDateTime);
            }
        }

        private bool _IsPassed;
        public bool IsPassed
        {
            get
            { return _IsPassed; }
            set
            {
                SetPropertyValue(ref _IsPassed, value, () => IsPassed);
            }
        }
    }
}
