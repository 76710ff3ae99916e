/*
 * Backs the wizard page for a device with an electrical input range in mA or V and a pressure
 * output range, all kept on the UUT held by the base page. InitView loads the choice lists, using
 * the locomotive service conditions for locomotive pressure gauges, sets default units on a new
 * UUT, and then calls SelectedIndexChange, which needs AccuracyTypeList to be loaded.
 * SelectedIndexChange normalizes the tolerance type and shows the matching accuracy panel. IsValid
 * checks the fields in a fixed order, stops at the first failure and raises that field's waiting
 * flag, and when every check passes it builds the input and output signal strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Util;
using Cal2.DataAccess;
using System.Windows;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class IPConvertersFeatureViewModel : FeatureInfoPageViewModel
    {
        #region 私有變數
        //壓力單位列表
        private List<Unit> _PressureUnitList;

        //壓力感測器類型列表
        private List<PressureSensorType> _PressureSensorTypeList;

        //服務條件列表
        private List<ServiceConditionType> _ServiceConditionTypeList;

        //輸入訊號單位列表
        private List<String> _InputSignalUnitList;

        //精準度列表
        private List<AccuracyType> _AccuracyTypeList;

        //精度等級列表
        private List<ASMEGradeType> _AccuracyGradeList;

        //精準度 各操作模式輸入  0:選擇  1:精度等級  2:輸入精度值(輸入像料)  3:自定精度
        private Visibility _AccuracyCN;

        /// <summary>
        /// Panels for full span, Grade and Custom; with _AccuracyCN for VerificationLevel,
        /// SelectedIndexChange leaves the chosen type's panel visible and hides the rest.
        /// </summary>
        private Visibility _AccuracyOne;

        private Visibility _AccuracyTwo;

        private Visibility _AccuracyThree;

        /// <summary>
        /// Per-field waiting flags, all true after construction; IsValid clears each one once its
        /// field passes and sets it again when that field fails.
        /// </summary>
        private bool _IsWaitingForDataLRV;

        private bool _IsWaitingForDataURV;

        private bool _IsWaitingForDataOutputLRV;

        private bool _IsWaitingForDataOutputURV;

        private bool _IsWaitingForDataAccuracy;
        #endregion

        public IPConvertersFeatureViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {
            this.IsWaitingForDataLRV = this.IsWaitingForDataURV = this.IsWaitingForDataOutputLRV
                = this.IsWaitingForDataOutputURV = this.IsWaitingForDataAccuracy = true;
            this._UUTTypeID = 100500;
        }

        #region public property
        public List<Unit> PressureUnitList
        {
            get { return this._PressureUnitList; }
            set { SetPropertyValue(ref this._PressureUnitList, value, () => this.PressureUnitList); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return this._PressureSensorTypeList; }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList);
            }
        }

        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return this._ServiceConditionTypeList; }
            set
            {
                SetPropertyValue(ref this._ServiceConditionTypeList, value, () => this.ServiceConditionTypeList);
            }
        }

        public List<string> InputSignalUnitList
        {
            get
            {
                return _InputSignalUnitList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalUnitList, value, () => InputSignalUnitList);
            }
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return this._AccuracyTypeList; }
            set { SetPropertyValue(ref this._AccuracyTypeList, value, () => this.AccuracyTypeList); }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return this._AccuracyGradeList; }
            set { SetPropertyValue(ref this._AccuracyGradeList, value, () => this.AccuracyGradeList); }
        }

        public Visibility AccuracyCN
        {
            get { return this._AccuracyCN; }
            set { SetPropertyValue(ref this._AccuracyCN, value, () => this.AccuracyCN); }
        }

        public Visibility AccuracyOne
        {
            get { return this._AccuracyOne; }
            set { SetPropertyValue(ref this._AccuracyOne, value, () => this.AccuracyOne); }
        }

        public Visibility AccuracyTwo
        {
            get { return this._AccuracyTwo; }
            set { SetPropertyValue(ref this._AccuracyTwo, value, () => this.AccuracyTwo); }
        }

        public Visibility AccuracyThree
        {
            get
            {
                return this._AccuracyThree;
            }
            set { SetPropertyValue(ref this._AccuracyThree, value, () => this.AccuracyThree); }
        }
        public bool IsWaitingForDataLRV
        {
            get { return _IsWaitingForDataLRV; }
            set { SetPropertyValue(ref this._IsWaitingForDataLRV, value, () => IsWaitingForDataLRV); }
        }

        public bool IsWaitingForDataURV
        {
            get { return _IsWaitingForDataURV; }
            set { SetPropertyValue(ref this._IsWaitingForDataURV, value, () => IsWaitingForDataURV); }
        }

        public bool IsWaitingForDataOutputLRV
        {
            get { return _IsWaitingForDataOutputLRV; }
            set { SetPropertyValue(ref this._IsWaitingForDataOutputLRV, value, () => IsWaitingForDataOutputLRV); }
        }

        public bool IsWaitingForDataOutputURV
        {
            get { return _IsWaitingForDataOutputURV; }
            set { SetPropertyValue(ref this._IsWaitingForDataOutputURV, value, () => IsWaitingForDataOutputURV); }
        }

        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set { SetPropertyValue(ref this._IsWaitingForDataAccuracy, value, () => IsWaitingForDataAccuracy); }
        }
        #endregion

        protected override void InitView()
        {
            base.InitView();

            PressureUnitList = Cal2.MetrologyBase.Unit.GetPressureUnits();

            PressureSensorTypeList = Cal2.MetrologyBase.PressureSensorType.GetAllSensorTypes();

            // Locomotive pressure gauges get their own list of service conditions.
            if(this.UUT != null && this.UUT.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType_Locomotive();
            }
            else
            {
                ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType();
            }

            if (this.UUTProfile != null)
            {
                AccuracyTypeList = UUTProfile.GetAccuracyTypeList();
            }
            else
            {
                AccuracyTypeList = DataAccess.GlobalDAO.GetAccuracyTypeListByUUTConfiguration(this.UUT);
            }

            AccuracyGradeList = Cal2.MetrologyBase.ASMEGradeType.GetAllGradeTypes();

            // The input side is electrical, so its units come from this fixed pair and not from
            // the pressure unit list.
            InputSignalUnitList = new List<string>()
            { 
                "mA",
                "V",
            };
            // Starting panel state; SelectedIndexChange below sets the final state for the
            // selected type.
            AccuracyTwo = AccuracyThree = Visibility.Hidden;
            AccuracyOne = Visibility.Visible;

            if (this.UUT.IsNew)
            {
                // A new UUT takes the global default pressure unit for its output and the first
                // input unit, mA, for its input.
                this.UUT.OutputSignalUnit = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultPressureUnit.Name;

                if (InputSignalUnitList != null && InputSignalUnitList.Count > 0)
                    this.UUT.InputSignalUnit = InputSignalUnitList[0];
            }

            SelectedIndexChange();
        }

        public void SelectedIndexChange()
        {
            // AccuracyTypeList must be non-empty. An unknown or unoffered type becomes the first
            // offered one; an offered one is replaced by the list's instance with the same TypeID.
            if (this.UUT.SelectedToleranceType == AccuracyType.Unknow || !AccuracyTypeList.Contains(this.UUT.SelectedToleranceType))
                this.UUT.SelectedToleranceType = AccuracyTypeList[0];
            else
                this.UUT.SelectedToleranceType = AccuracyTypeList.Where(t => t.TypeID == this.UUT.SelectedToleranceType.TypeID).FirstOrDefault();

            // Unlike the gauge page, no branch copies a sub-field into ToleranceSpan here; these
            // branches only switch panels, apart from the grade reset.
            if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                AccuracyCN = AccuracyTwo = AccuracyThree = Visibility.Hidden;
                AccuracyOne = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.Grade)
            {
                // For a new UUT the grade is set to A4 on each call.
                if (this.UUT.IsNew)
                    this.UUT.ASMEGrade = ASMEGradeType.A4;

                if (this.UUT.ASMEGrade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(this.UUT.ASMEGrade))
                    this.UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == ASMEGradeType.A4.TypeID).FirstOrDefault();
                else
                    this.UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == this.UUT.ASMEGrade.TypeID).FirstOrDefault();

                AccuracyOne = AccuracyThree = AccuracyCN = Visibility.Hidden;
                AccuracyTwo = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Hidden;
                AccuracyThree = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Hidden;
                AccuracyCN = Visibility.Visible;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. Only the failing field's flag is
        /// raised, and the flags of later fields keep whatever value they had.
        /// </summary>
        internal override bool IsValid()
        {
            // The input URV is checked first, ahead of the LRV.
            if (!this.UUT.InputSignalURV.HasValue)
            {
                IsWaitingForDataURV = true;
                return false;
            }
            IsWaitingForDataURV = false;

            // A missing or non-positive resolution is reported through the LRV flag. The order
            // test applies only when a bound is positive: LRV 20 with URV 4 fails, while LRV -10
            // with URV -20 passes because neither bound is above zero.
            if (!this.UUT.InputSignalLRV.HasValue || !this.UUT.Resolution.HasValue || this.UUT.Resolution <= 0 ||
                (this.UUT.InputSignalLRV > 0 || this.UUT.InputSignalURV > 0) && (this.UUT.InputSignalLRV >= this.UUT.InputSignalURV))
            {
                IsWaitingForDataLRV = true;
                return false;
            }
            IsWaitingForDataLRV = false;

            // Sensor type A must have output LRV of zero or more. Other types may go down to -105 kPa,
            // compared after converting from the output unit. These two failures set no waiting
            // flag.
            if (this.UUT.PressureSensorType == PressureSensorType.A)
            {
                // A missing output LRV makes this lifted comparison false, so it passes here and
                // is caught by the output LRV check further down.
                if (this.UUT.OutputSignalLRV < 0)
                    return false;
            }
            else
            {
                // Converting both sides to Pressure lets an output LRV in any pressure unit be
                // compared with -105 kPa.
                if (this.UUT.OutputSignalLRV.HasValue && new Pressure((double)this.UUT.OutputSignalLRV, this.UUT.OutputSignalUnit) < new Pressure(-105, "kPa"))
                    return false;
            }

            if (!this.UUT.OutputSignalURV.HasValue)
            {
                IsWaitingForDataOutputURV = true;
                return false;
            }
            IsWaitingForDataOutputURV = false;


            // The output range must strictly increase: LRV 0 with URV 100 passes, while equal
            // bounds fail.
            if (!this.UUT.OutputSignalLRV.HasValue || this.UUT.OutputSignalLRV >= this.UUT.OutputSignalURV)
            {
                IsWaitingForDataOutputLRV = true;
                return false;
            }
            IsWaitingForDataOutputLRV = false;

            // The tolerance must be a positive span.
            if (!this.UUT.ToleranceSpan.HasValue || this.UUT.ToleranceSpan <= 0)
            {
                IsWaitingForDataAccuracy = true;
                return false;
            }
            IsWaitingForDataAccuracy = false;

            // An empty input unit skips building the string but does not fail validation; for
            // example 4, 20 and mA give (4~20)mA.
            if (this.UUT.InputSignalLRV.HasValue && this.UUT.InputSignalURV.HasValue && !string.IsNullOrEmpty(this.UUT.InputSignalUnit))
            {
                this.UUT.InputSignalString = String.Format("({0}~{1}){2}", (double)this.UUT.InputSignalLRV, (double)this.UUT.InputSignalURV,
                    this.UUT.InputSignalUnit);
            }

            if (this.UUT.OutputSignalLRV.HasValue && this.UUT.OutputSignalURV.HasValue && !string.IsNullOrEmpty(this.UUT.OutputSignalUnit))
            {
                // Same format for the output side, for example (0~100)kPa.
                this.UUT.OutputSignalString = String.Format("({0}~{1}){2}", (double)this.UUT.OutputSignalLRV, (double)this.UUT.OutputSignalURV,
                    this.UUT.OutputSignalUnit);
            }

            return true;
        }
    }
}
