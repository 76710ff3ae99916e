/*
 * Backs batch entry of display UUTs and adds controls that depend on the subtype and on the
 * simulation type. The constructor builds the commands and the accuracy, simulation-type and
 * resolution lists, then adds a first UUT. Add fills defaults on a new UUT, recomputes the two
 * visibility flags and a suggested resolution, and appends the UUT to UUTList. The subtype,
 * simulation-type and range-edit commands keep the flags and the resolution in step with the
 * current UUT, which is the one Add last set unless something else assigns UUT.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Services = Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    public class BatchProDisplayFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
    {
        public IDelegateCommand SimulationTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        private List<double> _AccuracyList;
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
            }
        }

        /// <summary>
        /// Shows the simulation-type choice, and is true only when the current UUT's subtype ID is
        /// 40006020.
        /// </summary>
        private bool _IsSimulationTypeVisibility;

        public bool IsSimulationTypeVisibility
        {
            get { return _IsSimulationTypeVisibility; }
            set
            {
                SetPropertyValue(ref _IsSimulationTypeVisibility, value, () => IsSimulationTypeVisibility);
            }
        }
        /// <summary>
        /// Shows the deviation inputs, and is true only for subtype ID 40006020 combined with
        /// SimulationType.Deviation.
        /// </summary>
        private bool _IsDeviationVisibility;
        public bool IsDeviationVisibility
        {
            get { return _IsDeviationVisibility; }
            set
            {
                SetPropertyValue(ref _IsDeviationVisibility, value, () => IsDeviationVisibility);
            }
        }

        private List<SimulationType> _SimulationTypeList;

        public List<SimulationType> SimulationTypeList
        {
            get { return _SimulationTypeList; }
            set
            {
                SetPropertyValue(ref _SimulationTypeList, value, () => SimulationTypeList);
            }
        }

        private UUT _UUT;
        public UUT UUT
        {
            get { return _UUT; }
            set
            {
                SetPropertyValue(ref _UUT, value, () => UUT);
            }
        }
        public BatchProDisplayFeatureViewModel(UUTType UUTType)
            : base(UUTType)
        {
            Initialization();
            Add();
        }

        private void Initialization()
        {
            SimulationTypeSelectionChangedCommand = new DelegateCommand(SimulationTypeSelectionChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand<RoutedEventArgs>(OnRangeTextChanged);

            AccuracyList = new List<double> { 0.1, 0.2, 0.5, 1.0, 1.5, 2.5, 4.0 };
            SimulationTypeList = DomainModel.SimulationType.GetSimulationTypeItems();
            // Add takes no default resolution from this list, because resolution here comes from
            // GetUUTResulation.
            ResolutionList = new List<double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
        }
        public override void Add()
        {
            this.UUT = this.CreatNewUUT();
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                this.UUT.Pro_InputSignalTypeObject = this.InputSignalTypesList?.FirstOrDefault();

                #region UUT Info

                if (string.IsNullOrEmpty(this.UUT.InputSignalUnit)) this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                // An unknown tolerance type becomes FullSpan, the only type for which
                // GetUUTResulation computes a resolution.
                if (this.UUT.SelectedToleranceType == AccuracyType.Unknow) this.UUT.SelectedToleranceType = AccuracyType.FullSpan;
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN(this.UUT.ToleranceFullSpan.Value)) this.UUT.ToleranceFullSpan = this.AccuracyList.FirstOrDefault();
                // The deviation limits are filled only when NaN, giving a default band of -50 to
                // 50. Values already set are kept.
                if (double.IsNaN(this.UUT.NegativeDeviationValue)) this.UUT.NegativeDeviationValue = -50;
                if (double.IsNaN(this.UUT.PositiveDeviationValue)) this.UUT.PositiveDeviationValue = 50;
                // Visibility is set first and resolution last, after the tolerance and its type
                // are filled in, because GetUUTResulation reads both.
                SetSimulationTypleVisibility();
                GetUUTResulation();
                #endregion
            }
            UUTList.Add(this.UUT);
            Services.SequencingService.SetCollectionSequence(UUTList);
        }

        private void SetSimulationTypleVisibility()
        {
            // GetValueOrDefault makes a missing subtype ID count as 0, which hides the choice.
            if (this.UUT.UUTSubTypeID.GetValueOrDefault() == 40006020)
                IsSimulationTypeVisibility = true;
            else
                IsSimulationTypeVisibility = false;
            // Deviation visibility depends on the subtype too, so it is recomputed every time the
            // simulation-type flag is.
            SetDeviationVisibility();
        }

        public void UUTSubTypeSelectionChanged()
        {
            SetSimulationTypleVisibility();
        }

        private void SimulationTypeSelectionChanged()
        {
            SetDeviationVisibility();
        }

        private void SetDeviationVisibility()
        {
            // Subtype 40006020 with Deviation gives true. Subtype 40006020 with any other
            // simulation type, or any other subtype, gives false.
            if (this.UUT.UUTSubTypeID.GetValueOrDefault() == 40006020)
            {
                if (this.UUT.SimulationType == SimulationType.Deviation)
                    IsDeviationVisibility = true;
                else
                    IsDeviationVisibility = false;
            }
            else
            {
                IsDeviationVisibility = false;
            }
        }

        public void OnRangeTextChanged(RoutedEventArgs e)
        {
            // Range edits recompute the resolution only for a new UUT whose IsUserPluinUUT is
            // false, so typing doesn't overwrite the resolution of a stored UUT.
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
                GetUUTResulation();
        }

        public void GetUUTResulation()
        {
            // This test reads UUTSubType.UUTTypeID, whereas the visibility methods read
            // UUTSubTypeID.
            if (this.UUT.UUTSubType.UUTTypeID == 40006020)
            {
                if (this.UUT.IsValialAccuracy() && this.UUT.IsValialRange())
                {
                    if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    {
                        // The span is the absolute width of the range, so reversed limits give the
                        // same value. LRV 0 with URV 100, or LRV 100 with URV 0, both pass 100 to
                        // the helper together with the full-span tolerance, such as 0.1. Other
                        // tolerance types leave the resolution unchanged.
                        this.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceFullSpan.Value);
                    }
                }
            }
        }
    }
}
