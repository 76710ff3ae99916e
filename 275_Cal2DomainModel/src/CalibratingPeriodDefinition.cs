/*
 * Describes one calibration interval: a classification, a type, a list of sub-type IDs, a numeric
 * value and its date unit. Each stored property raises change notification through the base view
 * model's SetPropertyValue. CurrentUUTClassification, CurrentUUTType and Name are not stored. They
 * are looked up from UUTTypeHelper on every read, keyed by the stored IDs, so they follow whatever
 * the helper returns at that moment.
 */
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 校准周期定义
    /// </summary>
    [System.Serializable]
    public class CalibratingPeriodDefinition : Windows.Mvvm.SimpleViewModel, ISequencedObject
    {
        #region Members

        int _SequenceNumber;

        int _UUTClassID;

        int _UUTTypeID;

        /// <summary>
        /// Sub-type IDs this definition applies to; Name compares this list, ignoring order,
        /// against each period type's own sub-type list.
        /// </summary>
        List<int> _UUTSubTypeIDLsit;

        int _Value;

        CalibrationIntervalDateType _DateType;

        #endregion Members

        #region Properties

        public int SequenceNumber
        {
            get => this._SequenceNumber;
            set => base.SetPropertyValue(ref this._SequenceNumber, value, () => this.SequenceNumber);
        }

        public int UUTClassID
        {
            get => this._UUTClassID;
            set => base.SetPropertyValue(ref _UUTClassID, value, () => UUTClassID);
        }

        public int UUTTypeID
        {
            get => this._UUTTypeID;
            set => base.SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID);
        }

        public List<int> UUTSubTypeIDLsit
        {
            get => this._UUTSubTypeIDLsit;
            set => base.SetPropertyValue(ref _UUTSubTypeIDLsit, value, () => UUTSubTypeIDLsit);
        }

        public int Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                base.SetPropertyValue(ref _Value, value, () => Value);
            }
        }

        public CalibrationIntervalDateType DateType
        {
            get => this._DateType;
            set => base.SetPropertyValue(ref _DateType, value, () => DateType);
        }

        public UUTClassification CurrentUUTClassification
        {
            get => UUTTypeHelper.GetUUTClassification(this.UUTClassID);
        }

        public UUTType CurrentUUTType
        {
            get => UUTTypeHelper.GetUUTType(this.UUTTypeID);
        }

        /// <summary>
        /// 适用仪器名称
        /// </summary>
        public string Name
        {
            get
            {
                // Name first resolves the type; an unknown UUTTypeID gives an empty string rather
                // than null.
                UUTType uutType = UUTTypeHelper.GetUUTType(this.UUTTypeID);
                if (uutType == null) return string.Empty;
                if (uutType.CalibratingPeriodTypeList != null
                    && uutType.CalibratingPeriodTypeList.Count > 0)
                {
                    // Picks the first period type whose sub-type list has the same length as ours
                    // and whose every entry appears in ours. Example: ours [3,5] matches [5,3] but
                    // not [3,5,7]. Duplicates are not counted, so [3,3] also matches [3,5].
                    CalibratingPeriodType newUUTType = uutType.CalibratingPeriodTypeList.FirstOrDefault(
                        t => t.SubUUTTypeIDList.All(this.UUTSubTypeIDLsit.Contains)
                        && t.SubUUTTypeIDList.Count == this.UUTSubTypeIDLsit.Count);

                    if (newUUTType != null) return newUUTType.Name;//打印显示,从UUTType.Name转变为CalibratingPeriodType.Name
                }
                // No period type matched, or the type has none, so the type's own name is used.
                return uutType.Name;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Assigns through the property setters, so each value passes through SetPropertyValue;
        /// SequenceNumber is left at 0.
        /// </summary>
        public CalibratingPeriodDefinition(int uutClassID, int uutTypeID, List<int> subUUTTypeIDLsit, int value, CalibrationIntervalDateType type)
        {
            this.UUTClassID = uutClassID;
            this.UUTTypeID = uutTypeID;
            this.UUTSubTypeIDLsit = subUUTTypeIDLsit;
            this.Value = value;
            this.DateType = type;
        }

        #endregion Constructors
    }
}
