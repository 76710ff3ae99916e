/*
 * Holds four certified values (Zinc, Aluminum, Antimony, Copper) for a result item and derives the
 * strings a, b and c from them. CalculateConstant needs Zinc and Copper plus Aluminum or Antimony,
 * the same rule IsCertifiedValueComplete reports, and passes them to STC_S_Converter. ClearResult,
 * which Initialize calls, restores the starting state: NaN values and "---" strings.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures.Conversions;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.STDSTC
{
    [Serializable()]
    public class STDSTCIndicatorTestItem : TestResultItemBase
    {
        public STDSTCIndicatorTestItem(String code)
            : base(code)
        {
            // All four holders are created here. CertifiedValueList, ClearResult and
            // CalculateConstant use them without null checks, so they must stay non-null.
            this.Zinc = new STDSTCSetPointCertifiedValue();
            this.Aluminum = new STDSTCSetPointCertifiedValue();
            this.Antimony = new STDSTCSetPointCertifiedValue();
            this.Copper = new STDSTCSetPointCertifiedValue();
        }

        #region 使用者视图模型

        public ObservableCollection<STDSTCSetPointCertifiedValue> CertifiedValueList
        {
            get
            {
                // A new collection on each read, always ordered Zinc, Aluminum, Antimony, Copper.
                // Adding to or removing from it doesn't change this item, but its entries are the
                // item's own holders.
                return new ObservableCollection<STDSTCSetPointCertifiedValue>() { Zinc, Aluminum, Antimony, Copper };
            }
        }

        public Boolean IsCertifiedValueComplete
        {
            get
            {
                // True only when Zinc and Copper have values and at least one of Aluminum or
                // Antimony does. For example, Zinc, Antimony and Copper set with Aluminum NaN
                // counts as complete.
                return Zinc != null && !Double.IsNaN(Zinc.CertifiedValue) &&
                  (((Aluminum != null && !Double.IsNaN(Aluminum.CertifiedValue)) || (Antimony != null && !Double.IsNaN(Antimony.CertifiedValue))) &&
                  Copper != null && !Double.IsNaN(Copper.CertifiedValue));
            }
        }

        #endregion 使用者视图模型

        #region 用于绑定的属性

        /// <summary>
        /// The public backing fields can be written directly, which skips SetPropertyValue and so
        /// raises no change notice; assign through the properties.
        /// </summary>
        public STDSTCSetPointCertifiedValue _Zinc;
        public STDSTCSetPointCertifiedValue Zinc
        {
            get
            {
                return _Zinc;
            }
            set
            {
                SetPropertyValue<STDSTCSetPointCertifiedValue>(ref _Zinc, value, () => Zinc);
            }
        }

        public STDSTCSetPointCertifiedValue _Aluminum;
        public STDSTCSetPointCertifiedValue Aluminum
        {
            get
            {
                return _Aluminum;
            }
            set
            {
                SetPropertyValue<STDSTCSetPointCertifiedValue>(ref _Aluminum, value, () => Aluminum);
            }
        }

        public STDSTCSetPointCertifiedValue _Antimony;
        public STDSTCSetPointCertifiedValue Antimony
        {
            get
            {
                return _Antimony;
            }
            set
            {
                SetPropertyValue<STDSTCSetPointCertifiedValue>(ref _Antimony, value, () => Antimony);
            }
        }

        public STDSTCSetPointCertifiedValue _Copper;
        public STDSTCSetPointCertifiedValue Copper
        {
            get
            {
                return _Copper;
            }
            set
            {
                SetPropertyValue<STDSTCSetPointCertifiedValue>(ref _Copper, value, () => Copper);
            }
        }

        /// <summary>
        /// a, b and c show "---" until CalculateConstant fills them, and ClearResult sets them back
        /// to "---".
        /// </summary>
        public String _a = "---";
        public String a
        {
            get
            {
                return _a;
            }
            set
            {
                SetPropertyValue<String>(ref _a, value, () => this.a);
            }
        }

        public String _b = "---";
        public String b
        {
            get
            {
                return _b;
            }
            set
            {
                SetPropertyValue<String>(ref _b, value, () => this.b);
            }
        }

        public String _c = "---";
        public String c
        {
            get
            {
                return _c;
            }
            set
            {
                SetPropertyValue<String>(ref _c, value, () => this.c);
            }
        }

        #endregion 用于绑定的属性

        #region 功能函数

        public override void Initialize(CalibrationItem calibrationItem)
        {
            if (calibrationItem == null) return;
            base.Initialize(calibrationItem);
            // An InCalibration selection, compared by StatusID, clears values only when the status
            // is NotCalibration or Unknown, so results already present survive re-initialization.
            // Any other selection takes its status from the selection and then clears; ClearResult
            // sets InCalibration again when IsCheck is true.
            if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration || TestItemStatus == CalibrationRecordTestItemStatus.Unknown)
                {
                    ClearResult();
                }
            }
            else
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                ClearResult();
            }
        }

        public void CalculateConstant()
        {
            STCTechnicalIndicator stc = new STCTechnicalIndicator();

            // Returns without changing a, b or c when Zinc or Copper is NaN, or when neither
            // Aluminum nor Antimony has a value. Aluminum takes precedence when both are set, and
            // Antimony is then not passed on.
            if (Double.IsNaN(Zinc.CertifiedValue) || Double.IsNaN(Copper.CertifiedValue)) return;
            stc.Zinc = Zinc.CertifiedValue;
            stc.Copper = Copper.CertifiedValue;
            if (!Double.IsNaN(Aluminum.CertifiedValue))
                stc.Aluminum = Aluminum.CertifiedValue;
            else if (!Double.IsNaN(Antimony.CertifiedValue))
                stc.Antimony = Antimony.CertifiedValue;
            else return;
            STC_S_Converter cSS = new STC_S_Converter(stc, 1e-07);
            Double[] tmp = cSS.GetEA();
            // a, b and c take the first three entries from GetEA as strings; a null or shorter
            // result leaves them unchanged.
            if (tmp != null && tmp.Count() >= 3)
            {
                a = tmp[0].ToString();
                b = tmp[1].ToString();
                c = tmp[2].ToString();
            }
        }

        #endregion 功能函数

        #region IResetting 成员

        public void ClearResult()
        {
            if (IsCheck)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
            // All serves as a loop here: the lambda always returns true, so All never stops early
            // and Clear runs on all four holders.
            CertifiedValueList.All(t =>
            {
                t.Clear();
                return true;
            });
            // Assigned right to left, so each of the three ends as "---".
            b = c = a = "---";
        }

        #endregion IResetting 成员
    }

    /// <summary>
    /// A bindable holder for one certified value, its allowed upper and lower values, their display
    /// strings and a nullable Passed flag.
    /// </summary>
    [Serializable()]
    public class STDSTCSetPointCertifiedValue : SimpleViewModel
    {
        public STDSTCSetPointCertifiedValue()
        {
        }

        private Double _CertifiedValue = Double.NaN;
        public Double CertifiedValue
        {
            get
            {
                return _CertifiedValue;
            }
            set
            {
                SetPropertyValue<Double>(ref _CertifiedValue, value, () => CertifiedValue);
            }
        }

        private String _CertifiedValueString = "---";
        public String CertifiedValueString
        {
            get
            {
                return _CertifiedValueString;
            }
            set
            {
                SetPropertyValue<String>(ref _CertifiedValueString, value, () => CertifiedValueString);
            }
        }

        private Double _AllowableValueUp = Double.NaN;
        public Double AllowableValueUp
        {
            get
            {
                return _AllowableValueUp;
            }
            set
            {
                SetPropertyValue<Double>(ref _AllowableValueUp, value, () => AllowableValueUp);
            }
        }

        private Double _AllowableValueDown = Double.NaN;
        public Double AllowableValueDown
        {
            get
            {
                return _AllowableValueDown;
            }
            set
            {
                SetPropertyValue<Double>(ref _AllowableValueDown, value, () => AllowableValueDown);
            }
        }

        private String _AllowableValueString = "---";
        public String AllowableValueString
        {
            get
            {
                return _AllowableValueString;
            }
            set
            {
                SetPropertyValue<String>(ref _AllowableValueString, value, () => AllowableValueString);
            }
        }

        private Boolean? _Passed = null;
        public Boolean? Passed
        {
            get
            {
                return _Passed;
            }
            set
            {
                SetPropertyValue<Boolean?>(ref _Passed, value, () => Passed);
            }
        }

        public void Clear()
        {
            // Restores the same state as the field initializers: NaN numbers, "---" strings and a
            // null Passed.
            CertifiedValue = AllowableValueUp = AllowableValueDown = Double.NaN;
            CertifiedValueString = AllowableValueString = "---";
            Passed = null;
        }
    }
}
