using System;
using Selbera.Data.Entity.Model;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.PMC;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.SpaceTemperatureField;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// Heat-treatment furnace, which adds a calibration level, effective size and atmosphere to the
    /// climate chamber model.
    /// </summary>
    [Serializable]
    public class ThermalTreatmentFurnaceInfo : SpaceTemperatureFieldUUTInfo
    {
        public ThermalTreatmentFurnaceInfo()
            : base()
        {
        }

        public ThermalTreatmentFurnaceInfo(UUT uut)
            : base(uut)
        {
        }

        private ThermalTreatmentFurnaceCalibrationLevel _ThermalTreatmentFuranceCalibrationLevel;
        public ThermalTreatmentFurnaceCalibrationLevel ThermalTreatmentFuranceCalibrationLevel
        {
            get { return _ThermalTreatmentFuranceCalibrationLevel; }
            set { this.SetPropertyValue(ref _ThermalTreatmentFuranceCalibrationLevel, value, "ThermalTreatmentFuranceCalibrationLevel"); }
        }

        private double _EffectiveSize;
        public double EffectiveSize
        {
            get { return _EffectiveSize; }
            set { this.SetPropertyValue(ref _EffectiveSize, value, "EffectiveSize"); }
        }

        private string _ThermalTreatmentFuranceAtmosphere = string.Empty;
        public string ThermalTreatmentFuranceAtmosphere
        {
            get { return _ThermalTreatmentFuranceAtmosphere; }
            set { this.SetPropertyValue(ref _ThermalTreatmentFuranceAtmosphere, value, "ThermalTreatmentFuranceAtmosphere"); }
        }

        /// <summary>
        /// 将模型对象转换为UUT对象，以便保存到数据库
        /// </summary>
        public override UUT ConvertToUUT()
        {
            UUT _uut = base.ConvertToUUT();

            // Effective size is kept in the TCDiameter column of the record; ParseUUT reads it
            // back from there.
            _uut.TCDiameter = EffectiveSize;
            _uut.ThermalTreatmentFuranceAtmosphere = ThermalTreatmentFuranceAtmosphere;
            _uut.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFuranceCalibrationLevel;

            return _uut;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            this.ThermalTreatmentFuranceAtmosphere = uut.ThermalTreatmentFuranceAtmosphere;
            this.ThermalTreatmentFuranceCalibrationLevel = uut.ThermalTreatmentFuranceCalibrationLevel;
            // Effective size stays unchanged when TCDiameter is null.
            if (uut.TCDiameter.HasValue && uut.TCDiameter.HasValue)
                this.EffectiveSize = uut.TCDiameter.Value;
        }

        /// <summary>
        /// 获取温度偏差公差范围
        /// </summary>
        /// <returns></returns>
        public override TemperatureRange GetTemperatureToleranceOfUniformity()
        {
            // Stays Empty when the accuracy type is neither regular level nor fixed value, or the
            // level matches none listed.
            TemperatureRange tr = TemperatureRange.Empty;
            // Regular level: a symmetric limit for each furnace level, in the unit of the measure
            // range. Example: Level2 gives -5 to 5.
            if (AccuracyType.ID == TemperatureAccuracyType.RegularLevel.ID)
            {
                if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level1.LevelID)
                    tr = new TemperatureRange(-3, 3, this.TemperatureMeasureRange.Unit);
                else if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level2.LevelID)
                    tr = new TemperatureRange(-5, 5, this.TemperatureMeasureRange.Unit);
                else if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level3A.LevelID)
                    tr = new TemperatureRange(-8, 8, this.TemperatureMeasureRange.Unit);
                else if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level3.LevelID)
                    tr = new TemperatureRange(-10, 10, this.TemperatureMeasureRange.Unit);
                else if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level4.LevelID)
                    tr = new TemperatureRange(-15, 15, this.TemperatureMeasureRange.Unit);
                else if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level5.LevelID)
                    tr = new TemperatureRange(-20, 20, this.TemperatureMeasureRange.Unit);
                else if (ThermalTreatmentFuranceCalibrationLevel.LevelID == ThermalTreatmentFurnaceCalibrationLevel.Level6.LevelID)
                    tr = new TemperatureRange(-25, 25, this.TemperatureMeasureRange.Unit);
            }
            else if (AccuracyType.ID == TemperatureAccuracyType.FixedValue.ID)
            {
                // Fixed value: the limit is ±FixedToleranceValue. Example: 4 gives -4 to 4.
                tr = new TemperatureRange(-this.FixedToleranceValue, this.FixedToleranceValue, this.TemperatureMeasureRange.Unit);
            }

            return tr;
        }        
    }
}
