/*
 * Seeds default values for the first UUT in a batch of dew point instruments. The base constructor
 * builds UUTList; this constructor then adjusts only UUTList[0], and only when that record is new
 * and not marked latest. The record gets a resolution, a range in degrees Celsius, first
 * calibration as the service condition, and a fixed-value humidity tolerance type.
 */
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature
{
    internal class BatchDewPointFeatureViewModel : BatchThermohygrometerUUTFeatureViewModel
    {
        /// <summary>
        /// 温度源表单位列表
        /// </summary>
        private ObservableCollection<string> _OutputSignalUnitList;
        public ObservableCollection<string> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        public BatchDewPointFeatureViewModel(Wpf.ModuleBase.UUTType uutType)
            : base(uutType)
        {
            #region 初始化露点上限、下限
            // UUTList must contain at least one UUT at this point; loaded or latest records keep
            // their stored values.
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                UUTList[0].Resolution = 2;
                // Dew point range defaults to -20 to 20 in degrees Celsius.
                UUTList[0].InputSignalLRV = -20;
                UUTList[0].InputSignalURV = 20;
                UUTList[0].TemperatureUnitObject = TemperatureUnit.C;
                UUTList[0].ServiceCondition = ServiceConditionType.FirstCalibration;
                UUTList[0].SelectedHumidityToleranceType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
            }
            #endregion
        }
    }
}
