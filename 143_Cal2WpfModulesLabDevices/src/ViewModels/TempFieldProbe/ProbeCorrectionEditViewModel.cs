/*
 * Backs an edit dialog for a probe's list of per-set-point correction rows and their temperature
 * unit, working directly on the correction value object passed in. The constructors wire five
 * commands and keep that object as CorrectionValue. Add, insert and delete change
 * CorrectionValueLists, call Refresh to pass the list to the sequencing service, and then move the
 * selection to a sensible row. OK and Cancel only raise a close request with true or false;
 * neither undoes edits already made to the list. With the second constructor the unit can be
 * picked from a list of units, and each pick writes its display text to both Unit and
 * CorrectionValue.Unit.
 */
using Cal2.Core.Services;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    /// <summary>
    /// 窗口的ViewModel
    /// </summary>
    public class ProbeCorrectionEditViewModel : ViewModel
    {
        #region [ 字段 ]

        /// <summary>
        /// 校正值集合
        /// </summary>
        private TempFieldProbeCorrectionValue _CorrectionValue;

        /// <summary>
        /// 选中的校正值集合
        /// </summary>
        private TempFieldProbeSetPointCorrection _SelectedSetPointCorrection;

        /// <summary>
        /// 温度单位
        /// </summary>
        private string _Unit;

        /// <summary>
        /// 选中的单位是否由列表提供
        /// </summary>
        private bool _IsShowUnitList = false;

        /// <summary>
        /// 温度单位
        /// </summary>
        private List<Unit> _TemperatureUnit = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);

        /// <summary>
        /// 选中的温度单位
        /// </summary>
        private Unit _SelectedUnit;

        #endregion [ 字段 ]

        #region [ 属性 ]

        /// <summary>
        /// 添加校正点命令
        /// </summary>
        public IDelegateCommand AddSetPointCommand { get; private set; }

        /// <summary>
        /// 插入校正点命令
        /// </summary>
        public IDelegateCommand InsertSetPointCommand { get; private set; }

        /// <summary>
        /// 删除校正点命令
        /// </summary>
        public IDelegateCommand DeleteSetPointCommand { get; private set; }

        /// <summary>
        /// 确认命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 校正值集合
        /// </summary>
        public TempFieldProbeCorrectionValue CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                SetPropertyValue(ref _CorrectionValue, value, "CorrectionValue");
            }
        }

        /// <summary>
        /// 选中的校正值集合
        /// </summary>
        public TempFieldProbeSetPointCorrection SelectedSetPointCorrection
        {
            get { return _SelectedSetPointCorrection; }
            set
            {
                SetPropertyValue(ref _SelectedSetPointCorrection, value, "SelectedSetPointCorrection");
            }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set
            {
                SetPropertyValue(ref _Unit, value, "Unit");
            }
        }
        
        /// <summary>
        /// 选中的单位是否由列表提供
        /// </summary>
        public bool IsShowUnitList
        {
            get { return _IsShowUnitList; }
            set
            {
                SetPropertyValue(ref _IsShowUnitList, value, "IsShowUnitList");
            }
        }

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set
            {
                SetPropertyValue(ref _TemperatureUnit, value, "TemperatureUnit");
            }
        }

        /// <summary>
        /// 选中的温度单位
        /// </summary>
        public Unit SelectedUnit
        {
            get { return _SelectedUnit; }
            set
            {
                SetPropertyValue(ref _SelectedUnit, value, "SelectedUnit");

                // A unit pick is only written back when list mode is on. It is written to this
                // view model and to the model's Unit, but rows already in the list are not changed
                // here; only rows added later by AddSetPoint pick up the new Unit text.
                if (IsShowUnitList)
                {
                    Unit = value.Display;
                    CorrectionValue.Unit = value.Display;
                }
            }
        }

        /// <summary>
        /// 是否可以删除行
        /// </summary>
        public bool IsCanDel
        {
            get
            {
                return SelectedSetPointCorrection != null;
            }
        }

        #endregion [ 属性 ]

        #region [ 构造 ]

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProbeCorrectionEditViewModel(TempFieldProbeCorrectionValue correctionValue)
        {
            AddSetPointCommand = new DelegateCommand(AddSetPoint);
            // Insert and delete share the same condition because both find the selected row with
            // IndexOf, and insert also copies it.
            InsertSetPointCommand = new DelegateCommand(InsertSetPoint, () => IsCanDel);
            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint, () => IsCanDel);
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);

            CorrectionValue = correctionValue;
            Unit = correctionValue.Unit;
            // Sequences the rows already present, so they are in order before the dialog is shown.
            Refresh();
        }

        /// <summary>
        /// 带单位列表显示标志的构造函数
        /// </summary>
        /// <param name="correctionValue">校正值集合</param>
        /// <param name="isShowUnitList">是否显示单位列表</param>
        public ProbeCorrectionEditViewModel(TempFieldProbeCorrectionValue correctionValue, bool isShowUnitList)
        {
            AddSetPointCommand = new DelegateCommand(AddSetPoint);
            InsertSetPointCommand = new DelegateCommand(InsertSetPoint, () => IsCanDel);
            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint, () => IsCanDel);
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);

            // Matches by display text, so a stored unit with no matching entry leaves SelectedUnit
            // null. The order of these steps matters: IsShowUnitList is still false and
            // CorrectionValue still null here, so the setter skips the write-back that would
            // otherwise dereference the null CorrectionValue.
            SelectedUnit = TemperatureUnit.FirstOrDefault(t => t.Display == correctionValue.Unit);
            IsShowUnitList = isShowUnitList;
            CorrectionValue = correctionValue;
            Unit = correctionValue.Unit;
            Refresh();
        }

        #endregion [ 构造 ]

        #region [ 方法 ]

        /// <summary>
        /// 确认命令的响应
        /// </summary>
        public void OK()
        {
            // Edits were already applied to the shared object, so confirming only reports true to
            // whoever closes the window.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消命令的响应
        /// </summary>
        public void Cancel()
        {
            // Reports false, but rows added, inserted or deleted during the session stay in
            // CorrectionValueLists.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 添加校正点响应
        /// </summary>
        public void AddSetPoint()
        {
            // New rows take the current Unit text.
            TempFieldProbeSetPointCorrection model = new TempFieldProbeSetPointCorrection(Unit);
            CorrectionValue.CorrectionValueLists.Add(model);
            // Sequencing runs before the selection is set, so the new last row, the one just
            // added, is selected after the list has been updated.
            Refresh();
            SelectedSetPointCorrection = CorrectionValue.CorrectionValueLists.LastOrDefault();
        }

        /// <summary>
        /// 插入校正点响应
        /// </summary>
        public void InsertSetPoint()
        {
            // The copy goes in at the selected row's index, pushing that row down one place. For
            // example, with rows A, B, C and B selected (index 1), the list becomes A, B', B, C
            // and the copy B' is selected.
            int setPointIndex = CorrectionValue.CorrectionValueLists.IndexOf(SelectedSetPointCorrection);
            TempFieldProbeSetPointCorrection randomSetPoint;
            randomSetPoint = SelectedSetPointCorrection.Copy();
            CorrectionValue.CorrectionValueLists.Insert(setPointIndex, randomSetPoint);
            Refresh();
            SelectedSetPointCorrection = CorrectionValue.CorrectionValueLists[setPointIndex];
        }

        /// <summary>
        /// 删除校正点命令
        /// </summary>
        public void DeleteSetPoint()
        {
            // The index is taken before removal so the selection can stay at the same position
            // afterwards.
            int oldsetPointIndex = CorrectionValue.CorrectionValueLists.IndexOf(SelectedSetPointCorrection);
            CorrectionValue.CorrectionValueLists.Remove(SelectedSetPointCorrection);
            
            if (CorrectionValue.CorrectionValueLists.Count == 0)
            {
                SelectedSetPointCorrection = null;
            }
            else
            {
                // Picks the row that now fills the deleted slot, or steps back when the deleted
                // row was last. For example, in A, B, C deleting B (index 1) leaves a count of 2,
                // and 1 < 2 selects C. Deleting C (index 2) fails 2 < 2, steps back to 1 and
                // selects B.
                while (true)
                {
                    if (oldsetPointIndex == 0)
                    {
                        SelectedSetPointCorrection = CorrectionValue.CorrectionValueLists[0];
                        break;
                    }
                    else if (oldsetPointIndex < CorrectionValue.CorrectionValueLists.Count)
                    {
                        SelectedSetPointCorrection = CorrectionValue.CorrectionValueLists[oldsetPointIndex];
                        break;
                    }

                    int previousIndex = oldsetPointIndex - 1;
                    oldsetPointIndex = previousIndex;
                    
                    // Stops the loop if stepping back goes below zero.
                    if (previousIndex < 0)
                    {
                        break;
                    }
                }
            }

            // Sequences the remaining rows after the selection has moved.
            Refresh();
        }

        /// <summary>
        /// 刷新校正值
        /// </summary>
        public void Refresh()
        {
            // Every constructor and list-changing method calls this, so the row sequence always
            // passes through SequencingService.SetCollectionSequence.
            SequencingService.SetCollectionSequence(CorrectionValue.CorrectionValueLists);
        }
        #endregion [ 方法 ]
    }
}
