/*
 * Backs a confirmation dialog that shows the aneroid calibration profile and the calibration box
 * reading taken from a test program. Both Initialize overloads do the same work for the two
 * program view models. The dialog works on the result of Clone rather than the program's own
 * profile object. OK asks to close with a true result.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Windows;
using Cal2.MetrologyBase.MeasureValue;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    public class ConfirmEnvironmentalInformationViewModel : ViewModel
    {
        #region Constructor
        public ConfirmEnvironmentalInformationViewModel()
        {
            this.OKCommand = new DelegateCommand(new Action(this.OK));
        }

        #endregion

        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        private AneroidBarometerCalibrationProfile _Profile;
        public AneroidBarometerCalibrationProfile Profile
        {
            get { return this._Profile; }
            // SetPropertyValue stores the value and uses the lambda to name the property for
            // change notification.
            set { base.SetPropertyValue<AneroidBarometerCalibrationProfile>(ref this._Profile, value, () => this.Profile); }
        }

        private AneroidBarometerCalibrationBoxMeasureValue _RealCalibrationBoxValue;
        public AneroidBarometerCalibrationBoxMeasureValue RealCalibrationBoxValue
        {
            get { return this._RealCalibrationBoxValue; }
            set { base.SetPropertyValue<AneroidBarometerCalibrationBoxMeasureValue>(ref this._RealCalibrationBoxValue, value, () => this.RealCalibrationBoxValue); }
        }

        public void Initialize(AneroidBarometerTestProgramViewModel testProgram)
        {
            // The box value is copied only when the program has one, so a null source leaves any
            // earlier value in place.
            if (testProgram.RealCalibrationBoxValue != null)
            {
                this.RealCalibrationBoxValue = testProgram.RealCalibrationBoxValue;
            }

            // If Clone returns something other than an AneroidBarometerCalibrationProfile, the as
            // cast sets Profile to null.
            this.Profile = testProgram.CalibrationProfile.Clone() as AneroidBarometerCalibrationProfile;
        }

        public void Initialize(JJG272_2024_AneroidBarometerTestProgramViewModel testProgram)
        {
            if (testProgram.RealCalibrationBoxValue != null)
            {
                this.RealCalibrationBoxValue = testProgram.RealCalibrationBoxValue;
            }

            this.Profile = testProgram.CalibrationProfile.Clone() as AneroidBarometerCalibrationProfile;
        }

        protected void OK()
        {
            // The true argument lets the code that opened the dialog tell a confirmation apart
            // from a plain close.
            this.RaiseCloseRequest(true);
        }
    }
}
