/*
 * Holds one pressure-cycle tab's state: a localized title fixed at construction, the cycle's
 * set-point data collection and the selected entry, each stored through the base class's
 * SetPropertyValue under its property name.
 */
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData
{
    public class PressureDataTabItem : SimpleViewModel
    {
        private string _TabName;
        private SetPointDataBase _SelectedPressureSetPointData;
        private ObservableCollection<SetPointDataBase> _CyclePressureData;

        public PressureDataTabItem(int cycleIndex)
        {
            // The cycle index is zero-based, so one is added for display; cycleIndex 0 formats
            // into the localized pattern as 1.
            this.TabName = string.Format(LanguageHelper.Instance.GetString("LANG_DOMAIN_CYCLEINDEX_STRINGFORMAT"), cycleIndex + 1);
        }

        public string TabName
        {
            get { return this._TabName; }
            // The private setter keeps the title fixed after construction.
            private set { this.SetPropertyValue(ref this._TabName, value, "TabName"); }
        }

        public SetPointDataBase SelectedPressureSetPointData
        {
            get { return this._SelectedPressureSetPointData; }
            set
            {
                this.SetPropertyValue(ref this._SelectedPressureSetPointData, value, "SelectedPressureSetPointData");
            }
        }

        public ObservableCollection<SetPointDataBase> CyclePressureData
        {
            get { return this._CyclePressureData; }
            set
            {
                // Assigning a new collection leaves SelectedPressureSetPointData unchanged.
                this.SetPropertyValue(ref this._CyclePressureData, value, "CyclePressureData");
            }
        }
    }
}
