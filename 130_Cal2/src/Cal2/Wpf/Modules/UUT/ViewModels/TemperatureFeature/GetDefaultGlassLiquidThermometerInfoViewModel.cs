/*
 * Runs a dialog in which the user picks one subtype of the glass-liquid-thermometer UUT type and
 * gets the list of thermometer types that fits that subtype. The constructor loads the subtype
 * list from UUTTypeHelper and then assigns GraurationType. That setter always calls
 * GraurationTypeChanged, which fills ThermometerCollection and sets IsSelectedGeneral from the
 * subtype's ID. OK and Cancel only close the dialog, with a true or a false result. The chosen
 * values stay in this view model's properties.
 */
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    public class GetDefaultGlassLiquidThermometerInfoViewModel : ViewModel
    {
        #region Properties
        
        UUTType _GraurationType;
        public UUTType GraurationType
        {
            get { return _GraurationType; }
            set 
            { 
                SetPropertyValue(ref _GraurationType, value, () => GraurationType);
                // Runs after SetPropertyValue so the handler reads the new value; it runs on every
                // assignment, whatever SetPropertyValue does with an equal value.
                GraurationTypeChanged();
            }
        }

        ObservableCollection<UUTType> _SubUUTTypeList;
        public ObservableCollection<UUTType> SubUUTTypeList
        {
            get { return _SubUUTTypeList; }
            set { SetPropertyValue(ref _SubUUTTypeList, value, () => SubUUTTypeList); }
        }

        ObservableCollection<GlassLiquidThermometerType> _ThermometerCollection;
        public ObservableCollection<GlassLiquidThermometerType> ThermometerCollection
        {
            get { return _ThermometerCollection; }
            set { SetPropertyValue(ref _ThermometerCollection, value, () => ThermometerCollection); }
        }

        GlassLiquidThermometerType _SelectedThermometer;
        public GlassLiquidThermometerType SelectedThermometer
        {
            get { return _SelectedThermometer; }
            set { SetPropertyValue(ref _SelectedThermometer, value, () => SelectedThermometer); }
        }

        bool _IsSelectedGeneral;
        public bool IsSelectedGeneral
        {
            get { return _IsSelectedGeneral; }
            set { SetPropertyValue(ref _IsSelectedGeneral, value, () => IsSelectedGeneral); }
        }
        #endregion

        #region Commands
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region Constructors
        public GetDefaultGlassLiquidThermometerInfoViewModel(UUTType graurationType)
        {
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);

            // Must run before the next line, which searches this list.
            SubUUTTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER).SubUUTTypeList;
            // Looks the argument up by ID in the loaded list, so the selection is an instance held
            // in SubUUTTypeList; this assignment also triggers the first fill of
            // ThermometerCollection.
            GraurationType = SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == graurationType.UUTTypeID);
        }
        #endregion

        #region Methods
        public void Save()
        {
            // Closes with a true result and changes no property.
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        protected void GraurationTypeChanged()
        {
            // Only ID 21000010 sets the flag, but the list choice below gives the general list to
            // that ID and to every ID it does not match.
            IsSelectedGeneral = GraurationType.UUTTypeID == 21000010;

            // For example, ID 21000020 loads the oil product list, while 21000010 or any other
            // unmatched ID falls to the general product list.
            if (GraurationType.UUTTypeID == 21000030)
                ThermometerCollection = GlassLiquidThermometerType.GetCokingProductThermometer();
            else if (GraurationType.UUTTypeID == 21000020)
                ThermometerCollection = GlassLiquidThermometerType.GetOilProductThermometer();
            else
                ThermometerCollection = GlassLiquidThermometerType.GetGeneralProductThermometer();
        }
        #endregion
    }
}
