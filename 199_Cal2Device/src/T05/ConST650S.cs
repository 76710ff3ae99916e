/*
 * Defines a PCB-based device, tagged with the ConfigurableDevice attribute value "6530", that
 * reports device ID "PCB", uses the CommPCB type for communication, and accepts only stereo or
 * balance-stereo models.
 */
using System;
using Cal2.Device.Base.Attributes;
using Selbera.Comm.Data.PCB;
using CommPCB = Selbera.Comm.Devices.PCB.PCB;
using Cal2.Device.PCB;
namespace Cal2.Device.T05
{
    [ConfigurableDevice("6530")]
    public class ConST650S : PCBBase
    {
        public ConST650S()
            : base()
        { }
        #region Device IDs

        protected override string CurrentDeviceID
        {
            get { return "PCB"; }
        }
        #endregion

        #region Device comm instances

        /// <summary>
        /// The base class receives a Type here rather than an instance.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(CommPCB); }
        }

        #endregion

        #region Common Methods

        public override bool CheckDeviceMode(DeviceModel deviceModel)
        {

            // Every other DeviceModel value returns false.
            if (deviceModel == DeviceModel.Stereo || deviceModel == DeviceModel.BalanceStereo)
            {

                return true;
            }
            else return false;

        }
        #endregion


    }
}
