/*
 * Backs a wizard page that collects only an output-signal range and a tolerance for a UUT.
 * InitView loads the unit choices and selects the first unit for a new UUT, or the unit matching
 * OutputSignalTypeID otherwise. OutputSignalSelectedIndexChange then copies the chosen unit's ID
 * and name into the shared UUT. IsValid refreshes the LRV and URV flags, then checks tolerance. It
 * writes OutputSignalString only when everything passes, and returns true only when all three
 * flags end false.
 */
using Cal2.DomainModel;
using System.Collections.Generic;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class SignalIsolatorConvertersFeatureViewModel : FeatureInfoPageViewModel
    {
        #region Variables
        private List<ElectricSignalUnit> _OutputSignalList;
        private ElectricSignalUnit _OutputSignalSelectedItem;

        /// <summary>
        /// These flags describe the output range, although their names carry no Output prefix.
        /// </summary>
        private bool _IsWaitingForDataLRV;
        private bool _IsWaitingForDataURV;
        private bool _IsWaitingForDataAccuracy;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of SignalIsolatorConvertersFeatureViewModel class.
        /// </summary>
        /// <param name="uut">Instance of UUT.</param>
        public SignalIsolatorConvertersFeatureViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {

            // All three flags start true, so every field shows as awaiting data until IsValid
            // runs.
            IsWaitingForDataLRV = IsWaitingForDataURV = IsWaitingForDataAccuracy = true;
        
            _UUTTypeID = 500200;
        }
        #endregion
        #region Properties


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

            OutputSignalList = ElectricSignalUnit.GetProUnits();
            if (UUT.IsNew)
            {
                // A new UUT defaults to the first unit. An empty or null list leaves the selection
                // null.
                if ( OutputSignalList != null && OutputSignalList.Count > 0)
                    OutputSignalSelectedItem = OutputSignalList[0];
            }
            else
            {

                // An existing UUT keeps its stored unit. With no OutputSignalTypeID or no matching
                // UnitID, the selection stays unset and the UUT keeps its values.
                foreach (ElectricSignalUnit UOM in OutputSignalList)
                {
                    if (UUT.OutputSignalTypeID.HasValue && UOM.UnitID == UUT.OutputSignalTypeID.Value)
                    {
                        OutputSignalSelectedItem = UOM;
                        break;
                    }
                }

            }
            // The selected-item setter does not touch the UUT, so this call writes the pick into
            // OutputSignalTypeID and OutputSignalUnit.
            OutputSignalSelectedIndexChange();
        }


        public void OutputSignalSelectedIndexChange()
        {
            // With nothing selected, the UUT keeps its previous output unit ID and name.
            if (OutputSignalSelectedItem == null) return;
            UUT.OutputSignalTypeID = OutputSignalSelectedItem.UnitID;
            UUT.OutputSignalUnit = OutputSignalSelectedItem.Name;
        }

        /// <summary>
        /// Both range flags are set before tolerance is checked, so they stay current even when
        /// tolerance fails.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.OutputSignalLRV.HasValue)
                IsWaitingForDataLRV = true;
            else IsWaitingForDataLRV = false;

            if (!UUT.OutputSignalURV.HasValue)
                IsWaitingForDataURV = true;
            else IsWaitingForDataURV = false;

            // The order check runs only when both ends exist, because reading Value from an empty
            // nullable would throw. LRV 0 with URV 10 passes, while 10 with 10 marks LRV as
            // waiting.
            if (!IsWaitingForDataLRV && !IsWaitingForDataURV)
            {
                if (UUT.OutputSignalLRV.Value >= UUT.OutputSignalURV.Value)
                    IsWaitingForDataLRV = true;
                else IsWaitingForDataLRV = false;
            }
          
            // Zero or a negative tolerance fails. The early return leaves OutputSignalString as it
            // was.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;
                return false;
            }
            else
            {
                IsWaitingForDataAccuracy = false;
                if (!IsWaitingForDataLRV && !IsWaitingForDataURV)
                {
                    // A null unit name formats as empty text. LRV 0, URV 10 and unit U give
                    // (0~10)U.
                    UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
                }
            }

            // Reaching this line means tolerance passed, so the result depends on the two range
            // flags.
            if (!IsWaitingForDataLRV && !IsWaitingForDataURV && !IsWaitingForDataAccuracy)
                return true;
            else
                return false;
        }

        #endregion
    }
}
