/*
 * Bit flags for allowed navigation manipulations; Translate and Scale combine their single-axis
 * bits.
 */
using System;
using System.ComponentModel;

namespace Selbera.DynamicDataDisplay.Controls
{
    [TypeConverter(typeof(EnumConverter))]
    [Flags]
    public enum NavigationManipulationModes
    {
        None = 0,
        TranslateX = 1,
        TranslateY = 2,
        Translate = TranslateX | TranslateY,
        ScaleX = 4,
        ScaleY = 8,
        Scale = ScaleX | ScaleY,
        Rotate = 16,
        /// <summary>
        /// -1 sets every bit, so All also includes Rotate.
        /// </summary>
        All = -1,
    }
}
