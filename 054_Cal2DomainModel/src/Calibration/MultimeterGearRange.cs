/*
 * Describes one range of a multimeter gear for calibration: its capability, range, AC frequency,
 * accuracy, resolution, set points, and the port and gear position chosen for it. Setters notify
 * bindings through SimpleViewModel, and several also update a partner value: Port sets PortId,
 * Resolution sets DecimailDigits, and SelectedGearPointion sets GearPositionIndex. Only the ids
 * and indexes are serialized, so after loading, the Init methods rebuild Port,
 * SelectedGearPointion and Resolution from them. Points and BindingPoints are kept in step by
 * hand: InitBindingPoints copies Points out to the UI items, and RefreshSetPoint copies their
 * SetPoint values back.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Multimeter;
using Cal2.DomainModel.Multimeter.Accuracy;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// Fields marked NonSerialized come back empty after deserialization, including Port,
    /// Resolution, the gear position object, the port list, the binding points and the sequence
    /// number; PortId, GearPositionIndex and DecimailDigits are stored in their place.
    /// </summary>
    [Serializable]
    public class MultimeterGearRange : SimpleViewModel, ISequencedObject
    {
        private MultimeterGearCapability _GearCapability;
        private PhysicalQuantity _Frequence;
        private PhysicalQuantity _Range;
        private MultimeterAccuracy _Accuracy;
        private ObservableCollection<double> _Points;
        [NonSerialized]
        private MultimeterPortModel _Port;
        [NonSerialized]
        private double _Resolution;
        private int _PortId;
        private int _GearPositionIndex;
        /// <summary>
        /// Derived from Resolution in its setter and serialized, so InitMultimeterDigits can later
        /// find a matching resolution again.
        /// </summary>
        private byte _DecimailDigits;
        [NonSerialized]
        private GearPosition _SelectedGearPointion;
        [NonSerialized]
        private ObservableCollection<Unit> _RangeUits;
        [NonSerialized]
        private bool _ShowEditPoint;
        [NonSerialized]
        private ObservableCollection<MultimeterPortModel> _Ports;
        [NonSerialized]
        private ObservableCollection<CalibrationPointInfo> _BindingPoints;
        [NonSerialized]
        private int _sequenceNumber;


        public MultimeterGearCapability GearCapability
        {
            get { return _GearCapability; }
            set
            {
                // IsACTestItem depends on the capability's TestItem, so it is notified only when
                // SetPropertyValue returns true for a new capability.
                if (SetPropertyValue(ref _GearCapability, value, () => GearCapability))
                {
                    RaisePropertyChanged(() => IsACTestItem);
                }
            }
        }
        public MultimeterTestItem TestItem
        {
            get
            {
                // With no capability the test item is Unkown, and IsACTestItem, IsDCTestItem and
                // IsAorV are all judged against that value.
                if (GearCapability == null) return MultimeterTestItem.Unkown;
                else return GearCapability.TestItem;
            }
        }
        public bool IsACTestItem
        {
            get { return MultimeterTestItem.IsAC(TestItem); }
        }

        public bool IsFirstRange
        {
            // True only when SequenceNumber is 1; since the sequence number is not serialized, it
            // is 0 after loading until it is set again.
            get { return SequenceNumber == 1; }
        }

        public bool IsDCTestItem
        {
            get { return MultimeterTestItem.IsDC(TestItem); }
        }
        public bool IsAorV
        {
            get { return MultimeterTestItem.IsVolt(TestItem) || MultimeterTestItem.IsAmp(TestItem); }
        }
        public string Description
        {
            get
            {
                // AC ranges show the frequency in parentheses after the range; if the frequency is
                // empty, the parentheses still appear with nothing inside.
                if (IsACTestItem)
                    return string.Format("{0} ({1})", RangeString, FrequenceString);
                else
                    return RangeString;
            }
        }
        public PhysicalQuantity Frequence
        {
            get { return _Frequence; }
            set { SetPropertyValue(ref _Frequence, value, () => Frequence); }
        }
        public string FrequenceString
        {
            get
            {
                if (Frequence == null || Frequence.IsEmpty())
                    return string.Empty;
                else
                    return Frequence.ToString();
            }
        }
        public PhysicalQuantity Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }
        public string RangeString
        {
            get
            {
                if (Range == null || Range == PhysicalQuantity.Empty)
                    return string.Empty;
                else
                    return Range.ToString();
            }
        }
        public MultimeterAccuracy Accuracy
        {
            get
            {
                // Lazy creation means this getter never returns null; the first read stores a
                // default accuracy without raising a change notification.
                if (_Accuracy == null)
                    _Accuracy = new MultimeterAccuracy();
                return _Accuracy;
            }
            set { SetPropertyValue(ref _Accuracy, value, () => Accuracy); }
        }

        public ObservableCollection<double> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref _Points, value, () => Points); }
        }
        public string PointsString
        {
            get
            {
                // For points 1 and 2.5 this gives "1,2.5" with the default double formatting;
                // Equals compares points through this text.
                if (Points == null || Points.Count == 0)
                    return string.Empty;
                else
                    return string.Join<double>(",", Points);
            }
        }
        public MultimeterPortModel Port
        {
            get { return _Port; }
            set
            {
                SetPropertyValue(ref _Port, value, () => Port);
                // Keeps the serialized PortId in step with the non-serialized Port, and a null
                // port stores 0; InitMultimeterPorts reads PortId back to pick the port again.
                if (value != null)
                    PortId = value.ID;
                else
                    PortId = 0;
            }
        }
        /// <summary>
        /// 分辨力
        /// </summary>
        public double Resolution
        {
            get { return _Resolution; }
            set
            {
                SetPropertyValue(ref _Resolution, value, () => Resolution);
                // Recomputed on every set and cast to byte, so DecimailDigits always follows the
                // latest resolution.
                DecimailDigits = (byte)DecimalDigitsRound.GetDataDigits(value);
            }
        }
        public int PortId
        {
            get { return _PortId; }
            set { SetPropertyValue(ref _PortId, value, () => PortId); }
        }
        public int GearPositionIndex
        {
            get { return _GearPositionIndex; }
            set { SetPropertyValue(ref _GearPositionIndex, value, () => GearPositionIndex); }
        }
        public byte DecimailDigits
        {
            get { return _DecimailDigits; }
            set { SetPropertyValue(ref _DecimailDigits, value, () => DecimailDigits); }
        }

        public GearPosition SelectedGearPointion
        {
            get { return _SelectedGearPointion; }
            set
            {
                SetPropertyValue(ref _SelectedGearPointion, value, () => SelectedGearPointion);
                // A null selection leaves GearPositionIndex unchanged; InitMultimeterPosition
                // resets it to 0 itself when nothing matches.
                if (value != null)
                    GearPositionIndex = value.Index;
            }
        }
        public ObservableCollection<Unit> RangeUnits
        {
            get
            {
                // Builds a new collection from GearCapability.Units on every read, so edits to the
                // returned collection are not kept; it needs GearCapability to be set.
                return new ObservableCollection<Unit>(GearCapability.Units);
            }
        }

        public bool ShowEditPoint
        {
            get { return _ShowEditPoint; }
            set { SetPropertyValue(ref _ShowEditPoint, value, () => ShowEditPoint); }
        }
        public ObservableCollection<MultimeterPortModel> Ports
        {
            get { return _Ports; }
            set { SetPropertyValue(ref _Ports, value, () => Ports); }
        }

        #region 界面绑定属性
        public ObservableCollection<CalibrationPointInfo> BindingPoints
        {
            get { return _BindingPoints; }
            set { SetPropertyValue(ref _BindingPoints, value, () => BindingPoints); }
        }
        #endregion
        public MultimeterGearRange(MultimeterGearCapability gearCapability)
        {
            if (gearCapability != null)
            {
                GearCapability = gearCapability;
            }
            if (Accuracy == null)
                Accuracy = new MultimeterAccuracy();
        }
        /// <summary>
        /// Keeps only ports that are selected and not COM ports. It prefers the port whose ID
        /// equals the stored PortId and otherwise takes the first port listing GearID. For example,
        /// with PortId 3 absent from the filtered list, the first port serving the gear is used. If
        /// neither lookup finds a port, Port becomes null and PortId becomes 0.
        /// </summary>
        public void InitMultimeterPorts(ObservableCollection<MultimeterPortModel> ports, ushort GearID)
        {
            Ports = new ObservableCollection<MultimeterPortModel>(ports.Where(p => p.IsSelected && !p.IsCom).ToList());

            MultimeterPortModel port = Ports.FirstOrDefault(t => t.ID == PortId);
            if (port == null)
                port = Ports.FirstOrDefault(t => t.GearIDs.Contains(GearID));
            Port = port;
        }



        public void InitMultimeterPosition(MultimeterGearPositionInfo gearPositionInfo, ushort gearID, PhysicalQuantity range, MultimeterCategory category)
        {
            // Statistics meters match the gear position by gear ID alone; other categories also
            // require the position's Range to equal the given range.
            if (category == MultimeterCategory.Statistics)
            {
                SelectedGearPointion = gearPositionInfo?.GearPositions?.FirstOrDefault(t => t.GearID == gearID);
            }
            else
            {
                SelectedGearPointion = gearPositionInfo?.GearPositions?.FirstOrDefault(t => t.GearID == gearID && t.Range == range);
            }
            
            // Also covers a null gearPositionInfo or null GearPositions, which leave the selection
            // null through the null-conditional chain.
            if (SelectedGearPointion == null)
                GearPositionIndex = 0;
        }
        /// <summary>
        /// Takes the first resolution whose digit count equals digits, so setting it yields the
        /// same DecimailDigits; with no match Resolution stays unchanged.
        /// </summary>
        public void InitMultimeterDigits(ObservableCollection<double> resolutions, int digits)
        {
            foreach (var r in resolutions)
            {
                if (DecimalDigitsRound.GetDataDigits(r) == digits)
                {
                    Resolution = r;
                    break;
                }
            }
        }
        public void InitBindingPoints()
        {
            // An existing collection is cleared in place rather than replaced, so views already
            // bound to it keep the same instance.
            if (BindingPoints == null)
                BindingPoints = new ObservableCollection<CalibrationPointInfo>();
            else
                BindingPoints.Clear();

            if (Points != null)
            {
                foreach (var p in Points)
                {
                    BindingPoints.Add(new CalibrationPointInfo(p));
                }
            }
        }


        /// <summary>
        /// Points and BindingPoints are often changed in place, and PointsString has no setter, so
        /// this re-notifies all three explicitly.
        /// </summary>
        public void RefreshUI()
        {
            RaisePropertyChanged(() => Points);
            RaisePropertyChanged(() => PointsString);
            RaisePropertyChanged(() => BindingPoints);
        }
        /// <summary>
        /// Copies the edited SetPoint values back into Points in their current order, clearing in
        /// place; call RefreshUI afterwards so PointsString updates.
        /// </summary>
        public void RefreshSetPoint()
        {
            if (Points == null)
                Points = new ObservableCollection<double>();
            else
                Points.Clear();

            if (BindingPoints != null)
            {
                foreach (var p in BindingPoints)
                {
                    Points.Add(p.SetPoint);
                }
            }
        }
        /// <summary>
        /// 档位索引（根据功能档位优先级排序）
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _sequenceNumber; }
            set
            {
                // Notified by string name rather than by expression, so the name must match the
                // property if it is renamed.
                SetPropertyValue(ref _sequenceNumber, value, "SequenceNumber");
            }
        }
        /// <summary>
        /// Compares capability name, frequency for AC ranges, range, and points text. When either
        /// side has a null capability, frequency or range, that check is skipped, so two ranges
        /// with equal points "1,2" are equal if one has a null Range. Whether frequency is checked
        /// depends only on this object's IsACTestItem.
        /// </summary>
        public override bool Equals(object obj)
        {
            MultimeterGearRange temp = obj as MultimeterGearRange;
            if (temp == null)
                return false;

            if (GearCapability != null && temp.GearCapability != null)
            {
                if (GearCapability.Name != temp.GearCapability.Name)
                    return false;
            }
            if (IsACTestItem)
            {
                if (Frequence != null && temp.Frequence != null)
                {
                    if (!Frequence.Equals(temp.Frequence))
                        return false;
                }
            }
            if (Range != null && temp.Range != null)
            {
                if (!Range.Equals(temp.Range))
                    return false;
            }
            if (PointsString != temp.PointsString)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
