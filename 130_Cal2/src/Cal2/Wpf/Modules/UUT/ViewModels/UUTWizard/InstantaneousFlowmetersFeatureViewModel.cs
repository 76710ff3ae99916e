/*
 * Drives the wizard page for type id 400200, where the input side is an electric signal unit and
 * the output side is a flow unit. InitView loads both lists and the transfer functions, then
 * selects first entries for a new UUT or restores them from the stored UUT, and finally calls the
 * two selection-change methods. Those methods write the input unit's UnitID and Name and the flow
 * unit's Name into the shared UUT. IsValid reads both ranges straight from the UUT's nullable
 * fields, sets the five waiting flags, and returns false at once on a bad tolerance; otherwise it
 * rebuilds the range strings for each complete, ordered range and returns true only when every
 * flag is clear.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// 瞬时流量计页
    /// </summary>
    class InstantaneousFlowmetersFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// 瞬时流量计页
        /// </summary>
        /// <param name="uut"></param>
        public InstantaneousFlowmetersFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            // The page's type id goes into the inherited _UUTTypeID field.
            _UUTTypeID = 400200;
        }

        /// <summary>
        /// 输入变送单位列表
        /// </summary>
        List<ElectricSignalUnit> _InputSignalList;
        /// <summary>
        /// Entries are matched to UUT.InputSignalTypeID by UnitID, so on this page that id holds a
        /// unit's UnitID.
        /// </summary>
        public List<ElectricSignalUnit> InputSignalList
        {
            get
            {
                return _InputSignalList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalList, value, "InputSignalList");
            }
        }

        /// <summary>
        /// 输入变送单位
        /// </summary>
        ElectricSignalUnit _InputSignalSelectedItem;
        public ElectricSignalUnit InputSignalSelectedItem
        {
            get
            {
                return _InputSignalSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _InputSignalSelectedItem, value, "InputSignalSelectedItem");
            }
        }

        /// <summary>
        /// 流量量程列表
        /// </summary>
        List<Unit> _FlowList;
        /// <summary>
        /// The selected entry's Name becomes UUT.OutputSignalUnit, so the flow unit is the output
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
        /// 流量量程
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
        /// All five waiting flags start true and IsValid recomputes them; true means the value is
        /// missing or out of order.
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

            //初始化输入变送单位
            InputSignalList = ElectricSignalUnit.GetFlowUnits();

            //初始化测量量程单位
            FlowList = Unit.GetFlowUnits();

            //初始化传递函数
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            //判断构建新的UUT还是修改已有UUT
            if (UUT.IsNew)
            {
                // A new UUT selects the first entry of each list; a null or empty list leaves the
                // selection null, which the change methods then skip.
                if (InputSignalList != null && InputSignalList.Count > 0)
                    InputSignalSelectedItem = InputSignalList[0];

                if (FlowList != null && FlowList.Count > 0)
                    FlowSelectedItem = FlowList[0];

                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                    UUT.TransferFuncation = (byte)TransferFunctionList[0].ID;
            }
            else
            {
                // An edited UUT is restored by UnitID for the input unit and by Name against
                // OutputSignalUnit for the flow unit; with no match the selection stays null and
                // the stored values are left as they are.
                foreach (ElectricSignalUnit unit in InputSignalList)
                {
                    if (UUT.InputSignalTypeID.HasValue && unit.UnitID == UUT.InputSignalTypeID.Value)
                    {
                        InputSignalSelectedItem = unit;
                        break;
                    }
                }


                foreach (Unit unit in FlowList)
                {
                    if (unit.Name.Equals(UUT.OutputSignalUnit))
                    {
                        FlowSelectedItem = unit;
                        break;
                    }
                }
            }

            // These run after selection so the UUT receives the chosen units; for a new UUT this
            // is where InputSignalTypeID, InputSignalUnit and OutputSignalUnit are first written.
            InputSignalSelectedIndexChange();
            FlowSelectedIndexChange();
        }

        public void InputSignalSelectedIndexChange()
        {
            // With nothing selected the UUT keeps its current input id and unit.
            if (InputSignalSelectedItem == null)
                return;

            // The id and the display name are written together so both follow the same entry.
            UUT.InputSignalTypeID = InputSignalSelectedItem.UnitID;
            UUT.InputSignalUnit = InputSignalSelectedItem.Name;
        }

        public void FlowSelectedIndexChange()
        {
            // With nothing selected the UUT keeps its current output unit.
            if (FlowSelectedItem == null)
                return;

            UUT.OutputSignalUnit = FlowSelectedItem.Name;
        }

        internal override bool IsValid()
        {
            // Unlike the pressure page, no value is written back into the UUT's ranges here; both
            // ranges are only checked.
            if (!UUT.InputSignalLRV.HasValue)
                IsWaitingForDataInputLRV = true;
            else
                IsWaitingForDataInputLRV = false;

            if (!UUT.InputSignalURV.HasValue)
                IsWaitingForDataInputURV = true;
            else
                IsWaitingForDataInputURV = false;

            // Order is checked only once both ends exist and a bad order flags the lower value;
            // for example, 50 and 10 set IsWaitingForDataInputLRV.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                if (UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                    IsWaitingForDataInputLRV = true;
                else
                    IsWaitingForDataInputLRV = false;
            }

            // The output range is read from the UUT's own OutputSignalLRV and OutputSignalURV,
            // which this page never sets.
            if (!UUT.OutputSignalLRV.HasValue)
                IsWaitingForDataOutputLRV = true;
            else
                IsWaitingForDataOutputLRV = false;

            if (!UUT.OutputSignalURV.HasValue)
                IsWaitingForDataOutputURV = true;
            else
                IsWaitingForDataOutputURV = false;

            // Same order rule for the output range: 0 and 50 clear the flag, while 50 and 50 set
            // it.
            if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                if (UUT.OutputSignalLRV.Value >= UUT.OutputSignalURV.Value)
                    IsWaitingForDataOutputLRV = true;
                else
                    IsWaitingForDataOutputLRV = false;
            }

            // A missing or non-positive tolerance returns false at once, so the range strings
            // below are not rebuilt on that call, though the flags above are already updated.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;
                return false;
            }
            else
                IsWaitingForDataAccuracy = false;

            // The string has the form (LRV~URV)unit, so 4, 20 and mA give (4~20)mA; an incomplete
            // or inverted range leaves the previous string.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                UUT.InputSignalString = String.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }

            // Built the same way with the flow unit name, so 0, 50 and L/min give (0~50)L/min.
            if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                UUT.OutputSignalString = String.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }

            // Reached only after the tolerance check has passed, so true needs both ranges to be
            // complete and ordered.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV
                && !IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV
                && !IsWaitingForDataAccuracy)
                return true;
            else
                return false;
        }
    }
}
