/*
 * Describes one device by number, model, frame size, gain, timing and serial; its fixed buffers
 * store those arrays inline and require the unsafe modifier.
 */
using System;
using System.Windows.Controls;
using Cal2.Device.Interfaces;
using System.Runtime.CompilerServices;

namespace Cal2.Device.AutoCamera.Gen2
{
    public unsafe struct U2D_DEVICE_INFO
    {
        public int nDevice;

        public DEVTYPE Type;

        public int width;

        public int height;

        public char Gain;

        public fixed sbyte Integrationtime[8];

        public int ExposureTime;

        public U2D_ADC_LEVEL ADClevel;

        public bool IsColor;

        public fixed char SerialNumber[16];
    }
}
