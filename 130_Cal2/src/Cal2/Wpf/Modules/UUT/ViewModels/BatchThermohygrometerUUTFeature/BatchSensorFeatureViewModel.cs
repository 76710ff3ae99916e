/*
 * Prepares batch entry for sensor UUTs in the thermohygrometer group. The constructor loads the
 * RTD wire types for the view, creates the subtype selection command, and gives a new first UUT
 * default second-channel values. It then fills the output unit list with every ElectricSignalUnit
 * name and sets the first UUT's second output unit to volts when it is empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature
{
    class BatchSensorFeatureViewModel:BatchThermohygrometerUUTFeatureViewModel
    {
        /// <summary>
        /// 传感器源表单位列表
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

        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }

        public BatchSensorFeatureViewModel(Wpf.ModuleBase.UUTType uutType)
            : base(uutType)
        {
            WireTypeList = RTDWireType.GetRTDWireTypes();

            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);

            #region 初始化传感器上限，一点、两点
            // Only UUTList[0] is seeded, and only when it is new and not marked latest: the second
            // channel gets resolution 1, input 0 to 100 and output 0 to 1.
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                UUTList[0].Resolution2=1;
                UUTList[0].InputSignalLRV2 = 0;
                UUTList[0].InputSignalURV2 = 100;
                UUTList[0].OutputSignalLRV2 = 0;
                UUTList[0].OutputSignalURV2 = 1;
                UUTList[0].ServiceCondition = DomainModel.ServiceConditionType.FirstCalibration;
            }
            #endregion

            #region 初始化传感器源表单位
            // The list is rebuilt on every construction, holding one name per unit in the order
            // GetUnits returns them.
            var units = DomainModel.ElectricSignalUnit.GetUnits();
            OutputSignalUnitList = new ObservableCollection<string>();
            foreach (var unit in units)
            {
                OutputSignalUnitList.Add(unit.Name);
            }

            // This also runs for loaded records: a null or empty second output unit becomes the
            // volts name, and a value already set is left alone.
            if (string.IsNullOrEmpty(UUTList[0].OutputSignalUnitString2))
            {
                UUTList[0].OutputSignalUnitString2 = DomainModel.ElectricSignalUnit.Volts.Name;
            }
            #endregion
        }
        public void UUTSubTypeSelectionChanged()
        {
        }
    }
}
