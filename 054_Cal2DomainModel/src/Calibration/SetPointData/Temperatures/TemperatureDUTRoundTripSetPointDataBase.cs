/*
 * Groups the ascending and descending trips of one temperature indicator set point and drives them
 * as a unit. The constructor builds a child TemperatureIndicatorSetPointDataBase for each
 * requested trip by reflection on SetPointDataReflectionType, dropping the descending one when the
 * point excludes the down trip. Most operations then forward to whichever children exist.
 * Validation and calculation first copy this object's TestData onto the chosen child, picking one
 * or both trips by the test data's IsRoundTrip flag and by which children are present. Calculate
 * finishes by rebuilding SummaryInfoStr from the children's summaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureDUTRoundTripSetPointDataBase : TemperatureSetPointDataBase
    {
        #region SummaryInfoStr
        /// <summary>
        /// Excluded from serialization, so a deserialized instance has a null summary until
        /// Calculate rebuilds it.
        /// </summary>
        [NonSerialized]
        private string _SummaryInfoStr;
        public string SummaryInfoStr
        {
            get { return _SummaryInfoStr; }
            set { base.SetPropertyValue<string>(ref _SummaryInfoStr, value, "SummaryInfoStr"); }
        }
        #endregion

        #region AscSetPointData
            /// <summary>
            /// Either child may be null: the constructor leaves it unset when the trip is not
            /// requested or is excluded. The forwarding methods below check for null before calling
            /// into it.
            /// </summary>
            private TemperatureIndicatorSetPointDataBase _AscSetPointData;
        /// <summary>
        /// AscSetPointData : 正行程
        /// </summary>
            public TemperatureIndicatorSetPointDataBase AscSetPointData
            {
                get { return _AscSetPointData; }
                set { base.SetPropertyValue<TemperatureIndicatorSetPointDataBase>(ref _AscSetPointData, value, () => AscSetPointData); }
            }
        #endregion

        #region DescSetPointData
            private TemperatureIndicatorSetPointDataBase _DescSetPointData;
        /// <summary>
        /// DescSetPointData : 反行程
        /// </summary>
            public TemperatureIndicatorSetPointDataBase DescSetPointData
            {
                get { return _DescSetPointData; }
                set { base.SetPropertyValue<TemperatureIndicatorSetPointDataBase>(ref _DescSetPointData, value, () => DescSetPointData); }
            }
        #endregion

        #region IsExcludeDownTripPoint

        /// <summary>
        /// True when either child is missing, not only the descending one. With only a descending
        /// child present it is also true, which is why ValidData and Calculate then fall back to
        /// the descending trip.
        /// </summary>
        public bool IsExcludeDownTripPoint
        {
            get
            {
                return AscSetPointData == null || DescSetPointData == null;
            }
        }

        #endregion
 
        #region MaxReadingError

        #region IsReadingErrorPassed
            /// <summary>
            /// A null value means no verdict yet. ClearTestData and ClearResultData both reset this
            /// and the hysteresis verdict to null.
            /// </summary>
            private Nullable<bool> _IsReadingErrorPassed;
        /// <summary>
        /// IsReadingErrorPassed : 重复性(读值误差)检验结果
        /// </summary>
            public Nullable<bool> IsReadingErrorPassed
            {
                get { return _IsReadingErrorPassed; }
                set { base.SetPropertyValue<Nullable<bool>>(ref _IsReadingErrorPassed, value, "IsReadingErrorPassed"); }
            }

        #endregion

        #region MaxReadingError
        /// <summary>
        /// Starts as NaN, but the initializer bypasses the setter, so MaxReadingErrorStr is null
        /// rather than "/" until the first assignment.
        /// </summary>
        private double _MaxReadingError = double.NaN;
            public double MaxReadingError
            {
                get { return _MaxReadingError; }
                set
                {
                    // NaN shows as "/" here, while HysteresisError shows NaN as an empty string.
                    // TestData is only read in the rounding branch, so clearing to NaN works even
                    // before TestData is set.
                    if (double.IsNaN(value))
                    {
                        MaxReadingErrorStr = "/";
                    }
                    else
                    {
                        MaxReadingErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                    }
                    base.SetPropertyValue<double>(ref _MaxReadingError, value, "MaxReadingError");
                }
            }

            /// <summary>
            /// The base versions report NaN for both trip-specific maxima. Nothing in this class
            /// reads them.
            /// </summary>
            public virtual double MaxAscReadingError
            {
                get 
                {
                    return Double.NaN;  
                }
            }
            public virtual double MaxDesReadingError
            {
                get
                {
                    return Double.NaN;
                }
            }
        #endregion

        #region MaxReadingErrorStr
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { base.SetPropertyValue<string>(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }

        #endregion

        #region ToleranceOfMaxReadingError
        private ToleranceValue _ToleranceOfMaxReadingError = new ToleranceValue();
        public ToleranceValue ToleranceOfMaxReadingError
        {
            get { return _ToleranceOfMaxReadingError; }
            set
            {
                base.SetPropertyValue<ToleranceValue>(ref _ToleranceOfMaxReadingError, value, "ToleranceOfMaxReadingError");
            }
        }

        #endregion

        #endregion

        #region HysteresisError

        #region IsHysteresisErrorPassed
            private Nullable<bool> _IsHysteresisErrorPassed;
        /// <summary>
        /// IsHysteresisErrorPassed : 迟滞差(变差)检验结果
        /// </summary>
            public Nullable<bool> IsHysteresisErrorPassed
            {
                get { return _IsHysteresisErrorPassed; }
                set { base.SetPropertyValue<Nullable<bool>>(ref _IsHysteresisErrorPassed, value, "IsHysteresisErrorPassed"); }
            }

        #endregion

        #region HysteresisError
        private double _HysteresisError = double.NaN;
            public double HysteresisError
            {
                get { return _HysteresisError; }
                set
                {
                    if (double.IsNaN(value))
                    {
                        HysteresisErrorStr = "";
                    }
                    else
                    {
                        HysteresisErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                    }
                    base.SetPropertyValue<double>(ref _HysteresisError, value, "HysteresisError");
                }
            }
        #endregion

        #region HysteresisErrorStr
        private string _HysteresisErrorStr;
        public string HysteresisErrorStr
        {
            get { return _HysteresisErrorStr; }
            set { base.SetPropertyValue<string>(ref _HysteresisErrorStr, value, "HysteresisErrorStr"); }
        }

        #endregion

        #region ToleranceOfHysteresisError
        private ToleranceValue _ToleranceOfHysteresisError = new ToleranceValue();
        public ToleranceValue ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                base.SetPropertyValue<ToleranceValue>(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        #endregion

        #endregion

		#region CalibrationItemType
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.Indicator; }
        }
        #endregion

        /// <summary>
        /// The constructor passes this type to Activator.CreateInstance with (point, testData, trip
        /// type) arguments. A subclass therefore supplies a TemperatureIndicatorSetPointDataBase
        /// type with a matching constructor; any other type leaves the child null through the
        /// as-cast. Because it is read inside the base constructor, an override runs before the
        /// subclass constructor body and should not depend on subclass fields.
        /// </summary>
        public virtual Type SetPointDataReflectionType { get { return null; } }

        /// <summary>
        /// Formats the localized group template with CycleNumber. Unlike the summary, it does not
        /// check the profile's group count.
        /// </summary>
        public string GroupBindingString
        {
            get
            {
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_GROUP_N"), CycleNumber);
            }
        }

        /// <summary>
        /// Builds one child per requested trip. If the list names the same trip twice, the later
        /// entry replaces the earlier child.
        /// </summary>
        public TemperatureDUTRoundTripSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData,List<SetPointDataTripType> tripTypeList)
        {
            // With a null point or test data the object stays empty: no calibration point, no
            // TestData and no children. IsExcludeDownTripPoint then reads true, and ValidData and
            // Calculate return false.
            if (point == null || testData == null)
                return;
            CalibrationPoint = point;
            TestData = testData;

            for (int i = 0; i < tripTypeList.Count; i++)
            {
                // Example: for a list of Asc and Desc on a point that excludes the down trip, only
                // the Asc child is created, leaving DescSetPointData null.
                if (point.IsExcludeDownTripPoint)
                {
                    if (tripTypeList[i] == SetPointDataTripType.Desc)
                        continue;
                }
                TemperatureIndicatorSetPointDataBase temp = Activator.CreateInstance(SetPointDataReflectionType, new object[3]{point,testData,tripTypeList[i]}) as TemperatureIndicatorSetPointDataBase;
                // Any trip type other than Asc is stored as the descending child.
                if (tripTypeList[i] == SetPointDataTripType.Asc)
                    AscSetPointData = temp;
                else
                    DescSetPointData = temp;
            }     
        }

        #region protected interface
        /// <summary>
        /// Forwards to each present child. This object's own MaxReadingErrorStr and
        /// HysteresisErrorStr are not re-rounded here.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            if (AscSetPointData != null)
                AscSetPointData.SetDataDecimalDigits();

            if (DescSetPointData != null)
                DescSetPointData.SetDataDecimalDigits();
        }
        #region ClearTestData
        /// <summary>
        /// Clears the children first, then resets this object's errors to NaN. That turns
        /// MaxReadingErrorStr into "/" and HysteresisErrorStr into an empty string; the tolerances
        /// and both verdicts are reset as well.
        /// </summary>
        public override void ClearTestData()
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.ClearTestData();
            }

            if (DescSetPointData != null)
            {
                DescSetPointData.ClearTestData();
            }
         
            MaxReadingError = HysteresisError = Double.NaN;
            ToleranceOfMaxReadingError.ClearValue();
            ToleranceOfHysteresisError.ClearValue();

            IsHysteresisErrorPassed = IsReadingErrorPassed = null;
        }
        #endregion
        #region ValidData
        /// <summary>
        /// One-way test data checks only the ascending child. Round-trip data checks both, unless a
        /// child is missing, in which case only the one that exists is checked.
        /// </summary>
        public override bool ValidData()
        {
            if (TestData == null)
                return false;

            // TestData is read as TemperatureTestData to get IsRoundTrip. In one-way mode a
            // missing ascending child makes the set point invalid even if a descending child
            // exists.
            if (!(TestData as TemperatureTestData).IsRoundTrip)
            {
                return ValidData_Asc();
            }
            else
            {
                if (IsExcludeDownTripPoint)
                {
                    if (AscSetPointData != null)
                        return ValidData_Asc();
                    else
                        return ValidData_Desc();
                }
                else
                {
                    return ValidData_Asc() && ValidData_Desc();
                }
            }
        }

        /// <summary>
        /// Copies this object's TestData onto the child before asking it, so the child validates
        /// against the same data as the parent. A missing child counts as invalid.
        /// </summary>
        private bool ValidData_Asc()
        {
            if (AscSetPointData == null)
                    return false;

                AscSetPointData.TestData = TestData;
                return AscSetPointData.ValidData();
        }

        private bool ValidData_Desc()
        {
            if (DescSetPointData == null)
                    return false;

                DescSetPointData.TestData = TestData;
                return DescSetPointData.ValidData();
        }
        #endregion

        #region ClearResultData
        /// <summary>
        /// Same parent-level reset as ClearTestData, but the children receive ClearResultData
        /// instead of ClearTestData.
        /// </summary>
        public override void ClearResultData()
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.ClearResultData();
            }

            if (DescSetPointData != null)
            {
                DescSetPointData.ClearResultData();
            }
       
            MaxReadingError = HysteresisError = Double.NaN;
            ToleranceOfMaxReadingError.ClearValue();
            ToleranceOfHysteresisError.ClearValue();

            IsHysteresisErrorPassed = IsReadingErrorPassed = null;
        }
        #endregion
        #region Calculate
        /// <summary>
        /// Chooses trips exactly as ValidData does and returns false when the chosen child is
        /// missing or its calculation fails. The versions in this class only delegate to the
        /// children and leave MaxReadingError, HysteresisError and the verdicts unchanged.
        /// </summary>
        public override bool Calculate()
        {
            if (TestData == null)
                return false;

            bool result = false;
            if (!(TestData as TemperatureTestData).IsRoundTrip)
            {
                result = Calculate_OneWay(AscSetPointData);
            }
            else
            {
                if (IsExcludeDownTripPoint)
                {
                    if (AscSetPointData != null)
                        result = Calculate_OneWay(AscSetPointData);
                    else
                        result = Calculate_OneWay(DescSetPointData);
                }
                else
                {
                    result = Calculate_RoundTrip();
                }
            }

            // Rebuilt whether or not the calculation succeeded, so the summary reflects the
            // children's state after this attempt.
            SummaryInfoStr = GetSetPointSummaryInfoStr();

            return result;
        }

        protected virtual bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            if (spData == null)
                return false;

            spData.TestData = TestData;
            if (!spData.Calculate())
                return false;

            return true;
        }

        /// <summary>
        /// Both children are calculated even when the ascending one fails, because the flag is
        /// combined afterwards instead of returning early. Example: ascending false and descending
        /// true gives false, with both recalculated.
        /// </summary>
        protected virtual bool Calculate_RoundTrip()
        {
            if (AscSetPointData == null || DescSetPointData == null)
                return false;

            AscSetPointData.TestData = TestData;
            DescSetPointData.TestData = TestData;

            bool result = true;
            if (!AscSetPointData.Calculate())
                result = false;

            if (!DescSetPointData.Calculate())
                result = false;

            return result;
        }
        #endregion
        #region AssignmentData
        /// <summary>
        /// Forwards to each present child in ascending-then-descending order; this object's own
        /// fields are not touched.
        /// </summary>
        public override void AssignmentData()
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.AssignmentData();
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.AssignmentData();
            }
        }
        #endregion
        #region ImportCommonData
        /// <summary>
        /// Pairs children by trip: ascending imports from the source's ascending child, descending
        /// from its descending child. A pair is skipped when either side lacks that trip. The
        /// source is cast to this class and read without a null check, so it is expected to be one.
        /// </summary>
        public override void ImportCommonData(TemperatureSetPointDataBase spData)
        {
            TemperatureDUTRoundTripSetPointDataBase originTemperatureSetPointDataBase = spData as TemperatureDUTRoundTripSetPointDataBase;
            if (AscSetPointData != null && originTemperatureSetPointDataBase.AscSetPointData != null)
            {
                AscSetPointData.ImportCommonData(originTemperatureSetPointDataBase.AscSetPointData);
            }
            if (DescSetPointData != null && originTemperatureSetPointDataBase.DescSetPointData != null)
            {
                DescSetPointData.ImportCommonData(originTemperatureSetPointDataBase.DescSetPointData);
            }
        }
        #endregion
        #region DataMapping
        /// <summary>
        /// The base mapping runs first. Then each child maps the test data and only afterwards
        /// initialises its references.
        /// </summary>
        public override void DataMapping(TestDataBase testData)
        {
            base.DataMapping(testData);

            if (AscSetPointData != null)
            {
                AscSetPointData.DataMapping(testData);
                AscSetPointData.InitilizeReference();
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.DataMapping(testData);
                DescSetPointData.InitilizeReference();
            }
        }
        #endregion

        /// <summary>
        /// Applies func to each child that is a SetPointDataType, ascending first. Missing children
        /// and children of another type are skipped, so the list has zero, one or two entries.
        /// Example: with both children present but only the ascending one of the requested type,
        /// the result holds one value.
        /// </summary>
        public List<ResultType> Select<SetPointDataType, ResultType>(Func<SetPointDataType, ResultType> func)
            where SetPointDataType : SetPointDataBase
        {
            SetPointDataType asc = AscSetPointData as SetPointDataType;
            SetPointDataType desc = DescSetPointData as SetPointDataType;
           
            List<ResultType> result = new List<ResultType>();
            if (asc != null)
                result.Add(func.Invoke(asc));

            if (desc != null)
                result.Add(func.Invoke(desc));

            return result;
        }
        #endregion

 
    
        #region SetReference_T
        /// <summary>
        /// Passes the same device to each present child; the parent keeps no reference itself.
        /// </summary>
        public override void SetReference_T(LabDevice device)
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.SetReference_T(device);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.SetReference_T(device);
            }
        }
        #endregion
        #region SetReference_E
        public override void SetReference_E(LabDevice device)
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.SetReference_E(device);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.SetReference_E(device);
            }
        }
        #endregion
        #region GetReferences
        /// <summary>
        /// The out lists are always new, so callers get empty lists when there are no children.
        /// Ascending devices come before descending ones, and a device used by both trips appears
        /// twice.
        /// </summary>
        public override void GetReferences(out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();
            List<LabDevice> deviceList_T;
            List<LabDevice> deviceList_E;

            if (AscSetPointData != null)
            {
                AscSetPointData.GetReferences(out deviceList_T, out deviceList_E);
                devices_T.AddRange(deviceList_T);
                devices_E.AddRange(deviceList_E);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.GetReferences(out deviceList_T, out deviceList_E);
                devices_T.AddRange(deviceList_T);
                devices_E.AddRange(deviceList_E);
            }
        }
        #endregion
        #region GetOtherDevices
        /// <summary>
        /// Same collection pattern as GetReferences, for controller and field devices.
        /// </summary>
        public override void GetOtherDevices(out List<LabDevice> devices_Controller,out List<LabDevice> devices_Field)
        {
            devices_Controller = new List<LabDevice>();
            devices_Field = new List<LabDevice>();
            List<LabDevice> deviceList_Controller;
            List<LabDevice> deviceList_Field;

            if (AscSetPointData != null)
            {
                AscSetPointData.GetOtherDevices(out deviceList_Controller, out deviceList_Field);
                devices_Controller.AddRange(deviceList_Controller);
                devices_Field.AddRange(deviceList_Field);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.GetOtherDevices(out deviceList_Controller, out deviceList_Field);
                devices_Controller.AddRange(deviceList_Controller);
                devices_Field.AddRange(deviceList_Field);
            }
        }

        private void GetReferences(TemperatureIndicatorSetPointDataBase spData, out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            spData.GetReferences(out devices_T, out devices_E);
        }
        #endregion
        #region IsValidReference
        /// <summary>
        /// Every present child is checked even after one fails. With no children the result stays
        /// true.
        /// </summary>
        public override bool IsValidReference()
        {
            bool result = true;
            if (AscSetPointData != null)
            {
                if (!AscSetPointData.IsValidReference())
                    result = false;
            }
            if (DescSetPointData != null)
            {
                if (!DescSetPointData.IsValidReference())
                    result = false;
            }
            return result;
        }
        #endregion
        #region RefreshSetPointDatasReference
        /// <summary>
        /// Forwards the device unchanged to each present child.
        /// </summary>
        public override void RefreshSetPointDatasReference(LabDevice device)
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.RefreshSetPointDatasReference(device);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.RefreshSetPointDatasReference(device);
            }
        }
        #endregion
        #region RefreshSetPointDatasOtherDevices
        public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            if (AscSetPointData != null)
            {
                AscSetPointData.RefreshSetPointDatasOtherDevices(devices);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.RefreshSetPointDatasOtherDevices(devices);
            }
        }
        #endregion

        /// <summary>
        /// Builds the text stored in SummaryInfoStr. One-way test data appends just the ascending
        /// summary with no heading. Round-trip data gives each present trip a dashed heading with
        /// the localized trip abbreviation, followed by that child's summary. Example: with two
        /// groups and both trips, the text is the group line, ascending heading, ascending summary,
        /// descending heading, descending summary.
        /// </summary>
        public override string GetSetPointSummaryInfoStr()
        {
            StringBuilder sb = new StringBuilder();

            // The group line appears only when a profile exists and it has more than one group.
            if (CalibrationItemProfile != null && CalibrationItemProfile.Groups > 1)
                sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_GROUP_N"), CycleNumber));

            if (!(TestData as TemperatureTestData).IsRoundTrip)
            {
                sb.Append(GetSetPointSummaryInfoStr(AscSetPointData));
            }
            else
            {
                if (AscSetPointData != null)
                {
                    sb.AppendLine("-------" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POSITIVETRIPABBR") + "-------");
                    sb.Append(GetSetPointSummaryInfoStr(AscSetPointData));
                }
                if (DescSetPointData != null)
                {
                    sb.AppendLine("-------" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REVERSETRIPABBR") + "-------");
                    sb.Append(GetSetPointSummaryInfoStr(DescSetPointData));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// A missing child contributes an empty string, so one-way mode without an ascending child
        /// yields at most the group line.
        /// </summary>
        private string GetSetPointSummaryInfoStr(TemperatureIndicatorSetPointDataBase spData)
        {
            if (spData != null)
                return spData.GetSetPointSummaryInfoStr();
            else
                return string.Empty;
        }

    }


}
