/*
 * Holds one measured value with its Unit and an offset that starts at 0. Nothing in this class
 * applies OffsetValue to Value. ToString joins the value and Unit.Display with a space, so a value
 * of 2 with a unit displaying "V" gives "2 V", and Unit must be set before ToString is called.
 */
using Selbera.Domain;

namespace Selbera.Comm.Devices.DMM.Data
{
    public class MeasureValue
    {
        public MeasureValue()
        {
        }

        /// <summary>
        /// 仪器采集数据
        /// </summary>
        private double _Value;

        public double Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// 仪器采集数据的单位
        /// </summary>
        private Unit _Unit;

        public Unit Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        /// <summary>
        /// 校正值
        /// </summary>
        private double _OffsetValue = 0;

        public double OffsetValue
        {
            get { return _OffsetValue; }
            set { _OffsetValue = value; }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Value, Unit.Display);
        }
    }
}
