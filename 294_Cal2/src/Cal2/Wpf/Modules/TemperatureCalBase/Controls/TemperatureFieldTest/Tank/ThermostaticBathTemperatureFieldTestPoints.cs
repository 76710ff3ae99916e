/*
 * Models the measuring points of a thermostatic bath uniformity test: one point per
 * ThermostaticBathUniformityTestPoint enum value, a separate "O" point, and MeasuringPoint
 * referring to the current one. SetTestPoint and SetOTestPoint make the chosen point blink and
 * record it as MeasuringPoint, while Reset stops blinking and clears readings on all of them.
 * Blinking and reading storage come from TemperatureTestPointBase, so this list only decides which
 * point is active.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank
{    
    /// <summary> 恒温槽温度均匀度测试 测试点 </summary>
    public class ThermostaticBathPoint : TemperatureTestPointBase
    {
        private ThermostaticBathUniformityTestPoint _TestPoint;

        /// <summary>
        /// The display name is the enum member's ToString text, while the enum value itself is kept
        /// so SetTestPoint can match by value.
        /// </summary>
        public ThermostaticBathPoint(ThermostaticBathUniformityTestPoint point)  : base(point.ToString())
        {
            this._TestPoint = point;
        }

        public ThermostaticBathUniformityTestPoint TestPoint
        {
            get
            {
                return _TestPoint;
            }
        }
    }

    public class ThermostaticBathTestPointList : SimpleViewModel
    {
        #region binding properties
        private ObservableCollection<ThermostaticBathPoint> _ThermostaticBathPoints;

        /// <summary> 恒温槽温度均匀度测试 测试点控制列表 </summary>
        public ObservableCollection<ThermostaticBathPoint> ThermostaticBathPoints
        {
            get
            {
                return _ThermostaticBathPoints;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<ThermostaticBathPoint>>(ref _ThermostaticBathPoints, value, () => ThermostaticBathPoints);
            }
        }

        /// <summary> 恒温槽温度均匀度测试 0点控制 </summary>
        public TemperatureTestPointBase O
        {
            get
            {
                return o;
            }
            set
            {
                base.SetPropertyValue<TemperatureTestPointBase>(ref o, value, () => O);
            }
        }
        /// <summary>
        /// Not part of ThermostaticBathPoints, so SetTestPoint never touches it; only SetOTestPoint
        /// and Reset do.
        /// </summary>
        private TemperatureTestPointBase o = new TemperatureTestPointBase("O");

        /// <summary> 恒温槽温度均匀度测试 当前检测点</summary>
        public TemperatureTestPointBase MeasuringPoint
        {
            get
            {
                return _Measuringpoint;
            }
            set
            {
                base.SetPropertyValue<TemperatureTestPointBase>(ref _Measuringpoint, value, () => MeasuringPoint);
            }
        }
        /// <summary>
        /// Starts as an empty-named placeholder that belongs to no list, so a Reset before any
        /// point is chosen clears only this placeholder besides the list and O.
        /// </summary>
        private TemperatureTestPointBase _Measuringpoint = new TemperatureTestPointBase("");

        #endregion binding properties

        public ThermostaticBathTestPointList()
        {
            ThermostaticBathPoints = new ObservableCollection<ThermostaticBathPoint>();

            // Enum.GetValues returns the members sorted by underlying value, which fixes the order
            // of the list.
            Array points = Enum.GetValues(typeof(ThermostaticBathUniformityTestPoint));

            foreach (ThermostaticBathUniformityTestPoint point in points)
            {
                ThermostaticBathPoint tbp = new ThermostaticBathPoint(point);
                ThermostaticBathPoints.Add(tbp);
            }
        }
        /// <summary>设置测试点</summary>
        public void SetTestPoint(ThermostaticBathUniformityTestPoint p) 
        {
            // Every point is visited, so a previously blinking one is stopped; if p matches no
            // entry, all stop and MeasuringPoint keeps its old value.
            foreach (ThermostaticBathPoint point in ThermostaticBathPoints)
            {
                if (point.TestPoint == p)
                {
                    point.StartTwinkle();
                    this.MeasuringPoint = point;
                }
                else 
                {
                    point.CloseTwinkle();
                }
            }
        }
        /// <summary>设置O测试点</summary>
        public void SetOTestPoint() 
        {
            // List points are not stopped here, so a point started by SetTestPoint keeps blinking
            // alongside O until Reset or another SetTestPoint call.
            O.StartTwinkle();
            this.MeasuringPoint = O;
        }
        /// <summary>复位 清空温度数据</summary>
        public void Reset()
        {
            foreach (TemperatureTestPointBase p in this.ThermostaticBathPoints)
            {
                p.CloseTwinkle();
                p.TemperatureList.Clear();
            }
            this.O.CloseTwinkle();
            this.O.TemperatureList.Clear();
            // The null check covers a null assigned through the public MeasuringPoint setter;
            // otherwise this is O, a list point or the placeholder.
            if (this.MeasuringPoint != null)
            {
                this.MeasuringPoint.CloseTwinkle();
                this.MeasuringPoint.TemperatureList.Clear();
            }
        }
    }
}
