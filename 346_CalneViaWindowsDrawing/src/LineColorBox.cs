/*
 * Supplies line colors from a fixed eight-entry palette, picked either at random or by index.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    class LineColorBox
    {
        private static Random _rnd = new Random();

        private static Color[] _ColorBox = 
        { 
            Color.Red, 
            Color.Blue, 
            Color.DarkGreen, 
            Color.Maroon,
            Color.MidnightBlue, 
            Color.DarkBlue,
            Color.DarkMagenta,
            Color.Black 
        };

        public static Color GetRandomColor()
        {
            // Random.Next excludes its upper bound, so the index runs 0 to 7.
            return _ColorBox[_rnd.Next(0, _ColorBox.Length)];
        }

        /// <summary>
        /// Any index outside 0 to 7 falls back to entry 0, so 8 or −1 gives red.
        /// </summary>
        public static Color GetColorByIndex(int index)
        {
            if ((index >= 0) && (index < _ColorBox.Length))
            {
                return _ColorBox[index];
            }
            else
            { return _ColorBox[0]; }
        }
    }
}
