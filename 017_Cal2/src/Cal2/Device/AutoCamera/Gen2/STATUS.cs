/*
 * Status values carried by OnInitialStatusChangedEventHandler: 0 to 10 concern initialisation, 11
 * and 12 concern a read, and NONE sits apart at 255.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum STATUS
    {
        STATUS_INITIAL_OK = 0,
        STATUS_CENTER_ERROR = 1,
        STATUS_TICKROI_ERROR = 2,
        STATUS_PIONTER_ERROR = 3,
        STATUS_MAINTICK_ERROR = 4,
        STATUS_SLANT_LEFT = 5,
        STATUS_SLANT_RIGHT = 6,
        STATUS_FILEREAD_ERROR = 7,
        STATUS_IMAGE_ERROR = 8,
        STATUS_RANGE_ERROR = 9,
        STATUS_INITAIL_UNDONE = 10,
        STATUS_READ_OK = 11,
        STATUS_READ_FAILED = 12,
        NONE = 255,
    };
}
