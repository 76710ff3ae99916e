/*
 * Backs the temperature-switch feature editor. The constructor loads temperature units and TC/RTD
 * signal types, then points the UUT's input signal object at an entry of that newly loaded list:
 * the first entry for a new UUT, the entry with the same ID for an existing one. It then builds
 * the calibration-method and accuracy lists. It either fills defaults on a new non-latest UUT or
 * syncs the fixed-value and accuracy box visibility to the stored calibration type. A command
 * opens a custom tolerance dialog and writes accepted tolerances back to the UUT.
 * IsNeedUpdateCalibrationProfile compares the profile's range with the UUT's range. IsValidData
 * checks the range and tolerance and then builds the input-signal string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;

using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

using Cal2;
using Cal2.Device;
using Cal2.SpreadSheet;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.Schedules;
using Cal2.Wpf.Modules.UUT.Views;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModel("400030")]
    public class Pro_TemperatureSwitchFeatureViewModel
        : Pro_InstrumentFeatureViewModelData
    {
        public Pro_TemperatureSwitchFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut,  DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.TemperatureUnitList = TC_RTD_SignalType.GetTemperatureList();

            this.TC_RTD_SignalTypeList = TC_RTD_SignalType.GetTC_RTD_Signals();
            // This branch tests the uut constructor argument, while the later defaults test
            // this.UUT.
            if (uut.IsNew)
            {
                if (this.TC_RTD_SignalTypeList != null && this.TC_RTD_SignalTypeList.Count > 0)
                {
                    // A null or empty signal list leaves a new UUT's signal object unset.
                    this.UUT.InputTC_RTD_SignalObject = this.TC_RTD_SignalTypeList[0];
                }
            }
            else
            {
                // Replaces the stored object with the list instance that has the same ID, so the
                // UUT holds an item the list contains. First throws if no entry has that ID.
                this.UUT.InputTC_RTD_SignalObject = this.TC_RTD_SignalTypeList.First(T => T.ID == uut.InputTC_RTD_SignalObject.ID);
            }

            // The view passes the UUT as the command parameter, and the handler edits that
            // instance.
            this.CustomIndicatorToleranceCommand = new DelegateCommand<DomainModel.UUT>(this.CustomIndicatorTolerance);

            this.CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
            // The collection is a copy of the shared Pro_BaseErrorCalType.CalTypeList, so changes
            // to it do not alter the shared list.
            this.CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>
            (
                Pro_BaseErrorCalType.CalTypeList
            );
            // The first entry, 0.1, is the default ToleranceFullSpan for a new UUT below.
            this.AccuracyList = new List<double>()
            {
                0.1,0.2,0.3,0.5,1.0
            };

            // Only a new UUT not marked latest gets defaults. Any other UUT skips them and only
            // has its box visibility synced.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                if (String.IsNullOrEmpty(this.UUT.InputSignalUnit))
                {
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                // The sub type is always reset to the first one of the current UUT type, or null
                // if that list is empty.
                this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                if (this.UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    this.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                }
                // Null or NaN counts as unset. The cast runs only on a non-null value because ||
                // short-circuits.
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN((double)this.UUT.ToleranceFullSpan))
                {
                    this.UUT.ToleranceFullSpan = this.AccuracyList.FirstOrDefault();
                }

                // A resolution already present is kept. Only null takes the first ResolutionList
                // entry.
                this.UUT.UUTResolution = this.UUT.UUTResolution ?? this.ResolutionList.FirstOrDefault();
            }
            else
            {
                this.CalTypeSelectionChanged();
            }
        }

        #region property

        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }

        }

        private List<TC_RTD_SignalType> _TC_RTD_SignalTypeList;
        public List<TC_RTD_SignalType> TC_RTD_SignalTypeList
        {
            get { return _TC_RTD_SignalTypeList; }
            set { SetPropertyValue(ref _TC_RTD_SignalTypeList, value,"TC_RTD_SignalTypeList"); }
        }

        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }
            
        }

        private Pro_BaseErrorCalType _SelectedBaseErrorCal = Pro_BaseErrorCalType.CalWithAccurate;
        public Pro_BaseErrorCalType SelectedBaseErrorCalType
        {
            get { return _SelectedBaseErrorCal; }
            set
            {
                SetPropertyValue(ref _SelectedBaseErrorCal, value, "SelectedBaseErrorCalType");
            }
        }

        public Visibility _IsShowFixedValueBox = Visibility.Collapsed;
        public Visibility IsShowFixedValueBox
        {
            get { return _IsShowFixedValueBox; }
            set { SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox"); }
        }

        public Visibility _IsAccurateEnabled = Visibility.Visible;
        public Visibility IsAccurateEnabled
        {
            get { return _IsAccurateEnabled; }
            set { SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled"); }
        }

        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
        #endregion

        #region function

        public override void UUTSubTypeSelectionChanged()
        {
            base.UUTSubTypeSelectionChanged();
        }

        /// <summary>
        /// The dialog edits the UUT's current tolerances. Only an explicit true result writes them
        /// back; false or null, as when the dialog is closed without confirming, leaves the UUT
        /// unchanged. Any exception is passed to ExceptionHelper instead of leaving the command.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(DomainModel.UUT uut)
        {
            try
            {
                NewCustomTemperatureToleranceViewModel vm = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance.Tolerances);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", vm);
                if (result != null && result == true)
                {
                    uut.CustomTemperatureTolerance.Tolerances = vm.Tolerances;
                    // The serialised buffer is refreshed in the same step, so ToleranceCustomData
                    // stays in step with the tolerance object.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public override void SetDataToUUT()
        {

        }

        /// <summary>
        /// Returns true when the profile is a temperature-switch profile whose upper limit, lower
        /// limit or unit differs from the UUT. The unit is compared against
        /// TemperatureUnitObject.Display, while IsValidData formats InputSignalUnit. A null or
        /// other-typed profile gives false.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            Pro_TemperatureSwitchCalibrationProfile caliProfile = this.DUTWindowVM.UUTProfile as Pro_TemperatureSwitchCalibrationProfile;

            //判断当前规格中的输入信号与UUT中的输入信号是否匹配
            if (caliProfile != null && !(((IPro_Range)caliProfile).ProRangeUp == (double)this.UUT.InputSignalURV.Value && ((IPro_Range)caliProfile).ProRangeDown == (double)this.UUT.InputSignalLRV.Value
                && ((IPro_Range)caliProfile).ProRangeUnit == this.UUT.TemperatureUnitObject.Display))
            {
                return true;
            }

            return false;
        }

        public override bool IsValidData()
        {
            // The range must pass Pro_IsValialInputRange and ToleranceSpan must be set. Because &&
            // short-circuits, a failed range check skips the tolerance test.
            bool result = this.UUT.Pro_IsValialInputRange();
            result = result && (this.UUT.ToleranceSpan != null);
            if (result)
            {
                // Rebuilt only when the data is valid. For example, LRV -20, URV 150 and unit °C
                // give "(-20~150)°C".
                this.UUT.InputSignalString = String.Format("({0}~{1}){2}", this.UUT.InputSignalLRV.Value, this.UUT.InputSignalURV.Value, this.UUT.InputSignalUnit);
            }
            return result;
        }

        /// <summary>
        /// The two checks are independent. Accurate types show the accuracy box and hide the
        /// fixed-value box, and CalWithFixedValue does the reverse. Any other value leaves both
        /// visibilities unchanged.
        /// </summary>
        private void CalTypeSelectionChanged()
        {
            if (this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate || this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                this.IsShowFixedValueBox = Visibility.Collapsed;
                this.IsAccurateEnabled = Visibility.Visible;
            }
            if (this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                this.IsShowFixedValueBox = Visibility.Visible;
                this.IsAccurateEnabled = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
