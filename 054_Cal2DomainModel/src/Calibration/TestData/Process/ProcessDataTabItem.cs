/*
 * Holds one cycle's tab of process set-point data for display: a localized tab title, that cycle's
 * list of set points and the currently selected one, each stored through SetPropertyValue with its
 * property name.
 */
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    public class ProcessDataTabItem : SimpleViewModel
    {
        #region Field

        private string _TabName;
        private Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase _SelectedProcessSetPointData;
        /// <summary>
        /// Stays null until CycleProcessData is assigned, because the constructor does not create
        /// it.
        /// </summary>
        private ObservableCollection<SetPointDataBase> _CycleProcessData;
        #endregion

        #region Constructor

        public ProcessDataTabItem(int cycleIndex)
        {
            // The zero-based cycleIndex is shown one-based, so cycle 0 is formatted as 1 into the
            // localized format string.
            this.TabName = string.Format(LanguageHelper.Instance.GetString("LANG_DOMAIN_CYCLEINDEX_STRINGFORMAT"), cycleIndex + 1);
        }

        #endregion

        #region Properties

        public string TabName
        {
            get { return _TabName; }
            // Private, so the title is fixed by the constructor.
            private set { this.SetPropertyValue(ref _TabName, value, "TabName"); }
        }

        public Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase SelectedProcessSetPointData
        {
            get { return _SelectedProcessSetPointData; }
            set { this.SetPropertyValue(ref _SelectedProcessSetPointData, value, "SelectedProcessSetPointData"); }
        }

        public ObservableCollection<SetPointDataBase> CycleProcessData { get { return _CycleProcessData; } set { this.SetPropertyValue(ref _CycleProcessData, value, "CycleProcessData"); } }        
        #endregion
    }
}
