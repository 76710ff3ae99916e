/*
 * Configures batch entry for clinical thermometers, offering fixed-value, range and custom
 * accuracy. CreatNewUUT gives a new, non-latest entry a 0 to 100 range, a 0.15 tolerance and a
 * resolution. SetDefaultTolerance then applies subtype defaults to every created entry, and
 * SubUUTTypeChanged reapplies them whenever the subtype changes.
 */
using System;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    internal class BatchClinicalThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// 临床温度计构造函数。
        /// </summary>
        public BatchClinicalThermometerFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);//准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Range);//准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);//准确度定义方式

            this.Add();
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();

            if (result.IsNew && result.IsLatestUUT == false)
            {
                result.InputSignalLRV = 0;
                result.InputSignalURV = 100;
                result.ToleranceFullSpan = 0.15;   //临床体温计的允许误差默认值
                result.UUTResolution = result.UUTResolution ?? ResolutionList.FirstOrDefault();
            }

            // Runs for every created entry, not only new ones, and overrides the 0.15 set above
            // for the three listed subtypes.
            SetDefaultTolerance(result);

            return result;
        }


        /// <summary>
        /// 在SubUUTType 被用户发生改变的时候，需要从新指定默认值。
        /// </summary>
        /// <param name="uut"></param>
        protected override void SubUUTTypeChanged(UUT uut)
        {
            //根据UUT类型设置默认的判定上限。
            SetDefaultTolerance(uut);
        }

        /// <summary>
        /// Writes the accuracy type and tolerances keyed by UUTSubTypeID. A null entry or any other
        /// subtype is left unchanged, so its current values stand.
        /// </summary>
        private void SetDefaultTolerance(UUT uut)
        {
            if (uut != null)
            {
                switch (uut.UUTSubTypeID)
                {
                    // Adult and veterinary both become Range, with ToleranceFullSpan -0.15 and
                    // ToleranceReading 0.1. The infant case does not touch ToleranceReading, so it
                    // keeps its prior value.
                    case SubUUTTypeConstant.T_CLINICALTHERMOMETER_ADULT:
                    case SubUUTTypeConstant.T_CLINICALTHERMOMETER_VETERINARY:
                        uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.Range;
                        uut.ToleranceFullSpan = -0.15;
                        uut.ToleranceReading = 0.1;
                        break;
                    case SubUUTTypeConstant.T_CLINICALTHERMOMETER_INFANT:
                        uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        uut.ToleranceFullSpan = 0.15;
                        break;
                }
            }
        }

    }
}
