/*
 * Backs a dialog that turns compensation-cable certificate points into one correction value for a
 * thermocouple graduation chosen from the T_CHEAP_METAL_TC sub-types. The view model builds the
 * graduation and unit choices, owns one CompensationCableCertInfo, and routes its commands to it.
 * Each row keeps the user's text in string properties. Calculator first parses every row into
 * numbers and rejects the whole set if any value is NaN. It then brings each deviation onto a
 * common scale through the graduation's thermocouple conversion and stores the negated, rounded
 * average, while adding or deleting rows renumbers them through SequencingService.
 */
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Interfaces;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Electricity;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.Base.ViewModels {
    /// <summary>
    /// Dialog view model: the UUTType passed in becomes the certificate's initial graduation, and
    /// closing through OK reports true to the caller.
    /// </summary>
    public class CalculateCompensationCableCorrectionValueViewModel : ViewModel {
        #region Command
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand AddSetPointCommand { get; private set; }
        public IDelegateCommand DeleteSetPointCommand { get; private set; }
        public IDelegateCommand CalculationCommand { get; private set; }
        #endregion

        #region Value
        private ObservableCollection<UUTType> _GraduationTypeList;
        public ObservableCollection<UUTType> GraduationTypeList { get { return _GraduationTypeList; } set { SetPropertyValue(ref _GraduationTypeList, value, "GraduationTypeList"); } }

        private CompensationCableCertInfo _CompensationCableCertInfo;
        public CompensationCableCertInfo CompensationCableCertInfo { get { return _CompensationCableCertInfo; } set { SetPropertyValue(ref _CompensationCableCertInfo, value, () => CompensationCableCertInfo); } }

        private CompensationCableCertOnePointData _SelectedCompensationCableCertData;
        public CompensationCableCertOnePointData SelectedCompensationCableCertData { get { return _SelectedCompensationCableCertData; } set { SetPropertyValue(ref _SelectedCompensationCableCertData, value, () => SelectedCompensationCableCertData); } }

        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList { get { return _TemperatureUnitList; } set { SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList); } }
        private List<Unit> _DeviationUnitList;
        public List<Unit> DeviationUnitList { get { return _DeviationUnitList; } set { SetPropertyValue(ref _DeviationUnitList, value, () => DeviationUnitList); } }

        /// <summary>
        /// Reads only the parsed numeric fields, not the text, so it reflects the last
        /// AssignmentData run; rows that have never been parsed hold 0 and count as valid.
        /// </summary>
        public bool CanCal { get { return this.CompensationCableCertInfo.IsValidData(); } }
        #endregion

        #region Method
        public CalculateCompensationCableCorrectionValueViewModel(UUTType uuttype) {
            //Command
            OKCommand = new DelegateCommand(OK);
            CalculationCommand = new DelegateCommand(Calculation);
            AddSetPointCommand = new DelegateCommand(AddSetPoint);
            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint);

            // Graduation choices are the sub-types of T_CHEAP_METAL_TC.
            GraduationTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_CHEAP_METAL_TC).SubUUTTypeList;

            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // Starts with the same temperature units as the set point; the voltage units are
            // appended after them, so the first entry is still a temperature unit.
            DeviationUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // A deviation in mV or uV makes Calculator skip the temperature conversion and use the
            // value directly.
            DeviationUnitList.AddRange(new List<Unit>() {
                VoltageUnit.mV,
                VoltageUnit.uV,
            });

            this.CompensationCableCertInfo = new CompensationCableCertInfo(uuttype);

            // Both defaults are the first temperature unit, so a fresh dialog calculates through
            // the temperature branch.
            this.CompensationCableCertInfo.SetPointUnit = TemperatureUnitList.FirstOrDefault();
            this.CompensationCableCertInfo.DeviationUnit = DeviationUnitList.FirstOrDefault();
        }

        /// <summary>
        /// Recomputes without messages and ignores any exception so the dialog always closes with
        /// true; if the data is invalid or no conversion exists, CorrectionValue keeps its previous
        /// value.
        /// </summary>
        private void OK() {
            #region 重算一次
            try {
                if (this.CompensationCableCertInfo != null)
                    this.CompensationCableCertInfo.Calculator(false);
            }
            catch {
            }
            #endregion

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Runs with messages, so invalid input shows an information box instead of returning
        /// silently.
        /// </summary>
        private void Calculation() {
            if (this.CompensationCableCertInfo != null) {
                this.CompensationCableCertInfo.Calculator(true);
            }
        }

        /// <summary>
        /// 添加证书结果数据
        /// </summary>
        private void AddSetPoint() {
            // The new row has null strings, which parse to NaN, so Calculator refuses to run until
            // both are filled in.
            this.CompensationCableCertInfo.CertPointDatas.Add(new CompensationCableCertOnePointData());
            SequencingService.SetCollectionSequence(this.CompensationCableCertInfo.CertPointDatas);
            // Selection moves to the first row, not to the one just added.
            this.SelectedCompensationCableCertData = this.CompensationCableCertInfo.CertPointDatas.FirstOrDefault();
            SetCollectionSequence();
        }

        /// <summary>
        /// 删除证书结果数据
        /// </summary>
        private void DeleteSetPoint() {
            // Nothing selected means nothing to remove.
            if (this.SelectedCompensationCableCertData == null)
                return;
            this.CompensationCableCertInfo.CertPointDatas.Remove(this.SelectedCompensationCableCertData);
            // When rows remain, selection moves to the first one.
            if (this.CompensationCableCertInfo.CertPointDatas.Count > 0)
                this.SelectedCompensationCableCertData = this.CompensationCableCertInfo.CertPointDatas.FirstOrDefault();

            SetCollectionSequence();
        }

        /// <summary>
        /// 设置证书结果数据序列
        /// </summary>
        private void SetCollectionSequence() {
            SequencingService.SetCollectionSequence(this.CompensationCableCertInfo.CertPointDatas);
        }
        #endregion
    }

    /// <summary>
    /// Holds the certificate rows and their units and computes CorrectionValue from them;
    /// DecimalDigital sets the rounding and defaults to 3.
    /// </summary>
    public class CompensationCableCertInfo : SimpleViewModel {
        #region Value
        private UUTType _GraduationType;
        public UUTType GraduationType { get { return _GraduationType; } set { SetPropertyValue(ref _GraduationType, value, () => GraduationType); } }

        private int _PointNumber;
        public int PointNumber { get { return _PointNumber; } set { SetPropertyValue(ref _PointNumber, value, () => PointNumber); } }

        private int _DecimalDigital = 3;
        public int DecimalDigital { get { return _DecimalDigital; } set { SetPropertyValue(ref _DecimalDigital, value, () => DecimalDigital); } }

        private Unit _SetPointUnit;
        public Unit SetPointUnit { get { return _SetPointUnit; } set { SetPropertyValue(ref _SetPointUnit, value, () => SetPointUnit); } }

        private Unit _DeviationUnit;
        public Unit DeviationUnit { get { return _DeviationUnit; } set { SetPropertyValue(ref _DeviationUnit, value, () => DeviationUnit); } }

        private ObservableCollection<CompensationCableCertOnePointData> _CertPointDatas;
        public ObservableCollection<CompensationCableCertOnePointData> CertPointDatas { get { return _CertPointDatas; } set { SetPropertyValue(ref _CertPointDatas, value, () => CertPointDatas); } }

        private Double _CorrectionValue = 0.000;
        public Double CorrectionValue { get { return _CorrectionValue; } set { SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue); } }
        #endregion

        #region Method
        /// <summary>
        /// Seeds three rows at 20, 50 and 100 with zero deviation, numbered 1 to 3; only the
        /// strings are set, so the numbers stay 0 until AssignmentData runs.
        /// </summary>
        public CompensationCableCertInfo(UUTType uuttype) {
            GraduationType = uuttype;

            CertPointDatas = new ObservableCollection<CompensationCableCertOnePointData>();
            CertPointDatas.Add(new CompensationCableCertOnePointData() { SequenceNumber = 1, SetPointStr = "20", DeviationValueStr = "0" });
            CertPointDatas.Add(new CompensationCableCertOnePointData() { SequenceNumber = 2, SetPointStr = "50", DeviationValueStr = "0" });
            CertPointDatas.Add(new CompensationCableCertOnePointData() { SequenceNumber = 3, SetPointStr = "100", DeviationValueStr = "0" });
        }

        public Boolean IsValidData() {
            // A null collection is invalid; an empty one is valid because All is true for no
            // elements.
            return CertPointDatas != null && CertPointDatas.All(t => t.IsValidData());
        }

        /// <summary>
        /// 计算校正值
        /// </summary>
        /// <param name="isShowMessage"></param>
        public void Calculator(Boolean isShowMessage = true) {
            // With no rows, CorrectionValue is left unchanged and no message is shown.
            if (CertPointDatas == null || CertPointDatas.Count == 0)
                return;
            // Every row is parsed before validation so the check sees the current text, not stale
            // numbers.
            CertPointDatas.ToList().ForEach(t => {
                t.AssignmentData();
            });
            // One bad row aborts the whole calculation; no partial average is produced.
            if (!this.IsValidData()) {
                if (isShowMessage)
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_VALIDRULE_HASNANVALUE");
                return;
            }
            // The conversion is looked up by graduation id; if none is found, nothing is computed
            // and no message appears.
            var coversion =TSensorConverterHelper.GetTCConversion(GraduationType.UUTTypeID);
            if (coversion != null) {
                var valueList = new List<double>();
                foreach (var certPoint in CertPointDatas) {
                    if (!certPoint.IsValidData())
                        continue;
                    // A temperature deviation has no voltage of its own, so it is turned into one
                    // by converting both the set point and the set point plus the deviation, then
                    // taking the difference.
                    if (IsTemperatureUnit(DeviationUnit)) {
                        var inputTemperature = new Temperature(certPoint.SetPoint, SetPointUnit);
                        var doubleValue = coversion.TtoE(inputTemperature);

                        var tempDeviation = inputTemperature + new Temperature(certPoint.DeviationValue, DeviationUnit);
                        var deviationDoubleValue = coversion.TtoE(tempDeviation as Temperature);
                        // The difference is scaled by 1000, as an mV deviation is below, so both
                        // branches share the scale of unscaled uV entries. For example, a 20 °C
                        // set point with a 0.5 °C deviation gives 1000 × (TtoE(20.5) − TtoE(20)).
                        valueList.Add(1000 * (deviationDoubleValue - doubleValue));
                    }
                    else {
                        var value = certPoint.DeviationValue;
                        // Voltage deviations are scaled into uV: 0.012 mV becomes 12, the same as
                        // an entry of 12 uV, which is used unchanged.
                        if (DeviationUnit == VoltageUnit.mV)
                            value *= 1000;
                        valueList.Add(value);
                    }
                }
                if (valueList.Count > 0) {
                    // The sign is flipped after averaging. For example, entries of 10, 20 and 30
                    // average to 20 and yield -20.000 at the default three digits.
                    CorrectionValue = 0 - Math.Round(valueList.Average(), DecimalDigital);
                    if (isShowMessage)
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONSUCCESSFUL");
                }
            }
        }

        /// <summary>
        /// A unit counts as a temperature only if it is in the same array that fills
        /// TemperatureUnitList, so mV and uV return false.
        /// </summary>
        public Boolean IsTemperatureUnit(Unit unit) {
            var temperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            return temperatureUnitList.Contains(unit);
        }
        #endregion
    }

    /// <summary>
    /// One certificate row. The string properties hold the editable text, and the numeric ones are
    /// filled only by AssignmentData. SequenceNumber is renumbered through SequencingService.
    /// </summary>
    public class CompensationCableCertOnePointData : SimpleViewModel, ISequencedObject {
        #region Value
        private Double _SetPoint;
        public Double SetPoint { get { return _SetPoint; } set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); } }

        private String _SetPointStr;
        public String SetPointStr { get { return _SetPointStr; } set { SetPropertyValue(ref _SetPointStr, value, () => SetPointStr); } }

        private Double _DeviationValue;
        public Double DeviationValue { get { return _DeviationValue; } set { SetPropertyValue(ref _DeviationValue, value, () => DeviationValue); } }

        private String _DeviationValueStr;
        public String DeviationValueStr { get { return _DeviationValueStr; } set { SetPropertyValue(ref _DeviationValueStr, value, () => DeviationValueStr); } }

        private Int32 _SequenceNumber;
        public Int32 SequenceNumber { get { return _SequenceNumber; } set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); } }
        #endregion

        #region Method
        /// <summary>
        /// Uses Double.TryParse with the current culture; null or unparsable text becomes NaN, so
        /// "20" gives 20 and "abc" gives NaN.
        /// </summary>
        public void AssignmentData() {
            Double value;
            if (Double.TryParse(this.SetPointStr, out value))
                this.SetPoint = value;
            else
                this.SetPoint = Double.NaN;
            if (Double.TryParse(this.DeviationValueStr, out value))
                this.DeviationValue = value;
            else
                this.DeviationValue = Double.NaN;
        }

        public Boolean IsValidData() {
            // NaN marks input that failed to parse, so a row is valid only when both fields were
            // read as numbers.
            return !Double.IsNaN(this.SetPoint) && !Double.IsNaN(this.DeviationValue);
        }
        #endregion
    }
}
