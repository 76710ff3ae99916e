/*
 * Holds the settings for an evaluation: the ordered set points, their shared unit, the decimal
 * places used to round standard and expanded uncertainties, and Type A data source options.
 * CompleteEvaluationData builds its per-point data from SetPoints and Unit. Each point reads the
 * two digit counts whenever one of its uncertainty values is set. Copies are made through binary
 * serialization, and IsNeedResetData compares two profiles point by point to tell whether existing
 * evaluation data still matches.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Core.Interfaces;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    [Serializable]
    public class EvaluationProfile : SimpleViewModel, ICloneable
    {

        #region SetPoints

        private ObservableCollection<EvaluationPoint> _SetPoints;
        public ObservableCollection<EvaluationPoint> SetPoints
        {
            get
            {
                return this._SetPoints;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<EvaluationPoint>>(ref this._SetPoints, value, () => this.SetPoints);
            }
        }

        #endregion
            

        #region Unit

        /// <summary>
        /// Passed to every SetPointEvaluationData as its set point unit, and used as the
        /// uncertainty unit when the model's unit rule gives none.
        /// </summary>
        private string _Unit;
        public string Unit
        {
            get
            {
                return this._Unit;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._Unit, value, () => this.Unit);
            }
        }

        #endregion


        #region UncertaintyDecimalDigit

        /// <summary>
        /// Decimal places for standard uncertainties; StandardUncertainty2 shows one more place
        /// than this.
        /// </summary>
        private int _UncertaintyDecimalDigit=3;
        public int UncertaintyDecimalDigit
        {
            get { return _UncertaintyDecimalDigit; }
            set { SetPropertyValue(ref _UncertaintyDecimalDigit, value, () => UncertaintyDecimalDigit); }
        }

        #endregion


        #region ExUncertaintyDecimalDigit

        /// <summary>
        /// Decimal places for expanded and relative uncertainties, and for the expanded result in
        /// the temperature output-unit case.
        /// </summary>
        private int _ExUncertaintyDecimalDigit=2;
        public int ExUncertaintyDecimalDigit
        {
            get { return _ExUncertaintyDecimalDigit; }
            set
            {
                SetPropertyValue(ref _ExUncertaintyDecimalDigit, value, () => ExUncertaintyDecimalDigit);
            }
        }

        #endregion


        #region IsAsFoundData

        private bool _IsAsFoundData = false;
        public bool IsAsFoundData
        {
            get { return _IsAsFoundData; }
            set { SetPropertyValue(ref _IsAsFoundData, value, () => IsAsFoundData); }
        }

        #endregion


        #region DataSource

        private TypeADataSource _DataSource = TypeADataSource.ManualInput;

        public TypeADataSource DataSource
        {
            get { return _DataSource; }
            set { SetPropertyValue(ref _DataSource, value, () => DataSource); }
        }


        #endregion

        #region Methods
        public static EvaluationProfile LoadInfo(byte[] bytes)
        {
            return SerializerFactory.BinaryDeserialize(typeof(EvaluationProfile), bytes) as EvaluationProfile;
        }

        #endregion


        #region ICloneable 成员

        /// <summary>
        /// Makes a deep copy by serializing and deserializing this profile, so the copy shares no
        /// points or models with the original. Null is returned when serialization wrote nothing.
        /// </summary>
        public object Clone()
        {
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms != null && ms.Length > 0)
                {
                    return SerializerFactory.BinaryDeserialize(typeof(EvaluationProfile), ms.GetBuffer()) as EvaluationProfile;
                }
                return null;
            }
        }

        /// <summary>
        /// 判断当前配置文件是否包含与指定配置文件不同的检测点
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public bool IsNeedResetData(EvaluationProfile profile)
        {
            bool isNeed = false;

            // Points are compared by position with exact double equality, so order matters. For
            // example, [0, 10] against [10, 0] needs a reset, as does any difference in count.
            if (profile.SetPoints.Count != SetPoints.Count) return true;
            for (int i = 0; i < SetPoints.Count; i++)
            {
                isNeed = profile.SetPoints[i].SetPoint != SetPoints[i].SetPoint;
                if (isNeed) return isNeed;
            }
            return isNeed;
        }
        #endregion

    }
}
