/*
 * Holds the result values of a TCR check as bindable properties, each number paired with a display
 * string. Numbers start as NaN, except the two tolerances, which start at 0. ClearResult resets
 * every number to NaN and every string to empty, and Initialize sets IsCheck from the configured
 * selection status.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.RTD
{
    [Serializable()]
    public class DeltaTCRTestItem : TestResultItemBase
    {
        public DeltaTCRTestItem(String code)
            : base(code)
        {
        }

        private Double __NominalTCR = Double.NaN;
        public Double NominalTCR
        {
            get
            {
                return __NominalTCR;
            }
            set
            {
                SetPropertyValue<Double>(ref __NominalTCR, value, () => NominalTCR);
            }
        }

        private String _NominalTCRStr;
        public String NominalTCRStr
        {
            get
            {
                return _NominalTCRStr;
            }
            set
            {
                SetPropertyValue<String>(ref _NominalTCRStr, value, () => NominalTCRStr);
            }
        }

        private Double _TCR = Double.NaN;
        public Double TCR
        {
            get
            {
                return _TCR;
            }
            set
            {
                SetPropertyValue<Double>(ref _TCR, value, () => TCR);
            }
        }

        private String _TCRStr;
        public String TCRStr
        {
            get
            {
                return _TCRStr;
            }
            set
            {
                SetPropertyValue<String>(ref _TCRStr, value, () => TCRStr);
                // TCRStr_ScientificNotation has no backing field, so its change notice has to be
                // raised here whenever TCRStr is set.
                RaisePropertyChanged(() => this.TCRStr_ScientificNotation);
            }
        }

        public String TCRStr_ScientificNotation
        {
            get
            {
                // Stays empty when TCRStr is null or doesn't parse in the current culture;
                // otherwise it is the parsed value times 1000, so "0.5" gives "500".
                String result = String.Empty;
                Double tmp;
                if (Double.TryParse(TCRStr, out tmp))
                {
                    result = (tmp * 1000).ToString();
                }
                return result;
            }
        }

        private Double _DeltaTCR = Double.NaN;
        public Double DeltaTCR
        {
            get
            {
                return _DeltaTCR;
            }
            set
            {
                SetPropertyValue<Double>(ref _DeltaTCR, value, () => DeltaTCR);
            }
        }

        private String _DeltaTCRStr;
        public String DeltaTCRStr
        {
            get
            {
                return _DeltaTCRStr;
            }
            set
            {
                SetPropertyValue<String>(ref _DeltaTCRStr, value, () => DeltaTCRStr);
            }
        }

        private Double _UpToleranceOfDeltaTCR;
        public Double UpToleranceOfDeltaTCR
        {
            get
            {
                return _UpToleranceOfDeltaTCR;
            }
            set
            {
                SetPropertyValue<Double>(ref _UpToleranceOfDeltaTCR, value, () => UpToleranceOfDeltaTCR);
            }
        }

        private String _UpToleranceOfDeltaTCRStr;
        public String UpToleranceOfDeltaTCRStr
        {
            get
            {
                return _UpToleranceOfDeltaTCRStr;
            }
            set
            {
                SetPropertyValue<String>(ref _UpToleranceOfDeltaTCRStr, value, () => UpToleranceOfDeltaTCRStr);
            }
        }

        private Double _DownToleranceOfDeltaTCR;
        public Double DownToleranceOfDeltaTCR
        {
            get
            {
                return _DownToleranceOfDeltaTCR;
            }
            set
            {
                SetPropertyValue<Double>(ref _DownToleranceOfDeltaTCR, value, () => DownToleranceOfDeltaTCR);
            }
        }

        private String _DownToleranceOfDeltaTCRStr;
        public String DownToleranceOfDeltaTCRStr
        {
            get
            {
                return _DownToleranceOfDeltaTCRStr;
            }
            set
            {
                SetPropertyValue<String>(ref _DownToleranceOfDeltaTCRStr, value, () => DownToleranceOfDeltaTCRStr);
            }
        }

        public void ClearResult()
        {
            // The item is marked unchecked and NotCalibration before its values are reset.
            IsCheck = false;
            TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
            Double Double_NaN;
            // Chained assignments run right to left and each yields the assigned value, so
            // Double_NaN ends as NaN and all six numbers become NaN. The string lines below do the
            // same with String.Empty.
            UpToleranceOfDeltaTCR = Double_NaN = DownToleranceOfDeltaTCR = Double.NaN;
            DeltaTCR = TCR = NominalTCR = Double_NaN;
            String Str_Empty;
            UpToleranceOfDeltaTCRStr = Str_Empty = DownToleranceOfDeltaTCRStr = String.Empty;
            DeltaTCRStr = TCRStr = NominalTCRStr = Str_Empty;
        }

        public override void Initialize(Cal2.DomainModel.TestConfiguration.CalibrationItem item)
        {
            if (item == null) return;
            base.Initialize(item);
            // A null item changes nothing; otherwise IsCheck is true for any selection other than
            // NeverCalibration.
            IsCheck = item.SelectedStatus != Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration;
        }
    }
}
