/*
 * Backs a dialog that edits a list of temperature tolerances passed in by the caller. The
 * constructor wires each command and guarantees a non-null collection, selecting its first entry
 * when there is one. New and Edit each open a tolerance dialog through the injected visualizer,
 * and they change the list only when that dialog returns true. Delete asks for confirmation first.
 * When a device of one of two thermometer types is supplied and the product's company setting
 * matches one value, a button can replace the whole list with preset defaults. OK saves nothing;
 * it only raises a close request with a true result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Temperatures;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class NewCustomTemperatureToleranceViewModel : ViewModel
    {
        #region 属性
        private ObservableCollection<TemperatureTolerance> _Tolerances;
        private TemperatureTolerance _SelectedTolerance;
        private UUT _DUT;
        private bool _IsShowCommonButton;
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }

        public IDelegateCommand CommonToleranceCommand { get; private set; }


        public ObservableCollection<TemperatureTolerance> Tolerances
        {
            get { return _Tolerances; }
            set
            {
                SetPropertyValue(ref _Tolerances, value, () => Tolerances);
            }
        }
        public TemperatureTolerance SelectedTolerance
        {
            get { return this._SelectedTolerance; }
            set
            {
                SetPropertyValue(ref _SelectedTolerance, value, "SelectedTolerance");
            }
        }

        public UUT DUT
        {
            get { return this._DUT; }
            set { SetPropertyValue(ref _DUT, value, "DUT"); }
        }

        public bool IsShowCommonButton
        {
            get { return this._IsShowCommonButton; }
            set
            {
                SetPropertyValue(ref _IsShowCommonButton, value, "IsShowCommonButton");
            }
        }

        #endregion
        /// <summary>
        /// MEF fills this field through [Import]. It stays null until the object is composed, so
        /// New and Edit rely on composition having happened before they run.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region 判断
        public bool CanEditTolerance
        {
            get
            {
                if (this.SelectedTolerance != null) return true;
                else return false;
            }
        }

        /// <summary>
        /// The constructor never leaves Tolerances null, so OK stays enabled unless the property is
        /// later set to null from outside.
        /// </summary>
        public bool CanSave
        {
            get { if (this.Tolerances != null)return true; else return false; }
        }
        #endregion
        #region 初始化
        public NewCustomTemperatureToleranceViewModel(ObservableCollection<TemperatureTolerance> tolerances)
        {
            // The can-execute lambdas tie Edit and Delete to there being a selection, and tie OK
            // to there being a list.
            OKCommand = new DelegateCommand((Action)OK, () => CanSave);
            NewCommand = new DelegateCommand((Action)New);
            EditCommand = new DelegateCommand((Action)Edit, () => CanEditTolerance);
            DeleteCommand = new DelegateCommand((Action)Delete, () => CanEditTolerance);
            DoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            CommonToleranceCommand = new DelegateCommand((Action)CommonTolerance);
            Tolerances = tolerances;
            // A null argument is replaced by an empty collection, so later Add and Remove calls
            // need no null checks. A non-empty list starts with its first item selected.
            if (this.Tolerances == null)
                this.Tolerances = new ObservableCollection<TemperatureTolerance>();
            else if (this.Tolerances.Count > 0)
                SelectedTolerance = this.Tolerances[0];

        }

        /// <summary>
        /// Runs the single-argument constructor first, then records the device and decides whether
        /// the preset-tolerance button is shown.
        /// </summary>
        public NewCustomTemperatureToleranceViewModel(ObservableCollection<TemperatureTolerance> tolerances, UUT uut)
            : this(tolerances)
        {
            if (uut != null)
            {
                this.DUT = uut;
                // The button is shown only for infrared and medical electronic thermometers, and
                // only when the product's company setting equals this one value. Otherwise
                // IsShowCommonButton keeps its default of false.
                if (ACalProductInfo.Company == CompanyName.Telveria)
                {
                    if (this.DUT.UUTTypeID == UUTTypeConstant.T_INFRARED_THERMOMETER || this.DUT.UUTTypeID == UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER)
                    {
                        this.IsShowCommonButton = true;
                    }
                }
            }
        }
        #endregion

        #region 方法
        private void New()
        {
            try
            {
                // Passing null makes the tolerance dialog start from an empty tolerance. A true
                // result appends that tolerance and then selects the first entry of the list.
                NewTempreratureUUTToleranceViewModel viewModel = new NewTempreratureUUTToleranceViewModel(null);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Tolerance_View", viewModel);
                if (result.HasValue && result.Value)
                {
                    this.Tolerances.Add(viewModel.ToleranceInstance);
                    this.SelectedTolerance = this.Tolerances[0];
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or from the list goes to the shared handler
                // instead of escaping the command.
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Edit()
        {
            try
            {
                TemperatureTolerance tolerance = CloneHelper.CloneSerialiableObject(this.SelectedTolerance) as TemperatureTolerance;//原来代码中直接SelectedTolerance指向，导致取消修改的容差点也被更新，bug3510
                NewTempreratureUUTToleranceViewModel viewModel = new NewTempreratureUUTToleranceViewModel(tolerance);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Tolerance_View", viewModel);
                if (result.HasValue && result.Value)
                {
                    // IndexOf looks up the original selected object, not the clone, so the edited
                    // copy replaces it at the same position and row order is kept. A cancelled
                    // dialog leaves the original untouched.
                    int index = Tolerances.IndexOf(SelectedTolerance);
                    Tolerances.RemoveAt(index);
                    Tolerances.Insert(index, viewModel.ToleranceInstance);
                    SelectedTolerance = viewModel.ToleranceInstance;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves the list unchanged.
                if(ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes) return;
                this.Tolerances.Remove(SelectedTolerance);
                // After a removal the first remaining item is selected. When the list becomes
                // empty, SelectedTolerance is not changed.
                if (this.Tolerances.Count > 0)
                    this.SelectedTolerance = this.Tolerances[0];
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Double-clicks that land on the grid's scroll viewer or on a column header are swallowed
        /// without editing. Any other double-click edits the current selection when there is one.
        /// Handled is set in both cases, so the event stops bubbling.
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (this.SelectedTolerance != null)
            {
                Edit();
                e.Handled = true;
            }
        }
        private void OK()
        {
            RaiseCloseRequest(true);
        }


        /// <summary>
        /// Replaces Tolerances with a new collection of preset defaults for the device type and
        /// discards the current entries. Because the instance changes, the collection the
        /// constructor received is no longer the one displayed. Without a device, or for any other
        /// type, nothing happens.
        /// </summary>
        private void CommonTolerance()
        {
            if (this.DUT != null)
            {
                switch (DUT.UUTTypeID)
                {
                    case UUTTypeConstant.T_INFRARED_THERMOMETER://红外
                        this.Tolerances = new ObservableCollection<TemperatureTolerance>(InfraredThermometerInfo.GetJJF1107DefaultTolerances());
                        break;
                    case UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER://药品
                        this.Tolerances = new ObservableCollection<TemperatureTolerance>(MedicalElectronicThermometerInfo.GetJJG1162DefaultTolerances());
                        break;
                    default://其他类型
                        break;
                }
            }
        }
        #endregion
    }
}
