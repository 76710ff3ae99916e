/*
 * Backs the dialog that creates or edits one temperature compensating cable record, and the dialog
 * writes that record to storage itself. The constructors decide whether the graduation type can be
 * chosen or is fixed. They fill the choices from the sub-types of
 * UUTTypeConstant.T_CHEAP_METAL_TC. CalculateCorrectionValue can fill CompensatingValue from a
 * calculation dialog. OK stamps the record, saves it through TemperatureCompensatingCableDAO and
 * closes only when the save succeeds.
 */
using System;
using System.Collections.Generic;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DataAccess.DataClass;
using System.ComponentModel.Composition;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class NewTemperatureCompensatingCableViewModel:ViewModel
    {
        #region Fields
        /// <summary>
        /// The cable being created or edited; the edit constructor receives it from the caller.
        /// </summary>
        private TemperatureCompensatingCable _CableInstance;
        private ObservableCollection<UUTType> _GraduationTypeList;
        private UUTType _SelectedGraduationType;
        /// <summary>
        /// True lets the user pick the graduation type; false locks it to the type passed in.
        /// </summary>
        private bool _IsEnableUUTType;

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        #endregion

        #region Commands
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CalculateCorrectionValueCommand { get; private set; }
        #endregion

        #region Properties
        public TemperatureCompensatingCable CableInstance
        {
            get 
            { 
                return _CableInstance;
            }
            set 
            { 
                SetPropertyValue(ref _CableInstance, value, "CableInstance");
            }
        }

        public ObservableCollection<UUTType> GraduationTypeList
        {
            get 
            { 
                return _GraduationTypeList;
            }
            set 
            { 
                SetPropertyValue(ref _GraduationTypeList, value, "GraduationTypeList");
            }
        }

        public UUTType SelectedGraduationType
        {
            get 
            { 
                return _SelectedGraduationType;
            }
            set 
            { 
                SetPropertyValue(ref _SelectedGraduationType, value, "SelectedGraduationType");
            }
        }

        public bool IsEnableUUTType
        {
            get 
            { 
                return _IsEnableUUTType;
            }
            set 
            { 
                SetPropertyValue(ref _IsEnableUUTType, value, "IsEnableUUTType");
            }
        }

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        /// <summary>
        /// 新建或编辑是否可以保存
        /// </summary>
        public bool CanSave
        {
            get
            {
                // Saving needs a non-empty Specification and a CompensatingValue other than NaN.
                if (CableInstance != null
                    && !string.IsNullOrEmpty(CableInstance.Specification)
                    && !double.IsNaN(CableInstance.CompensatingValue))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion
        /// <summary>
        /// Edit form: locks the graduation type to the cable's own SubType when it has one.
        /// </summary>
        public NewTemperatureCompensatingCableViewModel(TemperatureCompensatingCable cable)
            : this(cable, cable.SubType)
        {
        }

        /// <summary>
        /// New form: passing a sub-type fixes the type, passing null leaves it selectable.
        /// </summary>
        public NewTemperatureCompensatingCableViewModel(UUTType subUUTType)
            : this(null, subUUTType)
        { 
            
        }
        [Import]
        IUIVisualizer _uiVisualizer= null;
        private NewTemperatureCompensatingCableViewModel(TemperatureCompensatingCable cable,UUTType subUUTType)
        {
            OKCommand = new DelegateCommand(OK, () => CanSave);
            CalculateCorrectionValueCommand = new DelegateCommand(CalculateCorrectionValue);
            // The type choice stays open when either argument is null. For a new cable with a
            // given sub-type the choice is locked again, and the cable's SubType is looked up from
            // that sub-type's ClassID.
            IsEnableUUTType = (cable == null || subUUTType == null);
            CableInstance = cable;
            if (CableInstance == null)
            {
                CableInstance = new TemperatureCompensatingCable();
                if (subUUTType != null)
                {
                    IsEnableUUTType = false;
                    CableInstance.SubType = UUTTypeHelper.GetUUTTypeBySubUUTTypeID(subUUTType.ClassID);
                }
            }

            // A selectable list starts on its first entry; a locked one selects the entry whose
            // UUTTypeID matches the given sub-type.
            GraduationTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_CHEAP_METAL_TC).SubUUTTypeList;
            if (IsEnableUUTType)
                SelectedGraduationType = GraduationTypeList.FirstOrDefault();
            else
                SelectedGraduationType = GraduationTypeList.FirstOrDefault(t => t.UUTTypeID == subUUTType.UUTTypeID);
        }

        #region Command Action
        private void OK()
        {
            //赋值
            if (SelectedGraduationType == null)
                return;
            // Copies the chosen type into the record before saving; without a chosen type OK does
            // nothing.
            CableInstance.SubTypeID = SelectedGraduationType.UUTTypeID;

            //判断有无ID
            if (string.IsNullOrEmpty(CableInstance.ID))
                CableInstance.CreateDate = DateTime.Now;
            CableInstance.Operator = DomainModel.TestConfiguration.GlobalParam.Instance.LoginUserName;
            CableInstance.UpdateDate = DateTime.Now;
            // The dialog closes with a true result only when Save reports success; otherwise it
            // stays open.
            if (TemperatureCompensatingCableDAO.Save(CableInstance))
                RaiseCloseRequest(true);
        }

        /// <summary>
        /// 计算补偿线修正值
        /// </summary>
        private void CalculateCorrectionValue()
        {
            try
            {
                // The calculation dialog works from the selected graduation type and is owned by
                // this dialog's window; only an accepted result overwrites CompensatingValue,
                // which is what CanSave checks against NaN.
                var vm = new CalculateCompensationCableCorrectionValueViewModel(SelectedGraduationType);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Calculate_CompensationCable_CorrectionValue_View", vm, MyViewWindow);
                if (ret.HasValue && ret.Value)
                {
                    CableInstance.CompensatingValue = vm.CompensationCableCertInfo.CorrectionValue;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
