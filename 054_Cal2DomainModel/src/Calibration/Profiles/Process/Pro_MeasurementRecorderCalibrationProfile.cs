/*
 * Recorder calibration profile built on the switch profile. Construction sets Cycles to 2,
 * IsShowConverselyCal to true, SetpointDeviation to 5, and creates one zeroed
 * ChannelCorrectionValue per channel, rebuilt whenever ChannelsCount changes the required length.
 * AutoDivideSetPoints fills Points with the calibration points and TestProgramPoints with the run
 * order, choosing a one-way, symmetric or round-trip layout from DivisionMethod. The
 * UUTConfiguration overload defers to it except for a symmetric division with no configuration or
 * a JJG standard.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;

using Cal2.Device.Interfaces;
using Cal2.Core.Services;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// Recorder校准参数类
    /// </summary>
    [Serializable]
    public class Pro_MeasurementRecorderCalibrationProfile : Pro_SwitchCalibrationProfile , ITC_Compensate
    {
        /// <summary>
        /// These assignments run after the base constructor, so they replace whatever it set. The
        /// correction list is created last, using InputSignalUnit as it stands then.
        /// </summary>
        public Pro_MeasurementRecorderCalibrationProfile() :base()
        {
            this.Cycles = 2;
            IsShowConverselyCal = true;
            SetpointDeviation = 5;
            InitializeChannelCorrections();
        }

        #region 属性

        /// <summary>
        /// Defaults to one channel, which makes IsMultichannel false and gives a single correction
        /// entry.
        /// </summary>
        private int _ChannelsCount = 1;
        public bool IsMultichannel { get { return ChannelsCount > 1; } }
        public int ChannelsCount
        {
            get { return _ChannelsCount; }
            set
            {
                // The IsMultichannel notification and the correction rebuild happen only when
                // SetPropertyValue returns true.
                if (base.SetPropertyValue(ref _ChannelsCount, value, () => ChannelsCount))
                {
                    RaisePropertyChanged("IsMultichannel");  
                    InitializeChannelCorrections();
                }
            }
        }
   

        private ObservableCollection<ChannelCorrectionValue> _ChannelCorrections = new ObservableCollection<ChannelCorrectionValue>();
        public ObservableCollection<ChannelCorrectionValue> ChannelCorrections
        {
            get
            {
                return _ChannelCorrections;
            }
            set
            {
                base.SetPropertyValue(ref _ChannelCorrections, value, () => ChannelCorrections);
            }
        }

        private bool _IsCheckRecordValues = true;
        /// <summary>
        /// 是否检测记录值与标准值
        /// </summary>
        public bool IsCheckRecordValues
        {
            get { return _IsCheckRecordValues; }
            set { base.SetPropertyValue(ref _IsCheckRecordValues, value, () => IsCheckRecordValues); }
        }
        /// <summary>
        /// 判断记录值与标准值接插点偏差
        /// </summary>
        private double _SetpointDeviation;
        /// <summary>
        /// The constructor sets this to 5; the field itself starts at 0.
        /// </summary>
        public double SetpointDeviation
        {
            get { return _SetpointDeviation; }
            set { base.SetPropertyValue(ref _SetpointDeviation, value, () => SetpointDeviation); }
        }
   
 
        #endregion

        #region 自动分点

        public void InitializeChannelCorrections()
        {
            // Resizing is all-or-nothing: going from 3 channels to 2 replaces all three entries
            // with two new ones at 0 rather than trimming. An unchanged count keeps existing
            // values and the unit each entry was created with.
            if (ChannelCorrections.Count != ChannelsCount)
            {
                ObservableCollection<ChannelCorrectionValue> temp = new ObservableCollection<ChannelCorrectionValue>();
                for (int i = 0; i < ChannelsCount; i++)
                {
                    temp.Add(new ChannelCorrectionValue(this.InputSignalUnit) { CorrectionValue = 0 });
                }
                // Entries are numbered while in the temporary list. The property then receives a
                // new collection copied from it, replacing the instance without altering the old
                // one.
                SequencingService.SetCollectionSequence<ChannelCorrectionValue>(temp);
                ChannelCorrections = new ObservableCollection<ChannelCorrectionValue>(temp);
            }
        }
    
 
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // For an empty profile, returns a new empty list and leaves Points and
            // TestProgramPoints as they were.
            if (this.IsEmpty())
            {
                return (new ObservableCollection<CalibrationPointInfo>());
            }

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                // One-way: the same point objects go into both lists in the same order.
                ObservableCollection<CalibrationPointInfo> _OneWayPoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);

                foreach (CalibrationPointInfo p in _OneWayPoints)
                {
                    points.Add(p);
                    TestProgramPoints.Add(p);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                // Rise and fall come from two calls, so the fall entries are distinct objects and
                // numbering the run does not overwrite the rise points' SequenceNumber.
                ObservableCollection<CalibrationPointInfo> _RisePoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> _FallPoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);

                foreach (CalibrationPointInfo p in _RisePoints)
                {
                    points.Add(p);
                    TestProgramPoints.Add(p);
                }
                // The whole fall set is reversed with the top point included. With 4..20 and 5
                // points, the run is 4,8,12,16,20,20,16,12,8,4, while points keeps only the five
                // rising values.
                for (int i = _FallPoints.Count - 1; i >= 0; i--)
                {
                    TestProgramPoints.Add(_FallPoints[i]);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
            {

                ObservableCollection<CalibrationPointInfo> _RisePoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> _FallPoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);

                foreach (CalibrationPointInfo p in _RisePoints)
                {
                    points.Add(p);
                    TestProgramPoints.Add(p);
                }
                // Skipping the last fall entry avoids running the top twice: 4..20 with 5 points
                // gives 4,8,12,16,20,16,12,8,4 in both lists.
                for (int i = _FallPoints.Count - 2; i >= 0; i--)
                {
                    points.Add(_FallPoints[i]);
                    TestProgramPoints.Add(_FallPoints[i]);
                }
            }
            // Shared objects sit at the same index in both lists, so both numbering loops give
            // them the same number. Any other DivisionMethod leaves both lists empty at this
            // point.
            for (int i = 0; i < TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }
            for (int i = 0; i < points.Count; i++)
            {
                points[i].SequenceNumber = i + 1;
            }

            //列表中的设定点值需经圆整
            RoundSetPoint(points);
            // Only points went through RoundSetPoint above. In the symmetric layout, fall objects
            // held only by TestProgramPoints are not passed to it.
            Points= points;
            return (points);
        }


        /// <summary>
        /// 自动分点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            if (this.IsEmpty())
            {
                return (new ObservableCollection<CalibrationPointInfo>());
            }
            // Continues below only for a Symmetric division with a null config or a JJG standard,
            // or for a division method outside these three.
            if (this.DivisionMethod == CalibrationPointDivisionMethod.OneWay ||
                this.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip ||
                (this.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && config != null && config.StandardType != MetrologyBase.IndustryStandardType.JJG))
            {
                return AutoDivideSetPoints();
            }

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            // Same symmetric layout as the parameterless overload. Any other division method
            // reaching this point leaves both lists empty.
            if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric )//对称清零
            {
                ObservableCollection<CalibrationPointInfo> _RisePoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> _FallPoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);

                foreach (CalibrationPointInfo p in _RisePoints)
                {
                    points.Add(p);
                    TestProgramPoints.Add(p);
                }
                for (int i = _FallPoints.Count - 1; i >= 0; i--)
                {
                    TestProgramPoints.Add(_FallPoints[i]);
                }
            }

            for (int i = 0; i < TestProgramPoints.Count; i++)//设定点加上序号
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }
            for (int i = 0; i < points.Count; i++)//校准点加上序号
            {
                points[i].SequenceNumber = i + 1;
            }

            //列表中的设定点值需经圆整
            RoundSetPoint(points);
            Points = points;
            return (points);
        }

        /// <summary>
        /// Returns pointCount evenly spaced points from the first end to the second; 4..20 with 5
        /// gives step 4 and 4,8,12,16,20. Only interior points are rounded to 4 decimals.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // Swaps a low-to-high range lying at or below zero so points start near zero: -20..0
            // with 3 points gives 0,-10,-20.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                var temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            ObservableCollection<CalibrationPointInfo> testPoints = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >= 2)
            {
                double range = (pressureMax - pressureMin) / (pointCount- 1);
                testPoints.Add(new CalibrationPointInfo(pressureMin, unit));
                for (int ii = 1; ii < pointCount - 1; ii++)
                {
                    double p = Math.Round((pressureMin + range * ii), 4);
                    testPoints.Add(new CalibrationPointInfo(p, unit));
                }
                testPoints.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            else
            {
                // A pointCount below 2 still returns both ends, as two points.
                testPoints.Add(new CalibrationPointInfo(pressureMin, unit));
                testPoints.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            return testPoints;
        }
        #endregion

        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            return base.GetSetPointItemList();
        }
    }
   
}
