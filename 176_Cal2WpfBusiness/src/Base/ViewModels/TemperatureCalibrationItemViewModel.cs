/*
 * Backs one tab page of a temperature calibration item. It wraps a TemperatureCalibrationItem,
 * keeps an auto-divide point profile, and generates evenly spaced set points over a temperature
 * range. The profile holds a list of range infos, and every change to that list or to the profile
 * goes through GetPoints, which merges the infos' points into one sorted, deduplicated, renumbered
 * collection. GetCalibrationPointProfiles loads saved profiles, and InitPointProfileVM can adopt a
 * loaded one only if that has run first.
 */
using Cal2.Core;
using Cal2.Core.Services;
using Selbera.Domain.Thermology;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Wpf.Business.Base.ViewModels
{
  public class TemperatureCalibrationItemViewModel : ViewModel
  {
    /// <summary>
    /// TabPage Index
    /// </summary>
    private int _Index;
    /// <summary>
    /// Tab page data model
    /// </summary>
    private TemperatureCalibrationItem _TestItem;
    
    private bool _IsNecessary; 

    private ObservableCollection<CalibrationPointProfileBase> _CalibrationPointProfiles = new ObservableCollection<CalibrationPointProfileBase>();
    public ObservableCollection<CalibrationPointProfileBase> CalibrationPointProfiles
    {
      get { return _CalibrationPointProfiles; }
      set { SetPropertyValue(ref _CalibrationPointProfiles, value, () => CalibrationPointProfiles); }
    }

    /// <summary>
    /// The setter runs GetPoints on every assignment, even when the value is unchanged, so
    /// assigning a profile also rebuilds its merged points.
    /// </summary>
    private CalibrationPointProfileBase _AutoDividePointProfile = new CalibrationPointProfileBase();
    public CalibrationPointProfileBase AutoDividePointProfile
    {
      get { return _AutoDividePointProfile; }
      set { SetPropertyValue(ref _AutoDividePointProfile, value, () => AutoDividePointProfile); this.GetPoints(); }
    }

    public IDelegateCommand SetPointNumberChangedCommand { get; private set; }

    /// <summary>
    /// A parameter that is not an AutoDividRangeInfo clears SelectedInfo and stops; otherwise the
    /// info is told its point number changed and the merged points are rebuilt.
    /// </summary>
    public void SetPointNumberChanged(object info)
    {
      AutoDividePointProfile.SelectedInfo = info as AutoDividRangeInfo;
      if (AutoDividePointProfile.SelectedInfo == null) return;
      AutoDividePointProfile.SelectedInfo.IsOverRange();
      AutoDividePointProfile.SelectedInfo.SetPointNumberChanged(true);
      this.GetPoints();
    }

    #region Auto Divide

    /// <summary>
    /// Appends a range info spanning the whole AutoDivideSetPointRange in its unit, then renumbers
    /// the infos and rebuilds the merged points.
    /// </summary>
    public void AddAutoDividRange()
    {
      AutoDividePointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(AutoDividePointProfile.AutoDivideSetPointRange.Lower.Value, AutoDividePointProfile.AutoDivideSetPointRange.Upper.Value, null, AutoDividePointProfile.AutoDivideSetPointRange.Unit.Display, AutoDividePointProfile.AutoDivideSetPointRange.Upper.Value, AutoDividePointProfile.AutoDivideSetPointRange.Lower.Value, true));
      this.AutoDividRangeToolChanged();
      this.GetPoints();
    }

    /// <summary>
    /// Deserializes each stored record's PointData into a profile that carries the record's ID, and
    /// appends it to CalibrationPointProfiles without clearing that collection first. A record that
    /// fails to deserialize is skipped and the rest still load. The raw query result is returned,
    /// which may be null.
    /// </summary>
    public ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationPointProfiles> GetCalibrationPointProfiles(int uuttypeid)
    {
      var profiles = DataAccess.DataClass.CalibrationPointProfileDAO.GetTemperatureCalibrationPointProfileListByCondition(AutoDividePointProfile.AutoDivideSetPointRange, uuttypeid);
      if (profiles != null && profiles.Count > 0)
      {
        foreach (var profile in profiles)
        {
          try
          {
            var point = (CalibrationPointProfileBase)Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), profile.PointData);
            if (point != null)
            {
              point.ID = profile.ID;
              this.CalibrationPointProfiles.Add(point);
            }
          }
          catch { }
        }
      }
      return profiles;
    }

    /// <summary>
    /// Adopts a loaded profile whose range compares equal with == to the current one. It then
    /// guarantees at least one range info by adding a full-range info when the list is empty; a
    /// null list is left as is.
    /// </summary>
    public void InitPointProfileVM()
    {
      //刷新设定点profile数据
      var info = this.CalibrationPointProfiles.FirstOrDefault(t => t.AutoDivideSetPointRange == AutoDividePointProfile.AutoDivideSetPointRange);
      if (info != null)
      {
        AutoDividePointProfile = info;
        this.GetPoints();
      }
      if (AutoDividePointProfile.AutoDividRangeInfos != null && AutoDividePointProfile.AutoDividRangeInfos.Count == 0)
        this.AddAutoDividRange();
    }

    /// <summary>
    /// The last remaining info is never removed, which matches CanDeleteRange. A null or absent
    /// SelectedInfo leaves the list unchanged before renumbering.
    /// </summary>
    public void DelAutoDividRange()
    {
      if (AutoDividePointProfile.AutoDividRangeInfos.Count == 1) return;
      AutoDividePointProfile.AutoDividRangeInfos.Remove(AutoDividePointProfile.SelectedInfo);
      AutoDividRangeToolChanged();
      GetPoints();
    }

    /// <summary>
    /// Numbers the infos "1", "2", ... in list order and enables range deletion only while more
    /// than one info exists.
    /// </summary>
    public void AutoDividRangeToolChanged()
    {
      int i = 1;
      foreach (var info in AutoDividePointProfile.AutoDividRangeInfos) info.No = i++.ToString();
      CanDeleteRange = AutoDividePointProfile.AutoDividRangeInfos != null && AutoDividePointProfile.AutoDividRangeInfos.Count > 1;
    }

    /// <summary>
    /// Collects points info by info and drops any point whose SetPoint is already present, so the
    /// first info wins; infos 0..50 and 50..100 that both yield 50 keep one 50. The result is
    /// sorted ascending, numbered from 1 and stored as a new collection instance.
    /// </summary>
    public void GetPoints()
    {
      AutoDividePointProfile.Points.Clear();
      foreach (var info in AutoDividePointProfile.AutoDividRangeInfos)
      {
        foreach (var point in info.Points)
        {
          //额定值不允许相同
          if (!AutoDividePointProfile.Points.Any(t => t.SetPoint == point.SetPoint)) AutoDividePointProfile.Points.Add(point);
        }
      }
      var lst = new ObservableCollection<CalibrationPointInfo>(AutoDividePointProfile.Points.OrderBy(t => t.SetPoint));
      for (int i = 0; i < lst.Count; i++)
      {
        lst[i].SequenceNumber = i + 1;
        lst[i].RaiseSequenceNumberPropertyChanged();
      }
      AutoDividePointProfile.AutoDivideSetPointRangeString = AutoDividePointProfile.AutoDivideSetPointRange.ToString();
      AutoDividePointProfile.Points = new ObservableCollection<CalibrationPointInfo>(lst);
    }

    #endregion

    #region Properties

    /// <summary>
    /// property observer
    /// </summary>
    /// <value>The property observer.</value>
    public PropertyObserver<TemperatureCalibrationItem> PropertyObserver
    {
      get { return this.po; }
    }


    /// <summary>
    /// TabPage Index
    /// </summary>
    public int Index
    {
      get { return this._Index; }
      set { SetPropertyValue(ref this._Index, value, () => Index); }
    }

    public TemperatureCalibrationItem TestItem
    {
      get { return this._TestItem; }
      set { SetPropertyValue(ref this._TestItem, value, () => TestItem); }
    }

    private bool _IsVisible = true;
    public bool IsVisible
    {
      get { return _IsVisible; }
      set { SetPropertyValue(ref _IsVisible, value, () => IsVisible); }
    }

    public bool IsNecessary
    {
      get { return this._IsNecessary; }
      set { SetPropertyValue(ref this._IsNecessary, value, () => IsNecessary); }
    }


    private GeneralTemperatureTaskCalPointInfo _SelectedCalPoint;

    public GeneralTemperatureTaskCalPointInfo SelectedCalPoint
    {
      get { return this._SelectedCalPoint; }
      set
      {
        if (SetPropertyValue(ref this._SelectedCalPoint, value, () => SelectedCalPoint))
        {
          this.CanDeleteSetPoint = value != null;
        }
      }
    }

    private bool _CanDeleteSetPoint;

    public bool CanDeleteSetPoint
    {
      get { return this._CanDeleteSetPoint; }
      set { SetPropertyValue(ref this._CanDeleteSetPoint, value, () => CanDeleteSetPoint); }
    }

    private bool _CanDeleteRange;
    public bool CanDeleteRange
    {
      get { return this._CanDeleteRange; }
      set { SetPropertyValue(ref this._CanDeleteRange, value, () => CanDeleteRange); }
    }

    #endregion

    /// <summary>
    /// property observer
    /// </summary>
    private PropertyObserver<TemperatureCalibrationItem> po = null;

    /// <summary>
    /// The observer is bound to the item given here; assigning TestItem later does not retarget it.
    /// </summary>
    public TemperatureCalibrationItemViewModel(TemperatureCalibrationItem item, int tabPageIndex)
    {
      TestItem = item;
      this.po = new PropertyObserver<TemperatureCalibrationItem>(this.TestItem);
      this.Index = tabPageIndex;

      this.SetPointNumberChangedCommand = new DelegateCommand(this.SetPointNumberChanged);
    }

    /// <summary>
    /// Matters of adding new ReqCalXPointData
    /// </summary>
    public GeneralTemperatureTaskCalPointInfo NewPoint(double setPoint, string unit)
    {
      return TestItem.NewPoint(setPoint, unit);
    }

    /// <summary>
    /// Temperature Points for Thermometer
    /// </summary>
    /// <param name="postiveSetPointNumbers">正温度点个数</param>
    /// <param name="negativeSetPointNumbers">负温度点个数</param>
    public ObservableCollection<GeneralTemperatureTaskCalPointInfo> AutoDevisionIndicatorSetPoint(TemperatureRange range, int setPointNumbers, int postiveSetPointNumbers, int negativeSetPointNumbers)
    {
      ObservableCollection<GeneralTemperatureTaskCalPointInfo> listTCalPoint = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
      // A zero-span range returns the item's existing Points unchanged, without resequencing.
      if (range.GetSpan() == 0)
      {
        return TestItem.Points;
      }
      // A double range is built as two halves meeting at zero. The negative points are reversed to
      // run ascending, then the positive points from 0 follow, so -50..100 with 5 and 5 points
      // gives -50,-40,-30,-20,-10,0,25,50,75,100. setPointNumbers is used only for single-sided
      // ranges.
      if (range.IsDoubleRange())
      {
        ObservableCollection<GeneralTemperatureTaskCalPointInfo> tempList = GetNegativeCalibrationPoints(range.Lower.Value, 0, range.Unit.ToString(), negativeSetPointNumbers);
        ObservableCollection<GeneralTemperatureTaskCalPointInfo> templistDaoxu = GetOneWayCalibrationPoints(0, range.Upper.Value, range.Unit.ToString(), postiveSetPointNumbers);
        for (int i = tempList.Count -1; i >= 0 ; i--)
        {
          listTCalPoint.Add(tempList[i]);
        }
        for (int i = 0; i < templistDaoxu.Count; i++)
        {
          listTCalPoint.Add(templistDaoxu[i]);
        }
      }
      else
      {
        listTCalPoint = GetOneWayCalibrationPoints(range.Lower.Value, range.Upper.Value,range.Unit.ToString(), setPointNumbers);
      }

      SequencingService.SetCollectionSequence<GeneralTemperatureTaskCalPointInfo>(listTCalPoint);
      return listTCalPoint;
    }

    /// <summary>
    /// Spreads pointCount points evenly over both bounds inclusive; inner points are rounded to 4
    /// decimals, ends stay exact, and a pointCount below 2 still yields both ends. When both bounds
    /// are at or below zero they are swapped so points start nearest zero: -100..-20 with 5 points
    /// gives -20,-40,-60,-80,-100.
    /// </summary>
    private ObservableCollection<GeneralTemperatureTaskCalPointInfo> GetOneWayCalibrationPoints(double temperatureMin, double temperatureMax, string unit, int pointCount)
    {
      ObservableCollection<GeneralTemperatureTaskCalPointInfo> listTCalPoint;
      if (temperatureMin <= 0 && temperatureMax <= 0 && temperatureMin < temperatureMax)
      {
        double temp = temperatureMin;
        temperatureMin = temperatureMax;
        temperatureMax = temp;
      }

      listTCalPoint = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
      if (pointCount >= 2)
      {
        double Increment = (temperatureMax - temperatureMin) / (pointCount - 1);
        listTCalPoint.Add(this.NewPoint(temperatureMin, unit));
        for (int i = 1; i < (pointCount - 1); i++)
        {
          double switchpoint = Math.Round(temperatureMin + Increment * i, 4);
          listTCalPoint.Add(this.NewPoint(switchpoint, unit));
        }
        listTCalPoint.Add(this.NewPoint(temperatureMax, unit));
      }
      else
      {
        listTCalPoint.Add(this.NewPoint(temperatureMin, unit));
        listTCalPoint.Add(this.NewPoint(temperatureMax, unit));
      }
      return listTCalPoint;
    }

    /// <summary>
    /// Leaves out the zero end, so the step divides by pointCount rather than pointCount - 1. For
    /// example, bounds -50 and 0 with 5 points swap to 0 and -50, step -10, giving
    /// -10,-20,-30,-40,-50. A pointCount below 2 yields only the far end.
    /// </summary>
    private ObservableCollection<GeneralTemperatureTaskCalPointInfo> GetNegativeCalibrationPoints(double temperatureMin, double temperatureMax, string unit, int pointCount)
    {
      ObservableCollection<GeneralTemperatureTaskCalPointInfo> listTCalPoint;
      if (temperatureMin <= 0 && temperatureMax <= 0 && temperatureMin < temperatureMax)
      {
        double temp = temperatureMin;
        temperatureMin = temperatureMax;
        temperatureMax = temp;
      }

      listTCalPoint = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
      if (pointCount >= 2)
      {
        double Increment = (temperatureMax - temperatureMin) / (pointCount);
        for (int i = 1; i < (pointCount); i++)
        {
          double switchpoint = Math.Round(temperatureMin + Increment * i, 4);
          listTCalPoint.Add(this.NewPoint(switchpoint, unit));
        }
        listTCalPoint.Add(this.NewPoint(temperatureMax, unit));
      }
      else
      {
        listTCalPoint.Add(this.NewPoint(temperatureMax, unit));
      }
      return listTCalPoint;
    }

    /// <summary>
    /// Dispose managed resources
    /// </summary>
    /// <param name="isDisposing">Indicates whether the managed resources should be disposed</param>
    protected override void Dispose(bool isDisposing)
    {
      base.Dispose(isDisposing);
      if (this.po != null) this.po.Dispose();
      // Clearing the field makes a repeated Dispose skip the observer, and PropertyObserver then
      // returns null.
      this.po = null;
    }
  }
}
