/*
 * Defines the industrial RTD variants of three calibration data levels: a final result, a
 * round-trip record that holds several trip directions, and a single-trip record. Each constructor
 * only forwards its arguments to the matching RTD base class, so all data handling stays in those
 * bases. The two reflection-type overrides chain the levels together: the final result names the
 * round-trip class, and the round-trip class names the single-trip class.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 工业铂电阻终结果
    /// </summary>
    [Serializable]
    public class IndustrialRTDSetPointDataFinalResult : RTDSetPointDataFinalResult
    {
        #region Constructors End

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="point"></param>
        public IndustrialRTDSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {

        }
        #endregion

        #region IReflect

        /// <summary>
        /// 终点值计算类型
        /// </summary>
        public override Type SetPointDataFinalResultReflectionType
        {
            // Names the industrial round-trip class declared below as the type for the level under
            // the final result.
            get { return typeof(IndustrialRTDRoundTripSetPointData); }
        }

        #endregion
    }

    /// <summary>
    /// 工业铂电阻来回点数据
    /// </summary>
    [Serializable]
    public class IndustrialRTDRoundTripSetPointData : RTDRoundTripSetPointData
    {
        #region Constructors End

        /// <summary>
        /// The list of trip types goes to the base unchanged, and nothing here filters or checks
        /// it.
        /// </summary>
        public IndustrialRTDRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }

        #endregion

        #region IReflect

        /// <summary>
        /// 终点值计算类型
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            // Closes the chain: the round-trip level names the industrial single-trip class, which
            // adds no behaviour beyond its base.
            get { return typeof(IndustrialRTDSetPointData); }
        }

        #endregion
    }

    /// <summary>
    /// 往返来回数据类
    /// </summary>
    [Serializable]
    public class IndustrialRTDSetPointData : RTDSetPointData
    {
        #region Constructors End

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="point"></param>
        /// <param name="tripType"></param>
        public IndustrialRTDSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }
        #endregion
    }
}
