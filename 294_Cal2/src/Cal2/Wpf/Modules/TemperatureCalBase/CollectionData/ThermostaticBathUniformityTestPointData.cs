/*
 * Computes the moved-minus-fixed difference for one uniformity test point of a thermostatic bath,
 * with a display name taken from the point value. Unlike the furnace calculation, readings are
 * used as stored, with no CoolTempValue correction and no rounding. The electrical difference is
 * written whenever both sets are complete, and the temperature difference only when every reading
 * also carries a temperature. Results go into ETemperatureDiff, which Initialize recreates with
 * the same decimal settings.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureCalBase.CollectionData
{
    /// <summary>
    /// 温度介质恒温特性测试点数据类（多点）
    /// </summary>
    public class ThermostaticBathUniformityTestPointData : TemperatureFieldTestPointDataBase
    {
        private ThermostaticBathUniformityTestPoint _Point;

        /// <summary>
        /// SetPoint
        /// </summary>
        public ThermostaticBathUniformityTestPoint Point
        {
            get { return _Point; }
        }

        /// <summary>
        /// 刷新显示名称
        /// </summary>
        private void RefreshDisplayName()
        {
            DisplayName = Point.ToString();
        }

        /// <summary>
        /// 温度差值数据,用于计算电测量值的差值
        /// </summary>
        private CollectionDataBase _ETemperatureDiff;

        /// <summary>
        /// 温度差值数据
        /// </summary>
        public CollectionDataBase ETemperatureDiff
        {
            get { return _ETemperatureDiff; }
            set
            {
                SetPropertyValue(ref _ETemperatureDiff, value, () => ETemperatureDiff);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testPoint"></param>
        /// <param name="tpVm"></param>
        public ThermostaticBathUniformityTestPointData(ThermostaticBathUniformityTestPoint testPoint, TemperatureTestProgramViewModelBase tpVm)
            : base(tpVm)
        {
            // Point has no setter, so the display name built from Point.ToString stays current.
            _Point = testPoint;
            RefreshDisplayName();
            int stdDigits = (this.TestProgramVM.StdTestPanelList).Max(t => t.DecimalDigits);
            int stdDigitsT = (this.TestProgramVM.StdTestPanelList).Max(t => t.DecimalDigits_T);
            ETemperatureDiff = new CollectionDataBase(stdDigits, stdDigitsT, 0);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // This override also runs from the base constructor, before ETemperatureDiff is
            // created, which is why the null guard is needed. The field is then created in the
            // constructor body.
            if (ETemperatureDiff != null)
                ETemperatureDiff = new CollectionDataBase(ETemperatureDiff.DecimalDigits, ETemperatureDiff.DecimalDigits_T, 0);
        }

        /// <summary>
        /// 数据计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            if (base.Calculate() == false)
                return false;

            // Average below needs at least one reading in each set.
            if (FixedPointData == null || FixedPointData.Count == 0 || MovePointData == null || MovePointData.Count == 0)
                return false;

            if (FixedPointData.Any(t => t.ElectricalValue == null || t.ElectricalValue.IsEmpty()) ||
                MovePointData.Any(t => t.ElectricalValue == null || t.ElectricalValue.IsEmpty()))
                return false;

            // For example, fixed readings 4.100 and 4.104 average 4.102 and moved readings 4.110
            // and 4.112 average 4.111. The stored difference is 0.009, in the unit of the first
            // fixed reading.
            double defAvgE = FixedPointData.Average(t => t.ElectricalValue.Value);
            double stdAvgE = MovePointData.Average(t => t.ElectricalValue.Value);
            //E的差值
            ETemperatureDiff.ElectricalValue = PhysicalQuantity.CreateRightInstance(stdAvgE - defAvgE, FixedPointData.First().ElectricalValue.Unit);

            //T的差值
            if (FixedPointData.All(t => t.TemperatureValue != null && !t.TemperatureValue.IsEmpty()) &&
                MovePointData.All(t => t.TemperatureValue != null && !t.TemperatureValue.IsEmpty()))
            {
                // The electrical averages are no longer needed, so the same variables now hold
                // temperature averages. If any temperature is missing, TemperatureValue keeps its
                // earlier value and the method still returns true.
                defAvgE = FixedPointData.Average(t => t.TemperatureValue.Value);
                stdAvgE = MovePointData.Average(t => t.TemperatureValue.Value);
                ETemperatureDiff.TemperatureValue = PhysicalQuantity.CreateRightInstance(stdAvgE - defAvgE, FixedPointData.First().TemperatureValue.Unit);
            }
            return true;
        }
    }
}
