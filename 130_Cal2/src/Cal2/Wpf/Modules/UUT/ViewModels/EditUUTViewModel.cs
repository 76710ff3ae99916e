/*
 * View model for the dialog that creates, edits, copies or batch-creates a UUT, exported through
 * MEF as a non-shared part. Every constructor leads into InitialViewModel. That method resolves
 * the classification and type, loads lookup lists and calls UUTTypeSelectionChanged, which may
 * replace the UUT with the most recently updated one of the same type, builds the type-specific
 * feature view model, restores the customer and deserializes the calibration profile through
 * InitProfile. Save validates with IsValidData and CheckUnique, derives the signal strings,
 * serializes UUTProfile into CalProfileData, writes to the database and updates serial numbers.
 * The batch paths call Save(false) once per number on the same UUT object and clone it after each
 * pass, so that one instance is mutable state shared by the whole flow. IsInitialized is raised
 * during construction and around profile loading so that EditCalProfileMethod skips form
 * validation while the form is still being filled.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Text;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.SpreadSheet;
using Cal2.DomainModel.Common;
using System.Linq;
using System.Windows.Input;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.BaseData;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Environment = System.Environment;
    /// <summary>
    /// 编辑UUT页面逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EditUUTViewModel")]    
    public class EditUUTViewModel : ViewModel
    {
        #region 成员变量

        /// <summary>
        /// Callback that Save invokes with the saved UUT when IsContinueAddUUT is set. It stays
        /// null when a constructor without a handler argument was used, and Save checks for null
        /// before calling it.
        /// </summary>
        public RefreshUUTHandler _Handler;
        /// <summary>
        /// Filled by MEF through [Import] after the constructor has run, so constructors must not
        /// use it. Every dialog opened by this class goes through it: customer, customer manager,
        /// dictionary, batch setting, templates and DUT field settings.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        //批量生成的Uut集合
        List<Cal2.DomainModel.UUT> _BatchUUTList = new List<DomainModel.UUT>();
        /// <summary>
        /// Exposes the clones built by BatchSave or BatchAdd. BatchSave writes and clears the list
        /// each time it reaches 100 entries, so after a batch save it holds only the last partial
        /// chunk. BatchAdd keeps every clone in it for the caller.
        /// </summary>
        public List<Cal2.DomainModel.UUT> BatchUUTList
        {
            get { return _BatchUUTList; }
        }

        /// <summary>
        /// Optional configuration, set only by the four-argument constructor and null otherwise. It
        /// is passed to FeatureDataViewModelBase.Create each time the feature view model is
        /// rebuilt, both on type changes and after a template is picked.
        /// </summary>
        Cal2.DomainModel.TestConfiguration.UUTConfiguration uutConfiguration;

        //被检仪表字段设置
        DUTFiledsSettingViewModel DUTFSetting = null;

        //批量设置
        BatchSettingViewModel batchSettingVM = null;

        #endregion

        #region 构造函数


        /// <summary>
        /// 新建UUT构造函数
        /// </summary>
        public EditUUTViewModel()
        {
            // The first available type is preset so that InitialViewModel can look up a matching
            // classification through this type's ClassID when the new UUT has no IDs yet.
            var uut = new DomainModel.UUT();
            uut.CurrentUUTType = UUTTypeHelper.GetFirstUUTType();
            Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT");
            InitialViewModel(uut);

        }

        /// <summary>
        /// 编辑UUT构造函数
        /// </summary>
        /// <param name="uut"></param>
        public EditUUTViewModel(DomainModel.UUT uut)
        {
            // Editing an existing UUT through this overload hides the batch button. The other
            // constructors leave the button at its default of true.
            IsShowEditBatchButton = false;
            InitialViewModel(uut);
        }

        /// <summary>
        /// 编辑UUT构造函数（带回调参数）
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="handler"></param>
        public EditUUTViewModel(DomainModel.UUT uut, RefreshUUTHandler handler)
        {
            // The handler is stored before InitialViewModel runs, but only Save reads it, and only
            // in continue-add mode.
            _Handler = handler;
            InitialViewModel(uut);
        }


        /// <summary>
        /// 编辑UUT构造函数(带回调参数和配置参数）
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="handler"></param>
        public EditUUTViewModel(DomainModel.UUT uut, RefreshUUTHandler handler, Cal2.DomainModel.TestConfiguration.UUTConfiguration configutation,bool isRecognizeDutInfo=false)
        {
            // Both values are assigned before InitialViewModel because UUTTypeSelectionChanged
            // reads them: the configuration feeds the feature view model, and IsRecognizedDutInfo
            // stops the UUT from being replaced by history and keeps recognized customer text.
            uutConfiguration = configutation;
            _Handler = handler;
            _IsRecognizedDutInfo = isRecognizeDutInfo;
            InitialViewModel(uut);
        }

        /// <summary>
        /// 复制UUT
        /// </summary>
        /// <param name="uut"></param>
        public EditUUTViewModel(DomainModel.UUT uut, bool isCopy)
        {
            // IsCopy must be set before InitialViewModel. While the constructor is loading, it
            // stops UUTTypeSelectionChanged from swapping in the last updated UUT, and later it
            // selects the copy log key in Save. UUTID is cleared on the object that was passed in,
            // so the caller's instance changes as well.
            IsCopy = isCopy;
            uut.UUTID = "";
            InitialViewModel(uut);
        }

        #endregion

        #region 处理控制逻辑
        /// <summary>
        /// 窗口初始化处理逻辑
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void InitialViewModel(DomainModel.UUT uut)
        {
            // IsInitialized stays true until the end of this method, so any profile rebuild
            // triggered during loading skips the data validation in EditCalProfileMethod.
            IsInitialized = true;
            this.UUT = uut;

            // The type can be changed only for a new UUT. The branch below reopens it when the
            // classification ID or the type ID is missing.
            IsEnableEditUUTType = this.UUT.IsNew;
            IsBatchMode = false;
            UUTTypeSelectionChangedCommand = new DelegateCommand(OnUUTTypeSelectionChanged);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            UUTClassificationSelectionChangedCommand = new DelegateCommand(UUTClassificationSelectionChanged);
            NewOrEditCustomerCommand = new DelegateCommand(NewOrEditCustomer);
            ManageCustomerCommand = new DelegateCommand(ManageCustomer);
            AddCommand = new DelegateCommand(Add, () => IsCanSave);
            SaveCommand = new DelegateCommand(Save, () => IsCanSave);
            EditCalProfileCommand = new DelegateCommand(EditCalProfile);
            OpenEditBatchCommand = new DelegateCommand(OpenEditBatch);
            EditDutModelCommand = new DelegateCommand(EditDutModel);
            ManageDutModelCommand = new DelegateCommand(ManageDutModel);
            OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);

            // The classification selector is shown only when at least two classifications are
            // loaded.
            UUTClassificationList = new List<UUTClassification>(UUTTypeHelper.LoadUUTClassifications());
            IsShowUUTClassification = UUTClassificationList.Count > 1;
            // Branch for UUTs without a classification ID or type ID. The classification is
            // matched by comparing ClassID strings with the current type's ClassID and falls back
            // to the first entry. The type ID is then restored, or set to the first type of that
            // classification.
            if (!this.UUT.UUTClassID.HasValue || !this.UUT.UUTTypeID.HasValue)
            {
                IsEnableEditUUTType = true;
                // The original type ID is kept aside and written back after the classification is
                // rebound. A value of 0 means there was none, and then the classification's first
                // type is used instead.
                int uuttypeid = 0;
                if (this.UUT.UUTTypeID.HasValue) uuttypeid = this.UUT.UUTTypeID.Value;
                string classid = this.UUT.CurrentUUTType.ClassID.ToString();
                if (string.IsNullOrEmpty(classid)) this.UUT.UUTTypeID.ToString().Substring(0, 3);
                // The loop has no break, so if several classifications share the same ClassID
                // string, the last match wins.
                foreach (UUTClassification c in UUTClassificationList)
                {
                    if (c.ClassID.ToString() == classid)
                    {
                        this.UUT.CurrentUUTClassification = c;
                    }
                }
                if (this.UUT.CurrentUUTClassification == null) this.UUT.CurrentUUTClassification = UUTClassificationList[0];
                // Rebinds UUTTypeList to the chosen classification before the type ID is assigned
                // below.
                UUTClassificationSelectionChanged();
                if (uuttypeid != 0)
                {
                    this.UUT.UUTTypeID = uuttypeid;
                }
                else
                {
                    // If the classification has no types, UUTTypeID stays unset.
                    if (this.UUT.CurrentUUTClassification.UUTTypeList != null && this.UUT.CurrentUUTClassification.UUTTypeList.Count > 0)
                        this.UUT.UUTTypeID = this.UUT.CurrentUUTClassification.UUTTypeList[0].UUTTypeID;
                }
            }
            else
            {
                // When both IDs are present, the UUT's classification and type are replaced by the
                // matching instances from the freshly loaded lists, so the UUT points at the same
                // objects those lists hold.
                for (int i = 0; i < UUTClassificationList.Count; i++)
                {
                    if (UUTClassificationList[i].ClassID == uut.CurrentUUTClassification.ClassID)
                    {
                        this.UUT.CurrentUUTClassification = UUTClassificationList[i];
                        UUTClassificationSelectionChanged();
                        break;
                    }
                }
                // Searches the type list of whichever classification is now current. If nothing
                // matches, CurrentUUTType stays as it came in.
                for (int i = 0; i < this.UUT.CurrentUUTClassification.UUTTypeList.Count; i++)
                {
                    if (this.UUT.CurrentUUTClassification.UUTTypeList[i].UUTTypeID == uut.CurrentUUTType.UUTTypeID)
                        this.UUT.CurrentUUTType = this.UUT.CurrentUUTClassification.UUTTypeList[i];
                }
            }

            // The category and interval lists are filled before UUTTypeSelectionChanged(true),
            // which reads UUTCategoryList to pick the UUT's category.
            CalIntervalTypeList = CalibrationIntervalDateType.GetData();
            UUTCategoryList = UUTCategoryDAO.GetData();
            UUTTypeSelectionChanged(true);

            // Created once per view model and reused each time OpenDUTFiledSetting runs.
            DUTFSetting = new DUTFiledsSettingViewModel();
            IsInitialized = false;
        }

        /// <summary>
        /// 查询UUT绑定的校准信息
        /// </summary>
        /// <param name="calProfileData">校准信息数据</param>
        public bool InitProfile(bool isNewDUT, UUTType uutType, byte[] calProfileData)
        {
            // UUTProfile is cleared first, so a missing, empty or unreadable blob leaves the view
            // model without a profile. Every path returns true.
            UUTProfile = null;
            if (calProfileData != null && calProfileData.Length > 0)
            {
                // Data that deserializes to the plain base type, or to anything that is not a
                // CalibrationProfileBase, is discarded. Only derived profile types are kept.
                var deProfile = ((Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), calProfileData)) as CalibrationProfileBase);
                if (deProfile != null && deProfile.GetType() != typeof(CalibrationProfileBase))
                {
                    // The profile's UUTConfiguration is refreshed from current data: the JJG entry
                    // when the UUT uses VerificationLevel tolerance, and the ISO17025 entry
                    // otherwise. FirstOrDefault leaves it null when no entry of that standard
                    // exists.
                    if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    {
                        deProfile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(uutType, isNewDUT).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
                    }
                    else
                    {
                        deProfile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(uutType, isNewDUT).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
                    }
                    UUTProfile = deProfile;
                }

                // For a new UUT the profile is regenerated without a window. Both callers set
                // IsInitialized to true around InitProfile, so this rebuild skips form validation.
                if (UUTProfile != null && isNewDUT) EditCalProfileMethod(false);
            }
            return true;
        }

        /// <summary>
        /// 编辑校准信息
        /// </summary>
        private void EditCalProfile()
        {
            try
            {
                // isAutoSetPoints is a hand-off flag. EditCalProfileMethod reads it when it builds
                // UUTCalProfileHelper and resets it in its finally block, so it has to be set
                // right before the call.
                isAutoSetPoints = UUTFeatureData.IsNeedUpdateCalibrationProfile();
                EditCalProfileMethod();           
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Set just before EditCalProfileMethod by EditCalProfile and by Save, read there, and
        /// reset to false on every exit.
        /// </summary>
        bool isAutoSetPoints = false;
        /// <summary>
        /// 编辑校准信息方法
        /// </summary>
        /// <param name="isShowProfileWindow"></param>
        /// <returns></returns>
        private bool EditCalProfileMethod(bool isShowProfileWindow = true)
        {
            // Returns true only when a profile was produced. Validation, which is skipped while
            // IsInitialized is set, and the range prerequisites below must pass first, and when
            // the window is shown the user must confirm it.
            try
            {
                StringBuilder errorMsg = new StringBuilder();
                // Validation that fails without writing any message does not stop the method. Only
                // a non-empty message aborts it.
                if (!IsInitialized && !IsValidData(errorMsg))
                {
                    if (errorMsg.Length > 0)
                    {
                        ACalMessageBox.ShowError(errorMsg.ToString());
                        return false;
                    }
                }

                //可以进行编辑之前的判断
                if (this.UUT.CurrentUUTClassification.ClassID == 100)
                {
                    if (this.UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
                    {
                        if (!this.UUT.InputSignalLRV.HasValue || !this.UUT.InputSignalURV.HasValue)
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                            return false;
                        }
                    }
                    else if (this.UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)//减压阀
                    {
                        // Pressure regulator: the second input range and its unit are required
                        // unless IsIgnoreLowPressureGauge is true. A null value counts as not
                        // ignored.
                        if ((this.UUT.IsIgnoreLowPressureGauge == null || this.UUT.IsIgnoreLowPressureGauge == false) &&
                            (!this.UUT.InputSignalLRV2.HasValue || !this.UUT.InputSignalURV2.HasValue ||
                            this.UUT.InputSignalUnitObject2 == null))
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                            return false;
                        }
                    }
                    else if (this.UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)//压力扫描阀
                    {
                        // Pressure scanner: without extend info there is no check. Multi-group
                        // mode needs at least one channel group, and every group must carry both
                        // range values and a unit. Single-group mode checks the UUT's own range
                        // and unit.
                        if (this.UUT.PressureScannerExtendInfo != null)
                        {
                            if (this.UUT.PressureScannerExtendInfo.IsMultiGroup)
                            {
                                if (this.UUT.PressureScannerExtendInfo.ChannelGroups == null ||
                                    this.UUT.PressureScannerExtendInfo.ChannelGroups.Count == 0 ||
                                    this.UUT.PressureScannerExtendInfo.ChannelGroups.Any(group => (!group.InputSignalLRV.HasValue || !group.InputSignalURV.HasValue||
                                    (group.InputSignalUnitObject == null))))
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                                    return false;
                                }
                            }
                            else
                            {
                                if (!this.UUT.InputSignalLRV.HasValue || !this.UUT.InputSignalURV.HasValue||
                                    (this.UUT.InputSignalUnitObject == null)
                                    )
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // All remaining types of this classification need both input range values
                        // and an input unit.
                        if (this.UUT.CurrentUUTClassification.ClassID == 100
                            && (!this.UUT.InputSignalLRV.HasValue || !this.UUT.InputSignalURV.HasValue||
                            (this.UUT.InputSignalUnitObject == null)
                            ))
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                            return false;
                        }
                    }
                }
                else if (UUTClassificationConstant.IsProcessInstrument(this.UUT.CurrentUUTClassification.ClassID))
                {
                    // Process instruments need both input range values, except the loop signal
                    // isolator type, which is exempt. Unlike the branches above, the unit is not
                    // checked here.
                    if ((!this.UUT.InputSignalLRV.HasValue || !this.UUT.InputSignalURV.HasValue) &&
                        this.UUT.CurrentUUTType.UUTTypeID != UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR)//过程仪表&温度巡检仪在没有设置量程的情况下，使用默认量程0～100°C
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                        return false;
                    }
                }

                // The helper receives the current profile and the isAutoSetPoints flag. Without a
                // window its result is taken without user confirmation. With a window it is taken
                // only when IsOK is true, and the point units are then realigned by
                // UpdateItemPointsUnit.
                UUTCalProfileHelper helper = new UUTCalProfileHelper(this.UUT, UUTProfile, isShowProfileWindow, isAutoSetPoints, true, MyViewWindow, "");
                // This reads as (isShowProfileWindow && helper.IsOK) || !isShowProfileWindow. A
                // cancelled window falls through to return false and keeps the previous
                // UUTProfile.
                if (isShowProfileWindow && helper.IsOK || !isShowProfileWindow)
                {
                    UUTProfile = helper.Profile;
                    UpdateItemPointsUnit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // Runs on every exit, including the early returns, so a true value cannot carry
                // over into the next profile edit.
                isAutoSetPoints = false;
            }
            return false;
        }

        /// <summary>
        /// 查询后选择上次单位
        /// </summary>
        public void UpdateItemPointsUnit()
        {
            // Only temperature DUT profiles are touched. Every point of every non-empty test item
            // gets the unit string of the profile's TemperatureMeasureRange. Only the Unit label
            // changes; point values are not converted.
            if (UUTProfile == null) return;
            if (UUTProfile is TemperatureDUTCalibrationProfile)
            {
                string oldUnit = (UUTProfile as TemperatureDUTCalibrationProfile).TemperatureMeasureRange.Unit.ToString();
                foreach (var item in (UUTProfile as TemperatureDUTCalibrationProfile).TestItems)
                { 
                    if (item != null && item.Points != null && item.Points.Count() > 0)
                    {
                        item.Points.ToList().ForEach(t => t.Unit = oldUnit);
                    }
                }
            }
        }

        /// <summary>
        /// 新建或编辑客户
        /// </summary>
        private void NewOrEditCustomer()
        {
            try
            {
                bool? result = false;
                // The dialog target is picked by name. It is an existing customer whose Name
                // equals the typed CustomerText, otherwise a clone of UUT.Customer if that
                // customer's name still matches, otherwise a new customer carrying just the typed
                // name.
                var customer = CustomerList.Where(t => t.Name == UUT.CustomerText).FirstOrDefault();
                if (customer==null)
                {
                    if (UUT.Customer != null && UUT.Customer.Name == UUT.CustomerText)
                    {
                        customer = UUT.Customer.Clone<Customer>();
                    }
                    else
                    {
                        customer = new Customer()
                        {
                            Name = UUT.CustomerText,
                        };
                    }
                }

                // The dialog edits a clone or a new object, so UUT.Customer is not touched unless
                // the user confirms.
                NewCustomerViewModel editCustomerModel = new NewCustomerViewModel(customer);
                result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", editCustomerModel, MyViewWindow);
                // On confirmation the customer list is reloaded and the selection is matched by
                // NewCustomerID. The UUT's text, object and ID are all taken from the dialog's
                // customer so that the three agree.
                if (result.HasValue && result.Value)
                {
                    CustomerList = CustomerDAO.GetData().ToList();
                    CustomerSelectedItem = CustomerList.Where(t => t.NewCustomerID == editCustomerModel.Customer.NewCustomerID).FirstOrDefault();
                    UUT.CustomerText = editCustomerModel.Customer.Name;
                    UUT.Customer = editCustomerModel.Customer;
                    UUT.NewCustomerID = editCustomerModel.Customer.NewCustomerID;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 管理客户
        /// </summary>
        private void ManageCustomer()
        {
            try
            {
                Cal2.Wpf.Modules.TestProgramBase.ViewModels.CustomerManageViewModel editCustomerModel = new Cal2.Wpf.Modules.TestProgramBase.ViewModels.CustomerManageViewModel();

                // The manager dialog's result is ignored. The list is reloaded and the selection
                // is rebuilt after every close.
                _uiVisualizer.ShowDialog("CAL2UI_BASEDATA_CUSTOMER_MANAGE_VIEW", editCustomerModel, MyViewWindow);

                CustomerList = CustomerDAO.GetData().ToList();
                CustomerSelectedItem = null;
                // The selection is rebuilt in priority order: the stored NewCustomerID first, then
                // the typed CustomerText, then the name of the attached Customer object.
                // UUTTypeSelectionChanged and ManageDutModel repeat the same order.
                if (!string.IsNullOrEmpty(UUT.NewCustomerID))
                {
                    CustomerSelectedItem = CustomerList.Where(t => t.NewCustomerID == UUT.NewCustomerID).FirstOrDefault();
                }
                else if (!string.IsNullOrEmpty(UUT.CustomerText))
                {
                    CustomerSelectedItem = CustomerList.Where(t => t.Name == UUT.CustomerText).FirstOrDefault();
                }
                else if (UUT.Customer != null)
                {
                    CustomerSelectedItem = CustomerList.Where(t => t.Name == UUT.Customer.Name).FirstOrDefault();
                }

                // Only a new UUT takes the reloaded customer object. An existing UUT keeps its own
                // Customer reference but still gets the display text below.
                if (UUT.IsNew)
                {
                    if (CustomerSelectedItem != null)
                    {
                        UUT.Customer = CustomerSelectedItem;
                    }
                }

                if (CustomerSelectedItem != null)
                {
                    UUT.CustomerText = CustomerSelectedItem.Name;
                }
                else if (UUT.Customer != null)
                {
                    UUT.CustomerText = UUT.Customer.Name;
                }
                else
                {
                    // When DUT info was recognized, the text filled in by recognition is kept even
                    // though it matches no customer.
                    if (!IsRecognizedDutInfo)
                    {
                        UUT.CustomerText = "";
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 保存客户
        /// </summary>
        private void SaveCustomer()
        {
            // Called from Save just before the database write. It resolves CustomerText to a
            // customer: an existing customer with that name is linked, an unknown name is created
            // without any dialog, and empty text detaches the customer.
            if (!string.IsNullOrEmpty(UUT.CustomerText))
            {
                var customer = CustomerDAO.GetDataByCustomerName(UUT.CustomerText);
                if (customer == null)
                {
                    Customer customerNew = null;
                    if (UUT.Customer != null && UUT.Customer.Name == UUT.CustomerText)
                    {
                        customerNew = UUT.Customer.Clone<Customer>();
                    }
                    else
                    {
                        customerNew = new Customer()
                        {
                            Name = UUT.CustomerText,
                        };
                    }
                    NewCustomerViewModel editCustomerModel = new NewCustomerViewModel(customerNew);
                    // Executes the view model's OK command without showing its view. The ID read
                    // afterwards comes from customerNew as that command left it.
                    editCustomerModel.OKCommand.Execute(null);
                    UUT.CustomerText = customerNew.Name;
                    UUT.Customer = customerNew;
                    UUT.NewCustomerID = customerNew.NewCustomerID;
                }
                else
                {
                    UUT.NewCustomerID = customer.NewCustomerID;
                    UUT.Customer = customer;
                    UUT.CustomerText = customer.Name;
                }
            }
            else
            {
                // NewCustomerID becomes an empty string here, while IsValidData sets it to null
                // when nothing is selected. Because this runs after validation, this value is the
                // one that gets saved.
                UUT.NewCustomerID = "";
                UUT.Customer = null;
            }
        }

        /// <summary>
        /// 保存相关字典
        /// </summary>
        private void SaveDictionary()
        {
            // For each free-text field, a trimmed value that is not yet in its suggestion list is
            // stored as a SystemDictionary entry and added to the list, so repeated values in one
            // session are stored once. Name and Model entries are tied to the UUT type; the other
            // five categories are stored without a type. Matching is exact and case-sensitive, so
            // "ABC" and "abc" are stored separately, and a null field is stopped by the
            // IsNullOrEmpty check.
            if (!UUTNameList.Contains(UUT.Name?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.Name?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.UUTName.TypeName,
                        UUTTypeID = UUT.UUTTypeID,
                        Value = UUT.Name.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTNameList.Add(UUT.Name.Trim());
                }
            }
            if (!UUTModelList.Contains(UUT.Model?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.Model?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.Specification.TypeName,
                        UUTTypeID = UUT.UUTTypeID,
                        Value = UUT.Model.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTModelList.Add(UUT.Model.Trim());
                }
            }
            if (!UUTManufacturerNameList.Contains(UUT.ManufacturerName?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.ManufacturerName?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.Manufacturer.TypeName,
                        Value = UUT.ManufacturerName.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTManufacturerNameList.Add(UUT.ManufacturerName.Trim());
                }
            }
            if (!UUTInstallLocationList.Contains(UUT.InstallLocation?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.InstallLocation?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.InstallLocation.TypeName,
                        Value = UUT.InstallLocation.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTInstallLocationList.Add(UUT.InstallLocation.Trim());
                }
            }
            if (!UUTInstallModeList.Contains(UUT.InstallMode?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.InstallMode?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.InstallMode.TypeName,
                        Value = UUT.InstallMode.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTInstallModeList.Add(UUT.InstallMode.Trim());
                }
            }
            if (!UUTConnectionTypeList.Contains(UUT.ConnectionType?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.ConnectionType?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.ConnectionType.TypeName,
                        Value = UUT.ConnectionType.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTConnectionTypeList.Add(UUT.ConnectionType.Trim());
                }
            }
            if (!UUTOtherInformationList.Contains(UUT.OtherInformation?.Trim()))
            {
                if (!string.IsNullOrEmpty(UUT.OtherInformation?.Trim()))
                {
                    var dic = new SystemDictionary()
                    {
                        Category = DictionaryCategory.OtherInformation.TypeName,
                        Value = UUT.OtherInformation.Trim(),
                    };
                    SystemDictionaryDAO.Save(dic);
                    UUTOtherInformationList.Add(UUT.OtherInformation.Trim());
                }
            }
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        protected virtual void GetSerialNumber()
        {
            ObservableCollection<SerialNumber> serialNumberList = null;
            try
            {
                // The six field IDs are requested in a fixed order, and the result is read by
                // position: 0 factory number, 1 sample, 2 consignation, 3 reserve one, 4 reserve
                // two, 5 DUT number. UpdateSerialNumber relies on the same order, so any change
                // has to be made in both methods.
                ObservableCollection<int> fieldIDs = new ObservableCollection<int>() { 
                    100,
                    200,
                    300,
                    700,
                    800,
                    1300,    
                };
                DutSerialNumberQueryArgs args = new DutSerialNumberQueryArgs()
                {
                    SerialFieldIDs = fieldIDs,
                    Handlers = new SerialNumberHandlers() { TextFunctionDataSource = UUT },
                    Dut = UUT,
                    IsUpdate = false,
                };
                serialNumberList = SerialNumberDAO.GetSerialNumber(args);
                // A null result or one with fewer entries than requested leaves every serial
                // number property unchanged.
                if (serialNumberList == null || serialNumberList.Count < fieldIDs.Count) return;

                // A scan-edited UUT keeps its factory-number rule unless FactoryNo is still empty.
                // The other five rules are always replaced.
                if (!UUT.IsScanEdit || string.IsNullOrEmpty(UUT.FactoryNo)) UUT.FactoryNoSerialNumber = serialNumberList[0];
                UUT.SampleNoSerialNumber = serialNumberList[1];
                UUT.ConsignationNoSerialNumber = serialNumberList[2];
                UUT.ReserveNoOneSerialNumber = serialNumberList[3];
                UUT.ReserveNoTwoSerialNumber = serialNumberList[4];
                UUT.DUTNoSerialNumber = serialNumberList[5];
                // IsDUTNoChecked follows whether a DUT number rule was returned.
                UUT.IsDUTNoChecked = UUT.DUTNoSerialNumber != null;
            }
            catch (Exception ex)
            {
                // Failures are passed to HandleException with false as the second argument, and
                // callers continue afterwards.
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Called after a real database write. It queries the same six rules again. For each field
        /// that still equals the string its rule produced earlier, it takes the fresh rule, writes
        /// that rule's current string into the field and queues the rule; SerialNumberDAO.Update
        /// then receives only the queued rules. A field the user typed over no longer matches and
        /// is left out.
        /// </summary>
        protected virtual void UpdateSerialNumber()
        {
            ObservableCollection<int> fieldIDs = new ObservableCollection<int>() { 
                    100,
                    200,
                    300,
                    700,
                    800,
                    1300,    
                };

            DutSerialNumberQueryArgs args = new DutSerialNumberQueryArgs()
            {
                SerialFieldIDs = fieldIDs,
                Handlers = new SerialNumberHandlers() { TextFunctionDataSource = UUT },
                Dut = UUT,
                IsUpdate = false,
            };

            ObservableCollection<SerialNumber> serialNumberList = SerialNumberDAO.GetSerialNumber(args);

            if (serialNumberList == null || serialNumberList.Count < fieldIDs.Count) return;

            ObservableCollection<SerialNumber> serialNumbers = new ObservableCollection<SerialNumber>();
            // Example: if the factory rule produced "A001" and FactoryNo is still "A001", the
            // fresh rule replaces it and FactoryNo takes that rule's current string. If the user
            // changed the field to "X9", that field is skipped.
            if (UUT.FactoryNoSerialNumber != null && UUT.FactoryNo == UUT.FactoryNoSerialNumber.CurrentSerialNumberString)
            {
                UUT.FactoryNoSerialNumber = serialNumberList[0];
                if (UUT.FactoryNoSerialNumber != null)
                {
                    UUT.FactoryNo = UUT.FactoryNoSerialNumber.CurrentSerialNumberString;
                    serialNumbers.Add(UUT.FactoryNoSerialNumber);
                }
            }
            if (UUT.SampleNoSerialNumber != null && UUT.SampleNo == UUT.SampleNoSerialNumber.CurrentSerialNumberString)
            {
                UUT.SampleNoSerialNumber = serialNumberList[1];
                if (UUT.SampleNoSerialNumber != null)
                {
                    UUT.SampleNo = UUT.SampleNoSerialNumber.CurrentSerialNumberString;
                    serialNumbers.Add(UUT.SampleNoSerialNumber);
                }
            }
            if (UUT.ConsignationNoSerialNumber != null && UUT.ConsignationNo == UUT.ConsignationNoSerialNumber.CurrentSerialNumberString)
            {
                UUT.ConsignationNoSerialNumber = serialNumberList[2];
                if (UUT.ConsignationNoSerialNumber != null)
                {
                    UUT.ConsignationNo = UUT.ConsignationNoSerialNumber.CurrentSerialNumberString;
                    serialNumbers.Add(UUT.ConsignationNoSerialNumber);
                }
            }
            if (UUT.ReserveNoOneSerialNumber != null && UUT.ReserveNoOne == UUT.ReserveNoOneSerialNumber.CurrentSerialNumberString)
            {
                UUT.ReserveNoOneSerialNumber = serialNumberList[3];
                if (UUT.ReserveNoOneSerialNumber != null)
                {
                    UUT.ReserveNoOne = UUT.ReserveNoOneSerialNumber.CurrentSerialNumberString;
                    serialNumbers.Add(UUT.ReserveNoOneSerialNumber);
                }
            }
            if (UUT.ReserveNoTwoSerialNumber != null && UUT.ReserveNoTwo == UUT.ReserveNoTwoSerialNumber.CurrentSerialNumberString)
            {
                UUT.ReserveNoTwoSerialNumber = serialNumberList[4];
                if (UUT.ReserveNoTwoSerialNumber != null)
                {
                    UUT.ReserveNoTwo = UUT.ReserveNoTwoSerialNumber.CurrentSerialNumberString;
                    serialNumbers.Add(UUT.ReserveNoTwoSerialNumber);
                }
            }
            if (UUT.DUTNoSerialNumber != null && UUT.DUTNo == UUT.DUTNoSerialNumber.CurrentSerialNumberString)
            {
                UUT.DUTNoSerialNumber = serialNumberList[5];
                if (UUT.DUTNoSerialNumber != null)
                {
                    UUT.DUTNo = UUT.DUTNoSerialNumber.CurrentSerialNumberString;
                    serialNumbers.Add(UUT.DUTNoSerialNumber);
                }
            }
            // Update is called even when no field qualified and the list is empty.
            SerialNumberDAO.Update(serialNumbers);
        }

        /// <summary>
        /// UUT分类改变
        /// </summary>
        private void UUTClassificationSelectionChanged()
        {
            // Temperature instruments use a dedicated list of types supported in UUT management.
            // Every other classification takes its own type list. The test reads UUTClassID from
            // the UUT, not from the selection.
            if (UUT.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
            {
                UUTTypeList = UUTTypeHelper.GetSupportUUTManagementTemperatureUUTTypes();
            }
            else
            {
                UUTTypeList = UUT.CurrentUUTClassification.UUTTypeList;
            }
        }

        /// <summary>
        /// UUT类型改变
        /// </summary>
        private void OnUUTTypeSelectionChanged()
        {
            // The command path passes false, so type changes made by the user ignore IsCopy when
            // deciding whether to load the last UUT.
            UUTTypeSelectionChanged(false);
        }

        /// <summary>
        /// UUT类型改变处理逻辑
        /// </summary>
        /// <param name="isConstructorLoad">是否由构造函数调用</param>
        protected virtual void UUTTypeSelectionChanged(bool isConstructorLoad = false)
        {
            // Collects the profile blob that InitProfile will deserialize at the end. It comes
            // either from the last updated UUT of this type or from the current UUT's own data.
            byte[] calProfileData = null;
            // History defaults apply only to a new, ordinary UUT: one that is not temporary,
            // plugin, scan-edited, recognized or TDAP, and not a copy being loaded by its
            // constructor. In that case the working UUT is replaced as a whole.
            if (UUT.IsNew && !UUT.IsTemporaryUUT && !UUT.IsUserPluinUUT && !UUT.IsScanEdit
                && (!IsCopy || !isConstructorLoad) && !IsRecognizedDutInfo && !UUT.IsTDAPUUT)
            {
                //以最近更新的同类型UUT作为默认值
                DomainModel.UUT lastUUT = UUTDAO.GetLastUpdateUUT(UUT.CurrentUUTType);
                if (lastUUT != null)
                {
                    if (lastUUT.CalProfileData != null && lastUUT.CalProfileData.Length > 0)
                    {
                        calProfileData = lastUUT.CalProfileData;
                    }
                    if (lastUUT.CurrentUUTClassification == null)
                    {
                        lastUUT.CurrentUUTClassification = UUT.CurrentUUTClassification;
                    }
                    UUT = lastUUT;
                    UUT.IsLatestUUT = true;
                    UUT.SetAddStatus();
                    UUT.CalProfileData = null;
                }
                else
                {
                    // Without history, a blank UUT carrying only the classification and type is
                    // created, which also drops previously entered fields.
                    UUT = new DomainModel.UUT()
                    {
                        CurrentUUTClassification = this.UUT.CurrentUUTClassification,
                        CurrentUUTType = this.UUT.CurrentUUTType,
                    };
                }
            }
            else
            {
                calProfileData = UUT.CalProfileData;
            }

            // The scale multiplier is enabled only for the dial pressure gauge type, and then it
            // follows the global setting.
            if (UUT.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                UUT.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
            else
                UUT.EnableScaleMultiplier = false;

            // Rebuilt on every type change from the current UUT and uutConfiguration.
            UUTFeatureData = FeatureDataViewModelBase.Create(this, UUT, uutConfiguration);

            ObservableCollection<string> installModeList = new ObservableCollection<string>();
            ObservableCollection<string> installLocationList = new ObservableCollection<string>();
            ObservableCollection<string> manufacturerNameList = new ObservableCollection<string>();
            // Name suggestions depend on the type and are reloaded on every call. Install mode,
            // location and manufacturer lists do not depend on the type and are loaded only while
            // UUTNameList is still null. Connection type and other information lists are also
            // loaded once, with the type ID in effect at that time.
            if (UUTNameList == null)
            {
                UUTNameList = UUTDAO.GetUUTNameList(UUT.UUTTypeID.Value);
                UUTDAO.GetUUTInstallModeAndManufacturerNameList(out installModeList, out installLocationList, out manufacturerNameList);
                UUTInstallModeList = installModeList;
                UUTManufacturerNameList = manufacturerNameList;
                UUTInstallLocationList = installLocationList;
            }
            else
            {
                UUTNameList = UUTDAO.GetUUTNameList(UUT.UUTTypeID.Value);
            }
            UUTModelList = UUTDAO.GetUUTModelList(UUT.UUTTypeID.Value);
            if (UUTConnectionTypeList == null)
            {
                UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(UUT.UUTTypeID.Value);
            }
            if (UUTOtherInformationList == null)
            {
                UUTOtherInformationList = UUTDAO.GetOtherInformationList(UUT.UUTTypeID.Value);
            }

            // isNewDUT excludes plugin UUTs. It gates the defaults below and the serial number
            // fetch at the end.
            bool isNewDUT = UUT.IsNew && !UUT.IsUserPluinUUT;
            if (isNewDUT)
            {
                if (UUTFeatureData != null)
                {
                    UUTFeatureData.SetDefaultCalInterval(UUT);
                }
                else
                {
                    // Without a feature view model the interval defaults to 12 months.
                    UUT.CalIntervalObject = 12;
                    UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                }
                // For new temperature UUTs, B-value testing is turned off except for thermistors.
                // A thermistor's accuracy type is forced to FullSpan unless it is already
                // FullSpan, FixedValue or Custom.
                if (UUT.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS && UUT.UUTTypeID != UUTTypeConstant.T_THERMISTOR)
                {
                    UUT.IsTestBValue = false;
                }
                if (UUT.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS && UUT.UUTTypeID == UUTTypeConstant.T_THERMISTOR)
                {
                    if (UUT.SelectedTemperatureAccuracyType != TemperatureAccuracyType.FullSpan
                        && UUT.SelectedTemperatureAccuracyType != TemperatureAccuracyType.FixedValue
                        && UUT.SelectedTemperatureAccuracyType != TemperatureAccuracyType.Custom)
                    {
                        UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                    }
                }
                // Remaining blanks take global defaults: cyclic calibration on, the configured
                // service condition, and the default temperature unit for temperature UUTs that
                // are neither copies nor taken from history. Today becomes the receive date when
                // that option is set.
                if (!UUT.IsCycleCal.HasValue) UUT.IsCycleCal = true;
                if (UUT.ServiceCondition == ServiceConditionType.Unknown) UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                if (!UUT.IsLatestUUT && UUTFeatureData is TemperatureFeatureViewModel && !IsCopy)
                {
                    UUT.TemperatureUnitObject = GlobalParam.Instance.DefaultTemperatureUnit;
                }
                if (GlobalParam.Instance.IsCurrentDateAsReciveDate) UUT.ReceiveDate = DateTime.Now;
            }

            // An empty NewCategoryID selects the first category. Otherwise an ID that matches no
            // entry leaves UUTCategory null.
            if (UUTCategoryList != null)
            {
                if (string.IsNullOrEmpty(UUT.NewCategoryID))
                    UUT.UUTCategory = UUTCategoryList.FirstOrDefault();
                else
                    UUT.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == UUT.NewCategoryID).FirstOrDefault();
            }

            // The full customer list is reloaded, and the selection is rebuilt in the same
            // priority order as in ManageCustomer.
            CustomerList = CustomerDAO.GetData().ToList();
            CustomerSelectedItem = null;
            if (!string.IsNullOrEmpty(UUT.NewCustomerID))
            {
                CustomerSelectedItem = CustomerList.Where(t => t.NewCustomerID == UUT.NewCustomerID).FirstOrDefault();
            }
            else if (!string.IsNullOrEmpty(UUT.CustomerText))
            {
                CustomerSelectedItem = CustomerList.Where(t => t.Name == UUT.CustomerText).FirstOrDefault();
            }
            else if (UUT.Customer != null)
            {
                CustomerSelectedItem = CustomerList.Where(t => t.Name == UUT.Customer.Name).FirstOrDefault();
            }

            if (UUT.IsNew && CustomerSelectedItem != null)
            {
                UUT.Customer = CustomerSelectedItem;
            }

            if (CustomerSelectedItem != null)
            {
                UUT.CustomerText = CustomerSelectedItem.Name;
            }
            else if (UUT.Customer != null)
            {
                UUT.CustomerText = UUT.Customer.Name;
            }
            else if (!IsRecognizedDutInfo)
            {
                UUT.CustomerText = "";
            }

            // IsInitialized is raised around InitProfile so that its silent EditCalProfileMethod
            // call skips form validation.
            IsInitialized = true;
            InitProfile(UUT.IsNew, UUT.CurrentUUTType, calProfileData);
            IsInitialized = false;
            // UUTFeatureData may be null here, as the SetDefaultCalInterval branch above allows;
            // the profile is then not shown.
            IsShowDUTProfile = UUTFeatureData != null && UUTFeatureData.IsShowDUTProfile;
            if (isNewDUT)
            {
                // Serial numbers are fetched last, after the UUT object may have been replaced
                // above, so they attach to the final object.
                GetSerialNumber();
            }
        }

        /// <summary>
        /// 管理字典
        /// </summary>
        /// <param name="category">字典种类</param>
        private void ManageDictionary(DictionaryCategory category)
        {
            // Manufacturer, install mode and install location dictionaries are opened with a null
            // type ID, which matches SaveDictionary storing those entries without a type.
            int? uutTypeID = UUT.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
            {
                uutTypeID = null;
            }
            SystemDictionaryManagementViewModel dictionaryModel = new SystemDictionaryManagementViewModel(category, uutTypeID);
            _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", dictionaryModel, MyViewWindow);
            // After the dialog closes, whatever its result, the matching suggestion list is
            // replaced by the dialog's current values. Any other category leaves every list
            // unchanged.
            ObservableCollection<string> values = new ObservableCollection<string>(dictionaryModel.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                UUTNameList = values;
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelList = values;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameList = values;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationList = values;
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeList = values;
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeList = values;
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationList = values;
            }
        }

        /// <summary>
        /// 校验界面数据
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        protected virtual bool IsValidData(StringBuilder errorMsg)
        {
            // Checks are collected rather than stopped at the first failure, so one call reports
            // every problem. Some failures, such as a missing type, invalid cycle info or a
            // missing thermistor output range, set false without a message, which is why callers
            // handle an empty errorMsg separately.
            bool isValid = true;
            string notEmpty = LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY");
            if (UUT.CurrentUUTType == null) isValid = false;
            if (DUTFiledSetting.Instance.DUTNameVisibility && string.IsNullOrEmpty(UUT.Name))
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + notEmpty + "\r\n");
                isValid = false;
            }
            var param = GlobalParam.Instance;
            // The factory number is not required in batch mode, where each item gets its number
            // from the batch list, nor for pressure regulators.
            if (!IsBatchMode && param.FactoryNoSetting.IsUsing && param.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty(UUT.FactoryNo)
                && UUT.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                errorMsg.Append(param.FactoryNoSetting.Name + notEmpty + "\r\n");
                isValid = false;
            }
            // Each numbering field is required only when the global setting both enables it and
            // marks it as necessary. The message uses the configured field name.
            if (param.SampleNoSetting.IsUsing && param.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(UUT.SampleNo))
            {
                errorMsg.Append(param.SampleNoSetting.Name + notEmpty + "\r\n");
                isValid = false;
            }
            if (param.ConsignationNoSetting.IsUsing && param.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(UUT.ConsignationNo))
            {
                errorMsg.Append(param.ConsignationNoSetting.Name + notEmpty + "\r\n");
                isValid = false;
            }
            if (param.ReserveNoOneSetting.IsUsing && param.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(UUT.ReserveNoOne))
            {
                errorMsg.Append(param.ReserveNoOneSetting.Name + notEmpty + "\r\n");
                isValid = false;
            }
            if (param.ReserveNoTwoSetting.IsUsing && param.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(UUT.ReserveNoTwo))
            {
                errorMsg.Append(param.ReserveNoTwoSetting.Name + notEmpty + "\r\n");
                isValid = false;
            }
            if (param.DUTNoSetting.IsUsing && param.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(UUT.DUTNo))
            {
                errorMsg.Append(param.DUTNoSetting.Name + notEmpty + "\r\n");
                isValid = false;
            }

            //减压阀额定压力校验
            var regulatorInfo = UUT.PressureRegulatorExtendInfo;
            // A regulator's rated pressure must not exceed the upper range of its gauge:
            // InputSignalURV for the high gauge and InputSignalURV2 for the low gauge. Example:
            // URV 1.6 with rated pressure 2.5 fails. A missing value on either side skips that
            // comparison.
            if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR && regulatorInfo != null
                && ((regulatorInfo.HighGaugeInfo != null && regulatorInfo.HighGaugeInfo.RatedPressure.HasValue
                        && UUT.InputSignalURV.HasValue && UUT.InputSignalURV.Value < regulatorInfo.HighGaugeInfo.RatedPressure.Value)
                    || (regulatorInfo.LowGaugeInfo != null && regulatorInfo.LowGaugeInfo.RatedPressure.HasValue
                        && UUT.InputSignalURV2.HasValue && UUT.InputSignalURV2.Value < regulatorInfo.LowGaugeInfo.RatedPressure.Value)))
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_RATEDPRESSURE_OVERRANGE_MSG") + "\r\n");
                isValid = false;
            }

            //减压阀集成流量计额定压力校验
            var flowmeterInfo = UUT.PressureRegulatorWithFlowmeterExtendInfo;
            // Same rule for regulators with an integrated flowmeter, using that type's extend
            // info.
            if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER && flowmeterInfo != null
                && ((flowmeterInfo.HighGaugeInfo != null && flowmeterInfo.HighGaugeInfo.RatedPressure.HasValue
                        && UUT.InputSignalURV.HasValue && UUT.InputSignalURV.Value < flowmeterInfo.HighGaugeInfo.RatedPressure.Value)
                    || (flowmeterInfo.LowGaugeInfo != null && flowmeterInfo.LowGaugeInfo.RatedPressure.HasValue
                        && UUT.InputSignalURV2.HasValue && UUT.InputSignalURV2.Value < flowmeterInfo.LowGaugeInfo.RatedPressure.Value)))
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_RATEDPRESSURE_OVERRANGE_MSG") + "\r\n");
                isValid = false;
            }

            if (!UUT.IsValidCycleCalInfo()) isValid = false;
            // The parameterless feature check runs here for every classification, so its failure
            // sets false even before the branch below adds a message.
            if (UUTFeatureData != null && !UUTFeatureData.IsValidData()) isValid = false;
            if (UUTFeatureData != null)
            {
                // Temperature and thermohygrometer feature models write their own messages into
                // errorMsg. For other classifications, the feature's message buffer is cleared,
                // the check is run again, and the collected text is appended under a
                // technical-error heading.
                if (UUT.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS || UUT.UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                {
                    if (!UUTFeatureData.IsValidData(errorMsg))
                    {
                        isValid = false;
                    }
                }
                else
                {
                    UUTFeatureData.ClearValidDataMessage();
                    if (!UUTFeatureData.IsValidData())
                    {
                        errorMsg.Append(LanguageHelper.Instance.GetString("LANG_VALIDRULE_TECHNICAL_ERROR") + "\r\n");
                        errorMsg.AppendLine(UUTFeatureData.ValidDataMessage.ToString());
                        isValid = false;
                    }
                }
            }
            // Thermistors tested for B value need both output range values. This failure adds no
            // message.
            if (UUT.UUTTypeID == UUTTypeConstant.T_THERMISTOR && UUT.IsTestBValue)
            {
                if (!UUT.OutputSignalLRV.HasValue || !UUT.OutputSignalURV.HasValue)
                {
                    isValid = false;
                }
            }

            // Validation also commits the customer selection to the UUT and clears NewCustomerID
            // when nothing is selected. EditCalProfileMethod and BatchSave call this method too,
            // so those paths change the customer link as well.
            if (CustomerSelectedItem == null)
            {
                UUT.NewCustomerID = null;
            }
            else
            {
                UUT.NewCustomerID = CustomerSelectedItem.NewCustomerID;
                UUT.Customer = CustomerSelectedItem;
            }
            return isValid;
        }

        /// <summary>
        /// 唯一性校验
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckUnique()
        {
            // Delegates the check to UUTDAO.IsUniqueCheck. On a conflict, every returned message
            // is listed with a "  >" prefix under a localized heading in a single information box,
            // and false is returned.
            ObservableCollection<string> messages = new ObservableCollection<string>();
            bool isUnique = UUTDAO.IsUniqueCheck(UUT, out messages);
            if (isUnique) return true;

            string info = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
            foreach (string message in messages)
            {
                info += "  >" + message + "\r\n";
            }
            ACalMessageBox.ShowInfo(info);
            return false;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            // Command handler. Whether the UUT is written to the database follows
            // IsSaveToDatabase, and the command's can-execute delegate reads IsCanSave.
            Save(IsSaveToDatabase);
        }

        /// <summary>
        /// 添加为临时UUT
        /// </summary>
        public void Add()
        {
            // The UUT gets a fresh ID and is marked temporary before Save(false). Both the
            // uniqueness check and the UUT write are therefore skipped, while SaveCustomer still
            // runs.
            UUT.UUTID = Cal2Guid.NewGuid();
            UUT.IsTemporaryUUT = true;
            Save(false);
        }

        /// <summary>
        /// 保存UUT
        /// </summary>
        /// <param name="IsSave">是否保存到数据库</param>
        /// <returns></returns>
        private bool Save(bool IsSave)
        {
            // The order matters: validate, push feature data into the UUT, check uniqueness, stamp
            // dates and operator, derive signal strings, regenerate and serialize the profile,
            // resolve the customer, then write. It returns false on a validation, uniqueness or
            // profile failure and on any exception. ResultStatus reports success only after the
            // write step.
            ResultStatus = "";
            try
            {
                // Any stored uncertainty text is dropped on every save.
                if (!string.IsNullOrEmpty(UUT.Uncertainty))
                {
                    UUT.Uncertainty = null;
                }
                StringBuilder errorMsg = new StringBuilder();
                if (!IsValidData(errorMsg))
                {
                    if (errorMsg.Length == 0)
                        ACalMessageBox.ShowResxError("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER");
                    else
                        ACalMessageBox.ShowError(errorMsg.ToString());
                    return false;
                }
                // Feature data is pushed into the UUT before the uniqueness check and before the
                // signal-string formatting below, both of which read the UUT.
                if (UUTFeatureData != null) UUTFeatureData.SetDataToUUT();
                if (!UUT.IsTemporaryUUT && !CheckUnique())
                {
                    return false;
                }
                if (UUT.IsNew)
                {
                    UUT.CreateDate = DateTime.Now;
                }
                // Without a category, the ID falls back to the literal "1".
                UUT.NewCategoryID = UUT.UUTCategory != null ? UUT.UUTCategory.NewCategoryID : "1";
                UUT.UpdateDate = DateTime.Now;
                UUT.Operator = GlobalParam.Instance.LoginUser.UserName;
                int uutTypeID = UUT.CurrentUUTType.UUTTypeID;
                // For every type except the literal ID 1001500, the input signal string is copied
                // from RangeString. The branches below may overwrite it.
                if (uutTypeID != 1001500)
                {
                    UUT.InputSignalString = UUT.RangeString;
                }

                // Example: LRV 0, URV 1.6 and unit MPa give "(0~1.6)MPa". The double format joins
                // two such ranges with a comma.
                const string rangeFormat = "({0}~{1}){2}";
                const string doubleRangeFormat = "({0}~{1}){2},({3}~{4}){5}";
                if (UUT.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    // In the pressure classification, type 1001100 gets the electric signal type
                    // as input and every other type gets pressure.
                    UUT.InputSignalTypeID = uutTypeID == 1001100 ? SignalType.ElectricSignal.ID : SignalType.Pressure.ID;
                    // For types 100300 and 1001400, the output is "HART" for the HART subtype of
                    // 100300. Otherwise it is built from the output range for an electric output,
                    // or from the input range for a pressure output. These branches need the range
                    // values to be present; otherwise .Value throws and the outer catch reports a
                    // failed save.
                    if (uutTypeID == 100300 || uutTypeID == 1001400)
                    {
                        if (uutTypeID == 100300 && UUT.UUTSubTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
                        {
                            UUT.OutputSignalString = "HART";
                        }
                        else if (UUT.PressureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal)
                        {
                            UUT.OutputSignalString = string.Format(rangeFormat, UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
                        }
                        else if (UUT.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure)
                        {
                            UUT.OutputSignalString = string.Format(rangeFormat, UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                        }
                    }
                    else if (uutTypeID == 1001100)
                    {
                        UUT.OutputSignalString = string.Format(rangeFormat, UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
                    }
                    else if (uutTypeID == 100600)
                    {
                        UUT.OutputSignalString = UUT.OutputSignalUnit;
                    }
                    else if (uutTypeID == 100910)
                    {
                        // Type 100910 stores an explicit false when IsIgnoreLowPressureGauge is
                        // unset.
                        if (!UUT.IsIgnoreLowPressureGauge.HasValue) UUT.IsIgnoreLowPressureGauge = false;
                    }
                    // In this classification, tolerance type 10 fixes the tolerance unit to %FS.
                    if (UUT.ToleranceType == 10)
                    {
                        UUT.ToleranceUnit = "%FS";
                    }
                }
                else if (UUT.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                {
                    UUT.InputSignalTypeID = SignalType.Temperature.ID;
                }
                else if (UUTClassificationConstant.IsProcessInstrument(UUT.UUTClassID.Value))
                {
                    // Process instruments default to full-span tolerance, and the output string is
                    // rebuilt only when both range values and the unit are present. Type 330020
                    // then blanks the input string, 320030 clears the tolerance and both strings,
                    // and 330040 blanks the output string.
                    if (!UUT.ToleranceType.HasValue)
                    {
                        UUT.ToleranceType = AccuracyType.FullSpan.TypeID;
                    }
                    if (UUT.OutputSignalLRV.HasValue && UUT.OutputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.OutputSignalUnit))
                    {
                        UUT.OutputSignalString = string.Format(rangeFormat, UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
                    }
                    if (uutTypeID == 330020)
                    {
                        UUT.InputSignalString = "";
                    }
                    if (uutTypeID == 320030)
                    {
                        UUT.ToleranceType = null;
                        UUT.InputSignalString = "";
                        UUT.OutputSignalString = "";
                    }
                    if (uutTypeID == 330040)
                    {
                        UUT.OutputSignalString = "";
                    }
                }
                else if (UUT.UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                {
                    // Thermohygrometer strings: sensors show the humidity range from the second
                    // input pair, plus an output range only for subtype 60004001. Dew-point meters
                    // show the temperature range. Other types show temperature and humidity in the
                    // double format.
                    if (UUT.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                    {
                        UUT.InputSignalString = string.Format(rangeFormat, UUT.InputSignalLRV2.Value, UUT.InputSignalURV2.Value, UUT.HumidityUnitObject.Display);
                        bool hasOutputSignal = UUT.UUTSubType != null && UUT.UUTSubType.UUTTypeID == 60004001;
                        if (!hasOutputSignal)
                            UUT.OutputSignalString = string.Empty;
                        else
                            UUT.OutputSignalString = string.Format(rangeFormat, UUT.OutputSignalLRV2.Value, UUT.OutputSignalURV2.Value, UUT.OutputSignalUnitString2);
                    }
                    else if (UUT.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        UUT.InputSignalString = string.Format(rangeFormat, UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.TemperatureUnitObject.Display);
                    }
                    else
                    {
                        UUT.InputSignalString = string.Format(doubleRangeFormat,
                            UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.TemperatureUnitObject.Display,
                            UUT.InputSignalLRV2.Value, UUT.InputSignalURV2.Value, UUT.HumidityUnitObject.Display);
                    }
                    if (UUT.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER)
                    {
                        // A transmitter's output collapses to one range when both channels have
                        // identical bounds and units, for example (4~20)mA. Otherwise both
                        // channels are listed.
                        if (UUT.OutputSignalLRV == UUT.OutputSignalLRV2 && UUT.OutputSignalURV == UUT.OutputSignalURV2
                            && UUT.OutputSignalUnitString == UUT.OutputSignalUnitString2)
                        {
                            UUT.OutputSignalString = string.Format(rangeFormat, UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnitString);
                        }
                        else
                        {
                            UUT.OutputSignalString = string.Format(doubleRangeFormat,
                                UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnitString,
                                UUT.OutputSignalLRV2.Value, UUT.OutputSignalURV2.Value, UUT.OutputSignalUnitString2);
                        }
                    }
                }

                if (UUTFeatureData != null)
                {
                    // When the feature data reports that its edits invalidate the profile, the
                    // profile is regenerated silently with automatic points, and a failure there
                    // aborts the save. IsInitialized is false at this point, so
                    // EditCalProfileMethod validates again.
                    bool isNeedUpdateProfile = UUTFeatureData.IsNeedUpdateCalibrationProfile();
                    isAutoSetPoints = isNeedUpdateProfile;
                    if (isNeedUpdateProfile && !EditCalProfileMethod(false))
                    {
                        return false;
                    }
                }

                try
                {
                    // Serialization errors are logged and swallowed, so the save continues with
                    // the previous CalProfileData. Pressure transmitter profiles first receive the
                    // UUT's current subtype.
                    if (UUTProfile != null)
                    {
                        if (UUTProfile is PressureTransmitterCalibrationProfile)
                        {
                            (UUTProfile as PressureTransmitterCalibrationProfile).PressureTransmitterType = UUT.UUTSubType;
                        }
                        UUT.CalProfileData = Util.SerializerFactory.BinarySerialize(UUTProfile).GetBuffer();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                SaveCustomer();
                if (IsSave && !UUT.IsTemporaryUUT)
                {
                    // isNew is captured before the write so that the log key reflects the state
                    // before saving: copy or new for new UUTs, edit otherwise.
                    bool isNew = UUT.IsNew;
                    UUTDAO.Save(UUT);
                    // Serial numbers are updated only after a real database write. Temporary UUTs
                    // and UUTs that are not saved leave them alone.
                    UpdateSerialNumber();
                    UUT.IsUserPluinUUT = false;
                    string logKey;
                    if (isNew)
                    {
                        logKey = IsCopy ? "MODULE_SYSTEM_SYSTEMLOG_COPYUUT" : "LANG_UUT_NEWUUT";
                    }
                    else
                    {
                        logKey = "LANG_UUT_EDITUUT";
                    }
                    UUTSystemLogHelper.AddSystemLog(UUT, logKey);
                }

                ResultStatus = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ADDTOUUTQUEUE_SUCCESS");
                // Continue-add mode: the handler receives the saved UUT, then the same object is
                // reset for the next entry (no ID, not temporary, category matched again) and gets
                // new serial rules, and the dialog stays open. Because the object is changed in
                // place, the handler's reference sees the reset too. Outside this mode the window
                // closes unless batch mode is on.
                if (IsContinueAddUUT)
                {
                    if (_Handler != null) _Handler(UUT);
                    UUT.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == UUT.NewCategoryID).FirstOrDefault();
                    UUT.UUTCategory.UUTs = null;
                    UUT.UUTID = null;
                    UUT.IsTemporaryUUT = false;
                    UUT.IsUserPluinUUT = false;
                    GetSerialNumber();
                }
                else if (!IsBatchMode)
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the whole pipeline, including a missing range value during
                // formatting, is logged, sets the failure status and returns false.
                ResultStatus = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ADDTOUUTQUEUE_FAILED");
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化批量设置
        /// </summary>
        /// <param name="uutTypeID"></param>
        private void InitBatchSettingVM(int uutTypeID)
        {
            // Connects the batch dialog to BatchSave, BatchAdd and AddNumber, and preloads serial
            // rules for the dialog's own field ID list with the current UUT as text source.
            // OpenEditBatch builds it only once per instance, so the type ID of the first call is
            // kept even if the type changes later.
            batchSettingVM = new BatchSettingViewModel(uutTypeID);
            batchSettingVM.SaveFunc = BatchSave;
            batchSettingVM.AddFunc = BatchAdd;
            batchSettingVM.AddNumberFunc = AddNumber;
            batchSettingVM.IsShowAddOnly = IsShowOnlyAddBtn;
            DutSerialNumberQueryArgs args = new DutSerialNumberQueryArgs()
            {
                SerialFieldIDs = batchSettingVM.SerialFieldIDList,
                Handlers = new SerialNumberHandlers() { TextFunctionDataSource = UUT },
                Dut = UUT,
                IsUpdate = false,
            };
            batchSettingVM.SerialNumberList = SerialNumberDAO.GetSerialNumber(args);
            batchSettingVM.CreatePreviewSerialNumber();
        }

        /// <summary>
        /// 打开批量设置
        /// </summary>
        private void OpenEditBatch()
        {
            if (batchSettingVM == null)
            {
                InitBatchSettingVM(UUT.UUTTypeID.Value);
            }
            // Shown without an owner window, unlike the other dialogs in this class.
            _uiVisualizer.ShowDialog("BatchSettingView", batchSettingVM);
        }

        /// <summary>
        /// 批量保存
        /// </summary>
        private void BatchSave()
        {
            try
            {
                // IsBatchMode is set first, so the per-item Save calls neither require a factory
                // number nor close the window. This method does not reset it.
                IsBatchMode = true;
                StringBuilder errorMsg = new StringBuilder();
                if (!IsValidData(errorMsg))
                {
                    // The error box is shown through DispatcherInvoke instead of being called
                    // directly.
                    DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER"));
                    }));
                    return;
                }
                _BatchUUTList.Clear();
                int index = 0;
                DateTime now = DateTime.Now;
                // Timestamps are spread one second apart. Example: with three numbers and
                // direction 1 the stamps are now, now+1s and now+2s; when IsSameAsAddedDutList is
                // set they are now, now-1s and now-2s.
                int direction = !GlobalParam.Instance.IsSameAsAddedDutList ? 1 : -1;
                NumberIDType numberType = batchSettingVM.SeletedNumberType.Type;
                // Only factory-number and sample-number batches produce items. Any other number
                // type skips the loop and saves the empty list.
                if (numberType == NumberIDType.FactoryNo || numberType == NumberIDType.SampleNo)
                {
                    foreach (string number in batchSettingVM.NumberList)
                    {
                        // The single UUT instance is reused: its ID and flags are reset, the
                        // number is assigned, Save(false) validates and derives strings without
                        // writing, and a clone is collected. The first failing item stops the
                        // batch, and chunks already written stay saved.
                        UUT.UUTID = null;
                        UUT.IsTemporaryUUT = false;
                        UUT.IsUserPluinUUT = false;
                        if (numberType == NumberIDType.FactoryNo)
                            UUT.FactoryNo = number;
                        else
                            UUT.SampleNo = number;
                        UUT.IsTemplate = false;
                        if (!Save(false))
                        {
                            return;
                        }
                        // Dates are assigned after Save(false), which stamps the current time, so
                        // each clone carries the spread value instead.
                        UUT.CreateDate = UUT.UpdateDate = now.AddSeconds(index * direction);
                        index++;
                        BatchResultStatus = string.Format(LanguageHelper.Instance.GetString("LANG_UUT_BATCHINFO"), index, batchSettingVM.NumberList.Count);
                        _BatchUUTList.Add(UUT.Clone<DomainModel.UUT>());
                        // Every 100 clones the list is written and cleared. The remainder is
                        // written after the loop, and only that last write decides whether the log
                        // entry is added.
                        if (BatchUUTList.Count == 100)
                        {
                            UUTDAO.Save(BatchUUTList);
                            BatchUUTList.Clear();
                        }
                    }
                    batchSettingVM.NumberListStr = "";
                }

                bool isSaved = UUTDAO.Save(BatchUUTList);
                if (isSaved)
                {
                    UUTSystemLogHelper.AddSystemLog(BatchUUTList, "LANG_UUT_NEWUUT");
                }
                // Serial rules are updated only when AddNumber generated numbers from a rule and
                // rule mode is still selected.
                if (batchSettingVM.UpdateSerialNumberList != null && batchSettingVM.UpdateSerialNumberList.Count > 0 && batchSettingVM.IsSelectedSerialNumberRule)
                {
                    SerialNumberDAO.Update(batchSettingVM.UpdateSerialNumberList);
                }
                BatchResultStatus = "";
                // The initial settings are stored and the window is asked to close. Exceptions are
                // only logged, which leaves the dialog open.
                batchSettingVM.SaveInitSetting();
                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        private void BatchAdd()
        {
            try
            {
                // Same loop as BatchSave, but every item is flagged temporary, so Save(false)
                // skips the uniqueness check and nothing is written to the database; the clones
                // stay in BatchUUTList for the caller. There is no validation up front: the first
                // invalid item stops the loop.
                IsBatchMode = true;
                _BatchUUTList.Clear();
                int index = 0;
                DateTime now = DateTime.Now;
                int direction = !GlobalParam.Instance.IsSameAsAddedDutList ? 1 : -1;
                NumberIDType numberType = batchSettingVM.SeletedNumberType.Type;
                if (numberType == NumberIDType.FactoryNo || numberType == NumberIDType.SampleNo)
                {
                    foreach (string number in batchSettingVM.NumberList)
                    {
                        UUT.UUTID = null;
                        UUT.IsTemporaryUUT = true;
                        UUT.IsUserPluinUUT = false;
                        if (numberType == NumberIDType.FactoryNo)
                            UUT.FactoryNo = number;
                        else
                            UUT.SampleNo = number;
                        UUT.IsTemplate = false;
                        if (!Save(false))
                        {
                            return;
                        }
                        // Dates are assigned after Save(false), as in BatchSave, so the clones
                        // keep the one-second spread.
                        UUT.CreateDate = UUT.UpdateDate = now.AddSeconds(index * direction);
                        index++;
                        BatchResultStatus = string.Format(LanguageHelper.Instance.GetString("LANG_UUT_BATCHINFO"), index, batchSettingVM.NumberList.Count);
                        _BatchUUTList.Add(UUT.Clone<DomainModel.UUT>());
                    }
                    // The entered numbers are cleared only after every item was processed. An
                    // early return keeps them for another attempt.
                    batchSettingVM.NumberListStr = "";
                }
                BatchResultStatus = "";
                batchSettingVM.SaveInitSetting();
                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 批量设置中增加编号
        /// </summary>
        /// <returns></returns>
        private bool AddNumber()
        {
            try
            {
                // Appends count numbers (SelfIncrement, at least 1) to NumberListStr, one per
                // line. It returns false only when rule mode is selected but the rule is disabled.
                // Exceptions are logged and the method still returns true.
                int count = batchSettingVM.SelfIncrement > 0 ? batchSettingVM.SelfIncrement : 1;
                if (batchSettingVM.IsSelectedSerialNumberRule)
                {
                    if (!batchSettingVM.IsSerialNumberEnabled)
                    {
                        return false;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        // Rule mode uses only the first serial rule and advances it locally by
                        // DataIncrement for each number, without a database call.
                        // UpdateSerialNumberList keeps a clone of the rule's state from just
                        // before the last increment, for BatchSave to write. A null first rule
                        // skips every iteration.
                        var serialNumber = batchSettingVM.SerialNumberList[0];
                        if (serialNumber == null) continue;

                        if (string.IsNullOrEmpty(batchSettingVM.NumberListStr))
                        {
                            batchSettingVM.NumberListStr = serialNumber.CurrentSerialNumberString;
                        }
                        else
                        {
                            batchSettingVM.NumberListStr = batchSettingVM.NumberListStr + Environment.NewLine + serialNumber.CurrentSerialNumberString;
                        }
                        try
                        {
                            // A failing Clone is ignored, and UpdateSerialNumberList stays as it
                            // was.
                            batchSettingVM.UpdateSerialNumberList = new ObservableCollection<SerialNumber>() { serialNumber.Clone() as SerialNumber };
                        }
                        catch
                        {
                        }
                        serialNumber.DataBegin = serialNumber.DataBegin + serialNumber.DataIncrement;
                    }
                    // After the loop, the preview shows the rule's next string, so the dialog
                    // shows which number would follow.
                    batchSettingVM.PreviewSerialNumber = batchSettingVM.SerialNumberList[0].CurrentSerialNumberString;
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Manual mode: BeginValue plus the offset, zero-padded to DisplayDigits
                        // and wrapped in Prefix and Suffix. Example: prefix "P", BeginValue 7,
                        // DisplayDigits 3, suffix "-A" and count 2 give P007-A and P008-A, and
                        // BeginValue becomes 9.
                        string value = (batchSettingVM.BeginValue + i).ToString(string.Format("d{0}", batchSettingVM.DisplayDigits));
                        string number = string.Format("{0}{1}{2}", batchSettingVM.Prefix, value, batchSettingVM.Suffix);
                        if (string.IsNullOrEmpty(batchSettingVM.NumberListStr))
                        {
                            batchSettingVM.NumberListStr = number;
                        }
                        else
                        {
                            batchSettingVM.NumberListStr = batchSettingVM.NumberListStr + Environment.NewLine + number;
                        }
                    }
                    batchSettingVM.BeginValue += count;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return true;
        }

        /// <summary>
        /// 编辑模板
        /// </summary>
        private void EditDutModel()
        {
            try
            {
                // The details dialog works on the current UUT. If it is confirmed, its SourceDUT
                // replaces the UUT; feature data, lists and profile are not rebuilt here.
                DutModelDetailsViewModel detailsModel = new DutModelDetailsViewModel(UUT);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_DutModelDetailsView", detailsModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    UUT = detailsModel.SourceDUT;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 管理模板
        /// </summary>
        private void ManageDutModel()
        {
            try
            {
                // Lets the user pick a template of the current type. The first result becomes the
                // working UUT and takes over the factory, sample and consignation numbers; reserve
                // numbers are carried over only where the template has none.
                DutModelManagementToolViewModel toolModel = new DutModelManagementToolViewModel(UUT.CurrentUUTType);
                toolModel.UcDutModelManagementToolViewModel.SourceBusinessModuleType = BusinessModuleType.OneDut;
                toolModel.UcDutModelManagementToolViewModel.SourceItemOperationType = ItemOperationType.Select;
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_DutModelManagementToolView", toolModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    DomainModel.UUT sourceUUT = UUT;
                    UUT = toolModel.ResultDuts.FirstOrDefault();
                    UUT.FactoryNo = sourceUUT.FactoryNo;
                    UUT.SampleNo = sourceUUT.SampleNo;
                    UUT.ConsignationNo = sourceUUT.ConsignationNo;
                    if (string.IsNullOrEmpty(UUT.ReserveNoOne))
                    {
                        UUT.ReserveNoOne = sourceUUT.ReserveNoOne;
                    }
                    if (string.IsNullOrEmpty(UUT.ReserveNoTwo))
                    {
                        UUT.ReserveNoTwo = sourceUUT.ReserveNoTwo;
                    }
                    // Feature data, the model list, the customer selection and the profile are
                    // then rebuilt in the same way as in UUTTypeSelectionChanged.
                    UUTFeatureData = FeatureDataViewModelBase.Create(this, UUT, uutConfiguration);
                    UUTModelList = UUTDAO.GetUUTModelList(UUT.UUTTypeID.Value);

                    CustomerSelectedItem = null;
                    if (!string.IsNullOrEmpty(UUT.NewCustomerID))
                    {
                        CustomerSelectedItem = CustomerList.Where(t => t.NewCustomerID == UUT.NewCustomerID).FirstOrDefault();
                    }
                    else if (!string.IsNullOrEmpty(UUT.CustomerText))
                    {
                        CustomerSelectedItem = CustomerList.Where(t => t.Name == UUT.CustomerText).FirstOrDefault();
                    }
                    else if (UUT.Customer != null)
                    {
                        CustomerSelectedItem = CustomerList.Where(t => t.Name == UUT.Customer.Name).FirstOrDefault();
                    }

                    if (UUT.IsNew && CustomerSelectedItem != null)
                    {
                        UUT.Customer = CustomerSelectedItem;
                    }

                    if (CustomerSelectedItem != null)
                    {
                        UUT.CustomerText = CustomerSelectedItem.Name;
                    }
                    else if (UUT.Customer != null)
                    {
                        UUT.CustomerText = UUT.Customer.Name;
                    }
                    else if (!IsRecognizedDutInfo)
                    {
                        UUT.CustomerText = "";
                    }

                    // The profile comes from the template's own CalProfileData, with IsInitialized
                    // raised so that validation is skipped.
                    IsInitialized = true;
                    InitProfile(UUT.IsNew, UUT.CurrentUUTType, UUT.CalProfileData);
                    IsInitialized = false;
                    // New non-plugin UUTs also get serial rules, the same condition as isNewDUT in
                    // UUTTypeSelectionChanged.
                    if (UUT.IsNew && !UUT.IsUserPluinUUT)
                    {
                        GetSerialNumber();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 打开被检仪表字段设置
        /// </summary>
        private void OpenDUTFiledSetting()
        {
            // The settings view model is refreshed with the current UUT each time before its
            // dialog opens.
            DUTFSetting.InitDUTFeatureData(UUT);
            _uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
        }
        #endregion

        #region 绑定属性

        /// <summary>
        /// 新建或编辑客户
        /// </summary>
        private ICommand _NewOrEditCustomerCommand;
        /// <summary>
        /// 新建或编辑客户
        /// </summary>
        public IDelegateCommand NewOrEditCustomerCommand
        {
            // The backing fields are typed ICommand and read back with as, so a command that does
            // not implement IDelegateCommand reads as null. The other command properties below
            // follow the same pattern.
            get { return _NewOrEditCustomerCommand as IDelegateCommand; }
            private set { _NewOrEditCustomerCommand = value; }
        }

        /// <summary>
        /// 编辑UUT类型改变
        /// </summary>
        private ICommand _UUTTypeSelectionChangedCommand;
        /// <summary>
        /// 编辑UUT类型改变
        /// </summary>
        public IDelegateCommand UUTTypeSelectionChangedCommand
        {
            get { return _UUTTypeSelectionChangedCommand as IDelegateCommand; }
            private set { _UUTTypeSelectionChangedCommand = value; }
        }

        /// <summary>
        /// 管理字典
        /// </summary>
        private ICommand _ManageDictionaryCommand;
        /// <summary>
        /// 管理字典
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand
        {
            get { return _ManageDictionaryCommand as IDelegateCommand; }
            private set { _ManageDictionaryCommand = value; }
        }

        /// <summary>
        /// 管理客户
        /// </summary>
        private ICommand _ManageCustomerCommand;
        /// <summary>
        /// 管理客户
        /// </summary>
        public IDelegateCommand ManageCustomerCommand
        {
            get { return _ManageCustomerCommand as IDelegateCommand; }
            private set { _ManageCustomerCommand = value; }
        }

        /// <summary>
        /// 类型改变
        /// </summary>
        private ICommand _UUTClassificationSelectionChangedCommand;
        /// <summary>
        /// 类型改变
        /// </summary>
        public IDelegateCommand UUTClassificationSelectionChangedCommand
        {
            get { return _UUTClassificationSelectionChangedCommand as IDelegateCommand; }
            private set { _UUTClassificationSelectionChangedCommand = value; }
        }

        /// <summary>
        /// 保存UUT
        /// </summary>
        private ICommand _SaveCommand;
        /// <summary>
        /// 保存UUT
        /// </summary>
        public IDelegateCommand SaveCommand
        {
            get { return _SaveCommand as IDelegateCommand; }
            private set { _SaveCommand = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// UUT
        /// </summary>
        private DomainModel.UUT _UUT;
        /// <summary>
        /// UUT
        /// </summary>
        public DomainModel.UUT UUT
        {
            get { return _UUT; }
            // Type changes and template actions replace the UUT as a whole, so code holding an
            // older reference keeps the old object.
            set { SetPropertyValue(ref _UUT, value); }
        }

        /// <summary>
        /// UUT特有属性
        /// </summary>
        private FeatureDataViewModelBase _UUTFeatureData;
        /// <summary>
        /// UUTFeature
        /// </summary>
        public FeatureDataViewModelBase UUTFeatureData
        {
            get { return _UUTFeatureData; }
            // Rebuilt by UUTTypeSelectionChanged and ManageDutModel, and may be null. Validation,
            // saving and IsShowDUTProfile check for null before using it.
            set { SetPropertyValue(ref _UUTFeatureData, value); }
        }

        /// <summary>
        /// 添加按钮
        /// </summary>
        private ICommand _AddCommand;
        /// <summary>
        /// 添加按钮
        /// </summary>
        public IDelegateCommand AddCommand
        {
            get { return _AddCommand as IDelegateCommand; }
            private set { _AddCommand = value; }
        }

        /// <summary>
        /// 校准后刷新
        /// </summary>
        private ICommand _RefreshUICommand;
        /// <summary>
        /// 校准后刷新
        /// </summary>
        public IDelegateCommand RefreshUICommand
        {
            get { return _RefreshUICommand as IDelegateCommand; }
            private set { _RefreshUICommand = value; }
        }

        /// <summary>
        /// 是否可编辑UUT型号
        /// </summary>
        private bool _IsEnableEditUUTType;
        /// <summary>
        /// 是否可编辑UUT型号
        /// </summary>
        public bool IsEnableEditUUTType
        {
            get { return _IsEnableEditUUTType; }
            set { SetPropertyValue(ref _IsEnableEditUUTType, value); }
        }

        /// <summary>
        /// 是否继续添加UUT
        /// </summary>
        private bool _IsContinueAddUUT;
        /// <summary>
        /// 是否继续添加UUT
        /// </summary>
        public bool IsContinueAddUUT
        {
            get { return _IsContinueAddUUT; }
            set { SetPropertyValue(ref _IsContinueAddUUT, value); }
        }

        /// <summary>
        /// 是否流程入口页面
        /// </summary>
        public bool IsTestProgramEntry { get; set; }

        /// <summary>
        /// 是否仅显示添加按钮
        /// </summary>
        public bool IsShowOnlyAddBtn { get; set; }

        /// <summary>
        /// 是否显示确认按钮
        /// </summary>
        public bool IsShowOKBtn { get; set; }

        /// <summary>
        /// 结果提示
        /// </summary>
        private string _ResultStatus;
        /// <summary>
        /// 结果提示
        /// </summary>
        public string ResultStatus
        {
            get { return _ResultStatus; }
            set { SetPropertyValue(ref _ResultStatus, value); }
        }

        private bool _IsShowUUTClassification;
        /// <summary>
        /// 是否显示UUT分类
        /// </summary>
        public bool IsShowUUTClassification
        {
            get { return _IsShowUUTClassification; }
            set { SetPropertyValue(ref _IsShowUUTClassification, value); }
        }

        private List<UUTClassification> _UUTClassificationList;
        /// <summary>
        /// Uut分类列表
        /// </summary>
        public List<UUTClassification> UUTClassificationList
        {
            get { return _UUTClassificationList; }
            set { SetPropertyValue(ref _UUTClassificationList, value); }
        }

        private ObservableCollection<UUTType> _UUTTypeList;
        /// <summary>
        /// Uut类型集合
        /// </summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value); }
        }

        private ObservableCollection<string> _UUTNameList;
        /// <summary>
        /// Uut名称集合
        /// </summary>
        public ObservableCollection<string> UUTNameList
        {
            get { return _UUTNameList; }
            set { SetPropertyValue(ref _UUTNameList, value); }
        }

        private ObservableCollection<string> _UUTInstallModeList;
        /// <summary>
        /// Uut安装模式
        /// </summary>
        public ObservableCollection<string> UUTInstallModeList
        {
            get { return _UUTInstallModeList; }
            set { SetPropertyValue(ref _UUTInstallModeList, value); }
        }

        private ObservableCollection<string> _UUTInstallLocationList;
        /// <summary>
        /// Uut安装地点
        /// </summary>
        public ObservableCollection<string> UUTInstallLocationList
        {
            get { return _UUTInstallLocationList; }
            set { SetPropertyValue(ref _UUTInstallLocationList, value); }
        }

        private ObservableCollection<string> _UUTManufacturerNameList;
        /// <summary>
        /// Uut制造商
        /// </summary>
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get { return _UUTManufacturerNameList; }
            set { SetPropertyValue(ref _UUTManufacturerNameList, value); }
        }

        private ObservableCollection<string> _UUTModelList;
        /// <summary>
        /// Uut规格型号
        /// </summary>
        public ObservableCollection<string> UUTModelList
        {
            get { return _UUTModelList; }
            set { SetPropertyValue(ref _UUTModelList, value); }
        }

        private ObservableCollection<string> _UUTConnectionTypeList;
        /// <summary>
        /// Uut连接方式
        /// </summary>
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get { return _UUTConnectionTypeList; }
            set { SetPropertyValue(ref _UUTConnectionTypeList, value); }
        }

        private ObservableCollection<string> _UUTOtherInformationList;
        /// <summary>
        /// Uut其他信息
        /// </summary>
        public ObservableCollection<string> UUTOtherInformationList
        {
            get { return _UUTOtherInformationList; }
            set { SetPropertyValue(ref _UUTOtherInformationList, value); }
        }

        private List<CalibrationIntervalDateType> _CalIntervalTypeList;
        /// <summary>
        /// UUT校准周期类型集合
        /// </summary>
        public List<CalibrationIntervalDateType> CalIntervalTypeList
        {
            get { return _CalIntervalTypeList; }
            set { SetPropertyValue(ref _CalIntervalTypeList, value); }
        }

        private ObservableCollection<UUTCategory> _UUTCategoryList;
        /// <summary>
        /// UUT类别集合
        /// </summary>
        public ObservableCollection<UUTCategory> UUTCategoryList
        {
            get { return _UUTCategoryList; }
            set { SetPropertyValue(ref _UUTCategoryList, value); }
        }

        private List<Customer> _CustomerList;
        /// <summary>
        /// 客户集合
        /// </summary>
        public List<Customer> CustomerList
        {
            get { return _CustomerList; }
            set { SetPropertyValue(ref _CustomerList, value); }
        }

        private Customer _CustomerSelectedItem;
        /// <summary>
        /// 选中的客户
        /// </summary>
        public Customer CustomerSelectedItem
        {
            get { return _CustomerSelectedItem; }
            set { SetPropertyValue(ref _CustomerSelectedItem, value); }
        }

        /// <summary>
        /// 字典种类
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();
        /// <summary>
        /// 字典种类
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set { SetPropertyValue(ref _DictionaryCategories, value); }
        }

        private CalibrationProfileBase _UUTProfile;
        /// <summary>
        /// uut校准属性
        /// </summary>
        public CalibrationProfileBase UUTProfile
        {
            get { return _UUTProfile; }
            // Uses the SetPropertyValue overload with an explicit property name and a true flag,
            // unlike the other properties here.
            set { SetPropertyValue(ref _UUTProfile, value, "UUTProfile", true); }
        }

        /// <summary>
        /// 是否是批量模式
        /// </summary>
        public bool IsBatchMode { get; set; }

        /// <summary>
        /// 批量状态信息
        /// </summary>
        private string _BatchResultStatus;
        /// <summary>
        /// 批量状态信息
        /// </summary>
        public string BatchResultStatus
        {
            get { return _BatchResultStatus; }
            set { SetPropertyValue(ref _BatchResultStatus, value); }
        }

        private bool _IsShowDUTProfile = false;
        /// <summary>
        /// 是否显示被检仪表校准信息
        /// </summary>
        public bool IsShowDUTProfile
        {
            get { return _IsShowDUTProfile; }
            set { SetPropertyValue(ref _IsShowDUTProfile, value); }
        }
        #endregion

        private bool _IsShowEditBatchButton=true;
        /// <summary>
        /// 是否显示批量设置按钮
        /// </summary>
        public bool IsShowEditBatchButton
        {
            get { return _IsShowEditBatchButton; }
            set { SetPropertyValue(ref _IsShowEditBatchButton, value); }
        }

        private bool _IsCanSave = true;
        /// <summary>
        /// 是否可以保存
        /// </summary>
        public bool IsCanSave
        {
            get { return _IsCanSave; }
            // The setter bypasses SetPropertyValue. AddCommand and SaveCommand read the value
            // through their can-execute delegates.
            set { _IsCanSave = value; }
        }

        /// <summary>
        /// 当前是否是复制
        /// </summary>
        public bool IsCopy { get; set; }

        private bool _IsRecognizedDutInfo =false;
        /// <summary>
        /// 是否已经识别DUT信息
        /// </summary>
        public bool IsRecognizedDutInfo
        {
            get { return _IsRecognizedDutInfo; }
            set { SetPropertyValue(ref _IsRecognizedDutInfo,value); }
        }

        private ICommand _EditCalProfileCommand;
        /// <summary>
        /// 编辑校验信息
        /// </summary>
        public IDelegateCommand EditCalProfileCommand
        {
            get { return _EditCalProfileCommand as IDelegateCommand; }
            private set { _EditCalProfileCommand = value; }
        }

        private ICommand _OpenEditBatchCommand;
        /// <summary>
        /// 批量设置
        /// </summary>
        public IDelegateCommand OpenEditBatchCommand
        {
            get { return _OpenEditBatchCommand as IDelegateCommand; }
            private set { _OpenEditBatchCommand = value; }
        }

        /// <summary>
        /// 是否已初始化
        /// </summary>
        private bool _IsInitialized = false;
        /// <summary>
        /// Guard flag raised during construction and around InitProfile. While it is true,
        /// EditCalProfileMethod skips IsValidData.
        /// </summary>
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            set { SetPropertyValue(ref _IsInitialized, value); }
        }
        /// <summary>
        /// 是否保存到数据库
        /// </summary>
        private bool _IsSaveToDatabase = true;
        /// <summary>
        /// 是否保存到数据库
        /// </summary>
        public bool IsSaveToDatabase
        {
            get { return _IsSaveToDatabase; }
            set {
                // Turning database saving off also shows the OK button and hides the add-only
                // option. Turning it back on restores neither.
                if (SetPropertyValue(ref _IsSaveToDatabase, value))
                {
                    if (_IsSaveToDatabase==false)
                    {
                        IsShowOKBtn = true;
                        IsShowOnlyAddBtn = false;
                    }
                }
            }
        }

        private bool _IsUsedAsDutModel = false;
        /// <summary>
        /// 编辑UUT作为模板
        /// </summary>
        public bool IsUsedAsDutModel
        {
            get { return _IsUsedAsDutModel; }
            set
            {
                // Template mode shows the edit-template button and hides the manage-template one.
                // Setting it to false changes neither button.
                SetPropertyValue(ref _IsUsedAsDutModel, value);
                if (_IsUsedAsDutModel)
                {
                    IsShowEditDutModel = _IsUsedAsDutModel;
                    IsShowManageDutModel = !_IsUsedAsDutModel;
                }
            }

        }

        private ICommand _EditDutModelCommand;
        /// <summary>
        /// 编辑模板
        /// </summary>
        public IDelegateCommand EditDutModelCommand
        {
            get { return _EditDutModelCommand as IDelegateCommand; }
            private set { _EditDutModelCommand = value; }
        }

        private bool _IsShowEditDutModel = false;
        /// <summary>
        /// 是否显示编辑模板按钮
        /// </summary>
        public bool IsShowEditDutModel
        {
            get { return _IsShowEditDutModel; }
            set { SetPropertyValue(ref _IsShowEditDutModel, value); }
        }

        private ICommand _ManageDutModelCommand;
        /// <summary>
        /// 管理模板
        /// </summary>
        public IDelegateCommand ManageDutModelCommand
        {
            get { return _ManageDutModelCommand as IDelegateCommand; }
            private set { _ManageDutModelCommand = value; }
        }

        private bool _IsShowManageDutModel = true;
        /// <summary>
        /// 是否显示管理模板按钮
        /// </summary>
        public bool IsShowManageDutModel
        {
            get { return _IsShowManageDutModel; }
            set { SetPropertyValue(ref _IsShowManageDutModel, value); }
        }

        private ICommand _OpenDUTFiledSettingCommand;
        /// <summary>
        /// 打开被检仪表字段设置
        /// </summary>
        public IDelegateCommand OpenDUTFiledSettingCommand
        {
            get { return _OpenDUTFiledSettingCommand as IDelegateCommand; }
            private set { _OpenDUTFiledSettingCommand = value; }
        }
    }
}
