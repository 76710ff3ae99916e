/*
 * Backs a wizard page that collects both an input-signal range and an output-signal range, each
 * with its own unit, plus a tolerance for a UUT. InitView loads a unit list for each side. It
 * preselects the first unit for a new UUT, or the units matching the stored input and output type
 * IDs for an existing one. It then copies both picks into the shared UUT through the two
 * SelectedIndexChange methods. IsValid refreshes the four range flags, checks tolerance, and
 * writes each side's range text on its own. It returns true only when all five flags end false.
 */
using Cal2.DomainModel;
using System.Collections.Generic;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class SensorsTransmittersFeatureViewModel : FeatureInfoPageViewModel
    {
        #region Variables
        private List<ElectricSignalUnit> _InputSignalList;
        private ElectricSignalUnit _InputSignalSelectedItem;
        /// <summary>
        /// Filled by its own GetProUnits call, separate from the input list, and given its own
        /// selected item.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalList;
        private ElectricSignalUnit _OutputSignalSelectedItem;

        /// <summary>
        /// There is one flag per field, true while that field is missing or out of order. The input
        /// and output ranges follow the same rules but are checked independently.
        /// </summary>
        private bool _IsWaitingForDataInputLRV;
        private bool _IsWaitingForDataInputURV;
        private bool _IsWaitingForDataOutputLRV;
        private bool _IsWaitingForDataOutputURV;
        private bool _IsWaitingForDataAccuracy;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of SensorsTransmittersFeatureViewModel class.
        /// </summary>
        /// <param name="uut">Instance of UUT.</param>
        public SensorsTransmittersFeatureViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {

            // All five flags start true, so every field shows as awaiting data until IsValid runs.
            IsWaitingForDataInputLRV = IsWaitingForDataInputURV = IsWaitingForDataOutputLRV = IsWaitingForDataOutputURV = IsWaitingForDataAccuracy = true;
      
            _UUTTypeID = 500300;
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

        public bool IsWaitingForDataInputLRV
        {
            get { return _IsWaitingForDataInputLRV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputLRV, value, "IsWaitingForDataInputLRV");
            }
        }
        public bool IsWaitingForDataInputURV
        {
            get { return _IsWaitingForDataInputURV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputURV, value, "IsWaitingForDataInputURV");
            }
        }
        public bool IsWaitingForDataOutputLRV
        {
            get { return _IsWaitingForDataOutputLRV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputLRV, value, "IsWaitingForDataOutputLRV");
            }
        }
        public bool IsWaitingForDataOutputURV
        {
            get { return _IsWaitingForDataOutputURV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputURV, value, "IsWaitingForDataOutputURV");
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
            OutputSignalList = ElectricSignalUnit.GetProUnits();

            if (UUT.IsNew)
            {
                // A new UUT gets the first unit on each side. An empty or null list leaves that
                // side unselected.
                if (InputSignalList != null && InputSignalList.Count > 0)
                    InputSignalSelectedItem = InputSignalList[0];
            if (OutputSignalList != null && OutputSignalList.Count > 0)
                    OutputSignalSelectedItem = OutputSignalList[0];

            }
            else
            {
                // For an existing UUT, each side is matched against its own stored type ID. A side
                // with no match stays unselected, and its UUT values are not overwritten below.
                foreach (ElectricSignalUnit UOM in InputSignalList)
                {
                    if (UUT.InputSignalTypeID.HasValue && UOM.UnitID == UUT.InputSignalTypeID.Value)
                    {
                        InputSignalSelectedItem = UOM;
                        break;
                    }
                }
                foreach (ElectricSignalUnit UOM in OutputSignalList)
                {
                    if (UUT.OutputSignalTypeID.HasValue && UOM.UnitID == UUT.OutputSignalTypeID.Value)
                    {
                        OutputSignalSelectedItem = UOM;
                        break;
                    }
                }

            }
            // The selection setters only pass values to SetPropertyValue, so these two calls are
            // what write both units into the UUT.
            InputSignalSelectedIndexChange();
            OutputSignalSelectedIndexChange();
        }


        public void InputSignalSelectedIndexChange()
        {
            // With nothing selected, the UUT keeps its previous input unit ID and name.
            if (InputSignalSelectedItem == null) return;
            UUT.InputSignalTypeID = InputSignalSelectedItem.UnitID;
            UUT.InputSignalUnit = InputSignalSelectedItem.Name;
        }
        public void OutputSignalSelectedIndexChange()
        {
            // This mirrors the input side, writing OutputSignalTypeID and OutputSignalUnit. A null
            // selection leaves both unchanged.
            if (OutputSignalSelectedItem == null) return;
            UUT.OutputSignalTypeID = OutputSignalSelectedItem.UnitID;
            UUT.OutputSignalUnit = OutputSignalSelectedItem.Name;
        }


        /// <summary>
        /// All four range flags are refreshed before tolerance is checked, so they stay current
        /// even when tolerance fails.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.InputSignalLRV.HasValue)
                IsWaitingForDataInputLRV = true;
            else IsWaitingForDataInputLRV = false;

            if (!UUT.InputSignalURV.HasValue)
                IsWaitingForDataInputURV = true;
            else IsWaitingForDataInputURV = false;

            // The order check needs both ends present, because reading Value from an empty
            // nullable would throw. Input LRV 4 with URV 20 passes, while 20 with 4 marks the
            // input LRV as waiting.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                if (UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                    IsWaitingForDataInputLRV = true;
                else IsWaitingForDataInputLRV = false;
            }

            if (!UUT.OutputSignalLRV.HasValue)
                IsWaitingForDataOutputLRV = true;
            else IsWaitingForDataOutputLRV = false;

            if (!UUT.OutputSignalURV.HasValue)
                IsWaitingForDataOutputURV = true;
            else IsWaitingForDataOutputURV = false;

            // The same rule applies to the output range: LRV must be strictly below URV, so equal
            // ends fail.
            if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                if (UUT.OutputSignalLRV.Value >= UUT.OutputSignalURV.Value)
                    IsWaitingForDataOutputLRV = true;
                else IsWaitingForDataOutputLRV = false;
            }
            
            // Tolerance must be positive. Failing here returns before either range string is
            // written.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;

                return false;
            }
            else
            {
                IsWaitingForDataAccuracy = false; 
                // Each range string is written on its own. A valid input range updates
                // InputSignalString even when the output range fails and the method returns false.
                if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
                {
                    // A null unit name formats as empty text. LRV 4, URV 20 and unit U give
                    // (4~20)U.
                    UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                }

                if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
                {
                    UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
                }
            }
            // Reaching this line means tolerance passed, so any true range flag makes the result
            // false.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV && !IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV && !IsWaitingForDataAccuracy)
                return true;
            else
                return false;
        }
     
        #endregion
    }
}
