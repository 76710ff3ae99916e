/*
 * Base for thermohygrometer test items, holding one temperature and one humidity result plus two
 * observable collections of set-point rows used for binding. The constructor stores the test data
 * and then calls the virtual InitializeProfile and InitializeTestResult hooks. Initialize sets
 * IsCheck and the status from the calibration item whose code matches. Derived classes fill the
 * collections, or InitializeBindingCollection and ClearData replace them. SetDataVisibility,
 * IsValidData, DataMapping and AssignmentData then walk both collections. The test data, the
 * collections and the display flags are marked NonSerialized, so after deserialization they hold
 * null or false until DataMapping or re-initialization sets them again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base
{
    /// <summary> 出產檢驗數據項目 </summary>
    [Serializable]
    public class ThermohygroDataTestItemBase : TestItemBase
    {
        #region Fields

        /// <summary> 測試數據 </summary>
        [NonSerialized]
        private TestDataBase _TestData;

        /// <summary>校正項目代碼</summary>
        private string _CalibrationItemCode = string.Empty;

        /// <summary>
        /// The temperature rows are not serialized, so after deserialization this collection is
        /// null and the loops below skip it.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ThermohygrometerSetPointData> _TemperatureBindingCollection;

        [NonSerialized]
        private ObservableCollection<ThermohygrometerSetPointData> _HumidityBindingCollection;

        [NonSerialized]
        private bool _IsShowTemperatureData;

        [NonSerialized]
        private bool _IsShowHumidityData;

        /// <summary>
        /// This flag starts false and is not serialized; nothing in this class reads it.
        /// </summary>
        [NonSerialized]
        private bool _IsTemperatureDataInHumidity = false;

        /// <summary>
        /// The two result items are serialized, unlike the row collections they summarize.
        /// </summary>
        private TestResultItemWithError _TemperatureTestResult;

        private TestResultItemWithError _HumidityTestResult;

        #endregion

        #region Properties


        /// <summary> 測試數據 </summary>
        public TestDataBase TestData
        {
            get
            {
                return _TestData;
            }
            set
            {
                SetPropertyValue(ref _TestData, value, () => TestData);
            }
        }
        /// <summary>校正項目代碼 </summary>
        public string CalibrationItemCode
        {
            get
            {
                return _CalibrationItemCode;
            }
            set
            {
                SetPropertyValue(ref _CalibrationItemCode, value, "CalibrationItemCode");
            }
        }

        /// <summary>
        /// The base returns None; derived item types override this to report their kind.
        /// </summary>
        protected virtual ThermohygroDataTestItemType TestItemType
        {
            get { return ThermohygroDataTestItemType.None; }
        }

        /// <summary>
        /// The base returns null; derived types override this to name the set-point type they use.
        /// </summary>
        public virtual Type SetPointDataReflectionType
        {
            get { return null; }
        }

        public ObservableCollection<ThermohygrometerSetPointData> TemperatureBindingCollection
        {
            get 
            { 
                return this._TemperatureBindingCollection; 
            }
            set 
            { 
                SetPropertyValue(ref this._TemperatureBindingCollection, value, () => this.TemperatureBindingCollection); 
            }
        }

        public ObservableCollection<ThermohygrometerSetPointData> HumidityBindingCollection
        {
            get 
            { 
                return this._HumidityBindingCollection; 
            }
            set 
            { 
                SetPropertyValue(ref this._HumidityBindingCollection, value, () => this.HumidityBindingCollection); 
            }
        }

        public bool IsShowTemperatureData
        {
            get
            {
                return _IsShowTemperatureData;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureData, value, () => this.IsShowTemperatureData);
            }
        }

        public bool IsShowHumidityData
        {
            get
            {
                return _IsShowHumidityData;
            }
            set
            {
                SetPropertyValue(ref _IsShowHumidityData, value, () => this.IsShowHumidityData);
            }
        }

        public bool IsTemperatureDataInHumidity
        {
            get
            {
                return _IsTemperatureDataInHumidity;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureDataInHumidity, value, () => this.IsTemperatureDataInHumidity);
            }
        }

        public TestResultItemWithError TemperatureTestResult
        {
            get 
            { 
                return _TemperatureTestResult; 
            }
            set 
            { 
                SetPropertyValue(ref _TemperatureTestResult, value, () => this.TemperatureTestResult); 
            }
        }

        public TestResultItemWithError HumidityTestResult
        {
            get 
            { 
                return _HumidityTestResult; 
            }
            set 
            { 
                SetPropertyValue(ref _HumidityTestResult, value, () => this.HumidityTestResult); 
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="ThermohygroDataTestItemBase"/> class constructor
        /// </summary>
        /// <param name="testData"><see cref="TestDataBase"/></param>
        public ThermohygroDataTestItemBase(TestDataBase testData)
        {
            // TestData is assigned before the hooks so that overrides can read it.
            this.TestData = testData;

            // Both calls are virtual, so an override runs before the body of any derived
            // constructor has executed.
            this.InitializeProfile(false);
            this.InitializeTestResult();
        }

        #endregion

        #region Methods

        /// <summary>
        /// 初始化<see cref="TestDataBase.Profile"/>
        /// </summary>
        public virtual void InitializeProfile(bool isInitilizeRefValue)
        {
            if (this.TestData == null)
                return;

            var profile = this.TestData.Profile as ThermohygrometerCalibrationProfile;
            if (profile == null)
            {
            }
        }

        public virtual void InitializeTestResult()
        {
            // The results are built with whatever CalibrationItemCode holds at call time. From the
            // constructor this is the field's initial value, so a code set later reaches these
            // objects only if this method runs again.
            TemperatureTestResult = new TestResultItemWithError(this.CalibrationItemCode);
            HumidityTestResult = new TestResultItemWithError(this.CalibrationItemCode);

            // Each result gets its own new ToleranceValue instead of leaving Tolerance unassigned.
            TemperatureTestResult.Tolerance = new ToleranceValue();
            HumidityTestResult.Tolerance = new ToleranceValue();
        }

        /// <summary>
        /// 初始化控製項的值
        /// </summary>
        /// <param name="calibrationItems">校正項目選擇集</param>
        public void Initialize(IEnumerable<CalibrationItem> calibrationItems)
        {
            // The first item whose Code matches is used. With no match, IsCheck and the status are
            // left unchanged.
            var CalibrationItem = calibrationItems.FirstOrDefault(t => t.Code == this.CalibrationItemCode);
            if (CalibrationItem != null)
            {
                // IsCheck is true only when the selected status ID equals InCalibration's. The
                // status is parsed from the same ID.
                this.IsCheck = CalibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID;
                TestItemStatus = CalibrationRecordTestItemStatus.Parse(CalibrationItem.SelectedStatus.StatusID);
            }
        }

        public virtual void InitializeBindingCollection()
        {
            TemperatureBindingCollection = new ObservableCollection<ThermohygrometerSetPointData>();
            HumidityBindingCollection = new ObservableCollection<ThermohygrometerSetPointData>();
        }

        public virtual void SetDataVisibility()
        {
            // Each flag is true only for a non-null, non-empty collection, so call this after the
            // collections are filled.
            IsShowTemperatureData = TemperatureBindingCollection != null && TemperatureBindingCollection.Count > 0;
            IsShowHumidityData = HumidityBindingCollection != null && HumidityBindingCollection.Count > 0;
        }

        /// <summary>
        /// 初始化小數位數
        /// </summary>
        public virtual void InitializeDecimalDigits()
        {
        }

        public virtual void ClearData()
        {
            // ClearData installs empty collections rather than null, so a checked item then passes
            // IsValidData because there are no rows to fail.
            TemperatureBindingCollection = new ObservableCollection<ThermohygrometerSetPointData>();
            HumidityBindingCollection = new ObservableCollection<ThermohygrometerSetPointData>();
        }

        public virtual bool IsValidData()
        {
            // An unchecked item counts as valid without looking at any rows.
            if (!this.IsCheck)
                return true;

            // A checked item whose temperature or humidity collection is null is invalid.
            if (TemperatureBindingCollection == null || HumidityBindingCollection == null)
            {
                return false;
            }
            else
            {
                foreach (var item in this.TemperatureBindingCollection)
                {
                    // Validation assigns the current TestData to each row before checking it. The
                    // loop stops at the first invalid row, and temperature rows are checked before
                    // humidity rows.
                    item.TestData = this.TestData;
                    if (!item.ValidData())
                    {
                        return false;
                    }
                }

                foreach (var item in this.HumidityBindingCollection)
                {
                    item.TestData = this.TestData;
                    if (!item.ValidData())
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public virtual void DataMapping(TestDataBase testData)
        {
            // The new test data is stored on the item and then passed to every row. A null
            // collection is skipped.
            this.TestData = testData;
            if (this.TemperatureBindingCollection != null)
            {
                foreach (var item in this.TemperatureBindingCollection)
                {
                    item.DataMapping(testData);
                }
            }

            if (this.HumidityBindingCollection != null)
            {
                foreach (var item in this.HumidityBindingCollection)
                {
                    item.DataMapping(testData);
                }
            }
        }

        public virtual void AssignmentData()
        {
            // AssignmentData is forwarded to every row in both collections, and null collections
            // are skipped.
            if (this.TemperatureBindingCollection != null)
            {
                foreach (var item in this.TemperatureBindingCollection)
                {
                    item.AssignmentData();
                }
            }

            if (this.HumidityBindingCollection != null)
            {
                foreach (var item in this.HumidityBindingCollection)
                {
                    item.AssignmentData();
                }
            }
        }

        public virtual bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            // The base reports success without calculating anything or writing to the builder;
            // derived items override this.
            return true;
        }

        #endregion
    }
}
