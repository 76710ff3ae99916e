/*
 * Result codes where zero means success and each failure is a distinct negative value from -1 to
 * -12.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum DVSTATUS
    {
        /// <summary>
        /// Callers can test for success by comparing against zero, since only this member is
        /// non-negative.
        /// </summary>
        STATUS_OK = 0,
        STATUS_NO_DEVICE_FOUND = -1,
        STATUS_DEVICE_HANDLE_INVALID = -2,
        STATUS_HW_DEVICE_TYPE_ERROR = -3,
        STATUS_HW_IO_TIMEOUT = -4,
        STATUS_HW_ACCESS_ERROR = -5,
        STATUS_PARAMETER_INVALID = -6,
        STATUS_PARAMETER_OUT_OF_BOUND = -7,
        STATUS_NOT_OPEN_SNAP = -8,
        STATUS_NOT_START_SNAP = -9,
        STATUS_NOT_START_SNAP_PARA_INVALID = -10,
        STATUS_INTERNAL_ERROR = -11,
        STATUS_NOT_SUPPORT = -12,
    };
}
