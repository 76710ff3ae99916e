/*
 * Backs the wizard page for a UUT described by one input-signal range, a transfer function and a
 * tolerance. InitView fills the unit and transfer-function lists. For a new UUT it picks the first
 * unit and stores the first transfer function's ID in the UUT; for an existing UUT it looks up the
 * stored InputSignalTypeID. InputSignalSelectedIndexChange then copies the chosen unit's ID and
 * name into the shared UUT. IsValid refreshes the LRV and URV flags before checking tolerance,
 * writes the range text only when all checks pass, and succeeds only when all three flags end
 * false.
 */
using Cal2.DomainModel;
using System.Collections.Generic;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class LoopIndicatorsFeatureViewModel : FeatureInfoPageViewModel
    {
        #region Variables
        private List<ElectricSignalUnit> _InputSignalList;
        private ElectricSignalUnit _InputSignalSelectedItem;
        /// <summary>
        /// Filled from TransferFunction.GetTransferFunctiontItems. This class reads only the first
        /// item's ID, and only for a new UUT.
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;


        private bool _IsWaitingForDataLRV;
        private bool _IsWaitingForDataURV;
        private bool _IsWaitingForDataAccuracy;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of LoopIndicatorsFeatureViewModel class.
        /// </summary>
        /// <param name="uut">Instance of UUT.</param>
        public LoopIndicatorsFeatureViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {

            // All three flags start true, so every field shows as awaiting data until IsValid
            // runs.
            IsWaitingForDataLRV = IsWaitingForDataURV = IsWaitingForDataAccuracy = true;

            _UUTTypeID = 500100;
        }
        #endregion
        #region Properties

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
        public bool IsWaitingForDataLRV
        {
            get { return _IsWaitingForDataLRV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataLRV, value, "IsWaitingForDataLRV");
            }
        }
        public bool IsWaitingForDataURV
        {
            get { return _IsWaitingForDataURV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataURV, value, "IsWaitingForDataURV");
            }
        }
        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy");
            }
        }

        #endregion
        #region Method
        /// <summary>
        /// Initialize the view
        /// </summary>
        protected override void InitView()
        {
            base.InitView();
            InputSignalList = ElectricSignalUnit.GetProUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            if (UUT.IsNew)
            {
                // An empty or null unit list leaves the selection null, and the UUT's unit is then
                // left untouched below.
                if ( InputSignalList != null && InputSignalList.Count > 0)
                    InputSignalSelectedItem = InputSignalList[0];
                // Only a new UUT gets a default transfer function; an existing UUT keeps its
                // stored one. The first item's ID is cast to byte before it is stored.
                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                    UUT.TransferFuncation = (byte)TransferFunctionList[0].ID;

            }
            else
            {
                // An existing UUT keeps its stored unit. With no InputSignalTypeID or no matching
                // UnitID, nothing is selected.
                foreach (ElectricSignalUnit UOM in InputSignalList)
                {
                    if (UUT.InputSignalTypeID.HasValue && UOM.UnitID == UUT.InputSignalTypeID.Value)
                    {
                        InputSignalSelectedItem = UOM;
                        break;
                    }
                }

            }
            // The selected-item setter does not write to the UUT itself, so this call copies the
            // pick into UUT.InputSignalTypeID and InputSignalUnit.
            InputSignalSelectedIndexChange();
        }


        public void InputSignalSelectedIndexChange()
        {
            // With nothing selected, the UUT keeps its previous unit ID and name.
            if (InputSignalSelectedItem == null) return;
            UUT.InputSignalTypeID = InputSignalSelectedItem.UnitID;
            UUT.InputSignalUnit = InputSignalSelectedItem.Name;
        }

        /// <summary>
        /// Both range flags are refreshed before the tolerance check, so a missing tolerance still
        /// leaves the LRV and URV flags current.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.InputSignalLRV.HasValue)
                IsWaitingForDataLRV = true;
            else IsWaitingForDataLRV = false;

            if (!UUT.InputSignalURV.HasValue)
                IsWaitingForDataURV = true;
            else IsWaitingForDataURV = false;

            // The order check runs only when both ends are present, because reading Value from an
            // empty nullable would throw. LRV 10 with URV 5 marks LRV as waiting.
            if (!IsWaitingForDataLRV && !IsWaitingForDataURV)
            {
                if (UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                    IsWaitingForDataLRV = true;
                else IsWaitingForDataLRV = false;
            }
          
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;

                // Returning here skips the range text, so InputSignalString keeps its earlier
                // value.
                return false;
            }
            else
            {
                IsWaitingForDataAccuracy = false;
                if (!IsWaitingForDataLRV && !IsWaitingForDataURV)
                {
                    // The unit name is not checked here, and a null unit formats as empty text.
                    // LRV 0 and URV 10 with no unit give (0~10).
                    UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                }
            }

            // Reaching this line means tolerance passed, so the result turns on the two range
            // flags.
            if (!IsWaitingForDataLRV && !IsWaitingForDataURV && !IsWaitingForDataAccuracy)
                return true;
            else
                return false;
        }

        #endregion
    }
}
