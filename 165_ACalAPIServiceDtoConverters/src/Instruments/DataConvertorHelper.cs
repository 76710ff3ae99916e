/*
 * Translates between the calibration domain model and the API's DTO types, with two overloads per
 * concept, one for each direction. Enum-like domain classes are read by their numeric ID (wire
 * type 20, control type 300) and rebuilt from a fixed ID plus names fetched from LanguageHelper at
 * call time, while DTO values are plain enums matched case by case. Inputs that match no case fall
 * to a per-method default instead of throwing. The UUT-type and sensor-graduation pairs instead
 * carry the numeric ID through Enum.Parse or UUTTypeHelper. The class holds no instance state, and
 * callers reach it through the lazily created Instance.
 */
using Selbera.ACal.Dto.Data;
using Cal2.DomainModel;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles.Process;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Selbera.ACal.Dto.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using Cal2.MetrologyBase;

namespace ACalAPIService.DtoConverters.Instruments
{
    /// <summary>
    /// Stateless two-way mapper, so one shared instance serves every caller and the methods can be
    /// called in any order.
    /// </summary>
    public class DataConvertorHelper
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static DataConvertorHelper _Instance;
        /// <summary>
        /// Created on the first read and the same object returned on every later read.
        /// </summary>
        public static DataConvertorHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DataConvertorHelper();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Each domain transfer function becomes the DTO one of the same name. Any value not listed
        /// becomes None.
        /// </summary>
        public Selbera.ACal.Dto.Data.TransferFunction ConvertTransferFunction(Cal2.DomainModel.TransferFunction transferFunction)
        {
            // 将Domain的传递函数类型转换为Dto的传递函数类型
            if (transferFunction == Cal2.DomainModel.TransferFunction.Linear)
            {
                return Selbera.ACal.Dto.Data.TransferFunction.Linear;
            }
            else if (transferFunction == Cal2.DomainModel.TransferFunction.SquareRoot)
            {
                return Selbera.ACal.Dto.Data.TransferFunction.SquareRoot;
            }
            else if (transferFunction == Cal2.DomainModel.TransferFunction.Square)
            {
                return Selbera.ACal.Dto.Data.TransferFunction.Square;
            }
            else
                return Selbera.ACal.Dto.Data.TransferFunction.None;
        }

        /// <summary>
        /// Each DTO transfer function comes back as the domain one of the same name; any other value
        /// becomes Unknow.
        /// </summary>
        public Cal2.DomainModel.TransferFunction ConvertTransferFunction(Selbera.ACal.Dto.Data.TransferFunction transferFunction)
        {
            // 将Dto的传递函数类型转换为Domain的传递函数类型
            if (transferFunction == Selbera.ACal.Dto.Data.TransferFunction.Linear)
            {
                return Cal2.DomainModel.TransferFunction.Linear;
            }
            else if (transferFunction == Selbera.ACal.Dto.Data.TransferFunction.SquareRoot)
            {
                return Cal2.DomainModel.TransferFunction.SquareRoot;
            }
            else if (transferFunction == Selbera.ACal.Dto.Data.TransferFunction.Square)
            {
                return Cal2.DomainModel.TransferFunction.Square;
            }
            else
                return Cal2.DomainModel.TransferFunction.Unknow;
        }

        /// <summary>
        /// Only Linear and NonLinear have counterparts; every other value becomes Unknown.
        /// </summary>
        public Process_ElectricSignalProcessingType ConvertElectricSignalProcessingType(ElectricSignalProcessingType electricSignalProcessingType)
        {

            if (electricSignalProcessingType == ElectricSignalProcessingType.Linear)
            {
                return Process_ElectricSignalProcessingType.Linear;
            }
            else if (electricSignalProcessingType == ElectricSignalProcessingType.NonLinear)
            {
                return Process_ElectricSignalProcessingType.NonLinear;
            }
            else
                return Process_ElectricSignalProcessingType.Unknown;
        }
        /// <summary>
        /// Only Linear and NonLinear map by name; every other value becomes Unknow.
        /// </summary>
        public ElectricSignalProcessingType ConvertElectricSignalProcessingType(Process_ElectricSignalProcessingType electricSignalProcessingType)
        {
            if (electricSignalProcessingType == Process_ElectricSignalProcessingType.Linear)
            {
                return ElectricSignalProcessingType.Linear;
            }
            else if (electricSignalProcessingType == Process_ElectricSignalProcessingType.NonLinear)
            {
                return ElectricSignalProcessingType.NonLinear;
            }
            else
                return ElectricSignalProcessingType.Unknow;
        }

        /// <summary>
        /// Only the ID is read: 10 gives Wire2, 15 Wire2To4, 20 Wire3 and 30 Wire4, while 0 and any
        /// other ID give Unknow. These IDs must match the ones the reverse overload writes, or a
        /// round trip changes the wire type. wireType must not be null, because its ID is read
        /// directly.
        /// </summary>
        public Process_WireType ConvertWireType(RTDWireType wireType)
        {
            switch (wireType.ID)
            {
                case 0:
                    return Process_WireType.Unknow;
                case 10:
                    return Process_WireType.Wire2;
                case 15:
                    return Process_WireType.Wire2To4;
                case 20:
                    return Process_WireType.Wire3;
                case 30:
                    return Process_WireType.Wire4;
                default:
                    return Process_WireType.Unknow;
            }
        }

        /// <summary>
        /// Builds a new RTDWireType on each call, with a fixed ID and Value and three names looked
        /// up through LanguageHelper in whatever language is current at the time of the call.
        /// </summary>
        public RTDWireType ConvertWireType(Process_WireType wireType)
        {
            switch (wireType)
            {
                case Process_WireType.Wire2:
                    // 转换为二线制的数据
                    return new RTDWireType
                    {
                        ID = 10,
                        Value = 2,
                        WireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2"),
                        RTDName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ2"),
                        TestWireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2"),
                    };
                // Two-to-four wiring keeps the two-wire WireName and RTDName and differs from
                // Wire2 only in ID 15, Value 4 and the two-to-four TestWireName.
                case Process_WireType.Wire2To4:
                    // 转换为二线制转四线制的数据
                    return new RTDWireType
                    {
                        ID = 15,
                        Value = 4,
                        WireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2"),
                        RTDName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ2"),
                        TestWireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2TO4"),
                    };
                case Process_WireType.Wire3:
                    // 转换为三线制的数据
                    return new RTDWireType
                    {
                        ID = 20,
                        Value = 3,
                        WireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE3"),
                        RTDName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ3"),
                        TestWireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE3"),
                    };
                case Process_WireType.Wire4:
                    // 转换为四线制的数据
                    return new RTDWireType
                    {
                        ID = 30,
                        Value = 3,
                        WireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE4"),
                        RTDName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ4"),
                        TestWireName = LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE4"),
                    };
                // Covers Unknow and any undefined enum value, giving ID 0, Value 0 and the generic
                // unknown name; ID 0 maps back to Unknow in the other overload.
                default:
                    // 转换为Unknown
                    return new RTDWireType
                    {
                        ID = 0,
                        Value = 0,
                        WireName = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"),
                        RTDName = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"),
                        TestWireName = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"),
                    };
            }
        }

        /// <summary>
        /// Equals is called on CJCMode_Inner, not on the argument. Only an inner mode becomes
        /// Int_Ref, and every other mode becomes Ext_Ref.
        /// </summary>
        public DPCCJCMode ConvertCJCModeType(Cal2.DomainModel.Calibration.Profiles.Process.CJCMode cjcModeSelected)
        {
            if (Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner.Equals(cjcModeSelected))
            {
                return DPCCJCMode.Int_Ref;
            }
            else
                return DPCCJCMode.Ext_Ref;
        }
        /// <summary>
        /// Only Int_Ref returns to CJCMode_Inner, and everything else becomes CJCMode_Fixed. A
        /// domain mode that the other overload turned into Ext_Ref therefore comes back as
        /// CJCMode_Fixed, whatever it was before.
        /// </summary>
        public Cal2.DomainModel.Calibration.Profiles.Process.CJCMode ConvertCJCModeType(DPCCJCMode cJCModeType)
        {
            if (cJCModeType == DPCCJCMode.Int_Ref)
            {
                return Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner;
            }
            else
                return Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed;
        }

        /// <summary>
        /// Switches on the State value carried by the domain object. The two named states map
        /// across, and any other state becomes AlwaysOpenState.
        /// </summary>
        public Selbera.ACal.Dto.Profiles.SwitchSettingState ConvertSwitchState(Cal2.DomainModel.Calibration.CalibrationPoint.SwitchSettingState switchState)
        {
            switch (switchState.State)
            {
                case SwitchSettingStateEumu.AlwaysOpenState:
                    return Selbera.ACal.Dto.Profiles.SwitchSettingState.AlwaysOpenState;
                case SwitchSettingStateEumu.AlwaysCloseState:
                    return Selbera.ACal.Dto.Profiles.SwitchSettingState.AlwaysCloseState;
                default:
                    return Selbera.ACal.Dto.Profiles.SwitchSettingState.AlwaysOpenState;
            }
        }

        /// <summary>
        /// Returns the domain type's AlwaysOpen and AlwaysClose members instead of building new
        /// objects. An undefined value falls back to AlwaysOpen.
        /// </summary>
        public Cal2.DomainModel.Calibration.CalibrationPoint.SwitchSettingState ConvertSwitchState(Selbera.ACal.Dto.Profiles.SwitchSettingState switchState)
        {
            switch (switchState)
            {
                case Selbera.ACal.Dto.Profiles.SwitchSettingState.AlwaysOpenState:
                    return Cal2.DomainModel.Calibration.CalibrationPoint.SwitchSettingState.AlwaysOpen;
                case Selbera.ACal.Dto.Profiles.SwitchSettingState.AlwaysCloseState:
                    return Cal2.DomainModel.Calibration.CalibrationPoint.SwitchSettingState.AlwaysClose;
                default:
                    return Cal2.DomainModel.Calibration.CalibrationPoint.SwitchSettingState.AlwaysOpen;
            }
        }

        /// <summary>
        /// The ID selects the DTO value: 100 gives High, 200 Low and 300 HighAndLow. Any other ID
        /// also gives High, so a domain Unknow is sent as High and returns through the reverse
        /// overload as High.
        /// </summary>
        public Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType ConvertControlType(Cal2.DomainModel.PressureSwitchSetPointControlType controlType)
        {
            switch (controlType.ID)
            {
                case 100:
                    return Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.High;
                case 200:
                    return Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.Low;
                case 300:
                    return Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.HighAndLow;
                default:
                    return Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.High;
            }
        }

        /// <summary>
        /// None and any undefined value both become Unknow, and the other three map by name.
        /// </summary>
        public Cal2.DomainModel.PressureSwitchSetPointControlType ConvertControlType(Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType controlType)
        {
            switch (controlType)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.None:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.Unknow;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.High:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.High;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.Low:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.Low;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.HighAndLow:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.HighAndLow;
                default:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.Unknow;
            }
        }

        /// <summary>
        /// Builds a new list with one DTO per element, in enumeration order, copying SequenceNumber
        /// and CorrectionValue. An empty collection gives an empty list, and a null one throws when
        /// foreach enumerates it.
        /// </summary>
        public List<Selbera.ACal.Dto.Profiles.ChannelCorrectionValue> ConvertChannelCorrectionValues(ObservableCollection<Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue> channelCorrections)
        {
            List<Selbera.ACal.Dto.Profiles.ChannelCorrectionValue> list = new List<Selbera.ACal.Dto.Profiles.ChannelCorrectionValue>();
            foreach (Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue c in channelCorrections)
            {
                Selbera.ACal.Dto.Profiles.ChannelCorrectionValue model = new Selbera.ACal.Dto.Profiles.ChannelCorrectionValue();
                model.SequenceNumber = c.SequenceNumber;
                model.CorrectionValue = c.CorrectionValue;
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// Mirror of the overload above. Order is kept, and each DTO becomes a new domain object.
        /// </summary>
        public ObservableCollection<Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue> ConvertChannelCorrectionValues(List<Selbera.ACal.Dto.Profiles.ChannelCorrectionValue> channelCorrections)
        {
            ObservableCollection<Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue> collection = new ObservableCollection<Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue>();
            foreach (Selbera.ACal.Dto.Profiles.ChannelCorrectionValue c in channelCorrections)
            {
                // The domain constructor takes the DTO's Unit, so the unit is fixed when each
                // correction value is created.
                Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue model = new Cal2.DomainModel.Calibration.Profiles.Process.ChannelCorrectionValue(c.Unit);
                model.SequenceNumber = c.SequenceNumber;
                model.CorrectionValue = c.CorrectionValue;
                collection.Add(model);
            }
            return collection;
        }

        /// <summary>
        /// The numeric UUTTypeID is turned into its decimal string and parsed as
        /// Process_SubDUTType, so the enum's underlying numbers must equal the UUT type IDs.
        /// Enum.Parse accepts a numeric string even when no member has that value and returns the
        /// number cast to the enum.
        /// </summary>
        public Process_SubDUTType ConvertSubUUTType(Cal2.Wpf.ModuleBase.UUTType subUUTType)
        {
            return (Process_SubDUTType)Enum.Parse(typeof(Process_SubDUTType), subUUTType.UUTTypeID.ToString());
        }

        /// <summary>
        /// Casts the enum back to its underlying integer and lets UUTTypeHelper.GetUUTSubType find
        /// the matching UUT type.
        /// </summary>
        public Cal2.Wpf.ModuleBase.UUTType ConvertSubUUTType(Process_SubDUTType process_UUTType)
        {
            return UUTTypeHelper.GetUUTSubType((int)process_UUTType);
        }

        /// <summary>
        /// The ID selects the DTO value: 10 gives CalWithAccurate, 20 CalWithAccurateAndResolution
        /// and 30 CalWithFixedValue. Any other ID falls back to CalWithAccurate.
        /// </summary>
        public Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType ConvertBaseErrorCalType(Cal2.MetrologyBase.Pro_BaseErrorCalType baseErrorCalType)
        {
            switch (baseErrorCalType.ID)
            {
                case 10:
                    return Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithAccurate;
                case 20:
                    return Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithAccurateAndResolution;
                case 30:
                    return Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithFixedValue;
                default:
                    return Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithAccurate;
            }
        }

        /// <summary>
        /// Each call returns a new object with the ID that the overload above reads back (10, 20 or
        /// 30) and a LangRes text fetched through LanguageHelper.
        /// </summary>
        public Cal2.MetrologyBase.Pro_BaseErrorCalType ConvertBaseErrorCalType(Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType baseErrorCalType)
        {
            switch (baseErrorCalType)
            {
                case Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithAccurate:
                    return new Cal2.MetrologyBase.Pro_BaseErrorCalType()
                    {
                        ID = 10,
                        LangRes = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALWITHACCURATE")
                    };
                case Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithAccurateAndResolution:
                    return new Cal2.MetrologyBase.Pro_BaseErrorCalType()
                    {
                        ID = 20,
                        LangRes = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALWITHACCURATE")
                    };
                case Selbera.ACal.Dto.Instruments.TemperatureProcess.Pro_BaseErrorCalType.CalWithFixedValue:
                    return new Cal2.MetrologyBase.Pro_BaseErrorCalType()
                    {
                        ID = 30,
                        LangRes = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALWITHFIXEDVALUE")
                    };
                // An undefined DTO value gives an object from the parameterless constructor, with
                // no ID or LangRes set here.
                default:
                    return new Cal2.MetrologyBase.Pro_BaseErrorCalType();
            }
        }

        /// <summary>
        /// IDs 0, 100 and 200 give Unknow, SimulatedType and NumericType. Any other ID also gives
        /// NumericType.
        /// </summary>
        public Pro_ControlModeType ConvertControlModelType(ProcessControlModeType controlModelType)
        {
            switch (controlModelType.ID)
            {
                case 0:
                    return Pro_ControlModeType.Unknow;
                case 100:
                    return Pro_ControlModeType.SimulatedType;
                case 200:
                    return Pro_ControlModeType.NumericType;
                default:
                    return Pro_ControlModeType.NumericType;
            }
        }

        /// <summary>
        /// Returns the shared members of ProcessControlModeType matching by name. An undefined
        /// value falls back to NumericType, the same default the overload above uses.
        /// </summary>
        public ProcessControlModeType ConvertControlModelType(Pro_ControlModeType controlModelType)
        {
            switch (controlModelType)
            {
                case Pro_ControlModeType.Unknow:
                    return ProcessControlModeType.Unknow;
                case Pro_ControlModeType.SimulatedType:
                    return ProcessControlModeType.SimulatedType;
                case Pro_ControlModeType.NumericType:
                    return ProcessControlModeType.NumericType;
                default:
                    return ProcessControlModeType.NumericType;
            }
        }

        /// <summary>
        /// IDs 0, 100 and 200 give Unknow, SimulatedRecord and NumericRecord. Any other ID defaults
        /// to NumericRecord.
        /// </summary>
        public Pro_RecordDataType ConvertRecordDataType(ProcessRecordDataType recordDataType)
        {
            switch (recordDataType.ID)
            {
                case 0:
                    return Pro_RecordDataType.Unknow;
                case 100:
                    return Pro_RecordDataType.SimulatedRecord;
                case 200:
                    return Pro_RecordDataType.NumericRecord;
                default:
                    return Pro_RecordDataType.NumericRecord;
            }
        }

        /// <summary>
        /// Returns the shared ProcessRecordDataType member with the same name. An undefined value
        /// falls back to NumericRecord.
        /// </summary>
        public ProcessRecordDataType ConvertRecordDataType(Pro_RecordDataType recordDataType)
        {
            switch (recordDataType)
            {
                case Pro_RecordDataType.Unknow:
                    return ProcessRecordDataType.Unknow;
                case Pro_RecordDataType.SimulatedRecord:
                    return ProcessRecordDataType.SimulatedRecord;
                case Pro_RecordDataType.NumericRecord:
                    return ProcessRecordDataType.NumericRecord;
                default:
                    return ProcessRecordDataType.NumericRecord;
            }
        }

        /// <summary>
        /// Parses the UUTTypeID's decimal string as TemperatureSensorGraduation, so the graduation
        /// enum's numbers must equal the UUT type IDs. As with the sub-type conversion, a number
        /// with no member still parses.
        /// </summary>
        public TemperatureSensorGraduation ConvertSensorGraduation(Cal2.Wpf.ModuleBase.UUTType uutType)
        {
            return (TemperatureSensorGraduation)Enum.Parse(typeof(TemperatureSensorGraduation), uutType.UUTTypeID.ToString());
        }

        /// <summary>
        /// Casts the graduation to its underlying integer and lets
        /// UUTTypeHelper.GetTemperatureSubUUTType find the matching UUT type.
        /// </summary>
        public Cal2.Wpf.ModuleBase.UUTType ConvertSensorGraduation(TemperatureSensorGraduation uutType)
        {
            return UUTTypeHelper.GetTemperatureSubUUTType((int)uutType);
        }
    }
}
