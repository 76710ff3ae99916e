/*
 * Holds repeated measurements of one thermohygrometer calibration point, one for each cycle
 * configured in the test profile. It reduces them to a repeatability error, the spread between the
 * largest and smallest indication error. The constructor reads the cycle count from the profile,
 * creates each point by reflection, tags it with its zero-based CycleIndex and hands the filled
 * collection to SequencingService. DataMapping forwards test data to every point, and
 * CalculateRepeatabilityError recomputes each point's error before taking the spread. The
 * SequenceNumber setter copies its value to every point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
namespace Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer
{
    [Serializable]
    public class RepeatabilityPointData : RepeatabilityPointDataBase<ThermohygrometerSetPointData>
    {
        /// <summary>
        /// 實作Thermohygrometer Device需要的實際SetPointData class
        /// </summary>
        /// <param name="type"></param> 給該method看實際要new出來的型態
        /// <param name="testData"></param>使用的測試資料來源
        /// <param name="calPoint"></param>使用的校正點資料來源
        public RepeatabilityPointData(Type type, TestDataBase testData, CalibrationPointInfo calPoint)
            :base(type, testData, calPoint)
        {

        }
    }

    /// <summary>
    /// Every repeated point is built from the same type, testData and calPoint. The type needs a
    /// public constructor taking a TestDataBase and a CalibrationPointInfo.
    /// </summary>
    [Serializable]
    public class RepeatabilityPointDataBase<T> : SimpleViewModel, ISequencedObject where T : ThermohygrometerSetPointData
    {
        #region Fields

        private bool _IsPassed;
        private ObservableCollection<T> _RepeatabilityPoints;
        private double _RepeatabilityError;
        private int _SequenceNumber;

        #endregion

        #region Properties
        public bool IsPassed { get { return _IsPassed; } set { SetPropertyValue(ref _IsPassed, value, () => IsPassed); } }

        /// <summary>
        /// 重複性的點資料，會有相同的點多次的資料
        /// </summary>
        public ObservableCollection<T> RepeatabilityPoints
        {
            get { return _RepeatabilityPoints; }
            set
            {
                // Replacing the collection is allowed, but the new collection is not re-sequenced
                // and its points get no CycleIndex from this class.
                SetPropertyValue(ref _RepeatabilityPoints, value, () => RepeatabilityPoints);
            }
        }

        /// <summary>
        /// 此為計算重複性誤差後的重複性誤差
        /// </summary>
        public double RepeatabilityError { get { return _RepeatabilityError; } set { SetPropertyValue(ref _RepeatabilityError, value, () => RepeatabilityError); } }
        
        /// <summary>
        /// 此項目用於點順序使用
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                if (SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber))
                {
                    // All is used as a loop here. The lambda always returns true, so every point
                    // is visited, and the Boolean result is discarded.
                    RepeatabilityPoints.All(
                    t =>
                    {
                        t.SequenceNumber = value;
                        return true;
                    });
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// 實作Thermohygrometer Device需要的實際SetPointData class
        /// </summary>
        /// <param name="type"></param> 給該method看實際要new出來的型態
        /// <param name="testData"></param>使用的測試資料來源
        /// <param name="calPoint"></param>使用的校正點資料來源
        public RepeatabilityPointDataBase(Type type, TestDataBase testData, CalibrationPointInfo calPoint)
        {
            this.RepeatabilityPoints = new ObservableCollection<T>();
            // testData.Profile must be a ThermohygrometerCalibrationProfile. With any other
            // profile, profile is null and reading Cycles throws NullReferenceException.
            var profile = testData.Profile as ThermohygrometerCalibrationProfile;
            //依重複性次數，new出型態class到list裡
            for (int layer = 0; layer < profile.Cycles; layer++)
            {
                var pt = Activator.CreateInstance(type, testData, calPoint) as T;
                // CycleIndex is zero-based in insertion order. With Cycles = 3 the points get 0, 1
                // and 2.
                pt.CycleIndex = layer;
                RepeatabilityPoints.Add(pt);
            }
            // Runs after the loop, so the service receives the complete collection.
            SequencingService.SetCollectionSequence(RepeatabilityPoints);
        }

        #endregion

        #region Methods

        /// <summary>
        /// 計算重複點的誤差，取出重複性量測點中最高與最低數值相減的絕對值
        /// </summary>
        public void CalculateRepeatabilityError()
        {
            List<double> compensatedPoints = new List<double>();
            foreach (T pt in RepeatabilityPoints)
            {
                // Each point's error is recomputed before it is collected, so stale errors from an
                // earlier run are not used.
                pt.CalculateIndicationError();
                // Each point's own PointType decides whether its humidity or its temperature error
                // is collected.
                if (pt.PointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.HumidityPoint)
                {
                    compensatedPoints.Add(pt.HumidityIndicationError);
                }
                else
                {
                    compensatedPoints.Add(pt.IndicationError);
                }
            }

            // Example: errors of 0.2, -0.1 and 0.4 give 0.4 - (-0.1) = 0.5. Max and Min throw
            // InvalidOperationException on an empty list, which is the case when the profile has
            // zero cycles.
            this.RepeatabilityError = Math.Abs(compensatedPoints.Max() - compensatedPoints.Min());
        }

        public void DataMapping(TestDataBase testData)
        {
            foreach (T pt in RepeatabilityPoints)
            {
                pt.DataMapping(testData);
            }
        }
        #endregion

    }
}
