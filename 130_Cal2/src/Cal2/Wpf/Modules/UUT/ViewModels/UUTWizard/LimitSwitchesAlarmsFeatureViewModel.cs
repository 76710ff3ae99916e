/*
 * Drives a wizard page that collects one input-signal range and a tolerance for a UUT. InitView
 * loads the unit choices and picks one: the first unit for a new UUT, or the unit matching its
 * stored InputSignalTypeID otherwise. InputSignalSelectedIndexChange then copies that pick into
 * the shared UUT. IsValid reads the range and tolerance back from the UUT and raises the
 * IsWaitingForData flag of the first missing or bad value. When every check passes, it writes the
 * range text to the UUT.
 */
using Cal2.DomainModel;
using System.Collections.Generic;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class LimitSwitchesAlarmsFeatureViewModel : FeatureInfoPageViewModel
    {
        #region Variables
        private List<ElectricSignalUnit> _InputSignalList;
        private ElectricSignalUnit _InputSignalSelectedItem;

        /// <summary>
        /// Each flag is true while its field still lacks a usable value, and IsValid is what sets
        /// them.
        /// </summary>
        private bool _IsWaitingForDataLRV;
        private bool _IsWaitingForDataURV;
        private bool _IsWaitingForDataAccuracy;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of LimitSwitchesAlarmsFeatureViewModel class.
        /// </summary>
        /// <param name="uut">Instance of UUT.</param>
        public LimitSwitchesAlarmsFeatureViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {

            // All three flags start true, so every field reads as awaiting data until IsValid
            // first runs.
            IsWaitingForDataLRV = IsWaitingForDataURV = IsWaitingForDataAccuracy = true;      
            _UUTTypeID = 500400;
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

            if (UUT.IsNew)
            {

                // A new UUT defaults to the first unit. An empty or null list leaves the selection
                // null.
                if (InputSignalList != null && InputSignalList.Count > 0)
                    InputSignalSelectedItem = InputSignalList[0];
            }
            else
            {


                // An existing UUT keeps its stored unit. With no InputSignalTypeID, or no matching
                // UnitID, the selection stays unset and the UUT is left unchanged below.
                foreach (ElectricSignalUnit UOM in InputSignalList)
                {
                    if (UUT.InputSignalTypeID.HasValue && UOM.UnitID == UUT.InputSignalTypeID.Value)
                    {
                        InputSignalSelectedItem = UOM;
                        break;
                    }
                }

            }
            // The property setter only passes the value to SetPropertyValue, so this call is what
            // writes the chosen unit's ID and name into the UUT.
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
        /// Checks stop at the first failure, in the order URV, then LRV, then tolerance. When an
        /// earlier check fails, the flags for later fields keep whatever values they had before.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.InputSignalURV.HasValue)
            {
                IsWaitingForDataURV = true;
                return false;
            }
            else
            {
                IsWaitingForDataURV = false;
            }
            // LRV must be strictly below URV. LRV 4 with URV 20 passes, while LRV 20 with URV 20
            // marks LRV as waiting.
            if (!UUT.InputSignalLRV.HasValue || UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
            {
                IsWaitingForDataLRV = true;
                return false;
            }
            else
            {
                IsWaitingForDataLRV = false;
            }
            // Tolerance must be positive, so zero or a negative value fails.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;
                return false;
            }
            else
            {
                // The range text is built only when a unit name is set; otherwise
                // InputSignalString keeps its earlier value. LRV 4, URV 20 and unit name U give
                // (4~20)U.
                IsWaitingForDataAccuracy = false; if (UUT.InputSignalLRV.HasValue && UUT.InputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.InputSignalUnit))
                {

                    UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                }
            }

            return true;

        }

        #endregion
    }
}
