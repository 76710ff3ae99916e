/*
 * Turns a temperature test program status into a boolean, chosen by which strategy stage the
 * binding names in its converter parameter. Each stage accepts a cumulative set of execution
 * states, so a later stage accepts every state an earlier one does plus its own. It is one-way
 * only: ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.TCalSettings;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Converters
{
    public class TemperatureTestProgramStatusToBooleanConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TemperatureTestProgramStatus status = value as TemperatureTestProgramStatus;
            // Binding.DoNothing leaves the target's current value unchanged when there is no
            // status or no stage parameter.
            if (status == null)
                return Binding.DoNothing;
            if (parameter == null)
                return Binding.DoNothing;

            // The four groups below are disjoint, and the switch ORs them together according to
            // the stage.
            bool idle = status.ID == (int)CalibrationExecuteState.CalibrationIdle || status.ID == (int)CalibrationExecuteState.CalibrationInitializing || status.ID == (int)CalibrationExecuteState.CalibrationActived
                || status.ID == (int)CalibrationExecuteState.CalibrationReadyAdjust || status.ID == (int)CalibrationExecuteState.CalibrationFinished
                || status.ID == (int)CalibrationExecuteState.CalibrationError;

            bool adjustVisible = status.ID == (int)CalibrationExecuteState.CalibrationAdjusting || status.ID == (int)CalibrationExecuteState.CalibrationReadyVerificate
                || status.ID == (int)CalibrationExecuteState.CalibrationResetting;

            bool readVerifyVisible = status.ID == (int)CalibrationExecuteState.CalibrationAdjusted || status.ID == (int)CalibrationExecuteState.CalibrationVerificating;

            bool outputVisible = status.ID == (int)CalibrationExecuteState.CalibrationReadyOutput || status.ID == (int)CalibrationExecuteState.CalibrationOutputting;

            // The parameter must be the exact name of a TemperatureCalStrategyStage member, or
            // Enum.Parse throws.
            Enum val = Enum.Parse(typeof(TemperatureCalStrategyStage), parameter.ToString()) as Enum;
            switch ((TemperatureCalStrategyStage)val)
            {
                case TemperatureCalStrategyStage.None:
                    return idle;
                // For example, an Adjusting status gives true for "Adjust" and every later stage,
                // but false for "None".
                case TemperatureCalStrategyStage.Adjust:
                    return idle || adjustVisible;
                case TemperatureCalStrategyStage.ReadyVerificate:
                    return idle || adjustVisible || readVerifyVisible;
                // Verificate and ReadyOutput accept the same widest set, including the output
                // states.
                case TemperatureCalStrategyStage.Verificate:
                case TemperatureCalStrategyStage.ReadyOutput:
                    return idle || adjustVisible || readVerifyVisible || outputVisible;
                // Any other stage gives false for every status.
                default:
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
