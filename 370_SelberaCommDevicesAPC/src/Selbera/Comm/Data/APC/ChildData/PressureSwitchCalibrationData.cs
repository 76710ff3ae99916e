using System;
using Cal2.DomainModel.TestConfiguration.ConST811Task;

namespace Selbera.Comm.Data.APC.ChildData
{
    /// <summary>
    /// The readings of one cycle of a pressure switch task. A value of -255 means none was taken.
    /// </summary>
    public class PressureSwitchCalibrationData
    {
        /// <summary>
        /// Gets or sets the contact state of the first switching.
        /// </summary>
        public SwitchTypeMode SwitchTypeI { get; set; }

        /// <summary>
        /// Gets or sets the pressure of the first switching.
        /// </summary>
        public float SwitchValueI { get; set; }

        /// <summary>
        /// Gets or sets the contact state of the second switching.
        /// </summary>
        public SwitchTypeMode SwitchTypeII { get; set; }

        /// <summary>
        /// Gets or sets the pressure of the second switching.
        /// </summary>
        public float SwitchValueII { get; set; }
    }
}
