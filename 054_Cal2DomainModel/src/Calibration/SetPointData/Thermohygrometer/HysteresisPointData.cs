/*
 * Pairs an ascending and a descending measurement of the same calibration point and derives their
 * hysteresis error. The constructor builds both points by reflection from a caller-supplied type.
 * DataMapping forwards test data to both points. CalculateHysteresisError recomputes each point's
 * indication error and then takes the absolute difference. The SequenceNumber setter pushes its
 * value down to both points so they stay ordered with the pair. HysteresisPointData only fixes the
 * generic parameter to ThermohygrometerSetPointData.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer
{
    [Serializable]
    public class HysteresisPointData : HysteresisPointDataBase<ThermohygrometerSetPointData>
    {
        /// <param name="type"></param> 給該method看實際要new出來的型態
        /// <param name="testData"></param>使用的測試資料來源
        /// <param name="calPoint"></param>使用的校正點資料來源
        public HysteresisPointData(Type type, TestDataBase testData, CalibrationPointInfo calPoint)
            : base(type, testData, calPoint)
        {

        }
    }

    /// <summary>
    /// The type passed to the constructor needs a public constructor taking a TestDataBase and a
    /// CalibrationPointInfo, or Activator.CreateInstance throws MissingMethodException. If the
    /// created object is not a T, the as cast leaves the point null. Both points receive the same
    /// testData and calPoint but are separate instances.
    /// </summary>
    [Serializable]
    public class HysteresisPointDataBase<T> : SimpleViewModel, ISequencedObject where T : ThermohygrometerSetPointData
    {
        #region Fields

        private bool _IsPassed;
        /// <summary>
        /// Both points are dereferenced without checks by SequenceNumber, DataMapping and
        /// CalculateHysteresisError.
        /// </summary>
        private T _AscPoint;
        private T _DescPoint;
        private double _HysteresisError;
        private int _SequenceNumber;

        #endregion

        #region Properties

        public bool IsPassed { get { return _IsPassed; } set { SetPropertyValue(ref _IsPassed, value, () => IsPassed); } }

        /// <summary>
        /// 正校正點資料
        /// </summary>
        public T AscPoint { get { return _AscPoint; } set { SetPropertyValue(ref _AscPoint, value, () => AscPoint); } }

        /// <summary>
        /// 反校正點資料
        /// </summary>
        public T DescPoint { get { return _DescPoint; } set { SetPropertyValue(ref _DescPoint, value, () => DescPoint); } }

        /// <summary>
        /// 此為計算正反向誤差後的正反向誤差
        /// </summary>
        public double HysteresisError { get { return _HysteresisError; } set { SetPropertyValue(ref _HysteresisError, value, () => HysteresisError); } }

        /// <summary>
        /// 此項目用於點順序使用
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                // The points are updated only when SetPropertyValue returns true, so assigning the
                // current number again leaves them untouched.
                if (SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber))
                {
                    AscPoint.SequenceNumber = value;
                    DescPoint.SequenceNumber = value;
                }
            }
        }

        #endregion

        #region Constructor

        /// <param name="type"></param> 給該method看實際要new出來的型態
        /// <param name="testData"></param>使用的測試資料來源
        /// <param name="calPoint"></param>使用的校正點資料來源
        public HysteresisPointDataBase(Type type, TestDataBase testData, CalibrationPointInfo calPoint)
        {
            //正點資料要new出來給該型態的class
            this.AscPoint = Activator.CreateInstance(type, testData, calPoint) as T;
            //反點資料要new出來給該型態的class
            this.DescPoint = Activator.CreateInstance(type, testData, calPoint) as T;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 計算遲滯點的誤差，主要取出正反向量測點誤差相減的絕對值
        /// </summary>
        public void CalculateHysteresisError()
        {
            // Both indication errors are recomputed here, so callers need not compute them first.
            // The result uses whatever readings the points hold at this moment.
            AscPoint.CalculateIndicationError();
            DescPoint.CalculateIndicationError();
            // The point type is read from AscPoint alone. Humidity points compare
            // HumidityIndicationError and every other type compares IndicationError. Example:
            // ascending 0.3 and descending -0.1 give a hysteresis error of 0.4.
            if (AscPoint.PointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.HumidityPoint)
            {
                HysteresisError = Math.Abs(AscPoint.HumidityIndicationError - DescPoint.HumidityIndicationError);
            }
            else
            {
                HysteresisError = Math.Abs(AscPoint.IndicationError - DescPoint.IndicationError);
            }
        }

        /// <summary>
        /// Each point maps the same test data on its own.
        /// </summary>
        public void DataMapping(TestDataBase testData)
        {
            AscPoint.DataMapping(testData);
            DescPoint.DataMapping(testData);
        }

        #endregion
    }

}
