namespace Cal2.DomainModel.TestConfiguration.ConST811Task
{
    /// <summary>
    /// The readings of one calibration point in one cycle of a ConST811 process task: the UUT
    /// readings up and down (tapped and untapped) and the standard's values up and down.
    /// </summary>
    public class ProcessCalibrationData
    {
        public float ReadingValueUp { get; set; }
        public float ReadingValueDown { get; set; }
        public float ReadingValueNoTappedUp { get; set; }
        public float ReadingValueNoTappedDown { get; set; }
        public float StandardValueUp { get; set; }
        public float StandardValueDown { get; set; }
    }

    /// <summary>
    /// One cycle of a ConST811 pressure switch task: the two switching actions, each with its
    /// switch type and the pressure it switched at.
    /// </summary>
    public class PressureSwitchCalibrationData
    {
        public SwitchTypeMode SwitchTypeI { get; set; }
        public float SwitchValueI { get; set; }
        public SwitchTypeMode SwitchTypeII { get; set; }
        public float SwitchValueII { get; set; }
    }
}
