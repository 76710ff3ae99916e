/*
 * Holds the two measurement sets shared by every temperature-field test point: readings at a fixed
 * position and readings at a moved position, both sized from the owning test program. The
 * constructor stores the program view model and then calls the virtual Initialize. Any override
 * therefore runs before the derived constructor body has set its own fields, and must tolerate
 * those fields still being null. Each derived Calculate shown calls this base version first and
 * stops on false.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using System;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureCalBase.CollectionData
{
    /// <summary>
    /// 温度场测试点数据基础类
    /// </summary>
    public abstract class TemperatureFieldTestPointDataBase : SimpleViewModel
    {
        /// <summary>
        /// 测试点的名称
        /// </summary>
        private string _DisplayName;

        /// <summary>
        /// 测试点的名称
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
            set
            {
                SetPropertyValue(ref _DisplayName, value, () => this.DisplayName);
            }
        }

        /// <summary>
        /// 定点测量集
        /// </summary>
        private CollectionDataMuster _FixedPointData;

        /// <summary>
        /// 定点测量集
        /// </summary>
        public CollectionDataMuster FixedPointData
        {
            get
            {
                return _FixedPointData;
            }
            set
            {
                SetPropertyValue(ref _FixedPointData, value, () => this.FixedPointData);
            }
        }

        /// <summary>
        /// 移点测量集
        /// </summary>
        private CollectionDataMuster _MovePointData;

        /// <summary>
        /// 移点测量集
        /// </summary>
        public CollectionDataMuster MovePointData
        {
            get
            {
                return _MovePointData;
            }
            set
            {
                SetPropertyValue(ref _MovePointData, value, () => this.MovePointData);
            }
        }

        /// <summary>
        /// Set only by the constructor here. Initialize, IsValidData and the derived calculations
        /// read the panels, the current calibration item and the set point through it.
        /// </summary>
        private TemperatureTestProgramViewModelBase _TestProgramVM;

        /// <summary>
        /// 对应的测试项目ViewModel
        /// </summary>
        public TemperatureTestProgramViewModelBase TestProgramVM
        {
            get { return _TestProgramVM; }
            protected set { _TestProgramVM = value; }
        }

        private bool _IsCompleted;

        public bool IsCompleted
        {
            get { return _IsCompleted; }
            set
            {
                SetPropertyValue(ref _IsCompleted, value, () => IsCompleted);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tpVm"></param>
        public TemperatureFieldTestPointDataBase(TemperatureTestProgramViewModelBase tpVm)
        {
            // Must be assigned before Initialize, which reads StdTestPanelList and
            // CurrentCalibrationItem from it.
            TestProgramVM = tpVm;
            Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Initialize()
        {
            // Takes the highest precision among the standard panels, so panels with 3 and 4 digits
            // give 4. An empty panel list makes Max throw.
            int stdDigits = (this.TestProgramVM.StdTestPanelList).Max(t => t.DecimalDigits);
            int stdDigitsT = (this.TestProgramVM.StdTestPanelList).Max(t => t.DecimalDigits_T);
            // Every call replaces both sets with new empty ones sized for the item's cycle count,
            // discarding earlier readings and clearing IsCompleted.
            FixedPointData = new CollectionDataMuster(stdDigits, stdDigitsT, this.TestProgramVM.CurrentCalibrationItem.Cycles);
            MovePointData = new CollectionDataMuster(stdDigits, stdDigitsT, this.TestProgramVM.CurrentCalibrationItem.Cycles);
            IsCompleted = false;
        }

        /// <summary>
        /// 验证数据有效性
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidData()
        {
            // Valid only when each set holds exactly Cycles readings and every reading has a
            // non-empty electrical value. With Cycles = 3, a set of 2 readings fails.
            if (FixedPointData == null || FixedPointData.Count != this.TestProgramVM.CurrentCalibrationItem.Cycles)
                return false;
            else if (MovePointData == null || MovePointData.Count != this.TestProgramVM.CurrentCalibrationItem.Cycles)
                return false;
            else if (FixedPointData.Count(t => t.ElectricalValue == null || t.ElectricalValue.IsEmpty()) > 0)
                return false;
            else if (MovePointData.Count(t => t.ElectricalValue == null || t.ElectricalValue.IsEmpty()) > 0)
                return false;
            return true;
        }

        /// <summary>
        /// 数据计算
        /// </summary>
        /// <returns></returns>
        public virtual bool Calculate()
        {
            // The base result is always success; the overrides treat false as a reason to stop.
            return true;
        }
    }
}
