/*
 * Prepares batch entry for temperature and humidity transmitter UUTs. The constructor loads the
 * RTD wire types and seeds a new first UUT with default ranges for both channels. It then builds
 * the output unit list from ElectricSignalUnit names and uses the first name for any empty unit on
 * the first UUT. The list has to be filled before those fallbacks run, because they read from it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature
{
    internal class BatchTransmitterFeatureViewModel : BatchThermohygrometerUUTFeatureViewModel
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

        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, "WireTypeList"); }
        }

        public BatchTransmitterFeatureViewModel(Wpf.ModuleBase.UUTType uutType)
            : base(uutType)
        {
            WireTypeList = RTDWireType.GetRTDWireTypes();

            #region 初始化温湿度变送器上限、下限；输出信号上限、下限
            //是新建的，不是默认新建的
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                // Both channels get resolution 2; channel one spans 0 to 60 in degrees Celsius and
                // channel two spans 0 to 100, each with a 4 to 20 output, and the service
                // condition is first calibration.
                UUTList[0].Resolution = 2;
                UUTList[0].Resolution2 = 2;
                UUTList[0].InputSignalLRV = 0;
                UUTList[0].InputSignalURV = 60;
                UUTList[0].TemperatureUnitObject = TemperatureUnit.C;
                UUTList[0].InputSignalLRV2 = 0;
                UUTList[0].InputSignalURV2 = 100;
                UUTList[0].OutputSignalLRV = 4;
                UUTList[0].OutputSignalURV = 20;
                UUTList[0].OutputSignalLRV2 = 4;
                UUTList[0].OutputSignalURV2 = 20;
                UUTList[0].ServiceCondition = ServiceConditionType.FirstCalibration;
            }
            #endregion

            #region 初始化温度源表单位
            // Names are added in the order GetUnits returns them, so the first unit returned
            // becomes the fallback below.
            var units = DomainModel.ElectricSignalUnit.GetUnits();
            OutputSignalUnitList = new ObservableCollection<string>();
            foreach (var unit in units)
            {
                OutputSignalUnitList.Add(unit.Name);
            }

            // This also runs for loaded records: a null or empty unit takes the first list name,
            // or stays null if GetUnits returned no units.
            if (string.IsNullOrEmpty(UUTList[0].OutputSignalUnitString))
            {
                UUTList[0].OutputSignalUnitString = OutputSignalUnitList.FirstOrDefault();
            }
            if (string.IsNullOrEmpty(UUTList[0].OutputSignalUnitString2))
            {
                UUTList[0].OutputSignalUnitString2 = OutputSignalUnitList.FirstOrDefault();
            }
            #endregion
        }
    }
}
