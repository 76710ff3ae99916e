/*
 * Finds pressure waveform cycles in a stream of samples as the samples arrive. AddPoints appends
 * each sample to a growing history. It then tests the sample limitCount places from the end for
 * being a local peak or valley, and feeds those turning points through a valley-peak-valley state
 * held in LastV1, LastP1 and LastV2. When a further peak closes that pattern, it builds a
 * WaveformSegment with amplitude, period and average figures, and optionally with per-sample
 * deviations from midlines. History and state persist between calls, so one detector serves one
 * continuous stream.
 */
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.DomainModel
{
    public class RealTimeWaveformDetector
    {
        /// <summary>
        /// 定义寻找转折点的阈值
        /// </summary>
        private double AmplitudeThreshold = 0.05;


        /// <summary>
        /// 峰值与前一波峰值大于此值则为有效波
        /// </summary>
        private double RelativePeak = 0.6;

        /// <summary>
        /// 压力值列表
        /// </summary>
        private readonly List<PressurePoint> _data = new List<PressurePoint>();

        /// <summary>
        /// 转折点侯选集
        /// </summary>
        private readonly List<TurningPoint> _candidates = new List<TurningPoint>();

        /// <summary>
        /// Current candidate cycle: LastV1 is the starting valley, LastP1 the peak after it and
        /// LastV2 the closing valley; each stays null until a qualifying turning point arrives.
        /// </summary>
        private TurningPoint LastV1 = null;
        private TurningPoint LastP1 = null;
        private TurningPoint LastV2 = null;

        /// <summary>
        /// Keeps the 0.05 threshold with no unit conversion, so it suits samples given in kPa.
        /// </summary>
        public RealTimeWaveformDetector()
        {

        }

        /// <summary>
        /// Expresses the fixed 0.05 kPa threshold in the sample unit; the UnitID check skips the
        /// conversion when the unit is kPa itself.
        /// </summary>
        public RealTimeWaveformDetector(Unit unit)
        {
            if (unit.UnitID == PressureUnit.kPa.UnitID)
                this.AmplitudeThreshold = 0.05;
            else
                this.AmplitudeThreshold = Pressure.ConvertTo(new Pressure(0.05, PressureUnit.kPa.Name), unit).P;
        }

        /// <summary>
        /// 添加采样点
        /// </summary>
        /// <param name="values">adp分析仪结果</param>
        /// <param name="limitCount">类似[0, 0, 0, 1, 2, 2, 2]的才是频响点，limitCount=3</param>
        public List<WaveformSegment> AddPoints(IEnumerable<PressurePoint> values, bool isNeedAmplitudeList = false, WaveformSegment lastSwg = null, int limitCount = 5)
        {
            // Collects only the segments completed during this call; segments finished earlier
            // were returned by earlier calls.
            List<WaveformSegment> swgs = new List<WaveformSegment>();

            foreach (PressurePoint point in values)
            {
                this._data.Add(point);

                // 采集数不足 2 * limitCount + 1 时跳过
                if (this._data.Count < (2 * limitCount) + 1)
                    continue;

                // The tested sample has exactly limitCount samples after it, so its verdict lags
                // by limitCount samples. With limitCount 5, the first test happens at the 11th
                // sample: index 5 is checked against indices 0–4 and 6–10.
                Int32 index = this._data.Count - limitCount - 1;

                Double p0 = this._data[index].Value;

                // Ties break neither flag, so a sample equal to all its neighbours keeps both
                // flags; it is then classed as a peak because that branch is checked first.
                Boolean isLocalMax = true;
                Boolean isLocalMin = true;

                for (Int32 i = index - limitCount; i < index; i++)
                {
                    if (this._data[i].Value > p0)
                        isLocalMax = false;

                    if (this._data[i].Value < p0)
                        isLocalMin = false;
                }

                for (Int32 i = index + 1; i < index + limitCount + 1; i++)
                {
                    if (i >= this._data.Count)
                        break;

                    if (this._data[i].Value > p0)
                        isLocalMax = false;

                    if (this._data[i].Value < p0)
                        isLocalMin = false;
                }

                TurningPoint tp = null;

                if (isLocalMax)
                    tp = new TurningPoint { Index = index, Value = p0, Time = this._data[index].TimeAt, Type = TurningPointType.Peak };

                else if (isLocalMin)
                    tp = new TurningPoint { Index = index, Value = p0, Time = this._data[index].TimeAt, Type = TurningPointType.Valley };

                // 非局部极值
                if (tp == null)
                    continue;

                // Every turning point is recorded for GetCandidates, including those the cycle
                // logic below ignores.
                this._candidates.Add(tp);

                if (tp.Type == TurningPointType.Valley)
                {
                    if (LastP1 == null)
                    {
                        // Before any peak is found, only the deepest valley is kept as the cycle
                        // start.
                        if (LastV1 == null || tp.Value < LastV1.Value)
                            LastV1 = tp;
                    }
                    else
                    {
                        // After a peak, a valley becomes the closing valley only if it is lower
                        // than any current one and lies more than AmplitudeThreshold below the
                        // peak.
                        if (LastV2 == null || tp.Value < LastV2.Value)
                            if ((LastP1.Value - tp.Value) > AmplitudeThreshold)
                                LastV2 = tp;
                    }
                }

                else if (tp.Type == TurningPointType.Peak)
                {
                    // Peaks that come before any starting valley are ignored.
                    if (LastV1 == null)
                        continue;
                    else if (LastV2 == null)
                    {
                        // While the closing valley is missing, the highest peak that rises more
                        // than AmplitudeThreshold above the start is kept; with threshold 0.05 and
                        // LastV1 at 10.00, a peak at 10.04 is ignored.
                        if (LastP1 == null || tp.Value > LastP1.Value)
                        {
                            if (tp.Value - LastV1.Value > AmplitudeThreshold)
                                LastP1 = tp;
                        }
                    }
                    else
                    {
                        // A complete V1-P1-V2 cycle is closed only by a peak that rises at least
                        // AmplitudeThreshold above V2; smaller bumps are skipped without changing
                        // state.
                        if (tp.Value - LastV2.Value < AmplitudeThreshold)
                            continue;

                        // Worked example: V1 10, P1 20 and V2 12 give MaxAmplitude max(10, 8) =
                        // 10, Amplitude |40 − 22| / 4 = 4.5 and AverageValue (10 + 12 + 40) / 4 =
                        // 15.5; Period is the V1-to-V2 time in milliseconds.
                        WaveformSegment s = new WaveformSegment
                        {
                            TurningPoints = new List<TurningPoint> { LastV1, LastP1, LastV2 },
                            MaxAmplitude = Math.Max(LastP1.Value - LastV1.Value, LastP1.Value - LastV2.Value),
                            Period = (LastV2.Time - LastV1.Time).TotalMilliseconds,
                            Amplitude = CalculateCorrectedAmplitude(LastV1, LastP1, LastV2),
                            AverageValue = ((LastV1.Value + LastV2.Value + 2.0 * LastP1.Value) / 4.0),
                            AverageUpValue = GetMiddlePoint(LastV1, LastP1),
                            AverageDownValue = GetMiddlePoint(LastP1, LastV2),
                            PeakTime = LastP1.Time,
                            AmplitudeList = new List<PressurePoint>()
                        };
                        //如果与前一周期相差过大，认为是噪声需排除掉
                        if (lastSwg != null)
                        {
                            // Rejects a cycle whose largest swing is under 60 % of the previous
                            // accepted one; 5 against 10 gives 0.5. The start valley is kept, and
                            // the new peak replaces LastP1 so the search continues from it.
                            if (Math.Abs(s.MaxAmplitude / lastSwg.MaxAmplitude) < RelativePeak)
                            {
                                LastP1 = tp;
                                LastV2 = null;
                                continue;
                            }
                        }

                        // On acceptance, the closing valley becomes the next start and the closing
                        // peak becomes the next peak, so consecutive segments share a valley.
                        LastV1 = LastV2;
                        LastP1 = tp;
                        LastV2 = null;

                        if (isNeedAmplitudeList)
                        {
                            // 取上一波谷到本波顶的幅值列表.
                            if (lastSwg != null)
                            {
                                // Draws a line from the previous segment's falling midpoint to
                                // this segment's rising midpoint and records each sample's
                                // deviation from it; sample indices stay valid because _data only
                                // grows.
                                LineFactor lastAverageLine = GetFactor(lastSwg.AverageDownValue, s.AverageUpValue);
                                for (int i = (int)lastSwg.AverageDownValue.X; i <= lastSwg.TurningPoints[2].Index; i++)
                                {
                                    double lineY = GetLineY(lastAverageLine, i);
                                    s.AmplitudeList.Add(new PressurePoint(this._data[i].TimeAt, lineY, (this._data[i].Value - lineY)));
                                }

                                for (int i = s.TurningPoints[0].Index; i <= (int)s.AverageUpValue.X; i++)
                                {
                                    double lineY = GetLineY(lastAverageLine, i);
                                    s.AmplitudeList.Add(new PressurePoint(this._data[i].TimeAt, lineY, (this._data[i].Value - lineY)));
                                }
                            }

                            //获取这个周期的幅值列表(平均线)
                            LineFactor averageLine = GetFactor(s.AverageUpValue, s.AverageDownValue);

                            // Covers this segment from its rising midpoint to its falling
                            // midpoint. The rising midpoint's index never exceeds the falling
                            // one's, so at least one sample is added.
                            for (int i = (int)s.AverageUpValue.X; i <= (int)s.AverageDownValue.X; i++)
                            {

                                double lineY = GetLineY(averageLine, i);
                                s.AmplitudeList.Add(new PressurePoint(this._data[i].TimeAt, lineY, (this._data[i].Value - lineY)));
                            }

                            // AmplitudePoint is the sample lying furthest above the midline, given
                            // as (line value, deviation).
                            s.AmplitudePoint = GetMaxPoint(s.AmplitudeList);
                        }

                        swgs.Add(s);
                        // Later segments in the same call are checked against this one by the 60 %
                        // rule.
                        lastSwg = s;
                    }
                }
            }

            return swgs;
        }

        /// <summary>
        /// Reads points[0] first, so the list must not be empty; on ties the earliest sample wins,
        /// because only a strictly larger Value replaces it.
        /// </summary>
        private Point GetMaxPoint(List<PressurePoint> points)
        {
            PressurePoint point = points[0];
            foreach (PressurePoint p in points)
            {
                if (p.Value > point.Value)
                {
                    point = p;
                }
            }

            return new Point(point.PressureValue, point.Value);
        }

        private double GetLineY(LineFactor factor, int x)
        {
            return (factor.K * x) + factor.B;
        }

        /// <summary>
        /// Slope and intercept of the line through two points: (0, 2) and (4, 10) give k = 2 and b
        /// = 2. Equal X values divide by zero.
        /// </summary>
        private LineFactor GetFactor(Point p1, Point p2)
        {
            double k = (p2.Y - p1.Y) / (p2.X - p1.X);
            double b = p1.Y - (k * p1.X);
            return new LineFactor(k, b);
        }

        /// <summary>
        /// X is the integer mean of the two indices, truncated: indices 3 and 8 give 5.
        /// </summary>
        private Point GetMiddlePoint(TurningPoint v1, TurningPoint v2)
        {
            return new Point((v1.Index + v2.Index) / 2, (v1.Value + v2.Value) / 2.0);
        }

        /// <summary>
        /// Half the peak's mean rise over the two valleys: (2·20 − 10 − 12) / 4 = 4.5.
        /// </summary>
        private double CalculateCorrectedAmplitude(TurningPoint valley1, TurningPoint peak, TurningPoint valley2)
        {
            return Math.Abs((2.0 * peak.Value - valley1.Value - valley2.Value) / 4.0);
        }

        /// <summary>
        /// Returns the detector's own list, not a copy, so it keeps growing with later AddPoints
        /// calls.
        /// </summary>
        public List<TurningPoint> GetCandidates()
        {
            return this._candidates;
        }
    }

    [Serializable]
    public class WaveformSegment
    {
        public double Amplitude { get; set; }
        public Point AmplitudePoint { get; set; }


        public double Period { get; set; }

        public double AverageValue { get; set; }

        public Point AverageUpValue { get; set; }
        public Point AverageDownValue { get; set; }

        public DateTime PeakTime { get; set; }

        public List<PressurePoint> AmplitudeList { get; set; }

        public double MaxAmplitude { get; set; }

        /// <summary>
        /// Starts empty; AddPoints replaces it with exactly three points: start valley, peak and
        /// closing valley.
        /// </summary>
        public List<TurningPoint> TurningPoints { get; set; } = new List<TurningPoint>();
    }

    [Serializable]
    public class TurningPoint
    {
        public int Index { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// Defaults to the creation time; AddPoints overwrites it with the sample's time.
        /// </summary>
        public DateTime Time { get; set; } = DateTime.Now;

        public TurningPointType Type { get; set; }
    }

    [Serializable]
    public class PressurePoint
    {
        public double Value { get; set; }

        public DateTime TimeAt { get; set; }

        // x = PressureValue, y = Value
        // PressureValue主要用于获取之前计算出来的平均线上的值
        public double PressureValue { get; set; }

        public PressurePoint() { }

        public PressurePoint(DateTime timeAt, double pressureValue, double value)
        {
            this.Value = value;
            this.TimeAt = timeAt;
            this.PressureValue = pressureValue;
        }
    }

    [Serializable]
    public class LineFactor
    {
        /// <summary>
        /// The line is y = K·x + B, where x is a sample index into the detector history.
        /// </summary>
        public double K { get; set; }
        public double B { get; set; }

        public LineFactor(double k, double b)
        {
            this.K = k;
            this.B = b;
        }
    }
}
