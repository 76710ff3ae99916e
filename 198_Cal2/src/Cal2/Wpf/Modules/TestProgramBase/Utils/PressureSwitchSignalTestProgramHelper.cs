/*
 * Answers stability and position checks for a pressure-switch test by reading live values from the
 * assigned test program and passing the reference pressure to a stroke helper for comparison.
 * TestProgram must be set before any check is called, or the read throws. StrokeHelper is created
 * in the constructor and can be replaced through its setter.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;


namespace Cal2.Wpf.Modules.TestProgramBase.Utils
{
    public  class PressureSwitchSignalTestProgramHelper
    {
        #region Constructor

        public Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel TestProgram { get; set; }
        public Cal2.DomainModel.Calibration.Profiles.PressureSwitchSignalStrokeHelper StrokeHelper { get; set; }
        public PressureSwitchSignalTestProgramHelper()
        {
            this.StrokeHelper = new Cal2.DomainModel.Calibration.Profiles.PressureSwitchSignalStrokeHelper();
        }
        #endregion

        #region methods
        public bool IsRealControllerStable()
        {
            PressureControllerMeasureValue controllerValue = this.TestProgram.RealControllerValue;
            // A missing controller reading counts as not stable rather than throwing.
            if (controllerValue == null) return false;
            return controllerValue.StableState;
        }

        public bool IsRealReferencePressureCloseToTarget(Pressure targetPressure, double tolerance)
        {
            Pressure refValue = this.TestProgram.RealReferencePressure;
            // The tolerance is passed through unchanged, and the stroke helper decides its unit
            // and meaning.
            return this.StrokeHelper.IsCloseToTarget(refValue, targetPressure, tolerance);

        }

        public bool IsRealReferencePressureFarFromSource(Pressure sourcePressure, double tolerance)
        {
            Pressure refValue = this.TestProgram.RealReferencePressure;
            return this.StrokeHelper.IsFarFromSource(refValue, sourcePressure, tolerance);
        }

        public bool IsRealReferencePressureWentThroughTarget(Pressure fromPressure, Pressure targetPressure)
        {
            Pressure refValue = this.TestProgram.RealReferencePressure;
            // Each check reads RealReferencePressure at call time, so repeated calls during a
            // stroke see the test program's latest value.
            return this.StrokeHelper.IsWentThroughTarget(refValue, fromPressure, targetPressure);
            
        }
        #endregion
    }
}
