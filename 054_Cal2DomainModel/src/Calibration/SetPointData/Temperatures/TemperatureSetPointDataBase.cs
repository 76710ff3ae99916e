using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.ToleranceAndRange;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.TestConfiguration;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public abstract class TemperatureSetPointDataBase : SetPointDataBase
    {
        #region 参考器具

        /// <summary>设定校正项</summary>
        public Temperature TemperatureSetPoint
        {
            // Builds the set point in the calibration point's own unit; with no calibration point
            // it yields Temperature.Empty rather than throwing.
            get { return this.CalibrationPoint != null ? new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit)) : Temperature.Empty; }
        }

        /// <summary>取得校正单位每小数位数</summary>
        public abstract void SetDataDecimalDigits();

        /// <summary>清除量测资料 (供未取得量测资料时状态指示用)</summary>
        public abstract void ClearResultData();

        /// <summary>设定温度参考器具</summary>
        public abstract void SetReference_T(LabDevice device);

        /// <summary>设定感测器输出讯号参考器具</summary>
        public abstract void SetReference_E(LabDevice device);

        /// <summary>取得量测资料档的参考器具</summary>
        public abstract void GetReferences(
            out List<LabDevice> devices_T,
            out List<LabDevice> devices_E);

        /// <summary>取得量测资料档的所有其他器具</summary>
        public abstract void GetOtherDevices(
            out List<LabDevice> devices_C,
            out List<LabDevice> devices_F);

        /// <summary>检查参考是否有效</summary>
        /// <returns>True: 有效</returns>
        public abstract bool IsValidReference();

        /// <summary>依据温度参考器具更新量度资料</summary>
        public abstract void RefreshSetPointDatasReference(LabDevice device);

        /// <summary>依据其他器具更新量度资料</summary>
        public abstract void RefreshSetPointDatasOtherDevices(List<LabDevice> devices);

        #endregion 参考器具

        /// <summary>
        /// Subclasses override this to pick their own item from the profile; the base value None is
        /// what CalibrationItemProfile looks up when a subclass does not override it.
        /// </summary>
        protected virtual TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get
            {
                return TemperatureCalibrationItemType.None;
            }
        }

        /// <summary>
        /// Returns null when there is no test data, when the profile is not a
        /// TemperatureCalibrationProfile, or when the profile has no item for this type. Callers
        /// must handle null.
        /// </summary>
        public TemperatureCalibrationItem CalibrationItemProfile
        {
            get
            {
                if (this.TestData != null)
                {
                    TemperatureCalibrationProfile profile = this.TestData.Profile as TemperatureCalibrationProfile;
                    if (profile != null)
                    {
                        TemperatureCalibrationItem item = profile.GetTestItem(TemperatureCalibrationItemType);
                        if (item != null)
                            return item;
                    }
                }
                return null;
            }
        }

        #region --Method--
        /// <summary>将校正点中相同的项目参数整批转存到其余同类别校正点</summary>
        public virtual void ImportCommonData(TemperatureSetPointDataBase spData)
        {
        }

        /// <summary>
        /// Only rebinds TestData. Overrides should call this first so that TestData is set before
        /// they read from it.
        /// </summary>
        public virtual void DataMapping(TestDataBase testData)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// The base class has no correction IDs and returns a new empty list, never null.
        /// </summary>
        public virtual List<string> GetECorrectionIDList()
        {
            return new List<string>();
        }

        /// <summary>
        /// The base class has no summary and returns an empty string.
        /// </summary>
        public virtual string GetSetPointSummaryInfoStr()
        {
            return String.Empty;
        }
        #endregion
    }
}
