/*
 * Drives the wizard page for type id 400400, where the input side is a flow unit and the output
 * side is an electric signal unit, the reverse of the instantaneous flowmeter page. InitView loads
 * both lists and the transfer functions, selects first entries for a new UUT or restores them from
 * the stored UUT, then calls FlowSelectedIndeChange and OutputSignalSelectedIndexChange to write
 * the selections into the shared UUT. IsValid checks the fields in a fixed order and returns false
 * at the first failing check, so flags for later checks keep their previous values; only when
 * every check passes does it rebuild the range strings and return true.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// 转速表/旋涡表
    /// </summary>
    class TachometersVortexMetersFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// 转速表/旋涡表
        /// </summary>
        /// <param name="uut"></param>
        public TachometersVortexMetersFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            // The page's type id goes into the inherited _UUTTypeID field.
            _UUTTypeID = 400400;
        }

        /// <summary>
        /// 流量列表
        /// </summary>
        List<Unit> _FlowList;
        /// <summary>
        /// The selected entry's Name becomes UUT.InputSignalUnit, so the flow unit is the input
        /// side here.
        /// </summary>
        public List<Unit> FlowList
        {
            get
            {
                return _FlowList;
            }
            set
            {
                SetPropertyValue(ref _FlowList, value, "FlowList");
            }
        }

        /// <summary>
        /// 流量
        /// </summary>
        Unit _FlowSelectedItem;
        public Unit FlowSelectedItem
        {
            get
            {
                return _FlowSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _FlowSelectedItem, value, "FlowSelectedItem");
            }
        }

        /// <summary>
        /// 输出脉冲信号列表
        /// </summary>
        List<ElectricSignalUnit> _OutputSignalList;
        /// <summary>
        /// Filled from the same ElectricSignalUnit.GetFlowUnits source as the instantaneous page's
        /// input list; the selection writes UnitID into UUT.OutputSignalTypeID and Name into
        /// UUT.OutputSignalUnit.
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalList
        {
            get
            {
                return _OutputSignalList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalList, value, "OutputSignalList");
            }
        }

        /// <summary>
        /// 输出脉冲信号
        /// </summary>
        ElectricSignalUnit _OutputSignalSelectedItem;
        public ElectricSignalUnit OutputSignalSelectedItem
        {
            get
            {
                return _OutputSignalSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalSelectedItem, value, "OutputSignalSelectedItem");
            }
        }

        /// <summary>
        /// 传递函数列表
        /// </summary>
        List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// Only the first entry is used, and only for a new UUT, where its ID is cast to byte and
        /// stored as the transfer function.
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }

        /// <summary>
        /// 是否等待输入输入下限值
        /// </summary>
        private bool _IsWaitingForDataInputLRV = true;
        /// <summary>
        /// All five waiting flags start true; because IsValid stops at the first failure, a flag
        /// changes only when its check is reached.
        /// </summary>
        public bool IsWaitingForDataInputLRV
        {
            get
            {
                return _IsWaitingForDataInputLRV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputLRV, value, "IsWaitingForDataInputLRV");
            }
        }

        /// <summary>
        /// 是否等待输入输入上限值
        /// </summary>
        private bool _IsWaitingForDataInputURV = true;
        public bool IsWaitingForDataInputURV
        {
            get
            {
                return _IsWaitingForDataInputURV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputURV, value, "IsWaitingForDataInputURV");
            }
        }

        /// <summary>
        /// 是否等待输入输出下限
        /// </summary>
        private bool _IsWaitingForDataOutputLRV = true;
        public bool IsWaitingForDataOutputLRV
        {
            get
            {
                return _IsWaitingForDataOutputLRV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputLRV, value, "IsWaitingForDataOutputLRV");
            }
        }

        /// <summary>
        /// 是否等待输入输出上限
        /// </summary>
        private bool _IsWaitingForDataOutputURV = true;
        public bool IsWaitingForDataOutputURV
        {
            get
            {
                return _IsWaitingForDataOutputURV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputURV, value, "IsWaitingForDataOutputURV");
            }
        }

        /// <summary>
        /// 是否等待准确度
        /// </summary>
        private bool _IsWaitingForDataAccuracy = true;
        public bool IsWaitingForDataAccuracy
        {
            get
            {
                return _IsWaitingForDataAccuracy;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy");
            }
        }

        /// <summary>
        /// 弹出框视图初始化
        /// </summary>
        protected override void InitView()
        {
            // The base setup runs before any list is built.
            base.InitView();

            //初始化流量列表
            FlowList = Unit.GetFlowUnits();

            //初始化输出信号列表
            OutputSignalList = ElectricSignalUnit.GetFlowUnits();

            //初始化传递函数
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            //判断构建新的UUT还是修改已有UUT
            if (UUT.IsNew)
            {
                // A new UUT selects the first entry of each list; a null or empty list leaves the
                // selection null, which the change methods then skip.
                if (FlowList != null && FlowList.Count > 0)
                    FlowSelectedItem = FlowList[0];

                if (OutputSignalList != null && OutputSignalList.Count > 0)
                    OutputSignalSelectedItem = OutputSignalList[0];

                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                    UUT.TransferFuncation = (byte)TransferFunctionList[0].ID;
            }
            else
            {
                // An edited UUT is restored by Name against InputSignalUnit for the flow unit and
                // by UnitID against OutputSignalTypeID for the output signal; with no match the
                // selection stays null and the stored values are left as they are.
                foreach (Unit unit in FlowList)
                {
                    if (unit.Name.Equals(UUT.InputSignalUnit))
                    {
                        FlowSelectedItem = unit;
                        break;
                    }
                }

                foreach (ElectricSignalUnit type in OutputSignalList)
                {
                    if (UUT.OutputSignalTypeID.HasValue && type.UnitID == UUT.OutputSignalTypeID.Value)
                    {
                        OutputSignalSelectedItem = type;
                        break;
                    }
                }
            }

            // These run after selection so the UUT receives the chosen units; for a new UUT this
            // is where InputSignalUnit, OutputSignalTypeID and OutputSignalUnit are first written.
            FlowSelectedIndeChange();
            OutputSignalSelectedIndexChange();
        }

        public void OutputSignalSelectedIndexChange()
        {
            // With nothing selected the UUT keeps its current output id and unit.
            if (OutputSignalSelectedItem == null)
                return;
            UUT.OutputSignalTypeID = OutputSignalSelectedItem.UnitID;
            UUT.OutputSignalUnit = OutputSignalSelectedItem.Name;
        }

        public void FlowSelectedIndeChange()
        {
            // With nothing selected the UUT keeps its current input unit.
            if (FlowSelectedItem == null)
                return;
            UUT.InputSignalUnit = FlowSelectedItem.Name;
        }

        internal override bool IsValid()
        {
            // The upper value is checked first because the next check compares the lower value
            // against InputSignalURV.Value, which needs a value.
            if (!UUT.InputSignalURV.HasValue)
            {
                IsWaitingForDataInputURV = true;
                return false;
            }
            else
                IsWaitingForDataInputURV = false;

            // A missing lower value and a bad order share one flag; for example, 10 and 10 fail
            // because 10 >= 10.
            if (!UUT.InputSignalLRV.HasValue || UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
            {
                IsWaitingForDataInputLRV = true;
                return false;
            }
            else
                IsWaitingForDataInputLRV = false;

            if (!UUT.OutputSignalLRV.HasValue)
            {
                IsWaitingForDataOutputLRV = true;
                return false;
            }
            else
                IsWaitingForDataOutputLRV = false;

            if (!UUT.OutputSignalLRV.HasValue)
            {
                IsWaitingForDataOutputLRV = true;
                return false;
            }
            else
                IsWaitingForDataOutputLRV = false;

            // Reaching this check means OutputSignalLRV has a value, so the order check below can
            // read both ends.
            if (!UUT.OutputSignalURV.HasValue)
            {
                IsWaitingForDataOutputURV = true;
                return false;
            }
            else
                IsWaitingForDataOutputURV = false;

             // An inverted or equal output range flags the lower value; 4 and 20 pass, while 20
             // and 4 fail.
             if (UUT.OutputSignalLRV.Value >= UUT.OutputSignalURV.Value)
            {
                IsWaitingForDataOutputLRV = true;
                return false;
            }
            else
                IsWaitingForDataOutputLRV = false;

            // A ToleranceSpan of 0 or below counts the same as a missing one.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;
                return false;
            }
            else
                IsWaitingForDataAccuracy = false;

            // All four range values exist by this point, so each string depends only on a
            // non-empty unit; a null or empty unit leaves the previous string.
            if (UUT.InputSignalLRV.HasValue && UUT.InputSignalURV.HasValue && !String.IsNullOrEmpty(UUT.InputSignalUnit))
            {
                UUT.InputSignalString = String.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }

            if (UUT.OutputSignalLRV.HasValue && UUT.OutputSignalURV.HasValue && !String.IsNullOrEmpty(UUT.OutputSignalUnit))
            {
                // The string has the form (LRV~URV)unit, so 4, 20 and mA give (4~20)mA.
                UUT.OutputSignalString = String.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }

            // True is returned even when a string was not rebuilt for lack of a unit.
            return true;
        }
    }
}
