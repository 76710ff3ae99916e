using System;
using System.Collections.Generic;
using System.Linq;

using AForge.Video.DirectShow;
using Selbera.Comm.Core;

namespace Cal2.Device.Interfaces.MultiMedia
{
    /// <summary>
    /// Class VideoCaptureDeviceInfo.
    /// </summary>
    public class VideoCaptureDeviceInfo : IDisposable
    {
        /// <summary>
        /// Gets the filter information.
        /// </summary>
        /// <value>The filter information.</value>
        public FilterInfo FilterInfo { get; private set; }

        /// <summary>
        /// Gets the video device.
        /// </summary>
        /// <value>The video device.</value>
        public VideoCaptureDevice VideoDevice { get; private set; }

        /// <summary>
        /// Gets the resolutions.
        /// </summary>
        /// <value>The resolutions.</value>
        public List<ResolutionInfo> Resolutions { get; private set; }

        /// <summary>
        /// Gets or sets the using resolution.
        /// </summary>
        /// <value>The using resolution.</value>
        public ResolutionInfo UsingResolution { get; set; }

        /// <summary>
        /// The saved hash used to pick UsingResolution again when the device is rebuilt from
        /// settings. It is 0 when none was given.
        /// </summary>
        public int UsingResolutionHashCode { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="VideoCaptureDeviceInfo" />.
        /// </summary>
        /// <param name="filterInfo">The filter information.</param>
        public VideoCaptureDeviceInfo(FilterInfo filterInfo)
        {
            this.FilterInfo = filterInfo;
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VideoCaptureDeviceInfo" />.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public VideoCaptureDeviceInfo(CommSettings settings)
        {
            // Only USB settings are understood. SerialNumber holds the moniker string and Location
            // holds the resolution hash. Any other settings type leaves FilterInfo null and skips
            // construction.
            if (settings is UsbCommSettings usbSettings)
            {
                string serialNumber = usbSettings.SerialNumber;
                string hashCode = usbSettings.Location;

                this.FilterInfo = new FilterInfo(serialNumber);
                // int.Parse throws if Location is not an integer.
                this.UsingResolutionHashCode = int.Parse(hashCode);
            }

            if (this.FilterInfo != null)
            {
                ConstructDefaultInfo();
            }
        }

        /// <summary>
        /// Constructs the default information.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Creating the device does not start it. Resolutions stays empty if the device reports
            // no capabilities.
            this.VideoDevice = new VideoCaptureDevice(FilterInfo.MonikerString);
            this.Resolutions = new List<ResolutionInfo>();

            var deviceCapabilities = this.VideoDevice.VideoCapabilities;
            if (deviceCapabilities != null)
            {
                foreach (var videoCapability in deviceCapabilities)
                {
                    var info = new ResolutionInfo
                    {
                        VideoCapability = videoCapability,
                    };
                    this.Resolutions.Add(info);
                }

                // The saved resolution hash is preferred. If nothing matches, the last listed
                // capability is used. With no capabilities, UsingResolution is null.
                this.UsingResolution = this.Resolutions.FirstOrDefault(r => r.GetHashCode() == UsingResolutionHashCode);
                if (this.UsingResolution == null)
                {
                    this.UsingResolution = this.Resolutions.LastOrDefault();
                }
            }

        }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            get
            {
                // Reads false when there is no device object, such as after Dispose.
                return this.VideoDevice != null ?
                    this.VideoDevice.IsRunning :
                    false;
            }
        }

        /// <summary>
        /// Determines whether this instance is exist.
        /// </summary>
        /// <returns><c>true</c> if this instance is exist; otherwise, <c>false</c>.</returns>
        public bool IsExist()
        {
            // True only when the device is still listed by the system and already running.
            return (VerifySystemVideoInputDevice(FilterInfo))
                    ? this.VideoDevice.IsRunning
                    : false;
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        /// <returns><c>true</c> if the device was found and started, <c>false</c> otherwise.</returns>
        public bool Open()
        {
            // The device must be present in the current DirectShow enumeration before it is
            // started. An unplugged camera yields false and is not an exception.
            if (VerifySystemVideoInputDevice(FilterInfo))
            {
                this.VideoDevice.Start();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // Stop is called only on a running device, so Close can be called repeatedly.
            if (this.VideoDevice != null &&
                this.VideoDevice.IsRunning)
            {
                this.VideoDevice.Stop();
            }
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetSerialNumber()
        {
            // The moniker string acts as the serial number, matching what the settings constructor
            // stores.
            string serial = this.FilterInfo.MonikerString;
            return serial;
        }

        /// <summary>
        /// Displays the property page.
        /// </summary>
        /// <param name="ownerWindowHandle">The owner window handle.</param>
        public void DisplayPropertyPage(IntPtr ownerWindowHandle)
        {
            if (this.VideoDevice != null)
            {
                try
                {
                    // A device without a property page throws NotSupportedException, which is
                    // ignored here.
                    this.VideoDevice.DisplayPropertyPage(ownerWindowHandle);
                }
                catch (NotSupportedException)
                {
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return this.FilterInfo.Name;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Stops a running device, then drops the reference.
            Close();
            this.VideoDevice = null;
        }

        #region Private Methods

        /// <summary>
        /// Verifies the system video input device.
        /// </summary>
        /// <param name="filter">The filter.</param>
        private bool VerifySystemVideoInputDevice(FilterInfo filter)
        {
            // Enumerates live devices on every call, so the result reflects hot-plugging.
            FilterInfoCollection devices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            bool locatedFlag = false;

            foreach (FilterInfo item in devices)
            {
                // Matching is by moniker string only, not by display name.
                if (item.MonikerString == filter.MonikerString)
                {
                    locatedFlag = true;
                    break;
                }
            }

            return locatedFlag;
        }

        #endregion
    }
}
