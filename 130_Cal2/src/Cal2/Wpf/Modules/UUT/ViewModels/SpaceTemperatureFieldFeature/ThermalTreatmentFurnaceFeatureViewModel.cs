/*
 * Feature view model for thermal treatment furnaces, chosen for UUT type "500020". After the space
 * temperature field base has run, it offers two accuracy types and defaults the UUT to the regular
 * level type. It loads the default calibration levels and ties the UUT's level to an entry of that
 * collection. New UUTs also get a full-span tolerance of 3.
 */
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.SpaceTemperatureField;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels.SpaceTemperatureFieldFeature
{
    /// <summary>
    /// 热处理炉交互逻辑
    /// </summary>
    [DUTFeatureViewModel("500020")] //根据窗口传回来的UUT类型，来确定使用哪个界面
    public class ThermalTreatmentFurnaceFeatureViewModel : SpaceTemperatureFieldFeatureViewModel
    {
        //backing fields
        private ObservableCollection<ThermalTreatmentFurnaceCalibrationLevel> _CalibrationLevels;
        private ThermalTreatmentFurnaceCalibrationLevel _SelectedLevel;
        private ObservableCollection<TemperatureAccuracyType> _SupportAccuracyTypeList;

        public ObservableCollection<ThermalTreatmentFurnaceCalibrationLevel> CalibrationLevels
        {
            get { return _CalibrationLevels; }
            set { SetPropertyValue<ObservableCollection<ThermalTreatmentFurnaceCalibrationLevel>>(ref _CalibrationLevels, value, "CalibrationLevels"); }
        }

        /// <summary>
        /// A bound selection that the constructor does not set; setting it does not change the UUT.
        /// </summary>
        public ThermalTreatmentFurnaceCalibrationLevel SelectedLevel
        {
            get { return _SelectedLevel; }
            set { SetPropertyValue<ThermalTreatmentFurnaceCalibrationLevel>(ref _SelectedLevel, value, "SelectedLevel"); }
        }

        public ObservableCollection<TemperatureAccuracyType> SupportAccuracyTypeList
        {
            get { return _SupportAccuracyTypeList; }
            set { SetPropertyValue<ObservableCollection<TemperatureAccuracyType>>(ref _SupportAccuracyTypeList, value, () => this.SupportAccuracyTypeList); }
        }

        public ThermalTreatmentFurnaceFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Only RegularLevel and FixedValue are offered, in that order.
            SupportAccuracyTypeList = new ObservableCollection<TemperatureAccuracyType>();
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);

            // A stored type is overwritten only for a new, not-latest UUT or when the stored type
            // is unknown.
            if ((this.UUT.IsNew && !this.UUT.IsLatestUUT) || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.RegularLevel;
            }
            // Must be loaded before the level assignments below, which pick from this collection.
            CalibrationLevels = ThermalTreatmentFurnaceCalibrationLevel.GetDefaultLevel();
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                // FirstOrDefault gives null when the default collection is empty.
                uut.ThermalTreatmentFuranceCalibrationLevel = CalibrationLevels.FirstOrDefault();
                uut.ToleranceFullSpan = 3;

            }
            else if (uut.ThermalTreatmentFuranceCalibrationLevel != null)
            {
                //避免传进来的对象是重新构建出来的，导致RegularLevel编辑框为空的现象
                uut.ThermalTreatmentFuranceCalibrationLevel = CalibrationLevels.FirstOrDefault(t => t.LevelID == uut.ThermalTreatmentFuranceCalibrationLevel.LevelID);
            }
        }
    }
}
