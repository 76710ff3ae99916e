/*
 * Defines a process calibration profile that keeps one correction entry per channel and turns its
 * input range into two point lists. Points holds the calibration points, which are passed to
 * RoundSetPoint and returned. TestProgramPoints holds the order in which set points are run.
 * AutoDivideSetPoints builds rise points with GetOneWayCalibrationPoints and, depending on
 * DivisionMethod, appends a second, separately built set in reverse for the fall. The overload
 * taking a UUTConfiguration defers to it except for a Symmetric division with no configuration or
 * a JJG standard. Changing ChannelsCount rebuilds the correction list, zeroed, when its length no
 * longer matches.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Mvvm;

using Cal2.Device.Interfaces;

using Cal2.Core.Services;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    [Serializable]
    public class Pro_CircuitDetectorCalibrationProfile : ProcessCalibrationProfile , ITC_Compensate
    {
        /// <summary>
        /// Creates the first correction entry at construction: the default count of 1 against an
        /// empty list yields one entry, using whatever InputSignalUnit holds at this point.
        /// </summary>
        public Pro_CircuitDetectorCalibrationProfile() :base()
        {
            InitializeChannelCorrections();
        }
        #region 属性

        private int _ChannelsCount = 1;
        public bool IsMultichannel { get { return ChannelsCount>1;} }
        public int ChannelsCount
        {
            get { return _ChannelsCount; }
            set
            {
                // IsMultichannel is announced and the correction list resized only when
                // SetPropertyValue returns true, so assigning the current count again does
                // nothing.
                if (base.SetPropertyValue(ref _ChannelsCount, value, () => ChannelsCount))
                {
                    RaisePropertyChanged("IsMultichannel");
                    InitializeChannelCorrections();
                }
            }
        }
        
        private bool _IsRoundTrip=true;
        public bool IsRoundTrip//往返需要在现在Apply切换一次
        {
            get { return _IsRoundTrip; }
            set { base.SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip); }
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

        #endregion

        //初始化矫正值
        public void InitializeChannelCorrections()
        {
            // Rebuilds only on a length mismatch. An unchanged count keeps existing correction
            // values and units, while any change replaces every entry with a new one at 0; going
            // from 2 to 3 channels loses both earlier corrections. A count of 0 or less yields an
            // empty list.
            if (ChannelCorrections.Count != ChannelsCount)
            {
                ObservableCollection<ChannelCorrectionValue> temp = new ObservableCollection<ChannelCorrectionValue>();
                for (int i = 0; i < ChannelsCount; i++)
                {
                    temp.Add(new ChannelCorrectionValue(this.InputSignalUnit) { CorrectionValue = 0 });
                }
                // Assigns SequenceNumber values to the new entries while they sit in the temporary
                // list, before the collection reaches the property setter.
                SequencingService.SetCollectionSequence<ChannelCorrectionValue>(temp);
                // Assigning a new collection through the setter, instead of clearing the current
                // one, leaves any holder of the old collection with the old entries.
                ChannelCorrections = new ObservableCollection<ChannelCorrectionValue>(temp);
            }
        
        }
        #region 自动分点
        /// <summary>
        /// 自动分点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // An empty profile gets a new empty collection back, and Points and TestProgramPoints
            // keep their previous contents.
            if (this.IsEmpty())
            {
                return (new ObservableCollection<CalibrationPointInfo>());
            }
            
            // Both lists are rebuilt from scratch on every call; points becomes Points at the end.
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            //单程
            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                // One-way: both lists hold the same point objects in the same order.
                ObservableCollection<CalibrationPointInfo> _OneWayPoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);

                foreach (CalibrationPointInfo p in _OneWayPoints)
                {
                    points.Add(p);
                    TestProgramPoints.Add(p);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric)//对称清零
            {
                // The fall set comes from a second call instead of reusing the rise objects, so
                // each fall point is a separate object whose SequenceNumber is not overwritten by
                // the rise numbering.
                ObservableCollection<CalibrationPointInfo> _RisePoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> _FallPoints = this.GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);

                foreach (CalibrationPointInfo p in _RisePoints)
                {
                    points.Add(p);
                    TestProgramPoints.Add(p);
                }
                // Symmetric: only rise points are calibration points, and the run appends the
                // whole fall set reversed, repeating the top point. With 0..100 and 5 points,
                // points is 0,25,50,75,100 and the run is 0,25,50,75,100,100,75,50,25,0.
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
                // Round trip: starting at Count - 2 drops the fall copy of the top point so it is
                // run once. With 0..100 and 5 points, both lists become 0,25,50,75,100,75,50,25,0.
                for (int i = _FallPoints.Count - 2; i >= 0; i--)
                {
                    points.Add(_FallPoints[i]);
                    TestProgramPoints.Add(_FallPoints[i]);
                }
            }
            // Any other DivisionMethod leaves both lists empty, and Points ends up empty. Objects
            // shared by both lists sit at the same index in each, so the two numbering loops give
            // them the same number.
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
            // RoundSetPoint above receives only points. In a Symmetric division, the fall objects
            // held only by TestProgramPoints are not passed to it.
            Points = points;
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
            // Defers for OneWay, RoundTrip, and Symmetric with a non-null config whose standard is
            // not JJG. A Symmetric division with a null config or a JJG standard continues below,
            // and so does any other division method.
            if (this.DivisionMethod == CalibrationPointDivisionMethod.OneWay ||
                this.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip ||
                (this.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && config != null && config.StandardType != MetrologyBase.IndustryStandardType.JJG))
            {
                return AutoDivideSetPoints();
            }

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            // Builds the same symmetric layout as the parameterless overload. Any other division
            // method reaching this point leaves both lists empty.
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
        /// Returns pointCount evenly spaced points from pressureMin to pressureMax, in that order;
        /// 0..100 with 5 gives step 25 and 0,25,50,75,100. Interior values are rounded to 4
        /// decimals, while the two ends are used as given.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // A range lying wholly at or below zero and given low-to-high is swapped, so points
            // run from the end nearer zero downward: -100..0 with 5 points gives step -25 and
            // 0,-25,-50,-75,-100.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)//负压段，手动交换量程才有小于0的情况
            {
                var temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            ObservableCollection<CalibrationPointInfo> testPoints = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >= 2)
            {
                // The step is negative after the swap above. It is zero when both ends are equal,
                // and then every point has the same value.
                double range = (pressureMax - pressureMin) / (pointCount - 1);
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
                // Fewer than 2 requested points still yields both ends, so a pointCount of 0 or 1
                // gives 2 points.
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

    /// <summary>
    /// Holds one channel's correction. SequencingService fills SequenceNumber through
    /// ISequencedObject when a profile builds its correction list.
    /// </summary>
    [Serializable]
    public class ChannelCorrectionValue : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { base.SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set { base.SetPropertyValue(ref _Unit, value, () => Unit); }
        }
        private double _CorrectionValue=0;
        public double CorrectionValue
        {
            get { return _CorrectionValue; }
            set { base.SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue); }
        }

        /// <summary>
        /// Unit is taken from the owning profile's InputSignalUnit when the entry is created, and
        /// it is not updated later by the profiles shown.
        /// </summary>
        public ChannelCorrectionValue(string unit)
        {
            this.Unit = unit;
        }
    }

}
