/*
 * Groups the readings for every radial position at one axial test point of a calibration furnace,
 * with a display name equal to that axial number. The base constructor first builds empty
 * fixed-position and moved-position sets for this object. The constructor then starts an empty
 * child collection, which callers fill. Validity is judged only by those children, and Calculate
 * adds nothing to the base result.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureCalBase.CollectionData
{
    /// <summary>
    /// 校准炉温度场均匀性测试每个轴向测试点不同径向测量数据类
    /// </summary>
    public class CalibrationFurnaceRadialSectionTestData : TemperatureFieldTestPointDataBase
    {
        /// <summary>
        /// 轴向测试点编号
        /// </summary>
        private int _AxialPoint;

        /// <summary>
        /// 轴向测试点编号
        /// </summary>
        public int AxialPoint
        {
            get { return _AxialPoint; }
        }

        /// <summary>
        /// Refresh display name
        /// </summary>
        private void RefreshDisplayName()
        {
            DisplayName = AxialPoint.ToString();
        }

        /// <summary>
        /// 包含径向的测试点
        /// </summary>
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _UniformityTestData;

        /// <summary>
        /// 包含径向的测试点
        /// </summary>
        public ObservableCollection<CalibrationFurnaceUniformityTestData> UniformityTestData
        {
            get { return _UniformityTestData; }
            set
            {
                SetPropertyValue(ref _UniformityTestData, value, () => UniformityTestData);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="axialTestPoint"></param>
        /// <param name="tpVm"></param>
        public CalibrationFurnaceRadialSectionTestData(int axialTestPoint, TemperatureTestProgramViewModelBase tpVm)
            : base(tpVm)
        {
            // AxialPoint has no setter, so the number stored here and the display name built from
            // it stay in step for the object's lifetime.
            _AxialPoint = axialTestPoint;
            RefreshDisplayName();
            UniformityTestData = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
        }

        /// <summary>
        /// 数据计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Only forwards the base result, and the base Calculate shown here always returns
            // true.
            if (base.Calculate() == false)
                return false;
            return true;
        }

        /// <summary>
        /// 验证数据有效性
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Does not call the base check, so this object's own fixed and moved sets are never
            // validated here. A null collection fails, while an empty collection passes because no
            // child can fail.
            if (UniformityTestData == null)
                return false;
            else if (UniformityTestData.Count(t => t.IsValidData() == false) > 0)//验证自身包含的Data是否真实有效
                return false;
            return true;
        }
    }
}
