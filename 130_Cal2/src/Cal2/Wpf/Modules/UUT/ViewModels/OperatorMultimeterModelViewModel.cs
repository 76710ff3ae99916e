/*
 * Drives a dialog that creates or edits a digital multimeter model: identity fields, category,
 * display digits, ports, gears, and for each gear a list of ranges with calibration points. The
 * base constructor wires the commands and fills the default lists, ports, manufacturer names and
 * communicable models. The other two constructors then load an existing model and re-initialize
 * every range against the current ports, gear positions and resolution list. Gear, position and
 * port sub-dialogs push their results back into every range. OK validates, builds a
 * MultimeterModel, serializes it into the UUT and either returns it to the caller or saves it
 * through UUTDAO.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xaml;
using Selbera.Domain;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Multimeter;
using Cal2.DomainModel.Multimeter.Accuracy;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Util;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// Used as the data context of the view named by View; the caller reads MultimeterModel and UUT
    /// after the dialog closes with true.
    /// </summary>
    public class OperatorMultimeterModelViewModel : ViewModel
    {
        #region define fields

        /// <summary>
        /// Filled by MEF composition through [Import]; every sub-dialog command calls ShowDialog on
        /// it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Defaults to Create; the two loading constructors overwrite it, and Title,
        /// IsEditCalProfiel and the branches in Save all depend on it.
        /// </summary>
        public ItemOperationType OperationType { get; private set; } = ItemOperationType.Create;

        private string _ID;
        private string _Name;
        private string _Manufacturer;
        private string _DeviceModel;

        private string _Note;
        private bool _IsShowCommunicableModels;

        private ObservableCollection<MultimeterGear> _Gears;
        private ObservableCollection<MultimeterGearProfile> _GearProfiles;
        private MultimeterGearPositionInfo _GearPositionInfo;
        private MultimeterGearProfile _SelectedGearProfile;
        private MultimeterGearRange _SelectedMultimeterGearRange;
        private ObservableCollection<MultimeterTestItem> _MultimeterTestItems;
        private ObservableCollection<Unit> _RangeUits;
        private ObservableCollection<Unit> _FrequenceUits;
        private ObservableCollection<double> _ResolutionList;
        private double _PointValue;
        private bool _IsShowFrequence;
        private bool _IsShowTestItem;
        /// <summary>
        /// Manual category turns on IsManual; Save maps the category to a UUT sub type ID.
        /// </summary>
        private MultimeterCategory _SelectedCategory = MultimeterCategory.Auto;
        private MultimeterAccuracyType _SelectedAccuracyType = MultimeterAccuracyType.Specification;
        /// <summary>
        /// Choices offered to the view; the SelectedAccuracyType setter copies the chosen value
        /// into the accuracy of every range.
        /// </summary>
        private ObservableCollection<MultimeterAccuracyType> _MultimeterAccuracyTypes = new ObservableCollection<MultimeterAccuracyType>() { MultimeterAccuracyType.Typicaly, MultimeterAccuracyType.Specification };
        /// <summary>
        /// The enum's byte value plus 3 is the digit count given to DataLengthRound.GetDigits, and
        /// SelectedCommunicableModel subtracts 3 from the device's value to get back to the enum.
        /// </summary>
        private DisplayBitsType _SelectedDisplayBits = DisplayBitsType.ThreePointFiveBits;
        private ObservableCollection<MultimeterPortModel> _Ports;
        private ObservableCollection<CommunicableModelInfo> _CommunicableModels;
        private CommunicableModelInfo _SelectedCommunicableModel;
        private List<string> _UUTManufacturerNameList;
        /// <summary>
        /// Kept false while SelectedGearProfile is being switched so that RangeChanged ignores
        /// range events fired during rebinding; otherwise switching profiles would regenerate the
        /// default points of the shown ranges.
        /// </summary>
        private bool isUpdateGearRange = true;
        private int _UUTTypeID;
        private bool _IsEditEnable = true; 


        #endregion

        #region commands
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand EditGearCommand { get; private set; }
        public IDelegateCommand EditGearPositionCommand { get; private set; }
        public IDelegateCommand EditPortCommand { get; private set; }
        public IDelegateCommand AddGearRangeCommand { get; private set; }
        public IDelegateCommand DeleteGearRangeCommand { get; private set; }
        public IDelegateCommand InsertGearRangeCommand { get; private set; }
        public IDelegateCommand AddPointCommand { get; private set; }
        public IDelegateCommand DeletePointCommand { get; private set; }

        public IDelegateCommand ShowEditRangePointsCommand { get; private set; }
        public IDelegateCommand RangeChangedCommand { get; private set; }
        public IDelegateCommand SetPointChangedCommand { get; private set; }
        public IDelegateCommand ManageManufacturersCommand { get; private set; }
        public IDelegateCommand EnableEditCommand { get; private set; }
        #endregion

        #region Public properties
        /// <summary>
        /// View 名称
        /// </summary>
        public string View
        {
            get { return "OperatorMultimeterModelView"; }
        }

        public string Title
        {
            get
            {
                // Edit and EditProfile get their own titles; Create and any other value fall
                // through to the new-model title.
                if (OperationType == ItemOperationType.Edit) return LanguageHelper.Instance.GetString("LANG_UUT_DMM_MODEL_EDIT");
                else if (OperationType == ItemOperationType.EditProfile) return LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS");
                return LanguageHelper.Instance.GetString("LANG_UUT_DMM_MODEL_NEW");
            }
        }

        public Cal2.DomainModel.UUT UUT { get; private set; } 

        public MultimeterModel MultimeterModel { get; private set; }

        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { SetPropertyValue(ref _Manufacturer, value, () => Manufacturer); }
        }

        public string DeviceModel
        {
            get { return _DeviceModel; }
            set { SetPropertyValue(ref _DeviceModel, value, () => DeviceModel); }
        }

        public string Note
        {
            get { return _Note; }
            set { SetPropertyValue(ref _Note, value, () => Note); }
        }

        public MultimeterCategory SelectedCategory
        {
            get { return _SelectedCategory; }
            set
            {
                SetPropertyValue(ref _SelectedCategory, value, () => SelectedCategory);
                // IsManual has no backing field, so its change has to be raised here whenever the
                // category changes.
                RaisePropertyChanged("IsManual");
            }
        }


        public bool IsManual
        {
            get
            {
                return SelectedCategory == MultimeterCategory.Manual;
            }
        }

        public MultimeterAccuracyType SelectedAccuracyType
        {
            get { return _SelectedAccuracyType; }
            set
            {
                // After storing the value, the setter walks every range of every profile and
                // overwrites Accuracy.AccuracyType; a null GearProfiles or Ranges is swapped for
                // an empty collection, so nothing is walked.
                SetPropertyValue(ref _SelectedAccuracyType, value, () => SelectedAccuracyType);
                (GearProfiles ?? new ObservableCollection<MultimeterGearProfile>()).ToList().ForEach(g =>
                {
                    (g.Ranges ?? new ObservableCollection<MultimeterGearRange>()).ForEach(r =>
                    {
                        r.Accuracy.AccuracyType = value;
                    });
                });

            }
        }

        public ObservableCollection<MultimeterAccuracyType> MultimeterAccuracyTypes
        {
            get
            {
                return _MultimeterAccuracyTypes;
            }
            set { SetPropertyValue(ref _MultimeterAccuracyTypes, value, () => MultimeterAccuracyTypes); }
        }

        public bool IsShowCommunicableModels
        {
            get { return _IsShowCommunicableModels; }
            set { SetPropertyValue(ref _IsShowCommunicableModels, value, () => IsShowCommunicableModels); }
        }

        public DisplayBitsType SelectedDisplayBits
        {
            get { return _SelectedDisplayBits; }
            set
            {
                // Changing the display digits recomputes the decimal digits of every existing
                // range from its range value and the new digit count; the ?. operators skip null
                // GearProfiles or Ranges.
                SetPropertyValue(ref _SelectedDisplayBits, value, () => SelectedDisplayBits);
                (GearProfiles)?.ToList().ForEach(g => {
                    (g.Ranges)?.ForEach(r => {
                        r.InitMultimeterDigits(ResolutionList, DataLengthRound.GetDigits(r.Range.Value, (byte)value + 3));
                    });
                });
            }
        }

        public ObservableCollection<MultimeterGear> Gears
        {
            get { return _Gears; }
            set { SetPropertyValue(ref _Gears, value, () => Gears); }
        }

        public ObservableCollection<MultimeterGearProfile> GearProfiles
        {
            get { return _GearProfiles; }
            set { SetPropertyValue(ref _GearProfiles, value, () => GearProfiles); }
        }

        public MultimeterGearPositionInfo GearPositionInfo
        {
            get { return _GearPositionInfo; }
            set { SetPropertyValue(ref _GearPositionInfo, value, () => GearPositionInfo); }
        }

        public MultimeterGearProfile SelectedGearProfile
        {
            get { return _SelectedGearProfile; }
            set
            {
                // Turned off for the whole setter and turned back on at the end so RangeChanged
                // does nothing while the view rebinds to the new profile's ranges.
                isUpdateGearRange = false;
                // The dependent lists are rebuilt only when the selection actually changes to a
                // non-null profile.
                if (SetPropertyValue(ref _SelectedGearProfile, value, () => SelectedGearProfile) && value != null)
                {
                    // The frequency column is shown when at least one test item of the gear is AC.
                    IsShowFrequence = value.Gear.GetMultimeterTestItems().Any(t => MultimeterTestItem.IsAC(t));
                    // The test item column is shown only when the gear has more than one test
                    // item.
                    IsShowTestItem = value.Gear.GetMultimeterTestItems().Count > 1;
                    // RangeUnits is rebuilt as the union of the units of all capabilities of the
                    // gear, deduplicated by Value with the first occurrence kept; for example, two
                    // capabilities that both list V produce a single V entry.
                    RangeUnits.Clear();
                    SelectedGearProfile.Gear.Capabilities.ForEach(c =>
                    {
                        c.Units.ForEach(u =>
                        {
                            if (!RangeUnits.Any(r => r.Value == u.Value))
                                RangeUnits.Add(u);
                        });
                    });
                }
                isUpdateGearRange = true;
            }
        }

        public MultimeterGearRange SelectedMultimeterGearRange
        {
            get { return _SelectedMultimeterGearRange; }
            set { SetPropertyValue(ref _SelectedMultimeterGearRange, value, () => SelectedMultimeterGearRange); }
        }

        public ObservableCollection<MultimeterTestItem> MultimeterTestItems
        {
            get { return _MultimeterTestItems; }
            set { SetPropertyValue(ref _MultimeterTestItems, value, () => MultimeterTestItems); }
        }

        public ObservableCollection<Unit> RangeUnits
        {
            get { return _RangeUits; }
            set { SetPropertyValue(ref _RangeUits, value, () => RangeUnits); }
        }

        public ObservableCollection<Unit> FrequenceUnits
        {
            get { return _FrequenceUits; }
            set { SetPropertyValue(ref _FrequenceUits, value, () => FrequenceUnits); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        public double PointValue
        {
            get { return _PointValue; }
            set { SetPropertyValue(ref _PointValue, value, () => PointValue); }
        }

        public bool IsShowFrequence
        {
            get { return _IsShowFrequence; }
            set { SetPropertyValue(ref _IsShowFrequence, value, () => IsShowFrequence); }
        }

        public bool IsShowTestItem
        {
            get { return _IsShowTestItem; }
            set { SetPropertyValue(ref _IsShowTestItem, value, () => IsShowTestItem); }
        }

        public ObservableCollection<MultimeterPortModel> Ports
        {
            get { return _Ports; }
            set { SetPropertyValue(ref _Ports, value, () => Ports); }
        }

        public ObservableCollection<CommunicableModelInfo> CommunicableModels
        {
            get { return _CommunicableModels; }
            set { SetPropertyValue(ref _CommunicableModels, value, () => CommunicableModels); }
        }

        public CommunicableModelInfo SelectedCommunicableModel
        {
            get { return _SelectedCommunicableModel; }
            set
            {
                SetPropertyValue(ref _SelectedCommunicableModel, value, () => SelectedCommunicableModel);
                if (value != null)
                {
                    // CommunicationLibrary is resolved as a type name; when it does not resolve,
                    // Ports and the ranges are left as they were.
                    Type type = Type.GetType(value.CommunicationLibrary);
                    if (type != null)
                    {
                        // Ports is replaced before the device is asked for its ports, so a library
                        // that does not implement IMultimeterPortLine leaves Ports empty.
                        Ports = new ObservableCollection<MultimeterPortModel>();
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // library type.
                        ISolutionDevice solutionDevice = Activator.CreateInstance(type) as ISolutionDevice;

                        IMultimeterPortLine multimeterPortLine = solutionDevice as IMultimeterPortLine;
                        if (multimeterPortLine != null)
                        {
                            foreach (MultimeterPort m in multimeterPortLine.GetMultimeterPorts())
                            {
                                // Only ports that are enabled, named and mapped to at least one
                                // gear are taken, and each one starts out selected.
                                if (m.IsEnable && !string.IsNullOrEmpty(m.Name) && m.GearIDs.Count > 0) Ports.Add(new MultimeterPortModel(m) { IsSelected = true });
                            }
                            // The device reports its display digits directly, so 3 is subtracted
                            // to get the enum value; assigning through the property also
                            // recomputes the digits of every range.
                            SelectedDisplayBits = (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), (byte)multimeterPortLine.GetDisplayBits() - 3);
                        }

                        (GearProfiles)?.ToList().ForEach(g =>
                        {
                            (g.Ranges)?.ForEach(r =>
                            {
                                // Every range is bound again to the new port list for its own
                                // gear.
                                r.InitMultimeterPorts(Ports, g.GearID);
                            });
                        });
                    }



                }
            }
        }

        public List<string> UUTManufacturerNameList
        {
            get { return _UUTManufacturerNameList; }
            set { SetPropertyValue(ref _UUTManufacturerNameList, value, () => UUTManufacturerNameList); }
        }

        /// <summary>
        /// Can-execute condition of AddGearRangeCommand, because adding a range needs a selected
        /// profile.
        /// </summary>
        public bool CanAddGearRang
        {
            get { return SelectedGearProfile != null; }
        }

        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID); }
        }

        /// <summary>
        /// True only in EditProfile mode, where Save returns without writing to the database.
        /// </summary>
        public bool IsEditCalProfiel
        {
            get { return OperationType == ItemOperationType.EditProfile; }
        }

        public bool IsEditEnable
        {
            get { return _IsEditEnable; }
            set { SetPropertyValue(ref _IsEditEnable, value, () => IsEditEnable); }
        } 
        #endregion

        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public OperatorMultimeterModelViewModel(int uutTypeID)
        {
            // Set first because IsShowCommunicableModels, computed at the end of this constructor,
            // compares it with the benchtop type.
            UUTTypeID = uutTypeID;

            OKCommand = new DelegateCommand(OK);
            EditGearCommand = new DelegateCommand(EditGear);
            EditGearPositionCommand = new DelegateCommand(EditGearPosition);
            EditPortCommand = new DelegateCommand(EditPort);

            AddGearRangeCommand = new DelegateCommand(AddGearRange, () => CanAddGearRang);
            DeleteGearRangeCommand = new DelegateCommand<object>(DeleteGearRange);
            InsertGearRangeCommand = new DelegateCommand<object>(InsertGearRange);

            AddPointCommand = new DelegateCommand(AddPoint);
            DeletePointCommand = new DelegateCommand<object>(DeletePoint);
            ShowEditRangePointsCommand = new DelegateCommand<object>(ShowEditRangePoints);
            RangeChangedCommand = new DelegateCommand<object>(RangeChanged);
            SetPointChangedCommand = new DelegateCommand<object>(SetPointChanged);
            ManageManufacturersCommand = new DelegateCommand(ManageManufacturers);

            EnableEditCommand = new DelegateCommand(EnableEdit);

            // AddOneRange gives a new range a frequency of 50 in the first unit of this list, Hz.
            FrequenceUnits = new ObservableCollection<Unit> { Unit.Parse("Hz"), Unit.Parse("kHz"), Unit.Parse("MHz"), Unit.Parse("GHz") };
            Ports = new ObservableCollection<MultimeterPortModel>();
            // Eight resolutions from 1 down to 0.0000001, passed to every range through
            // InitMultimeterDigits.
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001, 0.000001, 0.0000001 };
            // Start with the general port list, all selected; a communicable model or a loaded
            // model replaces it later.
            List<MultimeterPort> _Ports = MultimeterPort.GetMultimeterPorts();
            for (int i = 0; i < _Ports.Count; i++)
            {
                Ports.Add(new MultimeterPortModel(_Ports[i]) { IsSelected = true });
            }

            Gears = new ObservableCollection<MultimeterGear>();
            RangeUnits = new ObservableCollection<Unit>();

            // The manufacturer names come back through an out parameter and are copied into a list
            // for the view.
            UUTDAO.GetUUTManufacturerNameList(out ObservableCollection<string> nameList);
            UUTManufacturerNameList = nameList.ToList();

            CommunicableModels = new ObservableCollection<CommunicableModelInfo>(CommunicableDeviceHelper.DigitalMultimeter);
            IsShowCommunicableModels = UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP;
            // Only the benchtop type shows communicable models; selecting the first one runs its
            // setter, which can replace Ports with the device's own ports.
            if (IsShowCommunicableModels) SelectedCommunicableModel = CommunicableModels.FirstOrDefault();
            // Written to the field, so no change is raised and the setter's loop over the ranges
            // does not run; communicable models default to Typicaly, others to Specification.
            _SelectedAccuracyType = IsShowCommunicableModels ? MultimeterAccuracyType.Typicaly : MultimeterAccuracyType.Specification;
        }

        /// <summary>
        /// Loads a model from an existing UUT, either from its serialized calibration profile or,
        /// without one, from the plain UUT fields.
        /// </summary>
        public OperatorMultimeterModelViewModel(ItemOperationType operationType, Cal2.DomainModel.UUT uut) :
            this(uut.UUTTypeID.Value)
        {
            OperationType = operationType;
            if(uut != null)
            {
                UUT = uut;
                if (UUT.CalProfileData != null)
                {
                    // Only a DigitalMultimeterCalibrationProfile with a Model fills the fields;
                    // any other profile leaves the defaults from the base constructor.
                    var calProfile = CalibrationProfileBase.GetUUTCalibrationProfile(UUT.CalProfileData);
                    if (calProfile is DigitalMultimeterCalibrationProfile && ((DigitalMultimeterCalibrationProfile)calProfile).Model != null)
                    {
                        var model = ((DigitalMultimeterCalibrationProfile)calProfile).Model;
                        ID = UUT.UUTID;
                        Name = model.Name;
                        Manufacturer = model.Manufacturer;
                        DeviceModel = model.DeviceModel;
                        SelectedCategory = model.Category;
                        GearPositionInfo = model.GearPositionInfo;
                        // Written to the field so the setter does not recompute digits; each range
                        // keeps its stored DecimailDigits below.
                        _SelectedDisplayBits = (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), model.DisplayBits);
                        // Only the ports that were selected when the model was saved are kept.
                        Ports = new ObservableCollection<MultimeterPortModel>(model.Ports.Where(t => t.IsSelected));
                        // Runs after Ports is loaded; when the library type resolves, the setter
                        // replaces those ports with the device's own list.
                        if (IsShowCommunicableModels) SelectedCommunicableModel = model.CommunicableModel;
                        Note = model.Note;
                        if (model.GearProfiles != null)
                        {
                            GearProfiles = new ObservableCollection<MultimeterGearProfile>(model.GearProfiles);

                            GearProfiles.ToList().ForEach(g =>
                            {
                                g.Ranges.ForEach(r =>
                                {
                                    // GearCapability is pointed back at the gear's own capability
                                    // with the same name; when no name matches, it becomes null.
                                    r.GearCapability = g.Gear.Capabilities.Where(t => t.Name == r.GearCapability.Name).FirstOrDefault();
                                    r.InitMultimeterPorts(Ports, g.GearID);
                                    // Dial positions apply only to models without a communicable
                                    // interface.
                                    if (!IsShowCommunicableModels) r.InitMultimeterPosition(GearPositionInfo, g.GearID, r.Range, SelectedCategory);
                                    r.InitMultimeterDigits(ResolutionList, r.DecimailDigits);
                                    r.InitBindingPoints();
                                    r.RefreshUI();
                                });
                                //1.2.3.4版本有重复gears，需要添加判断防止装载多余Gear数据
                                if (!Gears.Any(t => t.ID == g.Gear.ID))
                                    Gears.Add(g.Gear);
                                // Ranges is reassigned with sequence numbers set, after all its
                                // ranges have been initialized.
                                g.Ranges = g.Ranges.SetCollectionSequence<MultimeterGearRange>();
                            });
                            // Selecting the first profile fills RangeUnits and the frequency and
                            // test item flags.
                            SelectedGearProfile = GearProfiles.FirstOrDefault();
                        }


                        // The accuracy type is taken from the first range of the first profile and
                        // set through the property, so every range ends up with that same type.
                        if (SelectedGearProfile?.Ranges?.FirstOrDefault()?.Accuracy?.AccuracyType != null)
                            SelectedAccuracyType = SelectedGearProfile.Ranges.FirstOrDefault().Accuracy.AccuracyType;
                    }
                }
                else
                {
                    ID = UUT.UUTID;
                    Name = UUT.Name;
                    Manufacturer = UUT.ManufacturerName;
                    DeviceModel = UUT.Model;
                    // The category is recovered from the sub type ID that Save wrote with
                    // GetUUTSubTypeIDByCategory.
                    SelectedCategory = GetCategoryByUUTSubTypeID(UUT.UUTSubTypeID.Value);
                    // Set through the property, but no ranges exist on this path, so only the
                    // value changes.
                    SelectedDisplayBits = uut.DisplayBitsType;
                    Note = UUT.ModelSummary;
                }
            }
        }

        /// <summary>
        /// Edits a model held in memory as a calibration profile; unlike the UUT constructor it
        /// keeps every port, not only the selected ones, and does not restore a communicable model.
        /// </summary>
        public OperatorMultimeterModelViewModel(MultimeterModel model,int uutTypeID) :
            this(uutTypeID)
        {
            OperationType = ItemOperationType.EditProfile;

            if (model != null)
            {
                ID = model.ID;
                Name = model.Name;
                Manufacturer = model.Manufacturer;
                DeviceModel = model.DeviceModel;
                SelectedCategory = model.Category;
                GearPositionInfo = model.GearPositionInfo;
                // Written to the field so the stored digits of each range are kept, as in the UUT
                // constructor.
                _SelectedDisplayBits = (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), model.DisplayBits);
                Ports = new ObservableCollection<MultimeterPortModel>(model.Ports);
                Note = model.Note;

                if (model.GearProfiles != null)
                {
                    GearProfiles = new ObservableCollection<MultimeterGearProfile>(model.GearProfiles);

                    GearProfiles.ToList().ForEach(g =>
                    {
                        g.Ranges.ForEach(r =>
                        {
                            // Ranges are re-linked, bound and refreshed in the same order as in
                            // the UUT constructor.
                            r.GearCapability = g.Gear.Capabilities.Where(t => t.Name == r.GearCapability.Name).FirstOrDefault();
                            r.InitMultimeterPorts(Ports, g.GearID);
                            if (!IsShowCommunicableModels) r.InitMultimeterPosition(GearPositionInfo, g.GearID, r.Range, SelectedCategory);
                            r.InitMultimeterDigits(ResolutionList, r.DecimailDigits);
                            r.InitBindingPoints();
                            r.RefreshUI();
                        });
                        // A gear shared by several profiles is added to Gears only once, matched
                        // by ID.
                        if (!Gears.Any(t => t.ID == g.Gear.ID))
                            Gears.Add(g.Gear);
                        g.Ranges = g.Ranges.SetCollectionSequence<MultimeterGearRange>();
                    });
                    SelectedGearProfile = GearProfiles.FirstOrDefault();
                }
            }
        }
        #endregion

        private void EditGear()
        {
            // The gear dialog edits and orders the gears; on OK the profiles are rebuilt to follow
            // the returned order.
            MultimeterGearsViewModel viewModel = new MultimeterGearsViewModel(Gears);
            viewModel.DeviceCategory = SelectedCategory;
            bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
            if (result.HasValue)
            {
                if (result.Value)
                {
                    // An empty result leaves gears and profiles untouched.
                    List<MultimeterGear> sortedGears = viewModel.SortedGears.ToList();
                    if (sortedGears != null && sortedGears.Count > 0)
                    {
                        Gears = new ObservableCollection<MultimeterGear>(sortedGears);
                        if (GearProfiles == null) GearProfiles = new ObservableCollection<MultimeterGearProfile>();

                        // Profiles whose gear is still present are kept, with their ranges, and
                        // all others are dropped; for example, gears A and B edited to B and C
                        // give the profile of B followed by a new profile for C.
                        List<MultimeterGearProfile> oldGearProfiles = new List<MultimeterGearProfile>();
                        GearProfiles.ToList().ForEach(p =>
                        {
                            if (Gears.Any(t => t.ID == p.GearID))
                                oldGearProfiles.Add(p);
                        });
                        GearProfiles.Clear();
                        foreach (var gear in Gears)
                        {
                            MultimeterGearProfile g = oldGearProfiles.Where(t => t.GearID == gear.ID).FirstOrDefault();
                            if (g != null)
                                GearProfiles.Add(g);
                            else
                            {
                                MultimeterGearProfile p = new MultimeterGearProfile(gear.ID);
                                // A new gear starts with one default range, which AddOneRange
                                // creates when the profile's Ranges list exists.
                                AddOneRange(p);
                                GearProfiles.Add(p);
                            }
                        }

                        // Selecting the first profile again refreshes the units and flags for the
                        // rebuilt list.
                        SelectedGearProfile = GearProfiles.FirstOrDefault();
                    }
                }
            }
        }

        private void EditGearPosition()
        {
            // On OK the dialog's gear count, angles and positions are copied into
            // GearPositionInfo, created if missing and otherwise updated in place, and then the
            // dial position of every range is recomputed.
            MultimeterGearsPositionViewModel viewModel = new MultimeterGearsPositionViewModel(GearPositionInfo, GearProfiles, SelectedCategory);
            bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
            if (result.HasValue)
            {
                if (result.Value)
                {
                    if (GearPositionInfo == null) GearPositionInfo = new MultimeterGearPositionInfo();
                    GearPositionInfo.GearCount = viewModel.GearCount;
                    GearPositionInfo.StartAngle = viewModel.StartAngle;
                    GearPositionInfo.EndAngle = viewModel.EndAngle;
                    GearPositionInfo.GearPositions = viewModel.GearPositions;

                    GearProfiles?.ToList().ForEach(g => g.Ranges?.ForEach(r => r.InitMultimeterPosition(GearPositionInfo, g.GearID, r.Range, SelectedCategory)));
                }
            }
        }

        private void EditPort()
        {
            // On OK only the ports still selected are kept, and every range is bound again to that
            // list for its gear.
            MultimeterPortsViewModel viewModel = new MultimeterPortsViewModel(Ports);
            bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
            if (result.HasValue)
            {
                if (result.Value)
                {
                    Ports = new ObservableCollection<MultimeterPortModel>(viewModel.Ports.Where(p => p.IsSelected));
                    GearProfiles?.ToList().ForEach(g =>
                    {
                        g.Ranges?.ForEach(r =>
                        {
                            r.InitMultimeterPorts(Ports, g.GearID);
                        });
                    });


                }
            }
        }

        private void AddGearRange()
        {
            AddOneRange(SelectedGearProfile);
        }

        /// <summary>
        /// Adds a range to the profile: a copy of the last range when one exists, or else a default
        /// built from the gear's first capability.
        /// </summary>
        private void AddOneRange(MultimeterGearProfile gearProfile)
        {
            if (gearProfile != null && gearProfile.Ranges != null)
            {
                MultimeterGearRange r1 = gearProfile.Ranges.LastOrDefault();
                if (r1 != null)
                {
                    // The copy gets the same capability object as its source, and its ports,
                    // digits, binding points and position are set up again for this profile.
                    MultimeterGearRange r2 = ObjectCloner.Clone<MultimeterGearRange>(r1);
                    r2.GearCapability = r1.GearCapability;
                    r2.InitMultimeterPorts(Ports, gearProfile.GearID);
                    r2.InitMultimeterDigits(ResolutionList, r1.DecimailDigits);
                    r2.InitBindingPoints();
                    r2.InitMultimeterPosition(GearPositionInfo, gearProfile.GearID, r2.Range, SelectedCategory);
                    gearProfile.Ranges.Add(r2);
                }
                else
                {
                    var capability = gearProfile.Gear.Capabilities.FirstOrDefault();
                    // A default range measures 0 in the capability's first unit at 50 Hz; its
                    // points come from SetDefaultPointOfGearRange.
                    MultimeterGearRange r = new MultimeterGearRange(capability)
                    {
                        Frequence = PhysicalQuantity.CreateRightInstance(50, FrequenceUnits.FirstOrDefault()),
                        Range = PhysicalQuantity.CreateRightInstance(0, capability.Units.FirstOrDefault())
                    };

                    SetDefaultPointOfGearRange(r);

                    r.InitMultimeterPorts(Ports, gearProfile.GearID);
                    // A new range takes its decimal digits from its range value and the current
                    // display digits, while a copied range keeps those of its source.
                    r.InitMultimeterDigits(ResolutionList, DataLengthRound.GetDigits(r.Range.Value, (byte)SelectedDisplayBits + 3));
                    r.InitBindingPoints();
                    r.InitMultimeterPosition(GearPositionInfo, gearProfile.GearID, r.Range, SelectedCategory);

                    gearProfile.Ranges.Add(r);
                }
                // PointValue is reset to 0 for the new range.
                PointValue = 0;

                // Sequence numbers are set again and every range, old and new, gets the selected
                // accuracy type.
                gearProfile.Ranges = gearProfile.Ranges.SetCollectionSequence<MultimeterGearRange>();
                foreach (MultimeterGearRange gearRang in gearProfile.Ranges??new ObservableCollection<MultimeterGearRange>())
                {
                    gearRang.Accuracy.AccuracyType = SelectedAccuracyType;
                }
            }
        }

        private void DeleteGearRange(object obj)
        {
            // Anything other than a range is ignored; after removal the remaining ranges are
            // renumbered.
            var r = obj as MultimeterGearRange;
            if (r == null) return;

            if (SelectedGearProfile.Ranges != null)
            {
                SelectedGearProfile.Ranges.Remove(r);
                SelectedGearProfile.Ranges = SelectedGearProfile.Ranges.SetCollectionSequence<MultimeterGearRange>();
            }
        }

        private void InsertGearRange(object obj)
        {
            var r1 = obj as MultimeterGearRange;
            if (r1 == null) return;

            if (SelectedGearProfile.Ranges != null)
            {
                // Inserts a copy of the given range right after it; for example, ranges a, b, c
                // with b chosen become a, b, copy of b, c, then renumbered.
                var r2 = ObjectCloner.Clone<MultimeterGearRange>(r1);
                r2.GearCapability = r1.GearCapability;
                r2.InitMultimeterPorts(Ports, SelectedGearProfile.GearID);
                r2.InitMultimeterDigits(ResolutionList, r1.DecimailDigits);
                r2.InitBindingPoints();
                r2.InitMultimeterPosition(GearPositionInfo, SelectedGearProfile.GearID, r2.Range, SelectedCategory);

                SelectedGearProfile.Ranges.Insert(SelectedGearProfile.Ranges.IndexOf(r1) + 1, r2);
                SelectedGearProfile.Ranges = SelectedGearProfile.Ranges.SetCollectionSequence<MultimeterGearRange>();
            }
        }

        private void AddPoint()
        {
            if (SelectedMultimeterGearRange != null)
            {
                // A new point starts at 0; RefreshSetPoint runs before RefreshUI so the view shows
                // the updated set points.
                SelectedMultimeterGearRange.BindingPoints.Add(new CalibrationPointInfo(0));
                SelectedMultimeterGearRange.RefreshSetPoint();
                SelectedMultimeterGearRange.RefreshUI();
            }
        }

        private void DeletePoint(object obj)
        {
            var p = obj as CalibrationPointInfo;
            if (SelectedMultimeterGearRange != null && p != null)
            {
                // The range's set points and view are refreshed after the point is removed, as in
                // AddPoint.
                SelectedMultimeterGearRange.BindingPoints.Remove(p);
                SelectedMultimeterGearRange.RefreshSetPoint();
                SelectedMultimeterGearRange.RefreshUI();
            }
        }

        private void ShowEditRangePoints(object obj)
        {
            // The selection is cleared first so that choosing the same range again still raises a
            // change.
            SelectedMultimeterGearRange = null;
            MultimeterGearRange range = obj as MultimeterGearRange;
            if (range == null)
                return;
            // Setting false then true makes ShowEditPoint change even when it was already true.
            range.ShowEditPoint = false;
            range.ShowEditPoint = true;
            SelectedMultimeterGearRange = range;
            // PointValue shows the last point of the range, if it has any.
            if (SelectedMultimeterGearRange.Points != null && SelectedMultimeterGearRange.Points.Count > 0)
                PointValue = SelectedMultimeterGearRange.Points.LastOrDefault();
        }

        private void RangeChanged(object obj)
        {
            var range = obj as MultimeterGearRange;
            // Ignored while a profile switch is in progress; otherwise the points are regenerated,
            // so earlier points of this range are lost, and the dial position is recomputed.
            if (range == null || !isUpdateGearRange)
                return;

            SetDefaultPointOfGearRange(range);

            if (SelectedGearProfile != null) range.InitMultimeterPosition(GearPositionInfo, SelectedGearProfile.GearID, range.Range, SelectedCategory);
        }

        /// <summary>
        /// Replaces the points of a range with defaults that depend on the display digits, then
        /// recomputes digits and binding points.
        /// </summary>
        private void SetDefaultPointOfGearRange(MultimeterGearRange gearRange)
        {
            // An empty range value leaves the existing points as they are.
            if (gearRange.Range != null && gearRange.Range.IsEmpty()) return;

            if (gearRange.Points == null)
                gearRange.Points = new ObservableCollection<double>();
            else
                gearRange.Points.Clear();

            // addition is ten to the power of the range's integer digit count minus 2; if that
            // count is 3 for a range of 200, addition is 10.
            int integerDigits = DecimalDigitsRound.GetIntegerPartDigits(gearRange.Range.Value) - 2;
            double addition = Math.Pow(10, integerDigits);
            // For a zero range the step is negated, so the points become +addition and, for DC,
            // -addition rather than values below zero.
            if (gearRange.Range.Value == 0) addition = -addition;

            switch (SelectedDisplayBits)
            {
                // Low-resolution meters get one point just below full scale and, for DC, its
                // negative; for a DC range of 200 with addition 10 that gives -190 and 190.
                case DisplayBitsType.ThreePointFiveBits:
                case DisplayBitsType.FourPointFiveBits:
                    if (gearRange.IsDCTestItem) gearRange.Points.Add(-gearRange.Range.Value + addition);
                    gearRange.Points.Add(gearRange.Range.Value - addition);
                    break;
                // Higher-resolution meters get 10%, 50% and full scale, plus negative full scale
                // for DC; a DC range of 10 gives -10, 1, 5 and 10.
                case DisplayBitsType.FivePointFiveBits:
                case DisplayBitsType.SixPointFiveBits:
                case DisplayBitsType.SevenPointFiveBits:
                    if (gearRange.IsDCTestItem) gearRange.Points.Add(-gearRange.Range.Value);
                    gearRange.Points.Add(gearRange.Range.Value * 0.1);
                    gearRange.Points.Add(gearRange.Range.Value * 0.5);
                    //Add max point for customer request
                    gearRange.Points.Add(gearRange.Range.Value);
                    break;
                // Any other display digit type adds no points.
                default:
                    break;
            }

            // Digits are recomputed from the range value and the current display digits after the
            // points are replaced.
            gearRange.InitMultimeterDigits(ResolutionList, DataLengthRound.GetDigits(gearRange.Range.Value, (byte)SelectedDisplayBits + 3));
            gearRange.InitBindingPoints();
            gearRange.RefreshUI();

        }

        private void SetPointChanged(object obj)
        {
            // Called when a set point is edited, so the range's set points and its view are
            // refreshed.
            SelectedMultimeterGearRange.RefreshSetPoint();
            SelectedMultimeterGearRange.RefreshUI();
        }

        private void ManageManufacturers()
        {
            SystemDictionaryManagementViewModel viewModel = new SystemDictionaryManagementViewModel(DictionaryCategory.Manufacturer);
            // The manufacturer list is reloaded from the dialog's entries however the dialog
            // closes.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", viewModel, this.MyViewWindow);
            List<string> nameList = viewModel.SystemDics.Select(t => t.Value).ToList();
            UUTManufacturerNameList = nameList;
        }

        private void EnableEdit()
        {
            // Turns editing on; nothing in this class turns it off.
            IsEditEnable = true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private bool Save(StringBuilder stringBuilder)
        {
            // Validation failures add messages to stringBuilder; any exception returns false
            // without adding a message.
            try
            {
                //Check correction
                if (!ValidData(stringBuilder))
                    return false;

                // A new MultimeterModel is built each time from the current fields, and it shares
                // the Ports, GearProfiles and GearPositionInfo objects held here.
                MultimeterModel = new MultimeterModel();
                MultimeterModel.Name = Name;
                MultimeterModel.Manufacturer = Manufacturer;
                MultimeterModel.DeviceModel = DeviceModel;
                MultimeterModel.Category = SelectedCategory;
                MultimeterModel.DisplayBits = (byte)SelectedDisplayBits;
                MultimeterModel.Ports = Ports.ToList();
                MultimeterModel.GearProfiles = GearProfiles.ToList();
                MultimeterModel.GearPositionInfo = GearPositionInfo;
                MultimeterModel.Note = Note;
                // Only the benchtop type gets a communicable interface; that model is stored with
                // category Auto and with the selected communicable model.
                MultimeterModel.CommunicableInterfaceType = UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP ? ComunicationInterfaceType.Exist : ComunicationInterfaceType.None;
                if (MultimeterModel.CommunicableInterfaceType == ComunicationInterfaceType.Exist)
                {
                    MultimeterModel.Category = MultimeterCategory.Auto;
                    MultimeterModel.CommunicableModel = SelectedCommunicableModel;

                }


                #region Save to database if operator is edit
                // Create starts a new UUT with a new GUID as its ID.
                if (OperationType == ItemOperationType.Create)
                {
                    this.UUT = new DomainModel.UUT();
                    UUT.UUTClassID = UUTClassificationConstant.ELECTRICAL_INSTRUMENTS;
                    UUT.UUTTypeID = UUTTypeID;
                    UUT.UUTID = Cal2Guid.NewGuid();
                }
                // EditProfile keeps the model's own ID and creates a UUT only when none exists; in
                // every other mode the model ID is the UUT's ID.
                if (OperationType == ItemOperationType.EditProfile)
                {
                    MultimeterModel.ID = ID;
                    if (UUT == null) this.UUT = new DomainModel.UUT();
                }
                else
                    MultimeterModel.ID = UUT.UUTID;
                // The UUT is marked as a model without a parent model.
                UUT.IsDutModel = true;
                UUT.ModelID = null;
                UUT.Name = Name;
                UUT.ManufacturerName = Manufacturer;
                UUT.Model = DeviceModel;
                // The sub type comes from SelectedCategory, not from the Category forced to Auto
                // above.
                UUT.UUTSubTypeID = GetUUTSubTypeIDByCategory(SelectedCategory);
                UUT.DisplayBitsType = SelectedDisplayBits;
                UUT.ComunicationInterfaceType = UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP ? ComunicationInterfaceType.Exist : ComunicationInterfaceType.None;


                DigitalMultimeterCalibrationProfile calProfile = new DigitalMultimeterCalibrationProfile();
                calProfile.Model = MultimeterModel;
                // The serialized profile is stored as CalProfileData; the UUT constructor reads it
                // back with GetUUTCalibrationProfile.
                UUT.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(calProfile).GetBuffer();
                UUT.ModelSummary = Note;

                // Editing a profile stops here without writing to the database; the caller reads
                // the result from UUT and MultimeterModel.
                if (OperationType == ItemOperationType.EditProfile)
                {
                    //待校正项目编辑
                    return true;
                }
                else if (OperationType == ItemOperationType.Create)
                {
                    // Create stamps both dates and the operator, and passes true to UUTDAO.Save;
                    // Edit updates only UpdateDate and the operator and passes false.
                    UUT.CreateDate = DateTime.Now;
                    UUT.UpdateDate = DateTime.Now;
                    UUT.Operator = GlobalParam.Instance.LoginUserName;
                    return UUTDAO.Save(UUT, true);
                }
                else
                {
                    UUT.UpdateDate = DateTime.Now;
                    UUT.Operator = GlobalParam.Instance.LoginUserName;
                    return UUTDAO.Save(UUT, false);
                }
                #endregion
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks name, device model, gears, then ranges and ports, in that order; the first
        /// failure adds one localized line and returns false.
        /// </summary>
        private bool ValidData(StringBuilder stringBuilder)
        {
            if (string.IsNullOrEmpty(Name))
            {
                stringBuilder.AppendLine(string.Format("{0}", LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_NAMECANNOTBEEMPTY")));
                return false;
            }
            else if (string.IsNullOrEmpty(DeviceModel))
            {
                stringBuilder.AppendLine(string.Format("{0}", LanguageHelper.Instance.GetString("LANG_UUT_DMM_CHECK_MODEL")));
                return false;
            }
            else if (Gears == null || Gears.Count == 0)
            {
                stringBuilder.AppendLine(string.Format("{0}", LanguageHelper.Instance.GetString("LANG_UUT_DMM_CHECK_GEAR")));
                return false;
            }
            else if (GearProfiles.Any(t => t.Ranges == null || t.Ranges.Count == 0) || GearProfiles.Any(t => t.Ranges.Any(r => r.Points.Count == 0)))
            {
                stringBuilder.AppendLine(string.Format("{0}", LanguageHelper.Instance.GetString("LANG_UUT_DMM_CHECK_GEAR_RANGE")));
                return false;
            }
            else
            {
                foreach (MultimeterGearProfile p in GearProfiles)
                {
                    //档位配置，如果发现没有配置端口，就会抛出异常，所以添加检测
                    foreach (MultimeterGearRange r in p.Ranges)
                    {
                        // A PortId of 0 means the range has no port.
                        if (r.PortId == 0)
                        {
                            stringBuilder.AppendLine(string.Format("{0}", LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_PORTERROR")));
                            return false;
                        }
                    }

                }
            }
            return true;
        }

        private void OK()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The dialog closes with true only after a successful save; otherwise the collected
            // messages appear in an error box.
            if (Save(stringBuilder))
                RaiseCloseRequest(true);
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), stringBuilder.ToString());
            }
        }

        #region transform uut sub type ID

        /// <summary>
        /// 根据档位种类获取UUTSubTypeID
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        private int GetUUTSubTypeIDByCategory(MultimeterCategory category)
        {
            switch (category)
            {
                case MultimeterCategory.Auto:
                    return 70001010;
                case MultimeterCategory.Manual:
                    return 70001020;
                case MultimeterCategory.FullAuto:
                    return 70001030;
                default:
                    return 70001010;
            }
        }

        /// <summary>
        /// 根据档位类型将UUT模块转换为档位种类
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        private MultimeterCategory GetCategoryByUUTSubTypeID(int uutTypeID)
        {
            if (uutTypeID == 70001020) return MultimeterCategory.Manual;
            else if (uutTypeID == 70001030) return MultimeterCategory.FullAuto;
            return MultimeterCategory.Auto;
        }
        #endregion
    }
}
