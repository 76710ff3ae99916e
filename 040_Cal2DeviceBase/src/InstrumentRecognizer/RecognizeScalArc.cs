/*
 * Describes one recognized scale arc by its centre point, radius, width, start angle and sweep
 * angle, plus a selection flag. Every value starts at zero, Point.Empty or false, and nothing
 * checks the ranges.
 */
using System.Drawing;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class RecognizeScalArc
    {
        private Point _Center = Point.Empty;

        private int _Radius = 0;

        private int _Width = 0;

        private double _StartAngle = 0.0;

        private double _SweepAngle = 0.0;

        /// <summary>
        /// A plain flag with no link to other arcs, so several arcs in one list can be marked
        /// selected at the same time.
        /// </summary>
        private bool _IsSelect = false;

        public Point Center
        {
            get { return _Center; }
            set { _Center = value; }
        }

        public int Radius
        {
            get { return _Radius; }
            set { _Radius = value; }
        }

        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public double StartAngle
        {
            get { return _StartAngle; }
            set { _StartAngle = value; }
        }

        public double SweepAngle
        {
            get { return _SweepAngle; }
            set { _SweepAngle = value; }
        }

        public bool IsSelect
        {
            get { return _IsSelect; }
            set { _IsSelect = value; }
        }
    }
}
