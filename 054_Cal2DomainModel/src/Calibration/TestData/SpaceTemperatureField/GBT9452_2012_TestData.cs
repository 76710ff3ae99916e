/*
 * Holds and evaluates the space temperature field test data for GB/T9452-2012. Construction builds
 * one set-point result per profile calibration point, then pushes the UUT's decimal digits into
 * them, and may then set collection times. Calculate clears old results and runs
 * CalculateAllPoints. That method computes every set point and then folds their uniformity errors
 * into the single uniformity test item, which alone decides the overall pass or fail.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
namespace Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField
{   
    /// <summary>
    /// Temperature Field GB/T9452-2012数据对象。
    /// </summary>
    [Serializable]
    public class GBT9452_2012_TestData : SpaceTemperatureFieldTestDataBase
    {
        #region Private Filed
        /// <summary>
        /// Filled by Initialize with the position tags of the first set point that collects
        /// temperature; left empty when no set point does.
        /// </summary>
        private ObservableCollection<string> _TemperaturePointTags = new ObservableCollection<string>();
        /// <summary>
        /// Filled by Initialize with cycle labels counted from "1", one per profile cycle.
        /// </summary>
        private ObservableCollection<string> _Cycles = new ObservableCollection<string>();
        /// <summary>
        /// Overall uniformity item; its Error is taken from the per-set-point uniformity errors in
        /// CalculateAllPoints.
        /// </summary>
        private TestResultItemWithError _TestItemOfUniformity;
        #endregion

        #region Protected Properties
        /// <summary>
        /// 精度指标的反射类型
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            // Initialize passes this type to Activator.CreateInstance with (calibration point,
            // this), so it needs a constructor taking those two arguments.
            get
            {
                return typeof(GBT9452_2012SetPointFinalResult);
            }
        }

        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each read, so items added to it are lost;
                // Calculate's pass check therefore sees only the uniformity item.
                return new ObservableCollection<TestItemBase>()
                {                  
                    this.TestItemOfUniformity
                };
            }
        }
        #endregion

        #region Public Properties
        public ObservableCollection<string> TemperaturePointTags
        {
            get
            {
                return this._TemperaturePointTags;
            }
            set
            {
                base.SetPropertyValue(ref this._TemperaturePointTags, value, () => this.TemperaturePointTags);
            }
        }        

        public ObservableCollection<string> Cycles
        {
            get
            {
                return this._Cycles;
            }
            set
            {
                base.SetPropertyValue(ref this._Cycles, value, () => this.Cycles);
            }
        }

        /// <summary>
        /// 均匀度
        /// </summary>
        public TestResultItemWithError TestItemOfUniformity
        {
            get
            {
                return _TestItemOfUniformity;
            }
            set
            {
                base.SetPropertyValue(ref this._TestItemOfUniformity, value, () => this.TestItemOfUniformity);
            }
        }     
        #endregion

        #region Constructors
        public GBT9452_2012_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, bool isInitializeCollectTime)
            : base(uutInfo, profile,isInitializeCollectTime)
        {           
            // Initialize must run first so that the set points exist when InitializeDecimalDigits
            // copies the digit counts onto them.
            this.Initialize();
            this.InitializeDecimalDigits();

            // Collection times are set only after the set points are built.
            if (isInitializeCollectTime)
                this.InitialCollectionTimes(DateTime.Now);
        }  
        #endregion

        #region Public Methods        
        public override bool GetIsVisualTestItemPass()
        {
            // No visual test items are judged for this standard, so this check always reports a
            // pass.
            return true;
        }
        public override void InitializeDecimalDigits()
        {            
            // The UUT info is cast to ThermalTreatmentFurnaceInfo without a check, so this method
            // relies on the UUT being that type.
            UUTDecimalDigits = (this.UUTInfo as ThermalTreatmentFurnaceInfo).TemperatureDataDigits;  
            UUTDecimalDigits_H = (this.UUTInfo as ThermalTreatmentFurnaceInfo).HumidityDataDigits;
            foreach (var setPointData in this.SetPointDatas)
            {
                setPointData.TemperatureDataDigits = UUTDecimalDigits;
                setPointData.HumidityDataDigits = UUTDecimalDigits_H;

                // Each set point gets the temperature and humidity digit counts first, then
                // applies them through its own InitializeDecimalDigits.
                setPointData.InitializeDecimalDigits();
            }            
        }
        public override void Initialize()
        {
          
            TempFieldCalibrationProfile tempFieldProfile = this.Profile as TempFieldCalibrationProfile;
            // Without a temperature field profile, nothing is built and both tag and cycle lists
            // stay empty.
            if (tempFieldProfile == null)
                return;

            InitialCalibrationItems();
       
            for (int i = 0; i < tempFieldProfile.Points.Count; i++)
            {
                CalibrationPointInfo calibrationPoint = tempFieldProfile.Points[i];

                SpaceTemperatureFieldSetPointFinalResultBase SpaceTemperatureFieldSetPointFinalResult = Activator.CreateInstance(this.SetPointDataReflectionType, new object[] { calibrationPoint, this }) as SpaceTemperatureFieldSetPointFinalResultBase;
                // A point whose instance is not a SpaceTemperatureFieldSetPointFinalResultBase is
                // skipped, so there can be fewer set points than profile points.
                if (SpaceTemperatureFieldSetPointFinalResult == null)
                    continue;

                this.SetPointDatas.Add(SpaceTemperatureFieldSetPointFinalResult);
            }

            // Sequence numbers are assigned once all points are added, before the items are
            // initialized.
            this.SetPointDatas.SetCollectionSequence<SpaceTemperatureFieldSetPointFinalResultBase>();

            foreach (var setPointData in this.SetPointDatas)
            {
                (setPointData as GBT9452_2012SetPointFinalResult).InitializeItems();
            }
            // Only the first temperature-collecting set point supplies the position tags; the
            // others are assumed to share them.
            var temperatureSetPointData = this.SetPointDatas.FirstOrDefault(t => t.IsCollectTemperatureData) as GBT9452_2012SetPointFinalResult;
            if (temperatureSetPointData != null)
            {
                foreach (var position in temperatureSetPointData.TemperaturePositionPointDatas.Select(t=>t.Tag))
                {
                    this.TemperaturePointTags.Add(position);
                }
            }
            for (int i = 0; i < tempFieldProfile.Cycles; i++)
            {
                // For example, Cycles = 3 gives "1", "2", "3"; zero gives no entries.
                this.Cycles.Add((i+1).ToString()); 
            }
        }
        public override void InitialCalibrationItems()
        {            
       
            TempFieldCalibrationProfile tempFieldProfile = this.Profile as TempFieldCalibrationProfile;
            // A missing or empty point list always replaces the uniformity item with a fresh one;
            // otherwise an existing item is kept and only created when null.
            if (tempFieldProfile == null || tempFieldProfile.Points == null || tempFieldProfile.Points.Count == 0)
            {
                this.TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                };        
            }
            else
            {
                if (this.TestItemOfUniformity == null)
                    this.TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };        

                foreach (var setPointData in this.SetPointDatas)
                {
                    (setPointData as GBT9452_2012SetPointFinalResult).InitializeItems(); 
                }

                // Set only when the profile has points; the empty-profile branch leaves this flag
                // as it was.
                this.IsCheckVisualTestItems = false;
            }
        }

        public override bool Calculate()

        {
            StringBuilder failReason = new StringBuilder();

            this.ClearResultData();
            // The boolean result is ignored here; pass or fail is read back from the uniformity
            // item's status.
            this.CalculateAllPoints();
            if (this.TestItemOfUniformity.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The localized "unqualified" line is followed by the uniformity item's
                // AdditionalNote.
                failReason.AppendLine(string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_TEMCAL"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")) + this.TestItemOfUniformity.AdditionalNote);
            }
            
           
            NoPassContent = failReason.ToString();
            
            // NotCalibration counts as passing, so an uncalibrated uniformity item still yields an
            // overall Pass.
            bool isAllTestItemsPass = this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            

          
            TestResult = isAllTestItemsPass ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return isAllTestItemsPass;
        }
        public override bool CalculateAllPoints()
        {
            var result = true;
            TestItemOfUniformity.Tolerance = new ToleranceValue();
            // The tolerance is rebuilt on each run from the UUT's uniformity limit, rounded to the
            // temperature digit count.
            TestItemOfUniformity.Tolerance.SetToleranceValue((this.UUTInfo as ThermalTreatmentFurnaceInfo).GetTemperatureToleranceOfUniformity(),UUTDecimalDigits);    
            foreach (var setPointData in this.SetPointDatas)
            {
                if (!setPointData.Caculate())
                    result = false;
            }
   

            // If any set point fails to calculate, the method stops before the overall uniformity
            // item is touched.
            if (!result)
                return result;

            if (TestItemOfUniformity.IsCheck)
            {                
                foreach (var setPointData in this.SetPointDatas)
                {
                    // The set points are calculated a second time here, so their per-point
                    // uniformity errors are current before they are read.
                    setPointData.Caculate();
                }
                var list = this.SetPointDatas.Select(t => (t as GBT9452_2012SetPointFinalResult).TestItemOfUniformity.Error).ToList();
                var max = list.Max();
                var min = list.Min();
                // The error of larger magnitude wins, keeping its sign: max 1.2 and min -1.5 give
                // -1.5; on equal magnitudes the max is chosen.
                if (Math.Abs(max) >= Math.Abs(min))
                    TestItemOfUniformity.Error = max;
                else
                    TestItemOfUniformity.Error = min;
                TestItemOfUniformity.ErrorStr = DecimalDigitsRound.Round(TestItemOfUniformity.Error, UUTDecimalDigits);
                // IsPassed compares the selected Error with the tolerance set above and updates
                // the item's status, which Calculate then reads.
                TestItemOfUniformity.IsPassed();
            }



            // Returns true whenever the set-point calculations succeeded, even if the uniformity
            // check is off or fails.
            return true;
        }
        #endregion
    }
}
