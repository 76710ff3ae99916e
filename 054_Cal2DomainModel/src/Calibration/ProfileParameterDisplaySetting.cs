/*
 * Holds per-profile switches for what is shown and what may be edited, each a bool stored through
 * SimpleViewModel.SetPropertyValue with a lambda naming the property. One group of IsShow flags is
 * named for verification, calibration, test, approver, calibration place and atmosphere. A second
 * group, IsEnableEdit...InDataCenter, is named for the DUT, base info, standard, measurement,
 * remark and more-info sections. A last flag is named for requiring a password in calibration. The
 * class holds no logic, so each consumer decides what a flag does.
 */
using Cal2.Core;
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// ProfileParameter
    /// </summary>
    [Serializable]
    public class ProfileParameterDisplaySetting : SimpleViewModel
    {
        /// <summary>
        /// Every IsShow flag starts true, so a new instance shows all six items until one is turned
        /// off.
        /// </summary>
        private bool _IsShowVerification = true;
        /// <summary>
        /// Verification
        /// </summary>
        public bool IsShowVerification
        {
            get { return this._IsShowVerification; }
            set { this.SetPropertyValue(ref this._IsShowVerification, value, () => this.IsShowVerification); }
        }

        private bool _IsShowCalibration = true;
        /// <summary>
        /// Calibration
        /// </summary>
        public bool IsShowCalibration
        {
            get { return this._IsShowCalibration; }
            set { this.SetPropertyValue(ref this._IsShowCalibration, value, () => this.IsShowCalibration); }
        }

        private bool _IsShowTest = true;
        /// <summary>
        /// Test
        /// </summary>
        public bool IsShowTest
        {
            get { return this._IsShowTest; }
            set { this.SetPropertyValue(ref this._IsShowTest, value, () => this.IsShowTest); }
        }

        /// <summary>
        /// The approver, calibration-place and atmosphere flags have no summary of their own but
        /// follow the same pattern and the same true default as the three above.
        /// </summary>
        private bool _IsShowApprover = true;
        public bool IsShowApprover
        {
            get { return this._IsShowApprover; }
            set { this.SetPropertyValue(ref this._IsShowApprover, value, () => this.IsShowApprover); }
        }

        private bool _IsShowCalPlace = true;
        public bool IsShowCalPlace
        {
            get { return this._IsShowCalPlace; }
            set { this.SetPropertyValue(ref this._IsShowCalPlace, value, () => this.IsShowCalPlace); }
        }

        private bool _IsShowAtmosphere = true;
        public bool IsShowAtmosphere
        {
            get { return this._IsShowAtmosphere; }
            set { this.SetPropertyValue(ref this._IsShowAtmosphere, value, () => this.IsShowAtmosphere); }
        }

        /// <summary>
        /// The six data-center edit flags also start true, so a new instance allows every kind of
        /// edit until a flag is cleared.
        /// </summary>
        private bool _IsEnableEditDUTInDataCenter = true;
        public bool IsEnableEditDUTInDataCenter
        {
            get { return this._IsEnableEditDUTInDataCenter; }
            set { this.SetPropertyValue(ref this._IsEnableEditDUTInDataCenter, value, () => this.IsEnableEditDUTInDataCenter); }
        }

        private bool _IsEnableEditBaseInfoInDataCenter = true;
        public bool IsEnableEditBaseInfoInDataCenter
        {
            get { return this._IsEnableEditBaseInfoInDataCenter; }
            set { this.SetPropertyValue(ref this._IsEnableEditBaseInfoInDataCenter, value, () => this.IsEnableEditBaseInfoInDataCenter); }
        }

        private bool _IsEnableEditStandardInDataCenter = true;
        public bool IsEnableEditStandardInDataCenter
        {
            get { return this._IsEnableEditStandardInDataCenter; }
            set { this.SetPropertyValue(ref this._IsEnableEditStandardInDataCenter, value, () => this.IsEnableEditStandardInDataCenter); }
        }

        private bool _IsEnableEditMeasurementInDataCenter = true;
        public bool IsEnableEditMeasurementInDataCenter
        {
            get { return this._IsEnableEditMeasurementInDataCenter; }
            set { this.SetPropertyValue(ref this._IsEnableEditMeasurementInDataCenter, value, () => this.IsEnableEditMeasurementInDataCenter); }
        }

        private bool _IsEnableEditRemarkInDataCenter = true;
        public bool IsEnableEditRemarkInDataCenter
        {
            get { return this._IsEnableEditRemarkInDataCenter; }
            set { this.SetPropertyValue(ref this._IsEnableEditRemarkInDataCenter, value, () => this.IsEnableEditRemarkInDataCenter); }
        }

        private bool _IsEnableEditMoreInfoInDataCenter = true;
        public bool IsEnableEditMoreInfoInDataCenter
        {
            get { return this._IsEnableEditMoreInfoInDataCenter; }
            set { this.SetPropertyValue(ref this._IsEnableEditMoreInfoInDataCenter, value, () => this.IsEnableEditMoreInfoInDataCenter); }
        }

        /// <summary>
        /// The only flag that starts false, so a new instance does not require a password in
        /// calibration.
        /// </summary>
        private bool _IsPasswordRequiredInCalibration = false;
        public bool IsPasswordRequiredInCalibration
        {
            get { return this._IsPasswordRequiredInCalibration; }
            set { this.SetPropertyValue(ref this._IsPasswordRequiredInCalibration, value, () => this.IsPasswordRequiredInCalibration); }
        }

    }
}
