/*
 * Holds one whole uncertainty evaluation: a profile, a calibration record and one
 * SetPointEvaluationData per profile set point, which the constructor builds in profile order.
 * Work then flows down this tree. DataMapping restores each point's back-reference after loading,
 * ExtractDataFromCalRecord pulls inputs from the record, and Calculate computes every point, whose
 * setters read Profile for their rounding digits. BuildInfo and LoadInfo store and restore the
 * tree through binary serialization, which leaves out the calibration record. A loaded object
 * therefore needs CalRecord assigned and DataMapping called before extraction or calculation.
 */
using System;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty.Components;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.DomainModel.Calibration;
using Cal2.Core.Services;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    /// <summary>
    /// 记录当前不确定度评定的所有数据。
    /// </summary>
    [Serializable]
    public class CompleteEvaluationData : SimpleViewModel
    {



        #region Constructor

        /// <summary>
        /// Each point receives this object as its parent and its zero-based position in
        /// profile.SetPoints. The point constructor reads CalRecord, so CalRecord is assigned
        /// before the loop runs.
        /// </summary>
        public CompleteEvaluationData(EvaluationProfile profile, CalibrationRecord calRecord)
        {
            this.CalRecord = calRecord;
            this.Profile = profile;
            this.SetPointDatas = new ObservableCollection<SetPointEvaluationData>();
            int index = 0;
            foreach (EvaluationPoint setPoint in profile.SetPoints)
            {
                SetPointEvaluationData data = new SetPointEvaluationData(this, setPoint, profile.Unit,index);
                SetPointDatas.Add(data);
                index++;
            }
            // Sequencing runs once, after every point has been added, so it sees the whole
            // collection.
            SequencingService.SetCollectionSequence(SetPointDatas);
        }

        #endregion


        #region CalRecord

        /// <summary>
        /// 校准记录信息
        /// </summary>
        [NonSerialized]
        private CalibrationRecord _CalRecord;
        /// <summary>
        /// 校准记录信息
        /// </summary>
        public CalibrationRecord CalRecord
        {
            get
            {
                return this._CalRecord;
            }
            set
            {
                this.SetPropertyValue<CalibrationRecord>(ref this._CalRecord, value, () => this.CalRecord);
            }
        }

        #endregion


        #region Profile

        private EvaluationProfile _Profile;
        public EvaluationProfile Profile
        {
            get { return _Profile; }
            set
            {
                SetPropertyValue(ref _Profile, value, () => Profile);
            }
        }

        #endregion


        #region SetPointDatas

        private ObservableCollection<SetPointEvaluationData> _SetPointDatas;
        public ObservableCollection<SetPointEvaluationData> SetPointDatas
        {
            get { return _SetPointDatas; }
            set
            {
                SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas);
            }
        }

        #endregion


        #region SelectedSetPoint

        private SetPointEvaluationData _SelectedSetPointData;
        public SetPointEvaluationData SelectedSetPointData
        {
            get { return _SelectedSetPointData; }
            set { SetPropertyValue(ref _SelectedSetPointData, value, () => SelectedSetPointData); }
        }


        #endregion


        #region NeedRefreshRepetitiveData

        private bool _NeedRefreshRepetitiveData;
        /// <summary>
        /// 指示是否要重新获取tabledata中检测点的重复性
        /// </summary>
        public bool NeedRefreshRepetitiveData
        {
            get
            {
                return _NeedRefreshRepetitiveData;
            }
            set
            {
                SetPropertyValue(ref _NeedRefreshRepetitiveData, value, () => NeedRefreshRepetitiveData);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// After LoadInfo the points' EvaluationData back-references are null because that field is
        /// not serialized, and this call restores them before anything reads Profile through a
        /// point. All is given a lambda that always returns true, so every item is visited.
        /// </summary>
        public void DataMapping()
        {
            if (SetPointDatas != null)
                SetPointDatas.All(t => { t.DataMapping(this); return true; });
        }
        /// <summary>
        /// 对每个检测点显示的数据进行计算
        /// </summary>
        public bool Calculate()
        {
            // Every point is calculated even after an earlier one fails. The result is false if
            // any point's Calculate returns false or leaves a NaN standard uncertainty, and IsNaN
            // is only checked when that point's Calculate succeeded.
            bool isSucceed = true;
            foreach (SetPointEvaluationData data in SetPointDatas)
            {
                if (!data.Calculate() || double.IsNaN(data.StandardUncertainty))
                    isSucceed = false;
            }
            return isSucceed;
        }

        /// <summary>
        /// 创建保存数据
        /// </summary>
        /// <returns></returns>
        public virtual byte[] BuildInfo()
        {
            // Serializes the whole tree except fields marked NonSerialized, so CalRecord and each
            // point's back-reference are not included. Returns the stream's underlying buffer, or
            // null when nothing was written.
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms != null && ms.Length > 0)
                {
                    return ms.GetBuffer();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when the bytes do not deserialize to this type. A loaded object has a null
        /// CalRecord and needs DataMapping before calculation.
        /// </summary>
        public static CompleteEvaluationData LoadInfo(byte[] bytes)
        {
            return SerializerFactory.BinaryDeserialize(typeof(CompleteEvaluationData), bytes) as CompleteEvaluationData;
        }


        /// <summary>
        /// Without a calibration record or without points there is nothing to extract, so the call
        /// returns without touching any point.
        /// </summary>
        public void ExtractDataFromCalRecord()
        {
            if (CalRecord == null
                || SetPointDatas == null || SetPointDatas.Count == 0)
                return;
            SetPointDatas.All(t => { t.ExtractDataFromCalRecord(); return true; });
        }

        /// <summary>
        /// 获取精密度中选择的检测点组的检定点
        /// </summary>
        /// <param name="setPoint"></param>被选择的检测点
        /// <returns>与被选择的检测点相同或最接近的检测点数据</returns>
        public SetPointEvaluationData GetSetPointEvaluationData(double setPoint)
        {
            //查找点
            if (!double.IsNaN(setPoint))
            {
                // An exact match is returned first; with set points 0, 10 and 20, a query of 10
                // returns the 10 point directly.
                var target = SetPointDatas?.FirstOrDefault(t => t.SetPoint == setPoint);
                if (target != null)
                    return target;

                //点不同时，查找相邻点
                var setpoints = SetPointDatas.OrderBy(t => t.SetPoint).ToList();
                var xa = setpoints.FirstOrDefault();
                foreach (var t in setpoints)
                {
                    if (t.SetPoint < setPoint)
                    {
                        xa = t;
                        continue;
                    }
                    else if (t.SetPoint > setPoint)
                    {
                        //距离校准点远的点算做xb 点，取离校准点近的点为xa
                        if (setPoint * 2 > xa.SetPoint + t.SetPoint)
                            return t;
                        return xa;
                    }
                }
                // Reached when the query lies above every point, so the largest is returned; for
                // example 25 returns 20. A query below every point, such as -5, stops at the first
                // point while xa still holds that first point, so the smallest is returned. An
                // empty collection returns null.
                return xa;
            }
            //若setPoint未转换为norm，则取第一个作为测试结果（uut的修正值）
            return SetPointDatas?.FirstOrDefault();
        }

        #endregion
    }
}
