namespace Cal2.Device.Fluke5700
{
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Interfaces;
    using Cal2.MetrologyBase;
    using Selbera.Comm;
    using Selbera.Domain;

    /// <summary>
    /// Provides control and measurement capabilities for the Fluke 5720A
    /// Multi-function Calibrator.
    /// </summary>
    [ConfigurableDeviceAttribute("6570")]
    public class Fluke5720A : Fluke5700Base
    {
        /// <summary>
        /// Only names the model; all control and measurement behaviour comes from Fluke5700Base, so
        /// changes to commands belong there.
        /// </summary>
        public Fluke5720A(): base()
        {
        }

        /// <summary>
        /// The shared driver reads this string to tell which model it drives; it must stay exactly
        /// "Fluke5720A".
        /// </summary>
        protected override string CurrentDeviceID
        {
            get { return "Fluke5720A"; }
        }
    }
}
