/*
 * Holds one editable division range (Down to Up in Unit) and fills Points with evenly spaced
 * calibration points across it. PointsList and PointListStr hold the same values as text. Changing
 * Down or Up re-checks the range against DownLimit and UpLimit and updates IsOver. Points are not
 * regenerated until TextChanged or SetPointNumberChanged is called. The isGenerateZero flag picks
 * between two schemes. One includes both ends of the range. The other leaves out the end nearest
 * zero and spreads the points over the rest of the range.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.Core;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Profiles
{
	[Serializable]
	public class AutoDividRangeInfo : SimpleViewModel
	{
        #region .ctor(s)

        /// <summary>
        /// UpLimit and DownLimit are set before Down and Up because the Down and Up setters run
        /// CheckRangeIsOver. Setting them the other way round would compare against the limits'
        /// default of zero. SetPointNumber is applied before the division runs so the division uses
        /// the requested count.
        /// </summary>
        public AutoDividRangeInfo(double down, double up, int? setPointNumber, string unit, double upLimit, double downLimit, bool isGenerateZero = true)
        {
            UpLimit = upLimit;
            DownLimit = downLimit;
            Down = down;
            Up = up;
            if (setPointNumber != null)
                SetPointNumber = setPointNumber.Value;
            Unit = unit;

            // At this point ID still holds its initial empty string, so every instance built here
            // gets a new Cal2Guid.
            ID = (string.IsNullOrEmpty(ID) ? Cal2Guid.NewGuid() : ID);

            AverageDivideSetPoints(isGenerateZero);

            InitSetPointNumber();
        }

        public AutoDividRangeInfo(){ }
        #endregion
		#region Public Properties

        private ObservableCollection<CalibrationPointInfo> _Points = new ObservableCollection<CalibrationPointInfo>();
        public ObservableCollection<CalibrationPointInfo> Points
        {
            get{return _Points;}
            set { this.SetPropertyValue(ref _Points,value,()=>Points); }
        }

        /// <summary>
        /// Down and Up start as NaN, which makes AverageDivideSetPoints return without touching
        /// Points until both ends have been set.
        /// </summary>
        private double _Down = double.NaN;
        public double Down {
            get { return _Down; }
            set { this.SetPropertyValue(ref _Down, value, () => Down);
            CheckRangeIsOver();
            
            }
        }
        private double _Up = double.NaN;
        public double Up {
            get { return _Up; }
            set { this.SetPropertyValue(ref _Up, value, () => Up);
            CheckRangeIsOver();
            }
        }

        private string _Unit = string.Empty;
        public string Unit {
            get { return _Unit; }
            set { this.SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        private int _SetPointNumber = 3;
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { this.SetPropertyValue(ref _SetPointNumber, value, () => SetPointNumber); }
        }

        private int _Minimum = 2;
        public int Minimun {
            get { return _Minimum; }
            set { this.SetPropertyValue(ref _Minimum, value, () => Minimun); }
        }
        private int _Maximun = 999;
        public int Maximun
        {
            get { return _Maximun; }
            set { this.SetPropertyValue(ref _Maximun, value, () => Maximun); }
        }

        private string _ID = string.Empty;
        public string ID
        {
            get { return _ID; }
            set { this.SetPropertyValue(ref _ID, value, () => ID); }
        }
        private bool _IsShowPointsListStr;
        public bool IsShowPointsListStr
        {
            get { return _IsShowPointsListStr; }
            set { this.SetPropertyValue(ref _IsShowPointsListStr, value, () => IsShowPointsListStr); }
        }
        private ObservableCollection<string> _PointsList = new ObservableCollection<string>(); 

        public ObservableCollection<string> PointsList {
            get { return _PointsList; }
            set { this.SetPropertyValue(ref _PointsList, value, () => PointsList); } 
        }

        private string _PointListStr;
        public string PointListStr
        {
            get { return _PointListStr; }
            set { this.SetPropertyValue(ref _PointListStr, value, () => PointListStr); }
        }

        private double _UpLimit;
        public double UpLimit
        {
            get { return _UpLimit; }
            set { this.SetPropertyValue(ref _UpLimit, value, () => UpLimit); }
        }

        private double _DownLimit;
        public double DownLimit
        {
            get { return _DownLimit; }
            set { this.SetPropertyValue(ref _DownLimit, value, () => DownLimit); }
        }

        private bool _IsOver = false;
        public bool IsOver
        {
            get { return _IsOver; }
            set { this.SetPropertyValue(ref _IsOver, value, () => IsOver); }
        }

        private string _No;
        public string No
        {
            get { return _No; }
            set { this.SetPropertyValue(ref _No, value, () => No); }
        }

        #endregion

        /// <summary>
        /// After division, SetPointNumber is replaced with the real number of generated points. For
        /// example, Down equal to Up yields one point, so SetPointNumber becomes 1 whatever was
        /// requested. An empty Points list leaves SetPointNumber unchanged.
        /// </summary>
        void InitSetPointNumber()
        {
            if (Points.Count != 0)
            {
                SetPointNumber = Points.Count;
            }
        }

		#region Public Methods

        public void TextChanged(bool isGenerateZero = true)
        {
            AverageDivideSetPoints(isGenerateZero);
        }

        public void SetPointNumberChanged(bool isGenerateZero = true)
        {
            AverageDivideSetPoints(isGenerateZero);
        }

        /// <summary>
        /// Regenerates Points from scratch using Down, Up, Unit and SetPointNumber. It does nothing
        /// while either end is NaN or Unit is empty, and in that case the previous points stay as
        /// they were.
        /// </summary>
        private void AverageDivideSetPoints(bool isGenerateZero = true)
        {
            if ((double.IsNaN(Down) || double.IsNaN(Up)) || string.IsNullOrEmpty(Unit))
                return;

            Points.Clear();
            // A zero-width range produces a single point at that value, and the spacing formulas
            // below are not used.
            if (Down == Up)
            {
                Points.Add(new CalibrationPointInfo(Down, Unit));
            }
            else
            {
                // Inclusive scheme, with SetPointNumber - 1 gaps. For example, Down 0, Up 10 and
                // SetPointNumber 3 give a space of 5 and the points 0, 5, 10. A SetPointNumber of
                // 2 or less yields just Down and Up. Interior values are rounded to 6 decimals.
                if (isGenerateZero)
                {
                    //generate zero point 
                    Points.Add(new CalibrationPointInfo(Down, Unit));


                    if (SetPointNumber > 2)
                    {
                        double space = (Up - Down) / (SetPointNumber - 1);

                        for (int i = 1; i < (SetPointNumber - 1); i++)
                        {
                            double point = Math.Round(Down + (space * i), 6);
                            Points.Add(new CalibrationPointInfo(point, Unit));
                        }
                    }

                    Points.Add(new CalibrationPointInfo(Up, Unit));
                }
                else
                {
                    // Non-negative range: SetPointNumber gaps, with Down omitted and Up kept. For
                    // example, Down 0, Up 10 and SetPointNumber 3 give a space of 3.333… and the
                    // points 3.333333, 6.666667, 10.
                    if (Down >= 0 && Up >= 0)
                    {
                        if (SetPointNumber > 1)
                        {
                            double space = (Up - Down) / SetPointNumber;

                            for (int i = 1; i < SetPointNumber; i++)
                            {
                                double point = Math.Round(Down + (space * i), 6);
                                Points.Add(new CalibrationPointInfo(point, Unit));
                            }
                        }

                        Points.Add(new CalibrationPointInfo(Up, Unit));
                    }
                    else if (Down <= 0 && Up <= 0)
                    {
                        Points.Add(new CalibrationPointInfo(Down, Unit));

                        if (SetPointNumber > 1)
                        {
                            double space = (Up - Down) / SetPointNumber;

                            for (int i = 1; i < SetPointNumber; i++)
                            {
                                double point = Math.Round(Down + (space * i), 6);
                                Points.Add(new CalibrationPointInfo(point, Unit));
                            }
                        }
                    }
                    else { }
                }
                // The text forms are refreshed only on this path. A range where Down equals Up
                // leaves PointsList and PointListStr as they were.
                AssignValueToPointListStr();
            }
        }
        /// <summary>
        /// IsOver is true when either end lies outside its limit. An over-range state also turns
        /// off IsShowPointsListStr. A range back within limits does not turn it on again.
        /// </summary>
        public void CheckRangeIsOver()
        {
            IsOver = false;
            IsOver = (Up > UpLimit) || (Down < DownLimit);
            if (IsOver)
            {
                IsShowPointsListStr = false;
            }
        }

        void AssignValueToPointListStr()
        {
            #region [~]

            if (PointsList == null)
                PointsList = new ObservableCollection<string>();
            else
                PointsList.Clear();

            foreach (var point in Points)
            {
                PointsList.Add(point.SetPoint.ToString());
            }

            PointListStr = string.Join(" ", PointsList);
        #endregion
        }

        /// <summary>
        /// Same test as CheckRangeIsOver, but it returns the result and leaves IsShowPointsListStr
        /// unchanged.
        /// </summary>
        public bool IsOverRange()
        {
            IsOver = (Down < DownLimit) || (Up > UpLimit);
            return IsOver;
        }

        /// <summary>
        /// Inclusive at both ends, and it assumes Down &lt;= Up. With Down 0 and Up 10, both 0 and
        /// 10 count as inside.
        /// </summary>
        public bool IsWithinRange(double value)
        {
            return value >= Down && value <= Up;
        }

		#endregion

    }
}
