/*
 * Extends the pressure gauge record with a second, low-pressure module and flowmeter data. It adds
 * a parallel range, accuracy, resolution and stop pin, two inner module serial numbers, safe valve
 * and ignore flags, uncertainty fields, and an ExtendInfo object holding flowmeter and gauge
 * details. ParseUUT and ConvertToUUT run the base mapping first and then handle the second set.
 * GetResolution fills Resolution2 before delegating to the base for the first module.
 * GetInnerDeviceTolerance picks one of the two pressure modules or one of the two flowmeters and
 * computes its tolerance.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.MetrologyBase.VolFlow.Flowmeter;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 壓力調整器與流量計 影響式校正能力(內建壓力控制Module與外部流量計Module) , 原實現 IPressureInfo - 相容於壓力controller
    /// </summary>
    [Serializable()]
    public class PressureRegulatorWithFlowmeterInfo : PressureGaugeInfo
    {
        #region 變數, 屬性

        /// <summary>
        /// 高壓用
        /// </summary>
        private string _InnerModule1SN;
        /// <summary>
        /// 低壓用
        /// </summary>
        private string _InnerModule2SN;
        /// <summary>
        /// Second-module counterparts of StopPin, Range, Accuracy and Resolution in the base class.
        /// </summary>
        private bool _StopPin2;
        private PressureRange _Range2;
        private PressureAccuracy _Accuracy2;
        private double _Resolution2;

        /// <summary>
        /// Null means the entity held no value; IgnoreLowPressureGauge() treats null as false.
        /// </summary>
        private Nullable<bool> _SafeValve;
        private Nullable<bool> _IsIgnoreLowPressureGauge;
        private double _FlowmeterEstimatedAccuracy;
        /// <summary>
        /// Created on the first read of ExtendInfo when unset.
        /// </summary>
        private PressureRegulatorWithFlowmeterExtendInfo _ExtendInfo;
        private string _Accuracy2Str;
        private string _Resolution2Str;
        private double _EstimatedAccuracy2;
        private string _Uncertainty1;
        private double _UncertaintyValue1;
        private string _EUncertainty1;
        private string _Uncertainty2;
        private double _UncertaintyValue2;
        private string _EUncertainty2;
        /// <summary>
        /// 判定 現在是否為低壓  Line
        /// </summary>
        private bool _IsLow = false;

        /// <summary>
        /// Inner Module SN
        /// </summary>
        public string InnerModule1SN { get { return _InnerModule1SN; } set { this.SetPropertyValue(ref _InnerModule1SN, value, "InnerModule1SN"); } }

        /// <summary>
        /// Inner Module SN
        /// </summary>
        public string InnerModule2SN { get { return _InnerModule2SN; } set { this.SetPropertyValue(ref _InnerModule2SN, value, "InnerModule2SN"); } }

        /// <summary>
        /// Hard Stop
        /// </summary>
        public bool StopPin2 { get { return _StopPin2; } set { this.SetPropertyValue(ref _StopPin2, value, "StopPin2"); } }

        /// <summary>
        /// Low Pressure Range
        /// </summary>
        public PressureRange Range2 { get { return _Range2; } set { this.SetPropertyValue(ref _Range2, value, "Range2"); } }

        /// <summary>
        /// 併用壓力控制模組的Accuracy
        /// </summary>
        public PressureAccuracy Accuracy2
        {
            get { return _Accuracy2; }
            set
            {
                this.SetPropertyValue(ref _Accuracy2, value, "Accuracy2");
                // Accuracy2Str follows the same rule as the base Accuracy setter: it is empty for
                // a null accuracy or a NaN FSPercent.
                if (value != null)
                {
                    if (Double.IsNaN(value.FSPercent))
                        Accuracy2Str = "";
                    else
                    {
                        Accuracy2Str = value.ToString();
                    }
                }
                else
                    Accuracy2Str = "";
            }
        }

        /// <remarks>
        /// 解析度以Unit命名, Pressure需要額外對應
        /// 比流量多對應範圍的下限與上限
        /// 壓力目前單位有魚另外存, 需要特別回傳這資訊, 父類無法精準得到此值
        /// </remarks>
        public virtual double Resolution2
        {
            get { return _Resolution2; }
            set
            {
                if (Double.IsNaN(value))
                {
                    Resolution2Str = "";
                }
                else
                {
                    // Unlike the base Resolution, when Range2 has no unit the text is not
                    // rewritten, so Resolution2Str keeps its previous value.
                    if (Range2?.Unit != null)
                        Resolution2Str = string.Format("{0}{1}", value.ToString(), Range2.Unit.ToString());
                }
                SetPropertyValue(ref _Resolution2, value, "Resolution2");
            }
        }

        /// <summary>
        /// 是否啟用安全閥 (P&amp;R)
        /// </summary>
        public Nullable<bool> SafeValve
        {
            get { return _SafeValve; }
            set
            {
                this.SetPropertyValue(ref _SafeValve, value, () => this.SafeValve);
            }
        }

        /// <summary>
        /// 是否忽略低壓Gauge, 報告會顯示 
        /// "[Gauge No.] pressure output is less then offset range. Please use TTS0006 Portable Automatic Pressure Calibrator."
        /// </summary>
        public Nullable<bool> IsIgnoreLowPressureGauge
        {
            get { return _IsIgnoreLowPressureGauge; }
            set
            {
                this.SetPropertyValue(ref _IsIgnoreLowPressureGauge, value, () => this.IsIgnoreLowPressureGauge);
            }
        }

        /// <summary>
        /// 實作Reference訊號的準度, 為計算g用
        /// </summary>
        public double FlowmeterEstimatedAccuracy { get { return _FlowmeterEstimatedAccuracy; } set { SetPropertyValue(ref _FlowmeterEstimatedAccuracy, value, "FlowmeterEstimatedAccuracy"); } }

        /// <summary>
        /// 影響式特殊Meta data
        /// </summary>
        public PressureRegulatorWithFlowmeterExtendInfo ExtendInfo {
            get
            {
                // The getter never returns null. A null assigned through the setter, for instance
                // from an entity without extend info in ParseUUT, is replaced by a fresh object on
                // the next read.
                if (_ExtendInfo == null)
                {
                    _ExtendInfo = new PressureRegulatorWithFlowmeterExtendInfo();
                }
                return _ExtendInfo;
            }
            set
            {
                this.SetPropertyValue(ref _ExtendInfo, value, () => this.ExtendInfo);
            }
        }

        /// <summary>
        /// List畫面使用
        /// </summary>
        public string UUTRange2Str
        {
            get
            {
                // Empty when Range2 is null, which a record without second bounds leaves it.
                return Range2 == null ? "" : Range2.ToString();
            }
        }

        public string Accuracy2Str
        {
            get
            {
                return _Accuracy2Str;
            }
            set
            {
                SetPropertyValue(ref _Accuracy2Str, value, "Accuracy2Str");
            }
        }

        public string Resolution2Str
        {
            get
            {
                return _Resolution2Str;
            }
            set
            {
                SetPropertyValue(ref _Resolution2Str, value, "Resolution2Str");
            }
        }
    
        /// <summary>
        /// 輔助審核用
        /// </summary>
        public double EstimatedAccuracy2 { get { return _EstimatedAccuracy2; } set { SetPropertyValue(ref _EstimatedAccuracy2, value, "EstimatedAccuracy2"); } }

        /// <summary>
        /// Uncertainty text and numeric values for modules 1 and 2, with no logic beyond change
        /// notification.
        /// </summary>
        public string Uncertainty1 { get { return _Uncertainty1; } set { this.SetPropertyValue(ref _Uncertainty1, value, () => this.Uncertainty1); } }
        public double UncertaintyValue1 { get { return _UncertaintyValue1; } set { this.SetPropertyValue(ref _UncertaintyValue1, value, () => this.UncertaintyValue1); } }
        public string EUncertainty1 { get { return _EUncertainty1; } set { this.SetPropertyValue(ref _EUncertainty1, value, () => this.EUncertainty1); } }
        public string Uncertainty2 { get { return _Uncertainty2; } set { this.SetPropertyValue(ref _Uncertainty2, value, () => this.Uncertainty2); } }
        public double UncertaintyValue2 { get { return _UncertaintyValue2; } set { this.SetPropertyValue(ref _UncertaintyValue2, value, () => this.UncertaintyValue2); } }
        public string EUncertainty2 { get { return _EUncertainty2; } set { this.SetPropertyValue(ref _EUncertainty2, value, () => this.EUncertainty2); } }
        /// <summary>
        /// 判定 現在是否為低壓  Line
        /// </summary>
        public bool IsLow { get { return _IsLow; } set { this.SetPropertyValue(ref _IsLow, value, "IsLow"); } }
        #endregion

        public PressureRegulatorWithFlowmeterInfo() : base()
        {
            // Range2 starts Empty and Accuracy2 goes through its setter so Accuracy2Str is set,
            // mirroring the base constructor.
            this.Range2 = PressureRange.Empty;
            this.Accuracy2 = new PressureAccuracy();
        }

        public PressureRegulatorWithFlowmeterInfo(UUT uut) : base(uut)
        {

        }

        /// <summary>
        /// 解析UUT Entity,  
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            // The base parses the first module; the rest reads the second-module columns.
            base.ParseUUT(uut);
            this.StopPin2 = uut.Shotpin2.HasValue ? uut.Shotpin2.Value : false;
            this.InnerModule1SN = uut.InnerModule1SN;
            this.InnerModule2SN = uut.InnerModule2SN;
            // Range2 is replaced only when both second bounds exist.
            if (uut.InputSignalLRV2 != null && uut.InputSignalURV2 != null)
            {
                this.Range2 = new PressureRange((double)uut.InputSignalLRV2, (double)uut.InputSignalURV2, uut.InputSignalUnit2);
            }

            // Accuracy2 is always rebuilt, with a NaN FSPercent for a null ToleranceSpan2.
            this.Accuracy2 = new PressureAccuracy()
            {
                Type = uut.SelectedToleranceType2,
                FSPercent = uut.ToleranceSpan2 == null ? double.NaN : (double)uut.ToleranceSpan2,
                Grade = uut.ASMEGrade2,
                SegmentAccuracy = uut.SegmentAccuracy2
            };

            if (uut.Resolution2 != null)
                this.Resolution2 = (double)uut.Resolution2;

            // ExtendInfo and the two nullable flags are copied as they are, nulls included.
            this.ExtendInfo = uut.PressureRegulatorWithFlowmeterExtendInfo;

            this.IsIgnoreLowPressureGauge = uut.IsIgnoreLowPressureGauge;
            this.SafeValve = uut.SafeValve;
        }
        public override UUT ConvertToUUT()
        {
            // The base writes the first module; InnerModule1SN and the ignore flag are written
            // unconditionally.
            base.ConvertToUUT();
            this.UUT.InnerModule1SN = this.InnerModule1SN;
            this.UUT.IsIgnoreLowPressureGauge = this.IsIgnoreLowPressureGauge;
            // The whole second-module block, including Accuracy2 and Resolution2, is written
            // whenever Range2 is non-null, even when it is Empty, and Accuracy2 must then be
            // non-null.
            if (this.Range2 != null)
            {
                this.UUT.Shotpin2 = this.StopPin2;
                this.UUT.InputSignalTypeID2 = SignalType.ElectricSignal.ID;
                this.UUT.InputSignalLRV2 = this.Range2.Down.P;
                this.UUT.InputSignalURV2 = this.Range2.Up.P;
                this.UUT.InputSignalUnit2 = this.Range2.Down.SUnit;
                this.UUT.InputSignalString2 = this.Range2.ToString();
                this.UUT.InnerModule2SN = this.InnerModule2SN;
                this.UUT.ToleranceType2 = Accuracy2.Type.TypeID;
                // VerificationLevel and FullSpan store FSPercent (FullSpan also stores "%FS"), and
                // Grade stores the grade ID. Every other type stores the binary-serialized
                // SegmentAccuracy2 when the serializer returns a stream.
                if (this.Accuracy2.Type == AccuracyType.VerificationLevel || this.Accuracy2.Type == AccuracyType.FullSpan)
                {
                    this.UUT.ToleranceSpan2 = this.Accuracy2.FSPercent;
                    if (this.Accuracy2.Type == AccuracyType.FullSpan)
                        this.UUT.ToleranceUnit2 = "%FS";
                }
                else if (this.Accuracy2.Type == AccuracyType.Grade)
                {
                    this.UUT.ToleranceReading2 = Accuracy2.Grade.TypeID;
                }
                else
                {
                    using (System.IO.MemoryStream ms = SerializerFactory.BinarySerialize(this.Accuracy2.SegmentAccuracy))
                    {
                        if (ms != null)
                            this.UUT.ToleranceCustomData2 = ms.GetBuffer();
                    }
                }
        
                this.UUT.Resolution2 = this.Resolution2;
            }

            this.UUT.SafeValve = this.SafeValve;
            this.UUT.PressureRegulatorWithFlowmeterExtendInfo = this.ExtendInfo;
            this.UUT.IsIgnoreLowPressureGauge = this.IsIgnoreLowPressureGauge;

            return this.UUT;
        }

        public override double GetResolution()
        {
            if (this.Accuracy2 == null) return double.NaN;

            // NaN comes back early, skipping the base computation, when Accuracy2, its FSPercent,
            // Range2 or its bounds are missing.
            if (!(!double.IsNaN(this.Accuracy2.FSPercent) && this.Range2 != null && !this.Range2.Up.IsEmpty() && !this.Range2.Down.IsEmpty())) return double.NaN;

            double v = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                Math.Abs(this.Range2.Up.P - this.Range2.Down.P),
                this.Accuracy2.FSPercent);
            if (!double.IsNaN(v)) this.Resolution2 = v;
            // The returned value is the first module's resolution from the base; Resolution2 is
            // only updated as a side effect.
            return base.GetResolution();
        }

        /// <summary>
        /// 取得壓力計或流量計的準度約束值
        /// </summary>
        /// <param name="isPressure">是壓力計吧</param>
        /// <param name="isHigh">是高壓Module吧</param>
        /// <returns></returns>
        public double GetInnerDeviceTolerance(bool isPressure, bool isHigh)
        {
            // Pressure tolerance is the chosen module's span × FSPercent %, e.g. a high range of 0
            // to 1000 with FSPercent 0.5 gives 5. The matching Range and Accuracy must be
            // non-null.
            if (isPressure)
            {
                if (isHigh)
                {
                    double range = Math.Abs(this.Range.Up.P - this.Range.Down.P);
                    return range * this.Accuracy.FSPercent * 0.01;
                }
                else
                {
                    double range = Math.Abs(this.Range2.Up.P - this.Range2.Down.P);
                    return range * this.Accuracy2.FSPercent * 0.01;
                }
            }
            else
            {
                // Flowmeter tolerance is InputSignalU × the selected tolerance level %. A null
                // InputSignalU counts as 0 and gives 0, and the chosen flowmeter info must be
                // non-null.
                if (isHigh)
                {
                    double v = ExtendInfo.Flowmeter1Info.InputSignalU.GetValueOrDefault();
                    return v * ExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem * 0.01;

                }
                else
                {
                    double v = ExtendInfo.Flowmeter2Info.InputSignalU.GetValueOrDefault();
                    return v * ExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem * 0.01;
                }
            }
        }

        /// <summary>
        /// 是否忽略低壓檢查
        /// </summary>
        /// <returns></returns>
        public bool IgnoreLowPressureGauge()
        {
            // Only an explicit true counts; null and false both give false.
            return (this.IsIgnoreLowPressureGauge == true);
        }

        /// <summary>
        /// 取得高壓Module的額定壓力
        /// </summary>
        /// <returns></returns>
        public double GetRatedInletPressure()
        {
            // Returns 0 when the high gauge info or its rated pressure is missing.
            return ExtendInfo?.HighGaugeInfo?.RatedPressure.GetValueOrDefault() ?? 0;
        }

        /// <summary>
        /// 取得低壓Module的額定壓力
        /// </summary>
        /// <returns></returns>
        public double GetRatedOutletPressure()
        {
            // Returns 0 when the low gauge info or its rated pressure is missing.
            return ExtendInfo?.LowGaugeInfo?.RatedPressure.GetValueOrDefault() ?? 0;
        }
    }
}
