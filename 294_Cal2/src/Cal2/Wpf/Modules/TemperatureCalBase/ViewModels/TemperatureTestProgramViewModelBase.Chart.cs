/*
 * Builds and updates the temperature charts of a test program view model: a live chart and a
 * history (list view) chart, each with its own line objects. InitializeChart rebuilds both line
 * sets, creating a controller line and a reference line only when their conditions hold.
 * AddChartPoint then samples the controller and reference temperatures, at most about once per
 * second, and appends a point to the matching line in both charts. DrawUpDownLineBeforeCalibrating
 * and DrawUpDownLineCalibrating place an upper and a lower mark line around the data collector's
 * extremes or the current temperature. InitializeChart must run before points are added, since
 * AddChartPoint only draws on lines that already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Threading;


using Cal2.DynamicDataDisplay.Cal2Chart2D;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;

using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.TestProgram;

using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.DataProgramBase;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using System.Windows;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 温度类程序的基类（请不要在这个模块中写与TemperatureCalAdapter有关系的代码）
    /// </summary>
    abstract public partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase
        , ILockSharingDeviceViewModel
    {
        #region AutoTraceViewSize - 不用看没用（a question that the property is dependence on test procedure）

        /// <summary>
        /// 不用看没用（不知道干啥的）
        /// </summary>
        public Cal2Chart2DPoint AutoTraceViewSize
        {
            get { return _AutoTraceViewSize; }
            // The setter is private, so only this class can replace the point; outside code can
            // only read it.
            private set { this.SetPropertyValue(ref this._AutoTraceViewSize, value, () => this.AutoTraceViewSize); }
        }

        #endregion


        #region 初始化图标

        /// <summary>
        /// 初始化（chart）
        /// </summary>
        protected virtual void InitializeChart()
        {
            // Clearing and creating lines happens inside DispatcherInvoke, so the collections the
            // charts display are changed through the dispatcher instead of directly on the
            // caller's thread.
            this.DispatcherInvoke(new Action(() =>
            {
                // Clearing first means a second call rebuilds the chart from nothing instead of
                // stacking duplicate lines next to the old ones.
                this.Lines.Clear();
                this.MarkLines.Clear();

                this.ListViewLines.Clear();

                // Both the live chart and the history chart use these same localized names, so
                // matching lines carry the same legend text in both views.
                String SecondaryTemperatureLineName = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_REFERENCEINSTRUMENT");
                String RealTemperatureLineName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURECONTROLLER");

                // The controller line exists only when the working temperature controller can
                // communicate. Each line is built twice, with separate point lists, so points
                // appended to the live chart never land in the history chart's list.
                if (this.HasCommunicationCapability(this.WorkingTemperatureController))
                {
                    this.RealTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(RealTemperatureLineName, new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                    // The backing field holds the same object the property setter just stored, so
                    // Lines and RealTemperatureLine refer to one line instance.
                    this.Lines.Add(this._RealTemperatureLine);

                    this.ListViewRealTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(RealTemperatureLineName, new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                    this.ListViewLines.Add(this.ListViewRealTemperatureLine);
                }

                // In device sharing mode no reference line is created at all, whatever the
                // reference settings are.
                if (!_EnabledDeviceSharingMode)
                {
                    // Any one of three conditions is enough to draw the reference line: a channel
                    // must be configured, the reference feature is Realtime, or the working
                    // reference device can communicate.
                    if (this.StandardTestDataPanel.IsNeedConfigChannel
                   || this.StandardTestDataPanel.ReferenceFeature == Device.Base.TemperatureReferenceFeature.Realtime
                   || this.HasCommunicationCapability(this.WorkingTemperatureReference))
                    {
                        // Violet marks the reference series, to set it apart from the blue
                        // controller series created above.
                        this.SecondaryTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(SecondaryTemperatureLineName, new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Violet, 1));
                        this.Lines.Add(this.SecondaryTemperatureLine);

                        this.ListViewSecondaryTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(SecondaryTemperatureLineName, new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Violet, 1));
                        this.ListViewLines.Add(this.ListViewSecondaryTemperatureLine);
                    }
                }

            }));
        }

        #endregion

        #region lines

        /// <summary>
        /// 画图区域的线条集合体 这里面包含了所有图表元素，包括实时环境数据变化线条，控温设备反馈变化线条，平衡点等等
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> Lines
        {
            get { return _Lines; }
            // Only this class can swap the whole collection; callers change its contents instead.
            private set { this.SetPropertyValue(ref this._Lines, value, () => this.Lines); }
        }

        /// <summary>
        /// 历史曲线图区域的线条集合体 这里面包含了所有图表元素，包括实时环境数据变化线条，控温设备反馈变化线条，平衡点等等
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> ListViewLines
        {
            get { return _ListViewLines; }
            // Unlike Lines, this collection has a public setter, so outside code can replace the
            // history chart's collection.
            set { this.SetPropertyValue(ref this._ListViewLines, value, () => this.ListViewLines); }
        }

        /// <summary>
        /// Holds the live-chart controller line; it stays null when InitializeChart skipped it, and
        /// AddChartPoint checks for that null before drawing.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _RealTemperatureLine;
        /// <summary>
        /// 试验中心区域实时环境数据的表示线条
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> RealTemperatureLine
        {
            get { return _RealTemperatureLine; }
            set { this.SetPropertyValue(ref this._RealTemperatureLine, value, () => this.RealTemperatureLine); }
        }

        /// <summary>
        /// Holds the live-chart reference line; AddChartPoint draws reference points only when this
        /// is not null.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SecondaryTemperatureLine;
        /// <summary>
        /// 试验中心区域参考设备的实时监测线条
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> SecondaryTemperatureLine
        {
            get { return _SecondaryTemperatureLine; }
            set { this.SetPropertyValue(ref this._SecondaryTemperatureLine, value, () => this.SecondaryTemperatureLine); }
        }

        /// <summary>
        /// A list of reference lines, kept apart from the single SecondaryTemperatureLine and not
        /// filled by any code in this part of the class.
        /// </summary>
        private List<Cal2Chart2DLine<Cal2Chart2DPoint>> _SecondaryTemperatureLines;
        /// <summary>
        /// 多通道判稳使用
        /// </summary>
        public List<Cal2Chart2DLine<Cal2Chart2DPoint>> SecondaryTemperatureLines
        {
            get { return _SecondaryTemperatureLines; }
            set { this.SetPropertyValue(ref this._SecondaryTemperatureLines, value, () => this.SecondaryTemperatureLines); }
        }

        /// <summary>
        /// The history-chart twin of RealTemperatureLine; it is created in the same step, so the
        /// two are either both set or both left as they were.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _ListViewRealTemperatureLine;
        /// <summary>
        /// 历史曲线图区域实时环境数据的表示线条
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> ListViewRealTemperatureLine
        {
            get { return _ListViewRealTemperatureLine; }
            set { this.SetPropertyValue(ref this._ListViewRealTemperatureLine, value, () => this.ListViewRealTemperatureLine); }
        }

        /// <summary>
        /// The history-chart twin of SecondaryTemperatureLine, created alongside it in
        /// InitializeChart.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _ListViewSecondaryTemperatureLine;
        /// <summary>
        /// 历史曲线图区域参考设备的实时监测线条
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> ListViewSecondaryTemperatureLine
        {
            get { return _ListViewSecondaryTemperatureLine; }
            set { this.SetPropertyValue(ref this._ListViewSecondaryTemperatureLine, value, () => this.ListViewSecondaryTemperatureLine); }
        }

        #endregion

        #region 添加曲线关键点

        /// <summary>
        /// 添加点
        /// * 控温设备可通讯且显示数据有效时，作为曲线的主要数据
        /// </summary>
        public virtual void AddChartPoint()
        {
            try
            {
                // Throttle: the gap is measured from the controller point stored at the end of the
                // previous call. For example, a last point at 10:00:00.4 and a call at 10:00:01.2
                // gives 0.8 s, so the call returns without adding anything.
                if (this.lastPoint != null && (DateTime.Now - this.lastPoint.TimeAt).TotalSeconds < 1) return;

                // A single timestamp is taken so the controller and reference points of one sample
                // share exactly the same time.
                DateTime timeAt = DateTime.Now;

                // The controller value is drawn only if the controller communicates and its
                // measurement exists, is not empty and is not infinite.
                bool isShowTemperatureControllerValue = this.HasCommunicationCapability(this.WorkingTemperatureController)
                    && this.ControllerMeasureTemperature != null &&
                    !this.ControllerMeasureTemperature.IsEmpty() &&
                    !Double.IsInfinity(this.ControllerMeasureTemperature.Value);

                // The reference value is drawn only while the current data source is Reference and
                // the standard temperature exists, is not empty and is not infinite.
                bool isShowReferenceValue = this.CurrentTemperatureDataSource == TemperatureDataSource.Reference &&
                    this.StandardTemperature != null && !this.StandardTemperature.IsEmpty() && !Double.IsInfinity(this.StandardTemperature.Value);

                Cal2Chart2DPoint newPoint = new Cal2Chart2DPoint();
                Cal2Chart2DPoint lvNewPoint = new Cal2Chart2DPoint();
                // newValue stays NaN when the controller value is not shown, so the process log
                // records NaN for a missing series instead of a stale reading.
                double newValue = double.NaN;
                if (isShowTemperatureControllerValue)
                {
                    newPoint.YValue = this.ControllerMeasureTemperature.Value;
                    newValue = this.ControllerMeasureTemperature.Value;
                    newPoint.TimeAt = timeAt;
                    // TimeLong is the time elapsed since the chart start. For example, a start at
                    // 09:00:00 and a sample at 09:05:30 give 5 min 30 s.
                    newPoint.TimeLong = timeAt - _ChartStartTime;
                    // The history point is a separate instance filled from the live point's
                    // exported data, so both charts get equal values without sharing one point
                    // object.
                    lvNewPoint.ImportData(newPoint.ExportData());
                }

                Cal2Chart2DPoint secondaryPoint = new Cal2Chart2DPoint();
                Cal2Chart2DPoint lvSecondaryPoint = new Cal2Chart2DPoint();
                double secondaryNewValue = double.NaN;
                if (isShowReferenceValue)
                {
                    secondaryPoint.YValue = this.StandardTemperature.Value;
                    secondaryNewValue = this.StandardTemperature.Value;
                    secondaryPoint.TimeAt = timeAt;
                    secondaryPoint.TimeLong = timeAt - _ChartStartTime;
                    // As with the controller point, the history chart gets its own copy of the
                    // reference point.
                    lvSecondaryPoint.ImportData(secondaryPoint.ExportData());
                }

                // The sample is logged before the chart update is queued, with both values, and
                // NaN for any series that is not shown.
                this.AddProcessInfo(this.CreateChartPointProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_DRAWCHART"), newValue, secondaryNewValue), false);

                // Points are appended through the dispatcher. The lambda captures the points built
                // above, so they must not be reused after this call.
                this.DispatcherInvoke(new Action(() =>
                {
                    if (this.RealTemperatureLine != null && isShowTemperatureControllerValue)
                    {
                        String newLineValue;
                        // The label is the value in fixed-point form with
                        // ControllerDisplayDecimals digits, followed by the unit text. For
                        // example, 25.1234 with 2 decimals gives "25.12" plus the unit. Both
                        // charts get the same label.
                        this.ListViewRealTemperatureLine.LastPointText = this.RealTemperatureLine.LastPointText = newLineValue = this.ControllerMeasureTemperature.Value.ToString(String.Format("F{0}", this.ControllerDisplayDecimals)) + this.ControllerMeasureTemperature.Unit.ToString();
                        // Only RealTemperatureLine is checked for null, but its history twin is
                        // used too; the two are created together in InitializeChart.
                        this.RealTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint>() { newPoint });
                        this.ListViewRealTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint>() { lvNewPoint });
                    }

                    if (this.SecondaryTemperatureLine != null && isShowReferenceValue)
                    {
                        String newLineValue;
                        // The reference label uses the panel's DecimalDigits_T for its digit
                        // count, not the controller's display decimals.
                        this.ListViewSecondaryTemperatureLine.LastPointText = this.SecondaryTemperatureLine.LastPointText =
                            newLineValue = this.StandardTemperature.Value.ToString(String.Format("F{0}", this.StandardTestDataPanel.DecimalDigits_T)) + this.StandardTemperature.Unit.ToString();

                        this.SecondaryTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint>() { secondaryPoint });
                        this.ListViewSecondaryTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint>() { lvSecondaryPoint });
                    }
                }));

                // This stored point is what the one-second throttle at the top of the method
                // compares against on the next call.
                this.lastPoint = newPoint;
            }
            catch
            {
                // Any exception is discarded, so a failed sample is simply skipped and the next
                // call tries again.
                ;
            }
        }

        #endregion

        #region MarkLines

        /// <summary>
        /// 画图区域的线条集合体
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> MarkLines
        {
            get { return _MarkLines; }
            // Holds the upper and lower balance lines that AddMarkLine draws on the live chart;
            // InitializeChart clears it together with Lines.
            private set { this.SetPropertyValue(ref this._MarkLines, value, () => this.MarkLines); }
        }

        /// <summary>
        /// 图表中的标记线
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> ListViewMarkLines
        {
            get { return _ListViewMarkLines; }
            // The history chart's set of mark lines, with a private setter like MarkLines.
            private set { this.SetPropertyValue(ref this._ListViewMarkLines, value, () => this.ListViewMarkLines); }
        }

        #region DrawUpDownLineBeforeCalibrating - 绘制平衡线（before calibrating）

        /// <summary>
        /// 绘制平衡线
        /// desc：平衡前最上点或者最下点与设定点的距离超过标准不确定度时，以最上部或者最下部的点为基准 - v5.0.6.1005
        /// </summary>
        public void DrawUpDownLineBeforeCalibrating()
        {
            try
            {
                // All four values must be present; otherwise no balance lines are drawn. Below, L
                // stands for ControlFluctuationLimits.Value and T for the current temperature.
                if (this.dataCollector != null &&
                            this.CurrentCalibrationParameter != null &&
                            this.CurrentTemperature != null &&
                            !this.CurrentTemperature.IsEmpty())
                {
                    // Case 1: T is at or above every collected point. The band becomes [T - L, T].
                    // For example, Max 99.8, T 100.0 and L 0.2 give lines at 100.0 and 99.8,
                    // labelled +0.1 and -0.1 with the set point's unit.
                    if (this.dataCollector.Max <= this.CurrentTemperature.Value)
                    {
                        //当前温度超过所有判稳点的时候 以当前温度为上边界线
                        this.DispatcherInvoke(new System.Action(() =>
                        {
                            // Each label shows half of L, while the two lines themselves are a
                            // full L apart.
                            this.AddMarkLine(this.upMarkLineName, this.CurrentTemperature.Value,
                                String.Format("+{0}{1}",
                                 this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                            this.AddMarkLine(this.bottomMarkLineName, this.CurrentTemperature.Value - this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                String.Format("-{0}{1}",
                                 this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                 this.CurrentSetPoint.Unit), this.balancingLineBrush, false);

                        }));
                        // Returning here prevents the later cases from drawing the lines a second
                        // time.
                        return;
                    }

                    // Case 2: T is at or below every collected point. The band becomes [T, T + L].
                    // For example, Min 50.3, T 50.2 and L 0.4 give lines at 50.6 and 50.2. Case 1
                    // wins when both cases hold.
                    if (this.dataCollector.Min >= this.CurrentTemperature.Value)
                    {
                        //当前温度小于所有判稳点的时候 以当前温度为下边界线
                        this.DispatcherInvoke(new System.Action(() =>
                        {
                            this.AddMarkLine(this.upMarkLineName, this.CurrentTemperature.Value + this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                 String.Format("+{0}{1}",
                                 this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                 this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                            this.AddMarkLine(this.bottomMarkLineName, this.CurrentTemperature.Value,
                                String.Format("-{0}{1}",
                                this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                this.CurrentSetPoint.Unit), this.balancingLineBrush, false);

                        }));
                        return;
                    }

                    // Case 3: the spread of the collected data fits within L. The band hangs down
                    // from Max to [Max - L, Max]. For example, Max 80.05, Min 79.95 and L 0.2 give
                    // a spread of 0.1, so the lines sit at 80.05 and 79.85.
                    if (this.dataCollector.Max - this.dataCollector.Min <= this.CurrentCalibrationParameter.ControlFluctuationLimits.Value)
                    {
                        //判稳数据极差<判稳范围则以判稳点最大值为上边界线
                        this.DispatcherInvoke(new System.Action(() =>
                        {
                            this.AddMarkLine(this.upMarkLineName, this.dataCollector.Max,
                                String.Format("+{0}{1}",
                                this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                            this.AddMarkLine(this.bottomMarkLineName, this.dataCollector.Max - this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                String.Format("-{0}{1}",
                                this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                this.CurrentSetPoint.Unit), this.balancingLineBrush, false);

                        }));
                    }
                    else
                    {
                        // Reaching this else means the spread exceeds L, so this test holds. The
                        // band is then based on whichever extreme occurred later.
                        if (this.dataCollector.Max - this.dataCollector.Min >= this.CurrentCalibrationParameter.ControlFluctuationLimits.Value)
                        {
                            //数据极差大于判稳范围 判稳取最后的点判稳
                            if (this.dataCollector.MaxItem.Time >= this.dataCollector.MinItem.Time)
                            {
                                // T has fallen at least L below Max, so the band restarts from T
                                // as [T, T + L]. For example, Max 100.5, T 100.2 and L 0.2 give
                                // 0.3 ≥ 0.2, so the lines sit at 100.4 and 100.2.
                                if (this.dataCollector.Max - this.CurrentTemperature.Value >= this.CurrentCalibrationParameter.ControlFluctuationLimits.Value)
                                {
                                    //最大点是最后的点
                                    this.DispatcherInvoke(new System.Action(() =>
                                    {
                                        //上下门线决定于当前温度
                                        this.AddMarkLine(this.upMarkLineName, this.CurrentTemperature.Value + this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                                                        String.Format("+{0}{1}",
                                                                        this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                                                        this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                                        this.AddMarkLine(this.bottomMarkLineName, this.CurrentTemperature.Value,
                                            String.Format("-{0}{1}",
                                            this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                            this.CurrentSetPoint.Unit), this.balancingLineBrush, false);
                                    }));
                                }
                                else
                                {
                                    // T is still within L of Max, so the band stays anchored at
                                    // Max as [Max - L, Max], the same as Case 3.
                                    this.DispatcherInvoke(new System.Action(() =>
                                    {
                                        this.AddMarkLine(this.upMarkLineName, this.dataCollector.Max,
                                            String.Format("+{0}{1}",
                                            this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                            this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                                        this.AddMarkLine(this.bottomMarkLineName, this.dataCollector.Max - this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                             String.Format("-{0}{1}",
                                             this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                             this.CurrentSetPoint.Unit), this.balancingLineBrush, false);
                                    }));
                                }
                            }
                            else
                            {
                                // The minimum came later. If T has risen at least L above Min, the
                                // band becomes [T - L, T]. For example, Min 30.0, T 30.3 and L 0.2
                                // give lines at 30.3 and 30.1.
                                if ((this.CurrentTemperature.Value - this.dataCollector.Min) >= this.CurrentCalibrationParameter.ControlFluctuationLimits.Value)
                                {
                                    //最小点是最后的点
                                    this.DispatcherInvoke(new System.Action(() =>
                                    {
                                        this.AddMarkLine(this.upMarkLineName, this.CurrentTemperature.Value,
                                            String.Format("+{0}{1}",
                                            this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                            this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                                        this.AddMarkLine(this.bottomMarkLineName, this.CurrentTemperature.Value - this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                            String.Format("-{0}{1}",
                                            this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                            this.CurrentSetPoint.Unit), this.balancingLineBrush, false);
                                    }));
                                }
                                else
                                {
                                    // T is still within L of Min, so the band rises from Min as
                                    // [Min, Min + L]. For example, Min 30.0, T 30.1 and L 0.2 give
                                    // lines at 30.2 and 30.0.
                                    this.DispatcherInvoke(new System.Action(() =>
                                    {
                                        this.AddMarkLine(this.upMarkLineName, this.dataCollector.Min + this.CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                        String.Format("+{0}{1}",
                                        this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                        this.CurrentSetPoint.Unit), this.balancingLineBrush, true);

                                        this.AddMarkLine(this.bottomMarkLineName, this.dataCollector.Min,
                                            String.Format("-{0}{1}",
                                            this.CurrentCalibrationParameter.ControlFluctuationLimits.Value / 2,
                                            this.CurrentSetPoint.Unit), this.balancingLineBrush, false);
                                    }));
                                }
                            }
                        }
                }
                }
            }
            catch (Exception ee)
            {
                // Exceptions from this method are logged instead of being passed to the caller.
                Cal2Logger.Instance.Exception(ee);
            }
        }

        #endregion

        /// <summary>
        /// 绘制平衡线
        /// </summary>
        public void DrawUpDownLineCalibrating()
        {
            try
            {
                //测量过程中以最大点作为最上
                this.DispatcherInvoke(new System.Action(() =>
                {
                    // The null checks run inside the dispatcher action. Unlike the pre-calibration
                    // method, this one does not need a current temperature.
                    if (this.dataCollector != null && this.CurrentCalibrationParameter != null)
                    {
                        // During measurement the band always hangs from Max and uses
                        // MeasuringFluctuationLimits (M): [Max - M, Max]. For example, Max 60.12
                        // and M 0.1 give lines at 60.12 and 60.02, labelled ±0.05.
                        this.AddMarkLine(this.upMarkLineName, this.dataCollector.Max,
                                             String.Format("+{0}{1}",
                                                           this.CurrentCalibrationParameter.MeasuringFluctuationLimits.Value / 2,
                                                           this.CurrentSetPoint.Unit), this.balancingLineBrush, true);
                        this.AddMarkLine(this.bottomMarkLineName, this.dataCollector.Max - this.CurrentCalibrationParameter.MeasuringFluctuationLimits.Value,
                                        String.Format("-{0}{1}",
                                                      this.CurrentCalibrationParameter.MeasuringFluctuationLimits.Value / 2,
                                                      this.CurrentSetPoint.Unit), this.balancingLineBrush, false);
                    }

                }));


            }
            catch (Exception ee)
            {
                // Exceptions from this method are logged instead of being passed to the caller.
                Cal2Logger.Instance.Exception(ee);
            }
        }

        /// <summary>
        /// 不限制数据范围下的函数
        /// </summary>
        /// <param name="lineName"></param>
        /// <param name="newMarkLineValue"></param>
        /// <param name="describtion"></param>
        /// <param name="lineColor"></param>
        protected void AddMarkLine(String lineName, Double newMarkLineValue, String describtion, SolidColorBrush lineColor)
        {
            // Forwards to the five-argument overload with false as the last argument, the same
            // value the bottom balance lines pass above.
            AddMarkLine(lineName, newMarkLineValue, describtion, lineColor, false);
        }

        #endregion
    }

}
