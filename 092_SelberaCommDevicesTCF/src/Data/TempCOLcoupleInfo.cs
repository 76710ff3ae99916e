/*
 * Holds four double values named Left, Middle, Right and Ext, the same names as the TCproject
 * members, though no code here links the two.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    public class TempCOLcoupleInfo
    {
        /// <summary>
        /// A fresh object reads 0.0 in every field, so an unset value cannot be told apart from a
        /// real zero.
        /// </summary>
        private double _Left;
        public double Left
        {
            get
            {
                return _Left;
            }
            set
            {
                _Left = value;
            }
        }

        private double _Middle;
        public double Middle
        {
            get
            {
                return _Middle;
            }
            set
            {
                _Middle = value;
            }
        }

        private double _Right;
        public double Right
        {
            get
            {
                return _Right;
            }
            set
            {
                _Right = value;
            }
        }

        private double _Ext;
        public double Ext
        {
            get
            {
                return _Ext;
            }
            set
            {
                _Ext = value;
            }
        }
    }
}
