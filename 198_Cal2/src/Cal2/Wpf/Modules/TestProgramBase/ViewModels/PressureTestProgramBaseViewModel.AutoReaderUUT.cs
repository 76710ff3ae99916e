/*
 * Converts auto-reader DUT info into UUT records, gives them serial numbers and a calibration
 * interval, checks required fields, and saves each UUT together with its customer. It also handles
 * the reader side of a pressure test: waiting for readers to come online, pushing the program
 * status to intelligent readers, closing vent valves, and counting devices that share a license.
 * The UUT steps run in order. ConvertAutoReaderDutInfoToUUT fills the fields and builds a
 * serialized calibration profile, InitializeUUT adds serial numbers and the interval, IsUUTValid
 * gates saving, and SaveUUT links the customer before writing the UUT. The reader helpers share
 * AutoReaderVmList, _ProgramStatus and TestProgramStations with the rest of the class.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Text;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Device.Base.AutoCamera;
using Cal2.Windows.Interfaces;
using System.Threading;
using System.Collections.Concurrent;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Wpf.Business.Helper;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.DomainModel.Common;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 属性
        /// <summary>
        /// True only when at least one reader view model reports auto-switching; `== true` turns a
        /// null list into false, and an empty list also gives false.
        /// </summary>
        public bool IsAutoSwitchGaugeConnectorsType
        {
            // The `?.` makes a null AutoReaderVmList give null, and the comparison with true then
            // yields false.
            get { return AutoReaderVmList?.Any(t => t.IsAutoSwitchGaugeConnectorsType) == true; }
        }
        #endregion

        #region Private Meethod

        /// <summary>
        /// Copies reader-recognized values onto the UUT. Range, unit, resolution, tolerance and
        /// shot-pin are always overwritten, while the optional text fields are only overwritten
        /// when the reader supplied a non-null value. If the range and unit are complete, it then
        /// builds a calibration profile from the already-updated UUT and stores it serialized.
        /// </summary>
        protected virtual void ConvertAutoReaderDutInfoToUUT(AutoReaderDutInfo autoReaderDutInfo, UUT uut)
        {
            // Gauge and any unlisted signal type share the default branch, so an unknown type
            // becomes G rather than leaving the old sensor type.
            switch (autoReaderDutInfo.SignalType)
            {
                case PressureSignalType.Gauge:
                default:
                    uut.PressureSensorType = PressureSensorType.G;
                    break;
                case PressureSignalType.Absolute:
                    uut.PressureSensorType = PressureSensorType.A;
                    break;
                case PressureSignalType.Degree:
                    uut.PressureSensorType = PressureSensorType.D;
                    break;
            }
            uut.InputSignalLRV = autoReaderDutInfo.Lrv;
            uut.InputSignalURV = autoReaderDutInfo.Urv;
            uut.InputSignalUnit = autoReaderDutInfo.Unit;
            uut.UUTResolution = autoReaderDutInfo.Resolution; //精度分辨率
            uut.SelectedToleranceType = autoReaderDutInfo.AccuracyType;  //精度值的判断依据
            uut.ToleranceLevelSelectedItem = autoReaderDutInfo.Accuracy;//精度值
            uut.Shotpin = autoReaderDutInfo.IsShotpin;//震摆  
            // An empty or null reader name falls back to the name of the UUT's current type, so
            // the Name check in IsUUTValid passes after a conversion.
            if (string.IsNullOrEmpty(autoReaderDutInfo.Name) == true)
            {
                uut.Name = uut.CurrentUUTType.Name;
            }
            else
            {
                uut.Name = autoReaderDutInfo.Name;
            }
            //Customer
            if (autoReaderDutInfo.Customer != null)
            {
                uut.CustomerText = autoReaderDutInfo.Customer;
            }

            //Model
            if (autoReaderDutInfo.Model != null)
            {
                uut.Model = autoReaderDutInfo.Model;
            }

            //Manufacturer
            if (autoReaderDutInfo.Manufacturer != null)
            {
                uut.ManufacturerName = autoReaderDutInfo.Manufacturer;
            }

            // ServiceCondition is always assigned here. A usage value without a matching case
            // becomes Unknown and replaces whatever the UUT held before.
            switch (autoReaderDutInfo.Usage)
            {
                case UsageType.FirstCalibration:
                    uut.ServiceCondition = ServiceConditionType.FirstCalibration;
                    break;
                case UsageType.InServiceCalibration:
                    uut.ServiceCondition = ServiceConditionType.InServiceCalibration;
                    break;
                case UsageType.FollowUpCalibration:
                    uut.ServiceCondition = ServiceConditionType.FollowUpCalibration;
                    break;
                default:
                    uut.ServiceCondition = ServiceConditionType.Unknown;
                    break;
            }

            // A null value keeps the existing number. An empty string is non-null, so it still
            // overwrites.
            if (autoReaderDutInfo.Sn != null)
            {
                uut.FactoryNo = autoReaderDutInfo.Sn;
            }
            if (autoReaderDutInfo.SampleNo != null)
            {
                uut.SampleNo = autoReaderDutInfo.SampleNo;
            }
            if (autoReaderDutInfo.ConsignationNo != null)
            {
                uut.ConsignationNo = autoReaderDutInfo.ConsignationNo;
            }
            if (autoReaderDutInfo.ReserveNoOne != null)
            {
                uut.ReserveNoOne = autoReaderDutInfo.ReserveNoOne;
            }
            if (autoReaderDutInfo.ReserveNoTwo != null)
            {
                uut.ReserveNoTwo = autoReaderDutInfo.ReserveNoTwo;
            }

            // The profile helper needs a full range. If LRV, URV or the unit is missing,
            // CalProfileData keeps its previous value.
            if (uut.InputSignalLRV != null &&
                uut.InputSignalURV != null &&
                !string.IsNullOrEmpty(uut.InputSignalUnit))
            {
                // The helper reads the UUT, so every assignment above must come first or the
                // profile would reflect old range data.
                CalibrationProfileBase profile = new Business.Helper.UUTCalProfileHelper(uut, null, false, true, true, MyViewWindow, "").Profile;
                if (profile != null)
                {
                    // The hook runs before serialization, so any set-point change an override
                    // makes, including replacing the profile through ref, is what gets stored.
                    ProcessSetPoints(ref profile, autoReaderDutInfo);
                    uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
                }
            }
        }
        /// <summary>
        /// Prepares a UUT before it is shown or saved. It fetches serial numbers, sets IsCycleCal
        /// to true only when it is still null, and takes the calibration interval from
        /// CalibratingPeriodDAO, falling back to 6 years when no definition is found.
        /// </summary>
        protected virtual void InitializeUUT(UUT uut)
        {
            GetSerialNumber(uut);//序列号

            if (uut.IsCycleCal == null)
            {
                //是否周期性检定/校准
                uut.IsCycleCal = true;
            }

            CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(uut);
            if (calibratingPeriodDefinition != null)
            {
                // The value is narrowed to byte, so it is kept unchanged only when it lies between
                // 0 and 255.
                uut.CalInterval = (byte)calibratingPeriodDefinition.Value;
                uut.CalIntervalDateTypeObject = calibratingPeriodDefinition.DateType;
            }
            else
            {
                //检定/校准周期，默认设置为6年
                uut.CalInterval = 6;
                uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Year;
            }
        }

        /// <summary>
        /// Fetches serial-number suggestions for five fields in the order given by the IDs. Results
        /// are read by position: 0 factory, 1 sample, 2 consignation, 3 reserve one and 4 reserve
        /// two. Any exception is passed to ExceptionHelper and not rethrown. The only return
        /// statement returns false.
        /// </summary>
        private bool GetSerialNumber(UUT uut)
        {
            try
            {
                ObservableCollection<int> serialFieldIDs = new ObservableCollection<int>()
                {
                    100,
                    200,
                    300,
                    700,
                    800
                };

                // IsUpdate is false here as well as in UpdateSerialNumber; persisting is left to
                // SerialNumberDAO.Update there.
                DutSerialNumberQueryArgs args = new DutSerialNumberQueryArgs()
                {
                    SerialFieldIDs = serialFieldIDs,
                    Handlers = new SerialNumberHandlers
                    {
                        TextFunctionDataSource = uut
                    },
                    Dut = uut,
                    IsUpdate = false
                };

                var serialNumbers = SerialNumberDAO.GetSerialNumber(args);
                // A lifted comparison with a null result is false, so a null list, or fewer than
                // five entries, leaves every serial-number property untouched.
                if (serialNumbers?.Count >= serialFieldIDs.Count)
                {
                    //录入页面扫码时，样式编号不搜索
                    if (uut.IsScanEdit == false || string.IsNullOrEmpty(uut.FactoryNo))
                        uut.FactoryNoSerialNumber = serialNumbers[0];

                    // Positions 1 to 4 follow the order of serialFieldIDs (200, 300, 700, 800);
                    // reordering that list would attach serials to the wrong fields.
                    uut.SampleNoSerialNumber = serialNumbers[1];
                    uut.ConsignationNoSerialNumber = serialNumbers[2];
                    uut.ReserveNoOneSerialNumber = serialNumbers[3];
                    uut.ReserveNoTwoSerialNumber = serialNumbers[4];
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            return false;
        }

        /// <summary>
        /// Moves each auto-numbered field to a freshly fetched serial. A field is replaced only if
        /// its current text still equals the string of the serial it was given earlier, so text the
        /// user typed in is kept. Replaced serials are collected and passed to
        /// SerialNumberDAO.Update, whose result is returned. It returns false when fewer than five
        /// serials come back. Unlike GetSerialNumber, it lets exceptions propagate.
        /// </summary>
        private bool UpdateSerialNumber(UUT uut)
        {
            ObservableCollection<int> serialFieldIDs = new ObservableCollection<int>()
                {
                    100,
                    200,
                    300,
                    700,
                    800
                };

            DutSerialNumberQueryArgs args = new DutSerialNumberQueryArgs()
            {
                SerialFieldIDs = serialFieldIDs,
                Handlers = new SerialNumberHandlers
                {
                    TextFunctionDataSource = uut
                },
                Dut = uut,
                IsUpdate = false
            };

            var serialNumbers = SerialNumberDAO.GetSerialNumber(args);
            if (serialNumbers?.Count >= serialFieldIDs.Count)
            {
                ObservableCollection<SerialNumber> updateSerial = new ObservableCollection<SerialNumber>();
                //FactoryNoSerialNumberFieldID
                if (uut.FactoryNo == uut.FactoryNoSerialNumber?.CurrentSerialNumberString)
                {
                    uut.FactoryNoSerialNumber = serialNumbers[0];
                    if (uut.FactoryNoSerialNumber != null)
                    {
                        uut.FactoryNo = uut.FactoryNoSerialNumber.CurrentSerialNumberString;
                        updateSerial.Add(uut.FactoryNoSerialNumber);
                    }
                }

                //SampleNoSerialNumberFieldID
                if (uut.SampleNo == uut.SampleNoSerialNumber?.CurrentSerialNumberString)
                {
                    uut.SampleNoSerialNumber = serialNumbers[1];
                    if (uut.SampleNoSerialNumber != null)
                    {
                        uut.SampleNo = uut.SampleNoSerialNumber.CurrentSerialNumberString;
                        updateSerial.Add(uut.SampleNoSerialNumber);
                    }
                }


                //ConsignationNoSerialNumberFieldID
                if (uut.ConsignationNo == uut.ConsignationNoSerialNumber?.CurrentSerialNumberString)
                {
                    uut.ConsignationNoSerialNumber = serialNumbers[2];
                    if (uut.ConsignationNoSerialNumber != null)
                    {
                        uut.ConsignationNo = uut.ConsignationNoSerialNumber.CurrentSerialNumberString;
                        updateSerial.Add(uut.ConsignationNoSerialNumber);
                    }
                }

                //ReserveNoOneSerialNumberFieldID
                if (uut.ReserveNoOne == uut.ReserveNoOneSerialNumber?.CurrentSerialNumberString)
                {
                    uut.ReserveNoOneSerialNumber = serialNumbers[3];
                    if (uut.ReserveNoOneSerialNumber != null)
                    {
                        uut.ReserveNoOne = uut.ReserveNoOneSerialNumber.CurrentSerialNumberString;
                        updateSerial.Add(uut.ReserveNoOneSerialNumber);
                    }
                }

                //ReserveNoTwoSerialNumberFieldID
                if (uut.ReserveNoTwo == uut.ReserveNoTwoSerialNumber?.CurrentSerialNumberString)
                {
                    uut.ReserveNoTwoSerialNumber = serialNumbers[4];
                    if (uut.ReserveNoTwoSerialNumber != null)
                    {
                        uut.ReserveNoTwo = uut.ReserveNoTwoSerialNumber.CurrentSerialNumberString;
                        updateSerial.Add(uut.ReserveNoTwoSerialNumber);
                    }
                }
                // If no field matched, an empty collection is passed, and the return value is
                // whatever Update does with it.
                return SerialNumberDAO.Update(updateSerial);

            }
            return false;
        }

        /// <summary>
        /// 检查UUT是否有效
        /// </summary>
        /// <param name="messageresxName"></param>
        /// <returns></returns>
        protected virtual bool IsUUTValid(UUT uut, out string messageresxName, out ObservableCollection<string> unValidString)
        {
            // Each number setting that is both in use and necessary adds its localized label when
            // the matching field is empty; Name is required regardless of settings. On failure the
            // out string is set to a resource key.
            messageresxName = string.Empty;
            unValidString = new ObservableCollection<string>();
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty(uut.FactoryNo))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"));
            }
            if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(uut.SampleNo))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO"));
            }
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(uut.ConsignationNo))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO"));
            }
            if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(uut.DUTNo))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DUTNO"));
            }
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoOne))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE"));
            }
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoTwo))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO"));
            }
            if (string.IsNullOrEmpty(uut.Name))
            {
                unValidString.Add(LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"));
            }
            // Cycle-calibration info is checked only after the field labels. A UUT with every
            // field filled but invalid cycle info returns false with an empty unValidString, so
            // callers must not assume the list names the problem.
            if (unValidString.Count == 0 && uut.IsValidCycleCalInfo())
            {
                return true;
            }
            else
            {
                messageresxName = "LANG_AUTOMATICCOLLECTION_EMPTYERROR";
                return false;
            }
        }

        /// <summary>
        /// 保存UUT信息
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        protected virtual bool SaveUUT(UUT uut)
        {
            //是否新建UUT
            if (uut.IsNew)
            {
                // CreateDate is stamped only for new records, while UpdateDate and Operator are
                // refreshed on every save.
                uut.CreateDate = DateTime.Now; //创建日期
            }

            // Without a category, the UUT is filed under ID "1".
            uut.NewCategoryID = uut.UUTCategory != null ? uut.UUTCategory.NewCategoryID : "1"; //所属分类
            uut.UpdateDate = DateTime.Now; //更新日期
            uut.Operator = GlobalParam.Instance.LoginUser.UserName; //操作员
            uut.InputSignalString = uut.RangeString; //计量范围
            // The customer is resolved first so that NewCustomerID and Customer are already set
            // when UUTDAO.Save writes the record.
            SaveCustomer(uut);
            //保存UUT数据            
            return UUTDAO.Save(uut);
        }

        /// <summary>
        /// 保存客户
        /// </summary>
        /// <param name="uut"></param>
        private void SaveCustomer(UUT uut) 
        {
            // Looks the customer up by the typed name. An unknown name creates a new customer
            // through NewCustomerViewModel's OK command and then reads NewCustomerID back from
            // that same object. An empty name detaches the UUT from any customer.
            if (!string.IsNullOrEmpty(uut.CustomerText))
            {
                Customer customer = CustomerDAO.GetDataByCustomerName(uut.CustomerText);
                if (customer == null)
                {
                    // 如果客户不存在，则新建客户
                    Customer customerValue = new Customer();
                    customerValue.Name = uut.CustomerText;
                    NewCustomerViewModel newCustomerViewModel = new NewCustomerViewModel(customerValue);
                    newCustomerViewModel.OKCommand.Execute(null);
                    uut.NewCustomerID = customerValue.NewCustomerID;
                }
                else
                {
                    // For an existing customer the ID and name always come from the stored record.
                    // The UUT's own contact fields win when non-empty, and the stored values only
                    // fill the blanks.
                    uut.NewCustomerID = customer.NewCustomerID;
                    if (uut.Customer != null)
                    {
                        uut.Customer.NewCustomerID = customer.NewCustomerID;
                        uut.Customer.Name = customer.Name;
                        // For example, an empty Address on the UUT's customer takes the stored
                        // Address, while a non-empty one is kept as entered; the fields below
                        // follow the same rule.
                        uut.Customer.Address = string.IsNullOrEmpty(uut.Customer.Address) ? customer.Address : uut.Customer.Address;
                        uut.Customer.Contacts = string.IsNullOrEmpty(uut.Customer.Contacts) ? customer.Contacts : uut.Customer.Contacts;
                        uut.Customer.Telephone = string.IsNullOrEmpty(uut.Customer.Telephone) ? customer.Telephone : uut.Customer.Telephone;
                        uut.Customer.Website = string.IsNullOrEmpty(uut.Customer.Website) ? customer.Website : uut.Customer.Website;
                        uut.Customer.Fax = string.IsNullOrEmpty(uut.Customer.Fax) ? customer.Fax : uut.Customer.Fax;
                        uut.Customer.Email = string.IsNullOrEmpty(uut.Customer.Email) ? customer.Email : uut.Customer.Email;
                        uut.Customer.Remark = string.IsNullOrEmpty(uut.Customer.Remark) ? customer.Remark : uut.Customer.Remark;
                        uut.Customer.ZipCode = string.IsNullOrEmpty(uut.Customer.ZipCode) ? customer.ZipCode : uut.Customer.ZipCode;
                    }
                    else
                    {
                        uut.Customer = customer;
                    }
                    // The text is normalized to the stored name, so it matches the linked customer
                    // exactly.
                    uut.CustomerText = customer.Name;
                }
            }
            else
            {
                // Clearing both fields keeps UUTDAO.Save from writing a link to a customer the
                // text no longer names.
                uut.NewCustomerID = "";
                uut.Customer = null;
            }
        }

        /// <summary>
        /// The base version leaves the profile unchanged. Overrides can edit its set points from
        /// the reader info or swap in another profile through ref before
        /// ConvertAutoReaderDutInfoToUUT serializes it.
        /// </summary>
        protected virtual void ProcessSetPoints(ref CalibrationProfileBase calibrationProfile, AutoReaderDutInfo dutInfo)
        {

        }
        #endregion

        #region Public Method

        /// <summary>
        /// Forwards the connector type to every reader view model; with a null list nothing
        /// happens.
        /// </summary>
        public virtual void SetGaugeConnectorsType(GaugeConnectorsType gaugeConnectorsType)
        {
            AutoReaderVmList?.ForEach(t =>
            {
                t.SetGaugeConnectorsType(gaugeConnectorsType);
            });
        }
        /// <summary>
        /// Counts the readers that use the given license number. It returns 0 for an empty reader
        /// list or an empty number. In traditional mode, or without station support, it counts
        /// reader view models; otherwise it counts only enabled stations whose reader carries that
        /// license, so disabled stations are left out.
        /// </summary>
        public int GetSameLicenseDevice(string licenseNumber)
        {
            if (AutoReaderVmList.Count < 1 || string.IsNullOrEmpty(licenseNumber))
            {
                return 0;
            }
            else if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                return AutoReaderVmList.Where(t => t.License != null && t.License.Number == licenseNumber).Count();
            }
            else
            {
                return TestProgramStations
                .Where(t => t.Enabled == true && (t.AutoReader?.License?.Number == licenseNumber)).Count();
            }
        }
        #endregion

        #region Static field

        /// <summary>
        /// Builds the info through the single-argument overload and sets Sn to the given number
        /// only when a result exists; a null result is returned as null.
        /// </summary>
        public static AutoReaderDutInfo BuildAutoReaderDutInfo(string uutNumber, UUTBaseInfo uutInfo)
        {
            var reslut = BuildAutoReaderDutInfo(uutInfo);
            if (reslut != null)
            {
                reslut.Sn = uutNumber;
            }
            return reslut;
        }
        #endregion

        #region 采集资源相关
        /// <summary>
        /// 关闭排气阀
        /// </summary>
        protected void CloseVentValve()
        {
            // Fetches the boards whose vent can be closed and closes them concurrently with PLINQ.
            // Any exception, including the AggregateException ForAll raises, is logged and
            // swallowed, so callers continue even if a valve was not closed.
            try
            {
                MetrologyBase.VentValveType ventValveType;

                var pressureJunctionBoards = GetCanVentPressureJunctionBoards(out ventValveType);
                if (pressureJunctionBoards?.Count > 0)
                {
                    pressureJunctionBoards.AsParallel()
                        .ForAll(b =>
                        {
                            b.CloseVentValvePressureControllerVent(null);
                        });
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Maps the program status to the status sent to readers. Trace: Initializing sets Action,
        /// and the if/else chain that follows matches none of its branches, so Action is returned.
        /// Statuses listed in no branch return None.
        /// </summary>
        private Cal2.Device.Base.InstrumentRecognizer.AIRTestStatus GetAIRTestStatus()
        {
            AIRTestStatus status = Cal2.Device.Base.InstrumentRecognizer.AIRTestStatus.None;
            if (_ProgramStatus == TestProgramStatus.Initializing)
            {
                status = AIRTestStatus.Action;
            }
            if (_ProgramStatus == TestProgramStatus.Calibrating ||
                _ProgramStatus == TestProgramStatus.Pausing || _ProgramStatus == TestProgramStatus.Paused
                || _ProgramStatus == TestProgramStatus.OverPressure
                || _ProgramStatus == TestProgramStatus.Exercising
                || _ProgramStatus == TestProgramStatus.ExerciseFinishing
                || _ProgramStatus == TestProgramStatus.CollectingData)
            {
                status = AIRTestStatus.Collecting;
            }
            else if (_ProgramStatus == TestProgramStatus.Stopping)
            {
                status = AIRTestStatus.Stopping;
            }
            else if (_ProgramStatus == TestProgramStatus.Finished || _ProgramStatus == TestProgramStatus.Stopped ||_ProgramStatus == TestProgramStatus.NoStartup)
            {
                status = AIRTestStatus.None;
            }
            return status;
        }

        /// <summary>
        /// For each reader view model that has a UUT panel, starts a task that pushes the new task
        /// status, but only to readers implementing IIntelligentReader. The tasks are not awaited,
        /// so the order across readers is not fixed and errors inside them are not seen here.
        /// </summary>
        private void PressureTestProgramBaseViewModel_NotifyAIRTestStatusChanged(object sender, Cal2.Device.Base.InstrumentRecognizer.AIRTaskEventArgs e)
        {        
            AutoReaderVmList.ForEach(t =>
            {
                if (t.UUTPanel != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        if (t.Reader is Cal2.Device.Interfaces.InstrumentRecognizer.IIntelligentReader)
                            (t.Reader as Cal2.Device.Interfaces.InstrumentRecognizer.IIntelligentReader).SetTestStatus(e.TaskStatus);
                    });
                }
            });
        }

        /// <summary>
        /// 等待读取器上线
        /// </summary>
        /// <returns></returns>
        protected bool IsAutoReaderOnLine()
        {
            // Gen1 读取器总是显示上线，因为我们无法进行通讯。
            if (!IsGen2Recognizer)
            {
                // Non-Gen2 readers cannot report their state, so no waiting is done.
                return true;
            }

            // Check if any reader is open
            var isOnLine = false;
            // Polls once per second. waitCount rises to 6 before the condition fails, giving at
            // most six checks and six one-second sleeps, about 6 s of blocking on the calling
            // thread.
            int waitCount = 0;
            do
            {
                isOnLine = AutoReaderVmList.Any(t => t.AIRStatus.IsOpen);
                if (!isOnLine)
                {
                    System.Threading.Thread.Sleep(1000);
                    waitCount++;
                }
            } while (!isOnLine && waitCount <= 5);

            if (!isOnLine)
            {
                // After polling fails, the wait dialog is shown through DispatcherInvoke so it
                // runs on the UI thread. The result counts as online only if the dialog returns
                // true; a false or null result keeps it offline.
                DispatcherInvoke(() =>
                {
                    var autoReaderOffLineWaitViewModel = new AutoReaderOffLineWaitViewModel(AutoReaderVmList, 15, 3);
                    isOnLine = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AutoReaderOffLineWaitView",
                        autoReaderOffLineWaitViewModel) == true;
                });
            }

            return isOnLine;
        }

        /// <summary>
        /// 设置识读器的焦点消失
        /// </summary>
        private void SetDefaultRecognizeFocus()
        {
            // Clears the recognize focus on all readers concurrently; a null list is a no-op.
            AutoReaderVmList?.AsParallel().ForAll(t => t.SetDefaultRecognizeFocus());
        }
        #endregion
    }
}
