/*
 * Edits the list of multiplexed teletransmission signals held on a UUT, with no more than five
 * entries allowed through New. The UUT constructor wraps the UUT's list in an
 * ObservableCollection, and the items in it are the same objects. New and Edit fill
 * EditTeletransmissionSignalInfo and open the edit panel. Add then commits the edit, and Delete
 * removes rows. After each change, Refresh recomputes every signal's unit label, numbered function
 * code and sequence, and updates EnableEdit and CanDelete. The lookup lists built in the default
 * constructor feed the editor's choices.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Selbera.Domain;
using Selbera.Domain.Electricity;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    [ExportViewModel("Mivanix_EditMultiplexedTeletransmissionSignalViewModel")]
    public class EditMultiplexedTeletransmissionSignalViewModel : ViewModel
    {
        #region 属性
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public string View { get { return "Cal2UI_EditMultiplexedTeletransmissionSignalView"; } }
        private ObservableCollection<TeletransmissionSignalInfo> _TeletransmissionSignalInfos;
        private TeletransmissionSignalInfo _SelectedTeletransmissionSignalInfo;
        private TeletransmissionSignalInfo _EditTeletransmissionSignalInfo;
        private List<TeletransmissionSignalType> _TeletransmissionSignalTypesList;
        private TeletransmissionSignalType _SelectedSignalType;
        private List<Cal2.Wpf.ModuleBase.UUTType> _RTDSubUUTTypesList;
        private List<RTDWireType> _RTDWireTypeList;
        private List<Unit> _OutputSignalUnitList;
        private bool _OpenEditSignalInfoView;
        private bool _EnableEdit;
        private string _OperatorContent;
        public ObservableCollection<TeletransmissionSignalInfo> TeletransmissionSignalInfos
        {
            get { return _TeletransmissionSignalInfos; }
            set { SetPropertyValue(ref _TeletransmissionSignalInfos, value, () => TeletransmissionSignalInfos); }
        }
        public TeletransmissionSignalInfo SelectedTeletransmissionSignalInfo
        {
            get { return _SelectedTeletransmissionSignalInfo; }
            set { SetPropertyValue(ref _SelectedTeletransmissionSignalInfo, value, () => SelectedTeletransmissionSignalInfo); }
        }
        public TeletransmissionSignalInfo EditTeletransmissionSignalInfo
        {
            get { return _EditTeletransmissionSignalInfo; }
            set { SetPropertyValue(ref _EditTeletransmissionSignalInfo, value, () => EditTeletransmissionSignalInfo); }
        }
        public List<TeletransmissionSignalType> TeletransmissionSignalTypesList
        {
            get { return _TeletransmissionSignalTypesList; }
            set { SetPropertyValue(ref _TeletransmissionSignalTypesList, value, () => TeletransmissionSignalTypesList); }
        }
        public TeletransmissionSignalType SelectedSignalType
        {
            get { return _SelectedSignalType; }
            set { SetPropertyValue(ref _SelectedSignalType, value, () => SelectedSignalType); }
        }
        public List<Cal2.Wpf.ModuleBase.UUTType> RTDSubUUTTypesList
        {
            get { return _RTDSubUUTTypesList; }
            set { SetPropertyValue(ref _RTDSubUUTTypesList, value, () => RTDSubUUTTypesList); }
        }
        public List<RTDWireType> RTDWireTypeList
        {
            get { return _RTDWireTypeList; }
            set { SetPropertyValue(ref _RTDWireTypeList, value, () => RTDWireTypeList); }
        }
        public List<Unit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }
        public bool OpenEditSignalInfoView
        {
            get { return _OpenEditSignalInfoView; }
            set { SetPropertyValue(ref _OpenEditSignalInfoView, value, () => OpenEditSignalInfoView); }
        }
        public bool EnableEdit
        {
            get { return _EnableEdit; }
            set { SetPropertyValue(ref _EnableEdit, value, () => EnableEdit); }
        }
        /// <summary>
        /// CanDelete is computed and has no backing field, so Refresh raises its change
        /// notification by hand.
        /// </summary>
        public bool CanDelete
        {
            get { return TeletransmissionSignalInfos != null && TeletransmissionSignalInfos.Count > 0; }
        }
        /// <summary>
        /// New is allowed while the collection is null or holds fewer than five signals. For
        /// example, a count of 4 gives true and a count of 5 gives false.
        /// </summary>
        public bool EnableNew
        {
            get { return TeletransmissionSignalInfos == null || TeletransmissionSignalInfos.Count < 5; }
        }
        public string OperatorContent
        {
            get { return _OperatorContent; }
            set { SetPropertyValue(ref _OperatorContent, value, () => OperatorContent); }
        }
        private Cal2.DomainModel.UUT _UUT;
        public Cal2.DomainModel.UUT UUT
        {
            get { return _UUT; }
            set
            {
                SetPropertyValue(ref _UUT, value, () => this.UUT);
            }
        }
        #endregion
        #region 构造
        public EditMultiplexedTeletransmissionSignalViewModel()
        {
            // EnableNew is the can-execute condition for NewCommand. The other commands have no
            // condition.
            NewCommand = new DelegateCommand(New, () => EnableNew);
            EditCommand = new DelegateCommand(Edit);
            AddCommand = new DelegateCommand(Add);
            DeleteCommand = new DelegateCommand<object>(Delete);
            CancelCommand = new DelegateCommand(Cancel);
            SelectionChangedCommand = new DelegateCommand<object>(SelectionChanged);
            TeletransmissionSignalTypesList = TeletransmissionSignalType.GetSinglelTypes();
            // The RTD sub-type choices are the sub types of the temperature UUT type returned for
            // 200200.
            RTDSubUUTTypesList = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList.ToList();
            // Only mA and V are offered as output units, and these are the two units that Refresh
            // maps to unit labels.
            OutputSignalUnitList = new List<Unit>() { CurrentUnit.mA, VoltageUnit.V };
            RTDWireTypeList = RTDWireType.GetRTDWireTypes();
        }
        public EditMultiplexedTeletransmissionSignalViewModel(Cal2.DomainModel.UUT uut)
            : this()
        {
            this.UUT = uut;

            var traSignal = uut.TeletransSignalInfo.MultiplexedSignalInfoList;
            // A null list on the UUT becomes an empty collection, so Add, Delete and Refresh
            // always have a collection to work on.
            if (traSignal == null)
                TeletransmissionSignalInfos = new ObservableCollection<TeletransmissionSignalInfo>();
            else
                TeletransmissionSignalInfos = new ObservableCollection<TeletransmissionSignalInfo>(traSignal);
            // Refresh runs once here so that unit labels and function codes are set before the
            // view first shows the list.
            Refresh();
        }

        #endregion
        #region 辅助方法
        private void New()
        {
            if (SelectedTeletransmissionSignalInfo != null)
            {
                // Starting from the selected signal, the clone is a new object with a fresh ID.
                // Add therefore appends it instead of replacing the original, and Delete, which
                // matches by ID, treats it as a separate row.
                EditTeletransmissionSignalInfo = SelectedTeletransmissionSignalInfo.Clone<TeletransmissionSignalInfo>();
                EditTeletransmissionSignalInfo.ID = Cal2Guid.NewGuid();
            }
            else
                EditTeletransmissionSignalInfo = new TeletransmissionSignalInfo();
            OperatorContent = LanguageHelper.Instance.GetString("LANG_BUTTON_NEW");
            OpenEditSignalInfoView = true;
        }
        private void Edit()
        {
            // Edit hands out the list's own object, so changes in the panel apply to it directly,
            // and Add later finds it with == and replaces it in place.
            EditTeletransmissionSignalInfo = SelectedTeletransmissionSignalInfo;
            OperatorContent = LanguageHelper.Instance.GetString("LANG_BUTTON_EDIT");
            OpenEditSignalInfoView = true;
        }
        private void Add()
        {
            // The edited object is matched with == against the current items: no match appends it,
            // and a match is overwritten at its index.
            var transmissionChannelInfo = TeletransmissionSignalInfos.Where(t => t == EditTeletransmissionSignalInfo).FirstOrDefault();
            if (transmissionChannelInfo == null)
                TeletransmissionSignalInfos.Add(EditTeletransmissionSignalInfo);
            else
            {
                var indexOf = TeletransmissionSignalInfos.IndexOf(transmissionChannelInfo);
                TeletransmissionSignalInfos[indexOf] = EditTeletransmissionSignalInfo;
            }
            // Both queries are bound to the current collection instance, so they still read the
            // old items after the property is reassigned on the next line.
            var nonRTDList = TeletransmissionSignalInfos.Where(t => t.SignalType != TeletransmissionSignalType.Thermometer);
            var RTDList = TeletransmissionSignalInfos.Where(t => t.SignalType == TeletransmissionSignalType.Thermometer);

            // The new collection puts non-thermometer signals first and thermometer signals after
            // them, and each keeps its order. For example, [A, Th1, B] becomes [A, B, Th1].
            TeletransmissionSignalInfos = new ObservableCollection<TeletransmissionSignalInfo>(nonRTDList);
            TeletransmissionSignalInfos.AddRange(RTDList);

            // Keeping the edited signal selected makes Refresh set EnableEdit to true afterwards.
            SelectedTeletransmissionSignalInfo = EditTeletransmissionSignalInfo;
            OpenEditSignalInfoView = false;
            Refresh();
        }
        private void Cancel()
        {
            OpenEditSignalInfoView = false;
        }
        /// <summary>
        /// 删除通道
        /// </summary>
        /// <param name="obj"></param>
        private void Delete(object obj)
        {
            DataGrid grid = obj as DataGrid;
            if (grid != null && grid.SelectedItems != null)
            {
                // When a DataGrid is passed, each pass removes the signal whose ID matches the
                // grid's first selected row. The loop ends once the grid reports no selected
                // items.
                do
                {
                    if (grid.SelectedItems.Count == 0)
                        break;
                    var transmissionChannelInfo = TeletransmissionSignalInfos.Where(t => t.ID == (grid.SelectedItems[0] as TeletransmissionSignalInfo).ID).FirstOrDefault();
                    if (transmissionChannelInfo != null)
                        TeletransmissionSignalInfos.Remove(transmissionChannelInfo);
                } while (grid.SelectedItems.Count > 0);
            }
            else
            {
                // Without a grid, only the current SelectedTeletransmissionSignalInfo is removed.
                TeletransmissionSignalInfos.Remove(SelectedTeletransmissionSignalInfo);
            }
            // Selection moves to the first remaining signal, or to null when the list is empty.
            SelectedTeletransmissionSignalInfo = TeletransmissionSignalInfos.FirstOrDefault();
            Refresh();
        }
        private void SelectionChanged(object obj)
        {
            // Editing is enabled only when exactly one row is selected in the grid. A different
            // argument, or zero or several rows, leaves it disabled.
            EnableEdit = false;
            DataGrid dataGrid = obj as DataGrid;
            if (dataGrid != null && dataGrid.SelectedItems.Count == 1)
            {
                EnableEdit = true;
            }
        }
        /// <summary>
        /// 刷新界面显示
        /// </summary>
        private void Refresh()
        {
            // Each item refreshes its own state first, before the unit labels and function codes
            // are set below.
            TeletransmissionSignalInfos.ForEach(t => t.Refresh());
            // Non-transmitter signals are grouped by SignalType. RTD signals are labelled Ω, and
            // the others take the unit of the UUT's temperature measure range.
            var groups = TeletransmissionSignalInfos.Where(t => t.SignalType != TeletransmissionSignalType.Transmitter).GroupBy(t => t.SignalType);
            var i = 0;
            foreach (var unitGroup in groups)
            {
                i = 0;
                foreach (var group in unitGroup)
                {
                    if (group.SignalType == TeletransmissionSignalType.RTD)
                        group.UnitBinding = "Ω";
                    else
                        group.UnitBinding = UUT.TemperatureMeasureRange.Unit.ToString();
                    i++;
                    // Only groups with more than one member get a 1-based counter appended. Two
                    // RTD signals with FunctionCode "R" become "R1" and "R2", while a lone signal
                    // keeps its code.
                    if (unitGroup.Count() > 1)
                        group.FunctionCode = string.Format("{0}{1}", group.FunctionCode, i);
                }
            }
            // Transmitters are grouped by output unit instead of by type. With two mA signals and
            // one V signal, the mA pair gets suffixes 1 and 2 and the V signal is left unchanged.
            var outputUnitGroups = TeletransmissionSignalInfos.Where(t => t.SignalType == TeletransmissionSignalType.Transmitter).GroupBy(t => t.OutputUnit);
            foreach (var outputUnitGroup in outputUnitGroups)
            {
                i = 0;
                foreach (var group in outputUnitGroup)
                {
                    if (group.OutputUnit == CurrentUnit.mA)
                        group.UnitBinding = "mA";
                    else if (group.OutputUnit == VoltageUnit.V)
                        group.UnitBinding = "V";
                    i++;
                    if (outputUnitGroup.Count() > 1)
                        group.FunctionCode = string.Format("{0}{1}", group.FunctionCode, i);
                }
            }

            // SequencingService assigns the sequence, and its returned collection replaces the
            // property, which raises the change notification for the list.
            TeletransmissionSignalInfos = SequencingService.SetCollectionSequence<TeletransmissionSignalInfo>(TeletransmissionSignalInfos);
            EnableEdit = SelectedTeletransmissionSignalInfo != null;
            // The CanDelete notification is raised here because the property is derived from the
            // collection count.
            RaisePropertyChanged(() => CanDelete);
        }
        #endregion
    }
}
