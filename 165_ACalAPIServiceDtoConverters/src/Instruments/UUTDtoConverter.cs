/*
 * Converts instruments under test between the domain model (UUT and UUTBaseInfo) and the client
 * DTO Instrument, in both directions. The static entry points call CreateConverter, which scans
 * this assembly for types tagged with InstrumentObjectConvertAttribute and instantiates the one
 * whose type ID matches, falling back to this base class. The virtual one-argument Convert methods
 * build the target object for a type. The two-argument Convert methods copy the fields every
 * instrument shares, and ConvertProfile and the accuracy helpers translate test profiles and
 * pressure accuracies. Writing into the domain model validates first and can throw, while reading
 * a UUT logs failures and yields null.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ACalAPIService.DtoConverters.Attributes;
using dtoIns = Selbera.ACal.Dto.Instruments;
using dtoData = Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using Unit = Selbera.ACal.Dto.Unit;

namespace ACalAPIService.DtoConverters.Instruments
{
    public class UUTDtoConverter
    {
        /// <summary>
        /// Static, so every converter instance and subclass shares one slot. It is set by the
        /// dto-to-domain Convert after validation passes, and afterwards holds the most recent
        /// instrument passed to it.
        /// </summary>
        protected static Selbera.ACal.Dto.Instruments.Instrument _DtoInstrument;
        /// <summary>
        /// Companion to _DtoInstrument, assigned at the same point. It holds the domain object that
        /// was being filled during that call.
        /// </summary>
        protected static Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo _ACalUUTBaseInfo;

        #region 读取——UUT转化为UUTInfo
        /// <summary>
        /// Get dto instruments by acal objects
        /// </summary>
        /// <param name="uutList"></param>
        /// <returns></returns>
        public static List<dtoIns.Instrument> GetDtoObjects(IEnumerable<UUT> uutList)
        {
            var instruments = new List<dtoIns.Instrument>();
            // A null or empty sequence returns an empty list rather than throwing.
            if (uutList != null && uutList.Count() > 0)
            {
                // All is used only to visit every item: the lambda always returns true, so nothing
                // stops early. A UUT that fails to convert adds a null entry, so the output keeps
                // the input's count and order.
                uutList.All(t =>
                {
                    instruments.Add(GetDtoObject(t));
                    return true;
                });
            }
            return instruments;
        }
        /// <summary>
        /// Get dto instrument by acal object
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static dtoIns.Instrument GetDtoObject(UUT uut)
        {
            try
            {
                // Any exception from building the info or from the type-specific conversion is
                // logged and turned into a null result, so one bad UUT does not abort a list
                // conversion.
                var uutInfo = UUTBaseInfo.CreateInstance(uut);
                return GetDtoObject(uutInfo);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Get dto instruments by acal objects
        /// </summary>
        /// <param name="uutList"></param>
        /// <returns></returns>
        public static List<dtoIns.Instrument> GetDtoObjects(IEnumerable<UUTBaseInfo> uutList)
        {
            var instruments = new List<dtoIns.Instrument>();
            // Unlike the UUT overload there is no null check here, so a null sequence makes the
            // LINQ All call throw.
            uutList.All(t =>
            {
                instruments.Add(GetDtoObject(t));
                return true;
            });
            return instruments;
        }

        /// <summary>
        /// Get dto instrument by acal object
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public static dtoIns.Instrument GetDtoObject(UUTBaseInfo uutInfo)
        {
            // Selects the converter by the domain type ID (isACal true). CreateConverter falls
            // back to a plain UUTDtoConverter, whose Convert returns an instrument of type
            // Unknown.
            var converter = CreateConverter(uutInfo.UUTType.UUTTypeID, true);
            if (converter == null)
                return null;
            else
                return converter.Convert(uutInfo);
        }
        #endregion

        #region 写入——把UUT的Dto对象转化为Acal的UUT对象
        /// <summary>
        /// Convert list from dto uut to acal uut
        /// 写入——从Acal服务客户端SDK中的Dto结构对象转化为服务器内部真正的Acal模型
        /// </summary>
        /// <param name="uutList"></param>
        /// <returns></returns>
        public static List<UUT> GetUUTList(IEnumerable<dtoIns.Instrument> uutList)
        {
            var instruments = new List<UUT>();

            uutList.All(t =>
            {
                // A dto that yields no info object adds a null entry, so positions still line up
                // with the input.
                instruments.Add(GetUUT(t));
                return true;
            });
            return instruments;
        }

        public static UUT GetUUT(dtoIns.Instrument ins)
        {
            var uutInfo = GetUUTInfo(ins);

            if (uutInfo != null)
                return uutInfo.ConvertToUUT();
            else
                return null;
        }

        /// <summary>
        /// Convert list from dto uut to acal uutinfo
        /// </summary>
        /// <param name="uutList"></param>
        /// <returns></returns>
        public static List<UUTBaseInfo> GetUUTInfoList(IEnumerable<dtoIns.Instrument> uutList)
        {
            var instruments = new List<UUTBaseInfo>();

            uutList.All(t =>
            {
                instruments.Add(GetUUTInfo(t));
                return true;
            });
            return instruments;
        }

        /// <summary>
        /// Create uut info object by dto uut object
        /// </summary>
        /// <param name="ins"></param>
        /// <returns></returns>
        public static UUTBaseInfo GetUUTInfo(dtoIns.Instrument ins)
        {
            // Selects the converter by the DTO InstrumentType (isACal false). Validation and field
            // copying happen inside the type-specific Convert, so a dto that is missing a required
            // field throws out of this method.
            var converter = CreateConverter(ins.InstrumentType, false);
            if (converter == null)
                return null;
            else
            {
                var uutInfo = converter.Convert(ins);
                // The UUT is derived from the info object before DUTProfile is assigned from the
                // separately converted profile below.
                uutInfo.UUT = uutInfo.ConvertToUUT();

                var dutProfile = converter.ConvertProfile(ins.TestProfile);
                uutInfo.DUTProfile = dutProfile;
                return uutInfo;
            }
        }

        /// <summary>
        /// 根据DTO类型获取UUTType
        /// </summary>
        /// <param name="instrumentType"></param>
        public static UUTType GetUUTType(dtoIns.InstrumentType instrumentType)
        {
            UUTType insType = null;

            // The enumerable is lazy, so the assembly scan runs only as this foreach pulls items.
            // The loop stops at the first match.
            var instrumentConvertAttrs = ForEachInstrumentObjectConvertAttribute(instrumentType, false);

            foreach (var attribute in instrumentConvertAttrs)
            {
                if (attribute == null)
                    continue;

                if(attribute.DtoInsTypeID == instrumentType)
                {
                    // Maps the attribute's domain type ID to a UUTType. The result stays null if
                    // no tagged type declares this DTO type.
                    insType = UUTTypeHelper.GetUUTType(attribute.ACalInsTypeID);
                    break;
                }
            }
            return insType;
        }
        #endregion

        /// <summary>
        /// Every call reflects over all types in the assembly that defines
        /// InstrumentObjectConvertAttribute, so the cost grows with that assembly's size. isACal
        /// chooses which attribute ID is compared with insTypeID.
        /// </summary>
        public static UUTDtoConverter CreateConverter(object insTypeID,bool isACal = true)
        {
            UUTDtoConverter converter = null;
            var all = typeof(InstrumentObjectConvertAttribute).Assembly.GetTypes();

            foreach (var type in all)
            {
                var attributes = type.GetCustomAttributes(false);
                if (attributes == null || attributes.Length == 0)
                    continue;

                foreach (var attribute in attributes)
                {
                    if (!(attribute is InstrumentObjectConvertAttribute))
                        continue;

                    var itemattr = attribute as InstrumentObjectConvertAttribute;
                    if (itemattr == null)
                        continue;

                    if (isACal)
                    {
                        // The cast to dynamic defers the != to run time, so the operator is chosen
                        // from the actual type inside the boxed insTypeID rather than object
                        // reference equality.
                        if (itemattr.ACalInsTypeID != (dynamic)insTypeID)
                            continue;
                    }
                    else
                    {
                        if (itemattr.DtoInsTypeID != (dynamic)insTypeID)
                            continue;
                    }

                    // There is no break, so if several types carry a matching attribute, the last
                    // one in GetTypes order wins. Activator needs a public parameterless
                    // constructor. A matching type that is not a UUTDtoConverter yields null
                    // through as, replacing any earlier match.
                    converter = Activator.CreateInstance(type) as UUTDtoConverter;
                }
            }

            if (converter == null)
            {
                // The fallback means callers always get a converter back. Its virtual methods
                // produce only base objects: an Unknown instrument, a new UUTBaseInfo and an empty
                // profile.
                converter = new UUTDtoConverter();
            }

            return converter;
        }

        /// <summary>
        /// Applies the same type and ID filter as CreateConverter but yields every matching
        /// attribute instead of building a converter. Because it uses yield return, nothing runs
        /// until the caller enumerates.
        /// </summary>
        internal static IEnumerable<InstrumentObjectConvertAttribute> ForEachInstrumentObjectConvertAttribute(object insTypeID,bool isACal)
        {
            var all = typeof(InstrumentObjectConvertAttribute).Assembly.GetTypes();
            foreach (var type in all)
            {
                var attributes = type.GetCustomAttributes(false);
                if (attributes == null || attributes.Length == 0)
                    continue;

                foreach (var attribute in attributes)
                {
                    if (attribute is InstrumentObjectConvertAttribute) { }
                    else continue;

                    var itemattr = attribute as InstrumentObjectConvertAttribute;
                    if (itemattr == null)
                        continue;

                    if (isACal)
                    {
                        if (itemattr.ACalInsTypeID != (dynamic)insTypeID)
                            continue;
                    }
                    else
                    {
                        if (itemattr.DtoInsTypeID != (dynamic)insTypeID)
                            continue;
                    }

                    yield return itemattr;
                }
            }
        }

        protected virtual dtoIns.Instrument Convert(UUTBaseInfo uutInfo)
        {
            // Base behaviour for types with no dedicated converter. No fields are copied here; the
            // two-argument overload does that copying.
            return dtoIns.Instrument.Create(dtoIns.InstrumentType.Unknown);
        }

        /// <summary>
        /// Copies the fields shared by every instrument type from domain to DTO. Nullable dates and
        /// optional objects are copied only when present, so the DTO keeps its own defaults
        /// otherwise.
        /// </summary>
        protected virtual void Convert(UUTBaseInfo sourceUUT, dtoIns.Instrument ins)
        {
            ins.ID = sourceUUT.UUTID;
            ins.Name = sourceUUT.UUTName;
            ins.Model = sourceUUT.Model;
            ins.FactoryNo = sourceUUT.FactoryNo;
            ins.SampleNo = sourceUUT.SampleNo;
            ins.ConnectionType = sourceUUT.ConnectionType;
            ins.OtherInformation = sourceUUT.OtherInformation;
            ins.DUTNo = sourceUUT.DUTNo;
            ins.OrderNo = sourceUUT.ConsignationNo;

            #region Reserve
            ins.ReserveNoOne = sourceUUT.ReserveNoOne;
            ins.ReserveNoTwo = sourceUUT.ReserveNoTwo;
            #endregion

            ins.ManufactureDate = sourceUUT.ManufactureDate;
            ins.Manufacturer = sourceUUT.Manufacturer;
            ins.Remark = sourceUUT.Remark;

            // When CreateDate has no value, CreatedTime keeps whatever Instrument.Create set. The
            // reverse conversion turns DateTime.MinValue into DateTime.Now.
            if (sourceUUT.CreateDate.HasValue)
                ins.CreatedTime = sourceUUT.CreateDate.Value;
            if (sourceUUT.UpdateDate.HasValue)
                ins.UpdateDate = sourceUUT.UpdateDate.Value;

            ins.Operator = sourceUUT.Operator;

            if (sourceUUT.Catagory != null)
            {
                ins.Category = sourceUUT.Catagory.Name;
            }

            // Installation is always created, even when the domain has no location or mode, so DTO
            // consumers receive an object rather than null.
            ins.Installation = new dtoData.InstrumentInstallationInfo();
            if (ins.Installation != null)
            {
                ins.Installation.Name = sourceUUT.InstallLocation;
                ins.Installation.InstallMode = sourceUUT.InstallMode;
            }

            // Owner is only created when a customer object exists. A bare Customer string with no
            // CustomerObject produces no Owner at all.
            if (sourceUUT.CustomerObject != null)
            {
                ins.Owner = new dtoData.InstrumentOwner();
                ins.Owner.OwnerID = sourceUUT.CustomerObject.NewCustomerID;
                ins.Owner.Name = sourceUUT.CustomerObject.Name;
                ins.Owner.Address = sourceUUT.CustomerObject.Address;
                ins.Owner.Contacts = sourceUUT.CustomerObject.Contacts;
                ins.Owner.Fax = sourceUUT.CustomerObject.Fax;
                ins.Owner.Email = sourceUUT.CustomerObject.Email;
                ins.Owner.Telephone = sourceUUT.CustomerObject.Telephone;
                ins.Owner.ZipCode = sourceUUT.CustomerObject.ZipCode;
                ins.Owner.Website = sourceUUT.CustomerObject.Website;

                if (sourceUUT.CustomerObject.CreateDate.HasValue)
                    ins.Owner.CreatedDate = sourceUUT.CustomerObject.CreateDate.Value;

                if (sourceUUT.CustomerObject.UpdateDate.HasValue)
                    ins.Owner.UpdateDate = sourceUUT.CustomerObject.UpdateDate.Value;

                ins.Owner.Operator = sourceUUT.CustomerObject.Operator;
                ins.Owner.Remark = sourceUUT.CustomerObject.Remark;

                // Falls back to the UUT's plain Customer text when the customer record has no
                // name.
                if (string.IsNullOrEmpty(ins.Owner.Name))
                    ins.Owner.Name = sourceUUT.Customer;
            }

            #region 服务条件 Service Condition

            // ServiceConditionType.Unknown and any other value not listed fall to InServiceTest.
            // The reverse conversion maps the DTO's None back to Unknown.
            if (sourceUUT.ServiceCondition == ServiceConditionType.FirstCalibration)
            {
                ins.Condition = Selbera.ACal.Dto.Data.ServiceCondition.InitialVerfication;
            }
            else if (sourceUUT.ServiceCondition == ServiceConditionType.InServiceCalibration)
            {
                ins.Condition = Selbera.ACal.Dto.Data.ServiceCondition.InServiceTest;
            }
            else if (sourceUUT.ServiceCondition == ServiceConditionType.FollowUpCalibration)
            {
                ins.Condition = Selbera.ACal.Dto.Data.ServiceCondition.SubsequentVerfication;
            }
            else
            {
                ins.Condition = Selbera.ACal.Dto.Data.ServiceCondition.InServiceTest;
            }

            #endregion

            ins.ReceivedDate = sourceUUT.ReceivedDate;

            // Without an interval, CalCycle is left untouched. The unit defaults to Months, so any
            // date type other than Days, Weeks or Year is reported as months.
            if (sourceUUT.CalInterval.HasValue)
            {
                var unit = Selbera.ACal.Dto.Data.DateUnit.Months;

                if (sourceUUT.CalIntervalDateType == CalibrationIntervalDateType.Days)
                {
                    unit = Selbera.ACal.Dto.Data.DateUnit.Days;
                }
                else if (sourceUUT.CalIntervalDateType == CalibrationIntervalDateType.Weeks)
                {
                    unit = Selbera.ACal.Dto.Data.DateUnit.Weeks;
                }
                else if (sourceUUT.CalIntervalDateType == CalibrationIntervalDateType.Year)
                {
                    unit = Selbera.ACal.Dto.Data.DateUnit.Years;
                }

                ins.CalCycle = new dtoData.TestCycle(sourceUUT.CalInterval.Value, unit, sourceUUT.IsCycleCal);
            }

            ins.LatestCalDate = sourceUUT.CalDate;
            ins.DueDate = sourceUUT.DueDate;
            ins.CalFee = sourceUUT.CalFee;

            try
            {
                // A profile conversion failure is swallowed here, leaving TestProfile as it was.
                // The reverse direction logs and rethrows instead.
                var convertProfile = ConvertProfile(sourceUUT.DUTProfile);
                ins.TestProfile = convertProfile;
            }
            catch (Exception)
            {
            }

            ins.Uncertainty = sourceUUT.Uncertainty;
            ins.EUncertainty = sourceUUT.EUncertainty;
            if (!string.IsNullOrEmpty(sourceUUT.ExtendFieldsString))
            {
                // Only the trimmed text is tested for a leading bracket or brace, but the
                // untrimmed string is stored. The reverse conversion looks for the same
                // JSON-looking text in EUncertainty.
                var t = sourceUUT.ExtendFieldsString.Trim();
                if (t.StartsWith("[") || t.StartsWith("{"))
                {
                    //扩展字段数据序列化成JSON字符串并存储InstrumentTestProfileBase.CalFee字段中，前提是CalFee不能具有意义（比如：CalFee="5500.00"是有意义的数字，CalFee="AB[{ID:1}]"无意义的数字）
                    ins.CalFee = sourceUUT.ExtendFieldsString;
                }
            }
        }

        /// <summary>
        /// Base implementation has no DUT profile mapping and returns null, so an instrument
        /// without a dedicated converter gets no TestProfile.
        /// </summary>
        public virtual InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            return null;
        }

        /// <summary>
        /// Returns null when accuracy is null or its Type is none of the four handled kinds.
        /// </summary>
        public dtoData.Accuracy AccuracyConverter(PressureAccuracy accuracy)
        {
            dtoData.Accuracy acc = null;
            if (accuracy != null)
            {
                if (accuracy.Type == AccuracyType.VerificationLevel)
                {
                    acc = new dtoData.NumericLevel(accuracy.FSPercent);
                }
                else if (accuracy.Type == AccuracyType.FullSpan)
                {
                    acc = new dtoData.FullSpanAccuracy(accuracy.FSPercent);
                }
                else if (accuracy.Type == AccuracyType.Grade)
                {
                    dtoData.ASMEGrade grade;
                    // The grade ID goes through its string form, so it is matched by enum name or
                    // numeric text. If parsing fails, the grade is the enum's default, the member
                    // with value zero.
                    if (!Enum.TryParse<dtoData.ASMEGrade>(accuracy.Grade.TypeID.ToString(), out grade))
                    {
                        grade = default(dtoData.ASMEGrade);
                    }

                    acc = new dtoData.AccuracyOfASME(grade);
                }
                else if (accuracy.Type == AccuracyType.Custom)
                {
                    var seg = new dtoData.SegmentFullSpanAndReadingAccuracy();
                    var items = new List<dtoData.FullSpanAndReadingTolerance>();
                    // Every segment is converted, including any whose range is empty. The reverse
                    // conversion skips empty ranges.
                    foreach (var item in accuracy.SegmentAccuracy.AccuracyItems)
                    {
                        dtoData.FullSpanAndReadingTolerance acc_item = new dtoData.FullSpanAndReadingTolerance();
                        // Unit.Parse receives each segment's unit text as stored. FixedValue
                        // becomes the constant term, and the reverse conversion writes that term
                        // back as FixedValue.
                        acc_item.Range = new PhysicalQuantityRange(item.RangeMin, item.RangeMax, Unit.Parse(item.Unit));
                        acc_item.FullSpan = item.PercentRange;
                        acc_item.Reading = item.PercentReading;
                        acc_item.Constant = item.FixedValue;
                        items.Add(acc_item);
                    }
                    seg.Items = items;

                    acc = seg;
                }
            }

            return acc;
        }





        /// <summary>
        /// Collects every failure rather than stopping at the first one, so the caller gets one
        /// message listing all missing fields. For example, an empty Name plus an empty FactoryNo
        /// while FactoryNo is marked necessary gives "The Name is necessary!\r\nThe FactoryNo is
        /// necessary!\r\n" and false.
        /// </summary>
        protected virtual bool Valid(dtoIns.Instrument ins, out string msg)
        {
            msg = string.Empty;
            bool valid = true;

            // Name is required unconditionally. The other checks depend on the global field
            // settings.
            if (string.IsNullOrEmpty(ins.Name))
            {
                msg += "The Name is necessary!\r\n";
                valid = false;
            }

            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary
                && string.IsNullOrEmpty(ins.FactoryNo))
            {
                msg += "The FactoryNo is necessary!\r\n";
                valid = false;
            }

            if (GlobalParam.Instance.SampleNoSetting.IsNecessary
                && string.IsNullOrEmpty(ins.SampleNo))
            {
                msg += "The SampleNo is necessary!\r\n";
                valid = false;
            }

            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary
                && string.IsNullOrEmpty(ins.OrderNo))
            {
                msg += "The OrderNo is necessary!\r\n";
                valid = false;
            }

            #region Reserve
            // The reserve fields are enforced only when the setting is both necessary and in use.
            // A necessary but unused field is never required.
            if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary
                && GlobalParam.Instance.ReserveNoOneSetting.IsUsing
                && string.IsNullOrEmpty(ins.ReserveNoOne))
            {
                msg += "The ReserveNoOne is necessary!\r\n";
                valid = false;
            }


            if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary
               && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing
               && string.IsNullOrEmpty(ins.ReserveNoTwo))
            {
                msg += "The ReserveNoTwo is necessary!\r\n";
                valid = false;
            }
            #endregion
            return valid;
        }

        /// <summary>
        /// Base behaviour for DTO types with no dedicated converter. It returns an empty info
        /// object and copies nothing.
        /// </summary>
        protected virtual UUTBaseInfo Convert(dtoIns.Instrument ins)
        {
            return new UUTBaseInfo();
        }

        /// <summary>
        /// Fills acalIns from the DTO, validating first so that an invalid DTO throws before any
        /// field of acalIns is touched. The exception message is the accumulated text from Valid.
        /// </summary>
        protected virtual void Convert(dtoIns.Instrument dtoIns, UUTBaseInfo acalIns)
        {
            string msg;
            if (!Valid(dtoIns, out msg))
                throw new Exception(msg);

            _DtoInstrument = dtoIns;
            _ACalUUTBaseInfo = acalIns;

            acalIns.UUTID = dtoIns.ID;
            acalIns.UUTName = dtoIns.Name;
            acalIns.Model = dtoIns.Model;
            acalIns.FactoryNo = dtoIns.FactoryNo;
            acalIns.SampleNo = dtoIns.SampleNo;
            acalIns.ConnectionType = dtoIns.ConnectionType;
            acalIns.OtherInformation = dtoIns.OtherInformation;
            acalIns.DUTNo = dtoIns.DUTNo;
            acalIns.ConsignationNo = dtoIns.OrderNo;

            #region 备用字段
            acalIns.ReserveNoOne = dtoIns.ReserveNoOne;
            acalIns.ReserveNoTwo = dtoIns.ReserveNoTwo;
            #endregion

            acalIns.ManufactureDate = dtoIns.ManufactureDate;
            acalIns.Manufacturer = dtoIns.Manufacturer;
            acalIns.Remark = dtoIns.Remark;

            // DateTime.MinValue is treated as not set and replaced with the current local time.
            // The same rule applies to UpdateDate.
            if (dtoIns.CreatedTime != DateTime.MinValue)
                acalIns.CreateDate = dtoIns.CreatedTime;
            else
                acalIns.CreateDate = DateTime.Now;

            if (dtoIns.UpdateDate != DateTime.MinValue)
                acalIns.UpdateDate = dtoIns.UpdateDate;
            else
                acalIns.UpdateDate = DateTime.Now;

            // An empty operator falls back to the logged-in user name. The category created below
            // still takes the raw dto Operator, which may be empty.
            if (!string.IsNullOrEmpty(dtoIns.Operator))
                acalIns.Operator = dtoIns.Operator;
            else
                acalIns.Operator = GlobalParam.Instance.LoginUserName;

            if (!string.IsNullOrEmpty(dtoIns.Category))
            {
                acalIns.Catagory = new UUTCategory();
                acalIns.Catagory.Name = dtoIns.Category;
                // A category supplied by name is always created with IntoSchedule set to true. Any
                // existing category object on acalIns is replaced.
                acalIns.Catagory.IntoSchedule = true;
                acalIns.Catagory.Operator = dtoIns.Operator;
            }

            switch (dtoIns.Condition)
            {
                case dtoData.ServiceCondition.None:
                    acalIns.ServiceCondition = ServiceConditionType.Unknown;
                    break;
                case dtoData.ServiceCondition.InitialVerfication:
                    acalIns.ServiceCondition = ServiceConditionType.FirstCalibration;
                    break;
                case Selbera.ACal.Dto.Data.ServiceCondition.SubsequentVerfication:
                    acalIns.ServiceCondition = ServiceConditionType.FollowUpCalibration;
                    break;
                case Selbera.ACal.Dto.Data.ServiceCondition.InServiceTest:
                    acalIns.ServiceCondition = ServiceConditionType.InServiceCalibration;
                    break;
                // Any condition value not listed becomes FirstCalibration. None is mapped to
                // Unknown.
                default:
                    acalIns.ServiceCondition = ServiceConditionType.FirstCalibration;
                    break;
            }

            if (dtoIns.Installation != null)
            {
                acalIns.InstallLocation = dtoIns.Installation.Name;
                acalIns.InstallMode = dtoIns.Installation.InstallMode;
            }

            if (dtoIns.Owner != null)
            {
                acalIns.CustomerObject = new Customer();
                acalIns.CustomerObject.NewCustomerID = dtoIns.Owner.OwnerID;
                // The owner's name is written both to the customer record and to the plain
                // Customer field. Unlike the domain-to-DTO direction, the nullable dates are
                // assigned as they are.
                acalIns.CustomerObject.Name = acalIns.Customer = dtoIns.Owner.Name;
                acalIns.CustomerObject.Address = dtoIns.Owner.Address;
                acalIns.CustomerObject.Contacts = dtoIns.Owner.Contacts;
                acalIns.CustomerObject.Fax = dtoIns.Owner.Fax;
                acalIns.CustomerObject.Email = dtoIns.Owner.Email;
                acalIns.CustomerObject.ZipCode = dtoIns.Owner.ZipCode;
                acalIns.CustomerObject.Telephone = dtoIns.Owner.Telephone;
                acalIns.CustomerObject.Website = dtoIns.Owner.Website;
                acalIns.CustomerObject.CreateDate = dtoIns.Owner.CreatedDate;
                acalIns.CustomerObject.UpdateDate = dtoIns.Owner.UpdateDate;
                acalIns.CustomerObject.Operator = dtoIns.Owner.Operator;
                acalIns.CustomerObject.Remark = dtoIns.Owner.Remark;
            }

            acalIns.ReceivedDate = dtoIns.ReceivedDate;

            if (!dtoIns.CalCycle.IsEmpty())
            {
                // A missing Enable flag counts as enabled. The cycle value is cast to byte, so it
                // has to fit 0 to 255 to be kept as given.
                acalIns.IsCycleCal = dtoIns.CalCycle.Enable.HasValue ? dtoIns.CalCycle.Enable : true;
                acalIns.CalInterval = (byte)dtoIns.CalCycle.Value;

                // Unrecognised units fall back to Months, the same default used for output.
                if (dtoIns.CalCycle.Unit == dtoData.DateUnit.Days)
                    acalIns.CalIntervalDateType = CalibrationIntervalDateType.Days;
                else if (dtoIns.CalCycle.Unit == dtoData.DateUnit.Months)
                    acalIns.CalIntervalDateType = CalibrationIntervalDateType.Months;
                else if (dtoIns.CalCycle.Unit == dtoData.DateUnit.Weeks)
                    acalIns.CalIntervalDateType = CalibrationIntervalDateType.Weeks;
                else if (dtoIns.CalCycle.Unit == dtoData.DateUnit.Years)
                    acalIns.CalIntervalDateType = CalibrationIntervalDateType.Year;
                else
                    acalIns.CalIntervalDateType = CalibrationIntervalDateType.Months;
            }
            else
            {
                // With no cycle in the DTO, the period is looked up using acalIns with the fields
                // copied so far. If the lookup returns nothing, the interval defaults to a
                // 12-month cyclic interval.
                var calPeriod = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(acalIns);
                if (calPeriod != null)
                {
                    acalIns.IsCycleCal = true;
                    acalIns.CalInterval = (byte)calPeriod.Value;
                    acalIns.CalIntervalDateType = calPeriod.DateType;
                }
                else
                {
                    acalIns.IsCycleCal = true;
                    acalIns.CalInterval = 12;
                    acalIns.CalIntervalDateType = CalibrationIntervalDateType.Months;
                }
            }

            acalIns.CalDate = dtoIns.LatestCalDate;
            acalIns.DueDate = dtoIns.DueDate;
            acalIns.CalFee = dtoIns.CalFee;

            // A failed profile conversion is logged and rethrown.
            try
            {
                var convertProfile = ConvertProfile(dtoIns.TestProfile);
                acalIns.DUTProfile = convertProfile;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                throw;
            }

            // The existing EUncertainty is saved before being overwritten, so it can be restored
            // if the incoming value turns out to carry extend-field data.
            var isEnableExtendField = false;
            var tempValue = dtoIns.EUncertainty;
            var tempBackup = acalIns.EUncertainty;
            if (!string.IsNullOrEmpty(tempValue))
            {
                isEnableExtendField = true;
            }

            acalIns.Uncertainty = dtoIns.Uncertainty;
            acalIns.EUncertainty = dtoIns.EUncertainty;

            if (isEnableExtendField)
            {
                var t = tempValue.Trim();
                // JSON-looking text such as "{...}" or "[...]" is moved to ExtendFieldsString, and
                // EUncertainty gets back its previous value. Text like "0.5%" stays as the
                // uncertainty.
                if (t.StartsWith("[") || t.StartsWith("{"))
                {
                    acalIns.EUncertainty = tempBackup;
                    acalIns.ExtendFieldsString = tempValue;
                }
            }
        }

        /// <summary>
        /// Base implementation returns an empty profile rather than null. Unlike the domain-to-DTO
        /// ConvertProfile, a DTO of an unregistered type still gets a profile object.
        /// </summary>
        public virtual CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            return new CalibrationProfileBase();
        }

        public PressureAccuracy PressureAccuracyConverter(dtoData.Accuracy accuracy)
        {
            PressureAccuracy acc = null;
            if (accuracy != null)
            {
                // Any non-null input yields a PressureAccuracy, even when its runtime type matches
                // none of the branches below; Type then keeps its default.
                acc = new PressureAccuracy();

                if (accuracy is dtoData.NumericLevel)
                {
                    acc.Type = AccuracyType.VerificationLevel;
                    // The value is round-tripped through text and parsed with the current culture.
                    // A Value whose text is not a number throws FormatException.
                    acc.FSPercent = double.Parse(accuracy.Value.ToString());
                }
                else if (accuracy is dtoData.FullSpanAccuracy)
                {
                    acc.Type = AccuracyType.FullSpan;
                    acc.FSPercent = double.Parse(accuracy.Value.ToString());
                }
                else if (accuracy is dtoData.AccuracyOfASME)
                {
                    acc.Type = AccuracyType.Grade;
                    // The ASME value must render as an integer string, or int.Parse throws.
                    acc.Grade = ASMEGradeType.Parse(int.Parse(accuracy.Value.ToString()));
                }
                else if (accuracy is dtoData.SegmentFullSpanAndReadingAccuracy)
                {
                    var s = accuracy as dtoData.SegmentFullSpanAndReadingAccuracy;

                    acc.SegmentAccuracy = new SegmentAccuracy();
                    foreach (var item in s.Items)
                    {
                        // Segments with an empty range are dropped. The unit is stored as its
                        // display text, which AccuracyConverter later reads back with Unit.Parse.
                        if (item.Range.IsEmpty())
                            continue;

                        acc.SegmentAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(item.Range.LowerValue, item.Range.UpperValue,
                            item.Reading, item.FullSpan, item.Constant, item.Range.Unit.Display));
                    }
                }
            }

            return acc;
        }
        #region UUTView必要的转换
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="uUTViews"></param>
        /// <returns></returns>
        public static List<dtoIns.InstrumentView> GetInstrumentViews(List<UUTView> uUTViews)
        {
            List<dtoIns.InstrumentView> dtoUutViews = new List<dtoIns.InstrumentView>();
            foreach (var item in uUTViews)
            {
                var view = new dtoIns.InstrumentView();
                // Copies the matching properties first and then overwrites UUTTypeID. This is
                // needed because the view's type ID must be the DTO type code, not the domain ID.
                PropertyAutoMapping.AutoMappingV2<UUTView, dtoIns.InstrumentView>(item, view);
            
                // UUTTypeID.Value throws InvalidOperationException when the source view has no
                // type ID.
                view.UUTTypeID = (int)UUTTypeDtoConverter.GetDtoType(item.UUTTypeID.Value);
               
                dtoUutViews.Add(view);
            }
            return dtoUutViews;
              

        }
        /// <summary>
        /// Rewrites each item's UUTTypeID in place from the domain ID to the DTO type code. It
        /// returns the same list instance that was passed in.
        /// </summary>
        public static List<MyUUTTestQueueView> GetUUTTestQueueView(List<MyUUTTestQueueView> uUTViews)
        {
            foreach (var item in uUTViews)
            {
                item.UUTTypeID = (int)UUTTypeDtoConverter.GetDtoType(item.UUTTypeID.Value);
                
            }
            return uUTViews;


        }
        #endregion
        /// <summary>
        /// Accepts positive decimal text equal to an integer power of ten and returns it in
        /// canonical form. For example, "1e3" gives "1000", "100.00" gives "100" and "0.0010" gives
        /// "0.001", while "20", "0" and "-10" are rejected.
        /// </summary>
        public static bool TryParsePowerOfTen(string input, out string normalizedPowerOfTen)
        {
            bool result = false;
            normalizedPowerOfTen = null;

            decimal value;
            // InvariantCulture with NumberStyles.Any allows exponents, thousands separators and
            // surrounding whitespace, and uses '.' as the decimal point regardless of machine
            // locale.
            if (!decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }

            if (value <= 0m)
            {
                return false;
            }

            // The pattern drops trailing zeros and never uses exponent notation, so equal values
            // give one spelling. It keeps up to 28 decimal places, the precision of decimal.
            string normalized = value.ToString("0.############################", CultureInfo.InvariantCulture);
            // Matches "1" followed only by zeros (1, 10, 100, ...) or "0." followed by zeros and a
            // final 1 (0.1, 0.01, ...). The value 1 counts as ten to the power zero.
            result = System.Text.RegularExpressions.Regex.IsMatch(normalized, @"^(10*|0\.0*1)$");
            if (result)
            {
                normalizedPowerOfTen = normalized;
            }
            return result;
        }

    }

}
