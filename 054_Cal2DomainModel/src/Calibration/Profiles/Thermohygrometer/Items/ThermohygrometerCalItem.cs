/*
 * Models one thermohygrometer calibration item: indicator, hysteresis or repeatability. It owns
 * the item's points and tracks whether any exist through a collection change handler, which is
 * reattached when Points is assigned and after deserialization. NewPoint gives each point one
 * pending status per pass the item type needs. GetCalItemNextSetPoint picks the next unfinished
 * point and stamps it with a Trip and Priority, updating IsAsc and GroupIndex as it goes.
 * GetNextSetPoint compares that candidate with the current point and returns either the candidate
 * or null.
 */
using System;
using System.Linq;
using System.Text;
using Selbera.Domain;
using Cal2.MetrologyBase;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Temperatures;
using System.Runtime.Serialization;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items
{
    [Serializable]
    public class ThermohygrometerCalItem : SimpleViewModel
    {
        private ThermohygrometerCalItemType _Type;
        public ThermohygrometerCalItemType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, () => Type); }
        }

        /// <summary>
        /// Recomputed on every GetCalItemNextSetPoint call: true for forward passes, false once the
        /// scan falls back to the reverse pass.
        /// </summary>
        private bool _IsAsc = true;
        public bool IsAsc
        {
            get { return _IsAsc; }
            set { SetPropertyValue(ref _IsAsc, value, () => IsAsc); }
        }

        /// <summary>
        /// One-based repeatability pass of the last selection; reset to 1 before each selection.
        /// </summary>
        private int _GroupIndex = 1;
        public int GroupIndex
        {
            get { return _GroupIndex; }
            set { SetPropertyValue(ref _GroupIndex, value, () => GroupIndex); }
        }

        /// <summary>
        /// Localized label per type; any other type gives an empty string.
        /// </summary>
        public string Name
        {
            get
            {
                string result = "";
                if (Type == ThermohygrometerCalItemType.Indicator)
                {
                    result = LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_INDICATOR");
                }
                else if (Type == ThermohygrometerCalItemType.Hysterisis)
                {
                    result = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_HYS");
                }
                else if (Type == ThermohygrometerCalItemType.Repeatability)
                {
                    result = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY");
                }
                return result;
            }
        }

        private ObservableCollection<ThermohygroGeneralCalibrationPoint> _Points; 
        public ObservableCollection<ThermohygroGeneralCalibrationPoint> Points
        {
            get { return _Points; }
            set 
            {
                // Removing the handler before adding it keeps a collection that is assigned twice
                // from being subscribed twice. IsEmpty follows later adds and removes; the
                // assignment itself does not recompute it.
                SetPropertyValue(ref _Points, value, "Points"); 
                
                if (_Points != null)
                {
                    _Points.CollectionChanged -= Points_CollectionChanged;
                    _Points.CollectionChanged += Points_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Starts true to match the empty collection the constructor creates.
        /// </summary>
        private bool _IsEmpty = true;
        public bool IsEmpty
        {
            get { return _IsEmpty; }
            set { SetPropertyValue(ref _IsEmpty, value, "IsEmpty"); }
        }

        private bool _IsEnable;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, "IsEnable"); }
        }

        public ThermohygrometerCalItem()
        {
            Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>();
        }

        /// <summary>
        /// Reattaches the handler once deserialization completes so IsEmpty tracking resumes;
        /// detaching first avoids a second subscription.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (Points != null)
            {
                Points.CollectionChanged -= Points_CollectionChanged;
                Points.CollectionChanged += Points_CollectionChanged;
            }
        }

        void Points_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Recomputed from the count on every add, remove, replace or reset.
            IsEmpty = Points.Count == 0 ? true : false;
        }

        /// <summary>
        /// Each status starts unfinished, and the number of statuses is the number of passes. An
        /// indicator point gets 1, or 2 when it is a single humidity point with symmetric division.
        /// A hysteresis point gets 2. A repeatability point gets one per cycle (3 by default, none
        /// when cycles is zero or less). Other types keep whatever list the point constructor set.
        /// </summary>
        public ThermohygroGeneralCalibrationPoint NewPoint(double temperature, 
            Unit tUnit, double? humidity, 
            Unit hUnit, ThermohygroCalibrationPointType pointType, 
            CalibrationPointDivisionMethod divisionMethod, int cycles = 3)
        {
            ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(temperature, tUnit, humidity, hUnit, pointType);
            if (Type == ThermohygrometerCalItemType.Indicator)
            {
                if (pointType != ThermohygroCalibrationPointType.SingleHumidityPoint)
                {
                    point.TestProcessList = new ObservableCollection<CalibrationPointStatus>() { new CalibrationPointStatus(false) };
                }
                else
                {
                    if (divisionMethod == CalibrationPointDivisionMethod.Symmetric)
                        point.TestProcessList = new ObservableCollection<CalibrationPointStatus>() { new CalibrationPointStatus(false), new CalibrationPointStatus(false) };
                    else
                        point.TestProcessList = new ObservableCollection<CalibrationPointStatus>() { new CalibrationPointStatus(false) };
                }
            }
            else if (Type == ThermohygrometerCalItemType.Hysterisis)
            {
                point.TestProcessList = new ObservableCollection<CalibrationPointStatus>() { new CalibrationPointStatus(false), new CalibrationPointStatus(false) };
            }
            else if (Type == ThermohygrometerCalItemType.Repeatability)
            {
                point.TestProcessList = new ObservableCollection<CalibrationPointStatus>();
                for (int i = 0; i < cycles; i++)
                {
                    point.TestProcessList.Add(new CalibrationPointStatus(false));
                }
            }
            return point;
        }

        /// <summary>
        /// Indicator and hysteresis items scan forward for the first point whose pass 0 is open
        /// (Trip 0). If none is open, they scan backward from the end for the last point whose pass
        /// 1 is open (Trip 1, IsAsc false). Priority is 0 for indicator and 1 for hysteresis, and
        /// the indicator scan also skips completed points. Repeatability takes the lowest pass
        /// index any point has open.
        /// </summary>
        private ThermohygroGeneralCalibrationPoint GetCalItemNextSetPoint()
        {
            ThermohygroGeneralCalibrationPoint point = null;
            IsAsc = true;
            GroupIndex = 1;
            if (Points.Count > 0)
            {
               if (Type == ThermohygrometerCalItemType.Indicator)
                {
                    point = Points.FirstOrDefault((t) => !t.TestProcessList[0].IsFinished);
                    if (point == null)
                    {
                        point = Points.LastOrDefault((t) => !t.IsCalCompleted && !t.TestProcessList[1].IsFinished);
                        IsAsc = false;
                        if (point != null)
                        {
                            point.Trip = 1;
                            point.Priority = 0;
                        }
                    }
                    else
                    {
                        point.Trip = 0;
                        point.Priority = 0;
                    }
                }
                else if (Type == ThermohygrometerCalItemType.Hysterisis)
                {
                    point = Points.FirstOrDefault((t) => !t.TestProcessList[0].IsFinished);
                    if (point == null)
                    {
                        point = Points.LastOrDefault((t) => !t.TestProcessList[1].IsFinished);
                        IsAsc = false;
                        if (point != null)
                        {
                            point.Trip = 1;
                            point.Priority = 1;
                        }
                    }
                    else
                    {
                        point.Trip = 0;
                        point.Priority = 1;
                    }
                }
                else if (Type == ThermohygrometerCalItemType.Repeatability)
                {
                    //循环多次相同测量
                    for (int i = 0; i < Points[0].TestProcessList.Count; i++)
                    {
                        point = Points.FirstOrDefault((t) => !t.TestProcessList[i].IsFinished);
                        if (point != null)
                        {
                            GroupIndex = i + 1;
                            point.Trip = i * 2;
                            point.Priority = 2;
                            break;
                        }
                    }
                }
            }
            return point;
        }

        /// <summary>
        /// Always runs the selection first, so IsAsc, GroupIndex and the candidate's Trip and
        /// Priority change even when this returns null. With no current point or no candidate, the
        /// candidate is returned as is.
        /// </summary>
        public ThermohygroGeneralCalibrationPoint GetNextSetPoint(ThermohygroGeneralCalibrationPoint currentPoint)
        {
            ThermohygroGeneralCalibrationPoint next = GetCalItemNextSetPoint();
            if (Points.Count > 0)
            {
                if (currentPoint == null || next == null)
                {
                    return next;
                }
                else
                {
                    if (next.Trip == currentPoint.Trip)
                    {
                        // An even Trip is a forward pass, so the candidate must come before the
                        // current point by the point type's comparison operators. An odd Trip must
                        // come after it. When the two compare equal, a lower Priority number wins.
                        if (next.Trip % 2 == 0)
                        {
                            if (next < currentPoint)
                            {
                                return next;
                            }
                            else if (next == currentPoint)
                            {
                                return next.Priority < currentPoint.Priority ? next : null;
                            }
                        }
                        else
                        {
                            if (next > currentPoint)
                            {
                                return next;
                            }
                            else if (next == currentPoint)
                            {
                                return next.Priority < currentPoint.Priority ? next : null;
                            }
                        }
                    }
                    else
                    {
                       // On a different Trip, the candidate is returned only if its Trip is lower.
                       // For example, a current Trip 2 with a candidate Trip 0 returns the
                       // candidate, while a current Trip 0 with a candidate Trip 1 returns null.
                       return next.Trip < currentPoint.Trip ? next : null;
                    }
                }
            }
            return null;
        }
    }
}
