/*
 * Wraps one thermohygrometer set-point for an indication test and mirrors its computed errors into
 * bindable properties. The constructor creates the point by reflection, and DataMapping forwards
 * test data to it. CalculateIndication runs the point's own error calculation and then copies both
 * the temperature and the humidity indication error. SequenceNumber is passed down to the wrapped
 * point.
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
    public class IndicationPointData : IndicationPointDataBase<ThermohygrometerSetPointData>
    {
        /// <param name="type"></param> 給該method看實際要new出來的型態
        /// <param name="testData"></param>使用的測試資料來源
        /// <param name="calPoint"></param>使用的校正點資料來源
        public IndicationPointData(Type type, TestDataBase testData, CalibrationPointInfo calPoint)
            : base(type, testData, calPoint)
        {
            
        }
    }

    /// <summary>
    /// The constructor's type needs a public constructor taking a TestDataBase and a
    /// CalibrationPointInfo. If the created object is not a T, the as cast leaves IndicationPoint
    /// null, and every method here then fails on it.
    /// </summary>
    [Serializable]
    public class IndicationPointDataBase<T> : SimpleViewModel, ISequencedObject where T : ThermohygrometerSetPointData
    {
        #region Fields

        private double _HumidityIndicationError;
        private T _IndicationPoint;
        private double _IndicationError;
        private int _SequenceNumber;

        #endregion

        #region Properties

        /// <summary>
        /// 校正點資料
        /// </summary>
        public T IndicationPoint { get { return _IndicationPoint; } set { SetPropertyValue(ref _IndicationPoint, value, () => IndicationPoint); } }

        /// <summary>
        /// This property and HumidityIndicationError are copies of the wrapped point's values. Only
        /// CalculateIndication refreshes them, so they go stale if the point is recalculated
        /// directly.
        /// </summary>
        public double IndicationError { get { return _IndicationError; } set { SetPropertyValue(ref _IndicationError, value, () => IndicationError); } }

        public double HumidityIndicationError { get { return _HumidityIndicationError; } set { SetPropertyValue(ref _HumidityIndicationError, value, () => HumidityIndicationError); } }

        public int SequenceNumber
        {
            get { return this._SequenceNumber; }
            // The value is forwarded to the point only when SetPropertyValue returns true.
            set { if (SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber)) IndicationPoint.SequenceNumber = value; }
        }
        #endregion

        #region Constructor

        /// <param name="type"></param> 給該method看實際要new出來的型態
        /// <param name="testData"></param>使用的測試資料來源
        /// <param name="calPoint"></param>使用的校正點資料來源
        public IndicationPointDataBase(Type type, TestDataBase testData, CalibrationPointInfo calPoint)
        {
            //要new出來給該型態的class
            this.IndicationPoint = Activator.CreateInstance(type, testData, calPoint) as T;
        }

        #endregion

        #region Methods

        //計算指示誤差
        public void CalculateIndication()
        {
            // Both errors are copied whatever the point type, so the caller chooses between
            // IndicationError and HumidityIndicationError.
            IndicationPoint.CalculateIndicationError();
            IndicationError = IndicationPoint.IndicationError;
            HumidityIndicationError = IndicationPoint.HumidityIndicationError;
        }

        public void DataMapping(TestDataBase testData)
        {
            IndicationPoint.DataMapping(testData);
        }

        #endregion

    }
}
