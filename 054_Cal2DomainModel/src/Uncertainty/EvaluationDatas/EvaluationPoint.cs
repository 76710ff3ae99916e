/*
 * Describes one point of an evaluation profile: its set point value and the uncertainty model that
 * applies to it. CompleteEvaluationData turns each one into a SetPointEvaluationData, copying the
 * value and the model, while the profile's unit is supplied separately.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    [Serializable]
    public class EvaluationPoint : SimpleViewModel,ISequencedObject
    {
        #region Constructors

        public EvaluationPoint(int sequenceNumber, double setPoint, UncertaintyModel model)
        {
            this.SequenceNumber = sequenceNumber;
            this.SetPoint = setPoint;
            this.EvaluationModel = model;
        }

        #endregion

        #region Properties

        #region SequenceNumber
        /// <summary>
        /// Sequence numbers are excluded from serialization, so a deserialized point has 0 here
        /// until it is sequenced again.
        /// </summary>
        [NonSerialized]
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }
        #endregion


        #region SetPoint

        private double _SetPoint = 0.0;
        public double SetPoint
        {
            get
            {
                return this._SetPoint;

            }
            set
            {
                this.SetPropertyValue<double>(ref this._SetPoint, value, () => this.SetPoint);
            }
        }

        #endregion

        #region EvaluationModel

        /// <summary>
        /// Shared by reference with the SetPointEvaluationData built from this point, which reads
        /// its components, inclusion factor and unit rule.
        /// </summary>
        private UncertaintyModel _EvaluationModel;

        public UncertaintyModel EvaluationModel
        {
            get { return _EvaluationModel; }
            set { SetPropertyValue(ref _EvaluationModel, value, () => EvaluationModel); }
        }

        #endregion

        #endregion
    }
}
