using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// One sub-step of the guided valve operation with its execution state.
    /// </summary>
    public class PushValveSubStepStateInfo : SimpleViewModel
    {
        private PushValveSubStep _Step;
        private PushValveStepState _State = PushValveStepState.UnExecuted;

        public PushValveSubStep Step
        {
            get { return _Step; }
            set { SetPropertyValue(ref _Step, value, () => Step); }
        }

        public PushValveStepState State
        {
            get { return _State; }
            set { SetPropertyValue(ref _State, value, () => State); }
        }
    }
}
