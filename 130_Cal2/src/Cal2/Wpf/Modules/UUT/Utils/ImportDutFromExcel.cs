/*
 * Imports devices under test from an Excel workbook whose layout is described by a second,
 * configuration workbook. LoadConfig reads the configuration's Field sheet into one DutConfigInfo
 * per device type, holding that type's sheet settings and a map from field IDs to cell references
 * in the data workbook. ReadData then walks each configured sheet record by record, creates a UUT
 * per record and passes each cell's text through the static field-to-property table, collecting
 * one validation result per record in DutValidResults. FillInNecessaryAndValidate runs view-model
 * validation over the created UUTs, and CreateResultReport writes the per-record results into a
 * copy of the data workbook saved in the temp folder. Each step uses state stored by the one
 * before, so the order is LoadConfig, ReadData, then CreateResultReport.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using NPOIValue = Cal2.SpreadSheet.CertificateTemplate.NPOIValue;
using NpoiCellReference = Cal2.SpreadSheet.CertificateTemplate.NpoiCellReference;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.UUT.Utils
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// The overrides call their base versions first and ignore what those return; CreateDutInstance
    /// also comes from the base class.
    /// </summary>
    public class ImportDutFromExcel : ImportDutFromSomewhere
    {
        #region props

        /// <summary>
        /// Path of the configuration workbook; LoadConfig returns false before opening any workbook
        /// when this file does not exist.
        /// </summary>
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Path of the workbook holding the device records; ReadData reads it, and
        /// CreateResultReport reopens it and saves its changed copy under another path.
        /// </summary>
        public string DataFilePath { get; set; }

        /// <summary>
        /// One result per record read by the last ReadData call, in reading order; each result's
        /// Tag is the record's not-null key field, whose CellReference tells CreateResultReport
        /// where to write. ReadDutData replaces the list on every call instead of appending.
        /// </summary>
        public List<InstanceValidateResult> DutValidResults { get; private set; }

        /// <summary>
        /// Configuration workbook opened by the last successful LoadConfig call.
        /// </summary>
        private ExcelBuilderAdapter _ConfigExcel;
        /// <summary>
        /// Per-type layouts produced by LoadConfig; null until LoadConfig has read an existing
        /// file, and both ReadData and CreateResultReport iterate it.
        /// </summary>
        private List<DutConfigInfo> _DutConfigInfos;

        #endregion props

        #region 常量

        /// <summary>
        /// Sheet in the configuration workbook from which every range, per-type setting and field
        /// mapping is read.
        /// </summary>
        private const string SHEET_NAME_FIELD_MAPPING = "Field";
        private const string SHEET_NAME_DATA_DEFINE = "Define";
        /// <summary>
        /// Range keys: each is found as cell text on the Field sheet, and the cell to its right
        /// holds a range. DUTTYPEKEY_RANGE covers the per-type setting names, DUTTYPEVALUE_RANGE
        /// the columns with one device type each, and DUTKEY_RANGE the field IDs; all three must be
        /// present and parsable for any type to load.
        /// </summary>
        private const string KEY_DUTTYPEKEY_RANGE = "DUTTYPEKEY_RANGE";
        private const string KEY_DUTTYPEVALUE_RANGE = "DUTTYPEVALUE_RANGE";
        private const string KEY_DUTKEY_RANGE = "DUTKEY_RANGE";
        /// <summary>
        /// Per-type setting keys, looked up in each type's DutTypeConfigs by exact text. A type
        /// column whose DUTTYPEID value is empty stops at that row, and a type ID that is not an
        /// integer or not known to UUTTypeHelper drops the whole column.
        /// </summary>
        private const string KEY_DUTTYPEID = "DUTTYPEID";
        /// <summary>
        /// Per-type range whose top-left cell lines up with the top-left of DUTKEY_RANGE; the
        /// difference between the two is the offset from each field ID to that type's
        /// cell-reference text.
        /// </summary>
        private const string KEY_DUTVALUE_RANGE = "DUTVALUE_RANGE";
        /// <summary>
        /// SHEETNAME, FIRSTADDRESS, ROWOFFSET and COLUMNOFFSET are read by ReadDutData; a sheet
        /// missing from the data workbook, or an address or offset that does not parse, skips that
        /// type.
        /// </summary>
        private const string KEY_SHEETNAME = "SHEETNAME";
        private const string KEY_FIRSTADDRESS = "FIRSTADDRESS";
        private const string KEY_ROWOFFSET = "ROWOFFSET";
        private const string KEY_COLUMNOFFSET = "COLUMNOFFSET";
        /// <summary>
        /// Its value names a field ID; reading a type stops at the first record whose cell for that
        /// field is empty.
        /// </summary>
        private const string KEY_NOTNULLDUTKEY = "NOTNULLDUTKEY";
        /// <summary>
        /// Field IDs from here on must match the cell texts of DUTKEY_RANGE and the keys of
        /// _FieldID_DutProperty_Mapping exactly; a field whose ID has no table entry is read but
        /// never applied to a UUT.
        /// </summary>
        private const string KEY_NAME = "NAME";
        private const string KEY_CATEGORIESNAME = "CATEGORIESNAME";
        private const string KEY_CUSTOMERNAME = "CUSTOMERNAME";
        private const string KEY_CUSTOMERADDRESS = "CUSTOMERADDRESS";
        private const string KEY_MANUFACTURERNAME = "MANUFACTURERNAME";
        private const string KEY_CONSIGNATIONNO = "CONSIGNATIONNO";
        private const string KEY_FACTORYNO = "FACTORYNO";
        private const string KEY_SAMPLENO = "SAMPLENO";
        private const string KEY_DUTNO = "DUTNO";
        private const string KEY_MODEL = "MODEL";
        private const string KEY_INPUTSIGNAL = "INPUTSIGNAL";
        private const string KEY_TOLERANCETYPE = "TOLERANCETYPE";
        private const string KEY_TOLERANCESPAN = "TOLERANCESPAN";
        private const string KEY_RESOLUTION = "RESOLUTION";
        private const string KEY_RESERVENO1 = "RESERVENO1";
        private const string KEY_RESERVENO2 = "RESERVENO2";
        private const string KEY_SERVICECONDITION = "SERVICECONDITION";
        private const string KEY_SENSORTYPE = "SENSORTYPE";
        private const string KEY_WORKMEDIUM = "WORKMEDIUM";
        private const string KEY_INSTALLLOCATION = "INSTALLLOCATION";
        private const string KEY_INSTALLMODE = "INSTALLMODE";
        private const string KEY_REMARK = "REMARK";
        private const string KEY_CALINTERVAL = "CALINTERVAL";
        private const string KEY_RECEIVEDATE = "RECEIVEDATE";
        private const string KEY_CALDATE = "CALDATE";
        private const string KEY_DUEDATE = "DUEDATE";
        private const string KEY_SHOTPIN = "SHOTPIN";
        private const string KEY_ISELECTRICCONTACT = "ISELECTRICCONTACT";
        private const string KEY_IS300BOXPRECISE = "IS300BOXPRECISE";
        private const string KEY_OUTPUTSIGNAL = "OUTPUTSIGNAL";
        private const string KEY_TRANSFERFUNCATION = "TRANSFERFUNCATION";
        private const string KEY_SPHYGMOMANOMETERTYPE = "SPHYGMOMANOMETERTYPE";
        private const string KEY_LOCOMOTIVEPRESSUREGAUGESUBTYPE = "LOCOMOTIVEPRESSUREGAUGESUBTYPE";
        private const string KEY_PRESSUREREGULATORSAFETYVALVE = "PRESSUREREGULATORSAFETYVALVE";
        private const string KEY_PRESSUREREGULATOR_INNERMODULE1SN = "PRESSUREREGULATORINNERMODULE1SN";
        private const string KEY_PRESSUREREGULATOR_INNERMODULE2SN = "PRESSUREREGULATORINNERMODULE2SN";
        private const string KEY_PRESSUREREGULATOR_HIGHGAUGEMODEL = "PRESSUREREGULATOR_HIGHGAUGEMODEL";
        private const string KEY_PRESSUREREGULATOR_HIGHGAUGEMANUFACTURER = "PRESSUREREGULATOR_HIGHGAUGEMANUFACTURER";
        private const string KEY_PRESSUREREGULATOR_LOWGAUGEMODEL = "PRESSUREREGULATOR_LOWGAUGEMODEL";
        private const string KEY_PRESSUREREGULATOR_LOWGAUGEMANUFACTURER = "PRESSUREREGULATOR_LOWGAUGEMANUFACTURER";
        private const string KEY_INPUTSIGNAL2 = "INPUTSIGNAL2";
        private const string KEY_TOLERANCESPAN2 = "TOLERANCESPAN2";
        private const string KEY_RESOLUTION2 = "RESOLUTION2";
        private const string KEY_SHOTPIN2 = "SHOTPIN2";
        private const string KEY_ANEROIDBAROMETER_SUBTYPE = "ANEROIDBAROMETERSUBTYPE";
        private const string KEY_PRESSURESENSOR_SUBTYPE = "PRESSURESENSORSUBTYPE";
        private const string KEY_PRESSURESENSOR_LINEARTYPE = "PRESSURESENSORLINEARTYPE";
        private const string KEY_PRESSURESENSOR_WORKLINE = "PRESSURESENSORWORKLINE";
        private const string KEY_ELECTRODEDIAMETER = "ELECTRODEDIAMETER";
        private const string KEY_RESOLUTION_E = "RESOLUTION_E";
        private const string KEY_RESOLUTION_T = "RESOLUTION_T";
        private const string KEY_GRADUATION = "GRADUATION";
        private const string TOLERANCE = "TOLERANCE";
        private const string TOLERANCE_VALUE = "TOLERANCE_VALUE";
        private const string COMPONENTTYPE = "COMPONENTTYPE";
        private const string WIRETYPE = "WIRETYPE";
        private const string SPECIFIEDTANDR = "SPECIFIEDTANDR";
        private const string RTN = "RTN";
        private const string THERMISTORCONSTANTB = "THERMISTORCONSTANTB";
        private const string ISSTEINHART = "ISSTEINHART";
        private const string PARAMETERA = "PARAMETERA";
        private const string PARAMETERB = "PARAMETERB";
        private const string PARAMETERC = "PARAMETERC";
        private const string TOLERANCE2 = "TOLERANCE2";
        private const string TOLERANCE_VALUE2 = "TOLERANCE_VALUE2";
        private const string THERMOMETERIMMERSIONMODE = "THERMOMETERIMMERSIONMODE";
        private const string THERMALFLUID = "THERMALFLUID";
        private const string ACCURACYGRADE = "ACCURACYGRADE";
        private const string TRANSMITTERTYPE = "TRANSMITTERTYPE";
        private const string TRANSMITTERVALUE = "TRANSMITTERVALUE";
        private const string KEY_TRANSFERFUNCATION_T = "TRANSFERFUNCATION_T";
        private const string IsTestBValue = "ISTESTBVALUE";
        private const string OutputSignalLRV = "OUTPUTSIGNALLRV";
        private const string OutputSignalURV = "OUTPUTSIGNALURV";

        /// <summary>
        /// A row or column equal to this value in a field's cell reference is replaced by the
        /// FIRSTADDRESS row or column; it is also the per-record seconds step when
        /// GlobalParam.Instance.IsSameAsAddedDutList is set.
        /// </summary>
        private const short DEFAULT_INDEX = -1;

        #endregion 常量

        #region nested types

        /// <summary>
        /// Identity of a field: the key text plus an optional device type ID. It uses the default
        /// value-type equality, so two keys match only when both strings are equal, and a key with
        /// a null DutTypeID never equals one that carries an ID.
        /// </summary>
        private struct DutFieldKey
        {
            public string DutKey;
            /// <summary>
            /// Holds the type ID text as read from the DUTTYPEID cell, not a parsed number; it is
            /// null in the static tables.
            /// </summary>
            public string DutTypeID;

            public DutFieldKey(string dutKey)
            {
                this.DutKey = dutKey;
                this.DutTypeID = null;
            }

            public DutFieldKey(string dutKey, string dutTypeID)
            {
                this.DutKey = dutKey;
                this.DutTypeID = dutTypeID;
            }
        }

        /// <summary>
        /// One cell-based setting: where its key sits, the offset to its value cell, the text read
        /// there and, for per-record copies, the data cell it came from. Points use X as column and
        /// Y as row, so GetCellStrValue calls pass Y before X.
        /// </summary>
        private class DutFieldConfig
        {
            public DutFieldKey FieldKey;
            /// <summary>
            /// Holds whichever text was read from the value cell: a range, a per-type setting, a
            /// field's data-cell reference from the config, or a record's cell text after
            /// ReadDutData.
            /// </summary>
            public string Value;
            public Point KeyAddress;
            public Vector ValueOffset;

            /// <summary>
            /// Equals KeyAddress plus ValueOffset only after CalculateAndSetValueAddress; changing
            /// either input leaves it stale until that is called again.
            /// </summary>
            public Point ValueAddress;
            public string Description;
            /// <summary>
            /// Set only on the per-record clones made by ReadDutData; Clone does not copy it.
            /// </summary>
            public NpoiCellReference CellReference;

            /// <summary>
            /// Write-only: it translates the resource key at once, so the static table entries keep
            /// the text of the language active when the class was first used.
            /// </summary>
            public string DescriptionResx
            {
                set
                {
                    this.Description = LanguageHelper.Instance.GetString(value);
                }
            }

            public DutFieldConfig()
            {
            }

            /// <summary>
            /// These constructors only set the key; addresses, offset and value stay at their
            /// defaults until the loader fills them.
            /// </summary>
            public DutFieldConfig(string dutKey)
            {
                this.FieldKey = new DutFieldKey(dutKey);
            }

            public DutFieldConfig(string dutKey, string dutTypeID)
            {
                this.FieldKey = new DutFieldKey(dutKey, dutTypeID);
            }

            /// <summary>
            /// Copies every field except CellReference, which stays null on the copy; FieldKey is a
            /// struct and is copied by value, so giving the clone a new key leaves the source
            /// alone.
            /// </summary>
            public static DutFieldConfig Clone(DutFieldConfig source)
            {
                if (source == null) return null;
                return new DutFieldConfig
                {
                    FieldKey = source.FieldKey,
                    Value = source.Value,
                    KeyAddress = source.KeyAddress,
                    ValueOffset = source.ValueOffset,
                    ValueAddress = source.ValueAddress,
                    Description = source.Description
                };
            }

            /// <summary>
            /// Example: a key at (0, 3) with offset (1, 0) gives the value address (1, 3), the next
            /// column on the same row.
            /// </summary>
            public void CalculateAndSetValueAddress()
            {
                ValueAddress = KeyAddress + ValueOffset;
            }

            /// <summary>
            /// Equality and hashing use FieldKey only, so a lookup config with the same key and
            /// type ID finds a table entry whatever its Value, addresses or Description.
            /// </summary>
            public override bool Equals(object obj)
            {
                DutFieldConfig config = obj as DutFieldConfig;
                if (config == null) return false;
                return this.FieldKey.Equals(config.FieldKey);
            }

            public override int GetHashCode()
            {
                return this.FieldKey.GetHashCode();
            }
        }

        /// <summary>
        /// Everything loaded for one device type: the resolved UUTType, its setting cells such as
        /// SHEETNAME and ROWOFFSET, and its field mappings, whose Value is a cell reference into
        /// the data workbook.
        /// </summary>
        private class DutConfigInfo
        {
            public UUTType DutType;
            public List<DutFieldConfig> DutTypeConfigs;
            public List<DutFieldConfig> DutFieldMappings;
        }

        #endregion nested types

        /// <summary>
        /// Serves only as the root of the member expressions in the table below; imported values go
        /// to the UUT passed in SetPropertyValueArgs.
        /// </summary>
        private static readonly UUT dutProperties = new UUT();

        /// <summary>
        /// Maps each type-independent field ID to the UUT property it fills and, where one is
        /// given, the SetPropertyValueHelper converter that parses and assigns the cell text;
        /// entries with only an expression leave conversion to DutPropertyInfo. Several IDs share a
        /// property, such as WORKMEDIUM and THERMALFLUID. The initializer calls Dictionary.Add, so
        /// a repeated key ID throws while the class initializes.
        /// </summary>
        private static readonly Dictionary<DutFieldConfig, DutPropertyInfo> _FieldID_DutProperty_Mapping = new Dictionary<DutFieldConfig, DutPropertyInfo>() {
            
            #region 通用数据配置映射

            {
                new DutFieldConfig(KEY_NAME) { DescriptionResx = "LANG_UUT_UUTNAME" },
                DutPropertyInfo.Create<string>(() => dutProperties.Name)
            },
            {
                new DutFieldConfig(KEY_CATEGORIESNAME) { DescriptionResx = "LANG_MODULE_CATEGORIES_NAME" },
                DutPropertyInfo.Create<string>(() => dutProperties.UUTCategory.Name, SetPropertyValueHelper.SetUUTCategory)
            },
            {
                new DutFieldConfig(KEY_CUSTOMERNAME) { DescriptionResx = "LANG_UUT_CUSTOMER" },
                DutPropertyInfo.Create<string>(() => dutProperties.Customer.Name, SetPropertyValueHelper.SetCustomer)
            },
            {
                new DutFieldConfig(KEY_CUSTOMERADDRESS) { DescriptionResx = "LANG_MODULE_CUSTOMER_ADDRESS" },
                DutPropertyInfo.Create<string>(() => dutProperties.Customer.Address, SetPropertyValueHelper.SetCustomer)
            },
            {
                new DutFieldConfig(KEY_MANUFACTURERNAME) { DescriptionResx = "LANG_UUT_MANUFACTURER" },
                DutPropertyInfo.Create<string>(() => dutProperties.ManufacturerName)
            },
            {
                new DutFieldConfig(KEY_CONSIGNATIONNO) { DescriptionResx = "LANG_UUT_CUSTOMNO" },
                DutPropertyInfo.Create<string>(() => dutProperties.ConsignationNo)
            },
            {
                new DutFieldConfig(KEY_FACTORYNO) { DescriptionResx = "LANG_UUT_FACTORYNO" },
                DutPropertyInfo.Create<string>(() => dutProperties.FactoryNo)
            },
            {
                new DutFieldConfig(KEY_SAMPLENO) { DescriptionResx = "LANG_UUT_SAMPLENO" },
                DutPropertyInfo.Create<string>(() => dutProperties.SampleNo)
            },
            {
                new DutFieldConfig(KEY_DUTNO) { DescriptionResx = "LANG_MODULE_UUT_DUTNO" },
                DutPropertyInfo.Create<string>(() => dutProperties.DUTNo)
            },
            {
                new DutFieldConfig(KEY_MODEL) { DescriptionResx = "LANG_UUT_MODEL" },
                DutPropertyInfo.Create<string>(() => dutProperties.Model)
            },
            {
                new DutFieldConfig(KEY_INPUTSIGNAL) { DescriptionResx = "LANG_UUT_RANGE" },
                DutPropertyInfo.Create<string>(() => dutProperties.InputSignalString, SetPropertyValueHelper.SetInputSignal)
            },
            {
                new DutFieldConfig(KEY_TOLERANCETYPE) { DescriptionResx = "LANG_UUT_ACCURACYGRADE" },
                DutPropertyInfo.Create<byte?>(() => dutProperties.ToleranceType, SetPropertyValueHelper.SetByte)
            },
            {
                new DutFieldConfig(KEY_TOLERANCESPAN) { DescriptionResx = "LANG_UUT_ACCURACYGRADE" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ToleranceSpan, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(KEY_RESOLUTION) { DescriptionResx = "LANG_UUT_DIVISION" },
                DutPropertyInfo.Create<double?>(() => dutProperties.Resolution, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(KEY_RESERVENO1) { DescriptionResx = "LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE" },
                DutPropertyInfo.Create<string>(() => dutProperties.ReserveNoOne)
            },
            {
                new DutFieldConfig(KEY_RESERVENO2) { DescriptionResx = "LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO" },
                DutPropertyInfo.Create<string>(() => dutProperties.ReserveNoTwo)
            },
            {
                new DutFieldConfig(KEY_SERVICECONDITION) { DescriptionResx = "LANG_MODULE_DATACENTER_USECONDITION" },
                DutPropertyInfo.Create<int?>(() => dutProperties.ServiceConditionID, SetPropertyValueHelper.SetInt)
            },
            {
                new DutFieldConfig(KEY_SENSORTYPE) { DescriptionResx = "LANG_UUT_PRESSURETYPE" },
                DutPropertyInfo.Create<byte?>(() => dutProperties.SensorType, SetPropertyValueHelper.SetByte)
            },
            {
                new DutFieldConfig(KEY_WORKMEDIUM) { DescriptionResx = "LANG_MODULE_UUT_WORKMEDIUM" },
                DutPropertyInfo.Create<string>(() => dutProperties.WorkMedium)
            },
            {
                new DutFieldConfig(KEY_INSTALLLOCATION) { DescriptionResx = "LANG_UUT_INSTALLLOCATION" },
                DutPropertyInfo.Create<string>(() => dutProperties.InstallLocation)
            },
            {
                new DutFieldConfig(KEY_INSTALLMODE) { DescriptionResx = "LANG_MODULE_UUT_INSTALLMODE" },
                DutPropertyInfo.Create<string>(() => dutProperties.InstallMode)
            },
            {
                new DutFieldConfig(KEY_REMARK) { DescriptionResx = "LANG_MODULE_UUT_REMARK" },
                DutPropertyInfo.Create<string>(() => dutProperties.Remark)
            },
            {
                new DutFieldConfig(KEY_CALINTERVAL) { DescriptionResx = "LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE" },
                DutPropertyInfo.Create<byte?>(() => dutProperties.CalInterval, SetPropertyValueHelper.SetCalInterval)
            },
            {
                new DutFieldConfig(KEY_RECEIVEDATE) { DescriptionResx = "LANG_DATETIME_RECEIVEDATE" },
                DutPropertyInfo.Create<DateTime?>(() => dutProperties.ReceiveDate, SetPropertyValueHelper.SetDateTime)
            },
            {
                new DutFieldConfig(KEY_CALDATE) { DescriptionResx = "LANG_MODULE_UUT_CALDATE" },
                DutPropertyInfo.Create<DateTime?>(() => dutProperties.CalDate, SetPropertyValueHelper.SetDateTime)
            },
            {
                new DutFieldConfig(KEY_DUEDATE) { DescriptionResx = "LANG_MODULE_CERTIFICATE_DUEDATE" },
                DutPropertyInfo.Create<DateTime?>(() => dutProperties.DueDate, SetPropertyValueHelper.SetDateTime)
            },
            {
                new DutFieldConfig(KEY_SHOTPIN) { DescriptionResx = "LANG_MODULE_UUT_SHOTPIN" },
                DutPropertyInfo.Create<bool?>(() => dutProperties.Shotpin, SetPropertyValueHelper.SetBool)
            },
            {
                new DutFieldConfig(KEY_ISELECTRICCONTACT) { DescriptionResx = "LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT" },
                DutPropertyInfo.Create<int?>(() => dutProperties.UUTTypeID, SetPropertyValueHelper.SetElectricContactPressureGauge)
            },
            {
                new DutFieldConfig(KEY_IS300BOXPRECISE) { DescriptionResx = "LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT_GRID300" },
                DutPropertyInfo.Create<int?>(() => dutProperties.UUTSubTypeID, SetPropertyValueHelper.SetPrecisePressureGauge)
            },
            {
                new DutFieldConfig(KEY_OUTPUTSIGNAL) { DescriptionResx = "LANG_UUT_OUTPUTSINGAL" },
                DutPropertyInfo.Create<string>(() => dutProperties.OutputSignalString, SetPropertyValueHelper.SetOutputSignal)
            },
            {
                new DutFieldConfig(KEY_TRANSFERFUNCATION) { DescriptionResx = "LANG_MODULE_UUT_TRANSFERFUNCTION" },
                DutPropertyInfo.Create<byte?>(() => dutProperties.TransferFuncation, SetPropertyValueHelper.SetTransferFuncation)
            },
            {
                new DutFieldConfig(KEY_RESOLUTION_E) { DescriptionResx = "LANG_UUT_SIGNIFICANTFIGURES" },
                DutPropertyInfo.Create<double?>(() => dutProperties.UUTResolution2, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(KEY_RESOLUTION_T) { DescriptionResx = "LANG_UUT_SIGNIFICANTFIGURES" },
                DutPropertyInfo.Create<double?>(() => dutProperties.UUTResolution, SetPropertyValueHelper.SetDouble) //非电动校验仪存于UUTResolution
            },
            {
                new DutFieldConfig(KEY_GRADUATION) { DescriptionResx = "LANG_UUT_GRADUATION" },
                DutPropertyInfo.Create<UUTType>(() => dutProperties.UUTSubType, SetPropertyValueHelper.SetGraduation)
            },
            {
                new DutFieldConfig(KEY_ELECTRODEDIAMETER) { DescriptionResx = "LANG_UUT_TC_ELECTRODEDIAMETER" },
                DutPropertyInfo.Create<double?>(() => dutProperties.TCDiameter, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(TOLERANCE) { DescriptionResx = "LANG_UUT_ACCURACY" },
                DutPropertyInfo.Create<TemperatureAccuracyType>(() => dutProperties.SelectedTemperatureAccuracyType, SetPropertyValueHelper.SetTolerance)
            },
            {
                new DutFieldConfig(TOLERANCE_VALUE) { DescriptionResx = "LANG_UUT_ACCURACY" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ToleranceFullSpan, SetPropertyValueHelper.SetToleranceValue)
            },
            {
                new DutFieldConfig(IsTestBValue) { DescriptionResx = "LANG_UUT_THERMISTORDETECTION" },
                DutPropertyInfo.Create<bool>(() => dutProperties.IsTestBValue, SetPropertyValueHelper.SetBool)
            },
            {
                new DutFieldConfig(OutputSignalLRV) { DescriptionResx = "LANG_UUT_THERMISTORTOLERANCE" },
                DutPropertyInfo.Create<double?>(() => dutProperties.OutputSignalLRV, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(OutputSignalURV) { DescriptionResx = "LANG_UUT_THERMISTORBTOLERANCE" },
                DutPropertyInfo.Create<double?>(() => dutProperties.OutputSignalURV, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(COMPONENTTYPE) { DescriptionResx = "LANG_UUT_RTD_COMPONENTTYPE" },
                DutPropertyInfo.Create<RTDComponentType>(() =>dutProperties.RTDComponentType, SetPropertyValueHelper.SetRTDComponentType)
            },
            {
                new DutFieldConfig(WIRETYPE) { DescriptionResx = "LANG_UUT_RTD_WIRETYPE" },
                DutPropertyInfo.Create<RTDWireType>(() => dutProperties.RTDWireType, SetPropertyValueHelper.SetRTDWireType)
            },
            {
                new DutFieldConfig(SPECIFIEDTANDR) { DescriptionResx = "LANG_UUT_RTD_SPECIFIEDTANDR" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ThermistorThermometerTechnicalIndicator.Tn, SetPropertyValueHelper.SetSpecifiedtandr)
            },
            {
                new DutFieldConfig(RTN) { DescriptionResx = "LANG_UUT_RTD_SPECIFIEDTANDR" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ThermistorThermometerTechnicalIndicator.Rtn, SetPropertyValueHelper.SetRTN)
            },
            {
                new DutFieldConfig(THERMISTORCONSTANTB) { DescriptionResx = "LANG_UUT_RTD_THERMISTORCONSTANTB" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ThermistorThermometerTechnicalIndicator.Bp, SetPropertyValueHelper.SetThermistorconstantb)
            },
            {
                new DutFieldConfig(ISSTEINHART) { DescriptionResx = "LANG_UUT_FORMULATYPE" },
                DutPropertyInfo.Create<bool>(() => dutProperties.ThermistorThermometerTechnicalIndicator.IsSteinhartHart, SetPropertyValueHelper.SetIsSteinHart)
            },
            {
                new DutFieldConfig(PARAMETERA) { DescriptionResx = "LANG_UUT_RTD_THERMISTORHARTA" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ThermistorThermometerTechnicalIndicator.ParameterA, SetPropertyValueHelper.SetParameterA)
            },
            {
                new DutFieldConfig(PARAMETERB) { DescriptionResx = "LANG_UUT_RTD_THERMISTORHARTB" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ThermistorThermometerTechnicalIndicator.ParameterB, SetPropertyValueHelper.SetParameterB)
            },
            {
                new DutFieldConfig(PARAMETERC) { DescriptionResx = "LANG_UUT_RTD_THERMISTORHARTC" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ThermistorThermometerTechnicalIndicator.ParameterC, SetPropertyValueHelper.SetParameterC)
            },
            {
                new DutFieldConfig(TOLERANCE2) { DescriptionResx = "LANG_MODULE_TESTPROGRAME_SWITCHTOLERANCE" },
                DutPropertyInfo.Create<TemperatureAccuracyType>(() => dutProperties.SelectedTemperatureAccuracyType2, SetPropertyValueHelper.SetTolerance2)
            },
            {
                new DutFieldConfig(TOLERANCE_VALUE2) { DescriptionResx = "LANG_MODULE_TESTPROGRAME_SWITCHTOLERANCE" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ToleranceFullSpan2, SetPropertyValueHelper.SetToleranceValue2)
            },
            {
                new DutFieldConfig(THERMOMETERIMMERSIONMODE) { DescriptionResx = "LANG_DOMAIN_THERMOMETERIMMERSIONMODE" },
                DutPropertyInfo.Create<ThermometerImmersionMode>(() => dutProperties.ImmersionModeObject, SetPropertyValueHelper.SetImmersionMode)
            },
            {
                new DutFieldConfig(THERMALFLUID) { DescriptionResx = "LANG_DOMAIN_THERMALFLUID" },
                DutPropertyInfo.Create<string>(() => dutProperties.WorkMedium)
            },
            {
                new DutFieldConfig(ACCURACYGRADE) { DescriptionResx = "LANG_UUT_ACCURACYGRADE" },
                DutPropertyInfo.Create<GlassLiquidThermometerCalibrationLevel>(() => dutProperties.GlassLiquidThermometerLevel, SetPropertyValueHelper.SetGlassLiquidThermometerLevel)
            },
            {
                new DutFieldConfig(TRANSMITTERTYPE) { DescriptionResx = "LANG_MODULE_UUT_TRANSMITTERTYPE" },
                DutPropertyInfo.Create<int?>(() => dutProperties.TemperatureSensorTypeID, SetPropertyValueHelper.SetTransmitterType)
            },
            {
                new DutFieldConfig(TRANSMITTERVALUE) { DescriptionResx = "LANG_DEVICE_INTERFACES_THERMALRESISTANCE_RTD" },
                DutPropertyInfo.Create<TemperatureUUTCalibrationLevel>(() => dutProperties.TemperatureCalibrationLevel, SetPropertyValueHelper.SetTransmitterValue)
            },
            {
                new DutFieldConfig(KEY_SPHYGMOMANOMETERTYPE) { DescriptionResx = "LANG_DOMAIN_SPHYGMOMANOMETERTYPE" },
                DutPropertyInfo.Create<int?>(() => dutProperties.UUTSubTypeID, SetPropertyValueHelper.SetSphygmomanometerType)
            },
            {
                new DutFieldConfig(KEY_LOCOMOTIVEPRESSUREGAUGESUBTYPE) { DescriptionResx = "LANG_DOMAIN_LOCOMOTIVEPRESSUREGAUGE" },
                DutPropertyInfo.Create<int?>(() => dutProperties.UUTSubTypeID, SetPropertyValueHelper.SetLocomotivePressureGaugeSubType)
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATORSAFETYVALVE) { DescriptionResx = "LANG_MODULE_DATACENTER_TESTITEM_SAFETYVALVE" },
                DutPropertyInfo.Create<bool?>(() => dutProperties.SafeValve, SetPropertyValueHelper.SetBool)//设置在SafeValve上而不是SafeValveStatus上
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATOR_INNERMODULE1SN) { DescriptionResx = "LANG_LABDEVICEQRTYPE_LABDEVICENO" },
                DutPropertyInfo.Create<string>(() => dutProperties.InnerModule1SN)
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATOR_HIGHGAUGEMODEL) { DescriptionResx = "LANG_UUT_MODEL" },
                DutPropertyInfo.Create<string>(() => dutProperties.PressureRegulatorExtendInfo.HighGaugeInfo.Model)
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATOR_HIGHGAUGEMANUFACTURER) { DescriptionResx = "LANG_UUT_MANUFACTURER" },
                DutPropertyInfo.Create<string>(() => dutProperties.PressureRegulatorExtendInfo.HighGaugeInfo.Manufacturer)
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATOR_INNERMODULE2SN) { DescriptionResx = "LANG_LABDEVICEQRTYPE_LABDEVICENO" },
                DutPropertyInfo.Create<string>(() => dutProperties.InnerModule2SN)
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATOR_LOWGAUGEMODEL) { DescriptionResx = "LANG_UUT_MODEL" },
                DutPropertyInfo.Create<string>(() => dutProperties.PressureRegulatorExtendInfo.LowGaugeInfo.Model)
            },
            {
                new DutFieldConfig(KEY_PRESSUREREGULATOR_LOWGAUGEMANUFACTURER) { DescriptionResx = "LANG_UUT_MANUFACTURER" },
                DutPropertyInfo.Create<string>(() => dutProperties.PressureRegulatorExtendInfo.LowGaugeInfo.Manufacturer)
            },
            {
                new DutFieldConfig(KEY_INPUTSIGNAL2) { DescriptionResx = "LANG_UUT_RANGE" },
                DutPropertyInfo.Create<string>(() => dutProperties.InputSignalString2, SetPropertyValueHelper.SetInputSignal2)
            },
            {
                new DutFieldConfig(KEY_TOLERANCESPAN2) { DescriptionResx = "LANG_UUT_ACCURACYGRADE" },
                DutPropertyInfo.Create<double?>(() => dutProperties.ToleranceSpan2, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(KEY_RESOLUTION2) { DescriptionResx = "LANG_UUT_DIVISION" },
                DutPropertyInfo.Create<double?>(() => dutProperties.Resolution2, SetPropertyValueHelper.SetDouble)
            },
            {
                new DutFieldConfig(KEY_SHOTPIN2) { DescriptionResx = "LANG_MODULE_UUT_SHOTPIN" },
                DutPropertyInfo.Create<bool?>(() => dutProperties.Shotpin2, SetPropertyValueHelper.SetBool)
            },
            {
                new DutFieldConfig(KEY_ANEROIDBAROMETER_SUBTYPE) { DescriptionResx = "LANG_DOMAIN_ANEROID_BAROMETER_SUBTYPE" },
                DutPropertyInfo.Create<int?>(() => dutProperties.UUTSubTypeID, SetPropertyValueHelper.SetAneroidBarometerSubType)
            },
            {
                new DutFieldConfig(KEY_PRESSURESENSOR_SUBTYPE) { DescriptionResx = "LANG_SUBUUTTYPE_PSENSOR_SUBTYPE" },
                DutPropertyInfo.Create<int?>(() => dutProperties.UUTSubTypeID, SetPropertyValueHelper.SetPressureSensorSubType)
            },
            {
                new DutFieldConfig(KEY_PRESSURESENSOR_LINEARTYPE) { DescriptionResx = "LANG_DOMAIN_SENSORLINEARTYPE" },
                DutPropertyInfo.Create<byte?>(() => dutProperties.SensorLineTypeID, SetPropertyValueHelper.SetPressureSensorLineType)
            },
            {
                new DutFieldConfig(KEY_PRESSURESENSOR_WORKLINE) { DescriptionResx = "LANG_DOMAIN_SENSORWORKLINE_TYPE" },
                DutPropertyInfo.Create<byte?>(() => dutProperties.SensorWorkLineID, SetPropertyValueHelper.SetPressureSensorWorkLine)
            }

            #endregion
        };

        /// <summary>
        /// Snapshot of the table's keys, searched by GetDescriptionString when no type-specific
        /// description exists.
        /// </summary>
        private static readonly List<DutFieldConfig> _DefaultDutFieldConfigs = _FieldID_DutProperty_Mapping.Keys.ToList();

        /// <summary>
        /// Type-specific description overrides: for these three UUT types the RESOLUTION field
        /// takes the resolution label instead of the default division label. They are used only for
        /// descriptions, never for the property lookup.
        /// </summary>
        private static readonly List<DutFieldConfig> _ExtraDutFieldConfigs = new List<DutFieldConfig>
        {
            #region 通用数据配置映射
            new DutFieldConfig(KEY_RESOLUTION, ((int)UUTTypeID.TemperatureBenchDryWellDisplayer).ToString())
            {
                DescriptionResx = "LANG_UUT_RESOLUTION"
            },
            new DutFieldConfig(KEY_RESOLUTION, ((int)UUTTypeID.TemperatureBenchFreezePointCell).ToString())
            {
                DescriptionResx = "LANG_UUT_RESOLUTION"
            },
            new DutFieldConfig(KEY_RESOLUTION, ((int)UUTTypeID.TemperatureSampleBalanceDensityMeter).ToString())
            {
                DescriptionResx = "LANG_UUT_RESOLUTION"
            },
            #endregion
        };

        /// <summary>
        /// Returns false when the file is missing or when no type column survives loading, for
        /// instance when one of the three ranges is absent.
        /// </summary>
        public override bool LoadConfig()
        {
            base.LoadConfig();
            if (!File.Exists(this.ConfigFilePath)) return false;
            this._ConfigExcel = new ExcelBuilderAdapter();
            this._ConfigExcel.InitializeWorkbook(this.ConfigFilePath);
            // Replaces any layouts from an earlier call.
            this._DutConfigInfos = LoadDutConfig(this._ConfigExcel);
            return _DutConfigInfos.Count > 0;
        }

        /// <summary>
        /// Returns null when the data file is missing and an empty list when no configured sheet
        /// yields a record; LoadConfig must have succeeded first, since _DutConfigInfos is
        /// iterated.
        /// </summary>
        public override List<UUT> ReadData()
        {
            base.ReadData();
            if (!File.Exists(this.DataFilePath)) return null;
            ExcelBuilderAdapter dutExcel = new ExcelBuilderAdapter();
            dutExcel.InitializeWorkbook(this.DataFilePath);
            return ReadDutData(dutExcel, this._DutConfigInfos);
        }

        /// <summary>
        /// Validates each UUT through a FeatureDataViewModelBase built for it and returns one
        /// result per UUT, ordered group by group of UUTTypeID in order of first appearance; the
        /// list itself is left as it is. Returns false with a null result list only when duts is
        /// null.
        /// </summary>
        public override bool FillInNecessaryAndValidate(ref List<UUT> duts, out List<InstanceValidateResult> dutValidResults)
        {
            dutValidResults = null;
            if (duts == null) return false;
            dutValidResults = new List<InstanceValidateResult>();
            IEnumerable<IGrouping<int?, UUT>> results = duts.GroupBy(d => d.UUTTypeID);
            foreach (IGrouping<int?, UUT> g in results)
            {
                foreach (UUT dut in g)
                {
                    InstanceValidateResult r = new InstanceValidateResult { Instance = dut };
                    try
                    {
                        // Any exception from creating the view model or from validation marks the
                        // UUT invalid, with the exception message followed by its stack trace as
                        // Message.
                        FeatureDataViewModelBase featureDataViewModel = FeatureDataViewModelBase.Create(null, dut, null);
                        StringBuilder sb = new StringBuilder();
                        // Check-expansion equipment uses the overload that writes its reasons into
                        // sb, which becomes Message when the data is invalid.
                        if (dut.UUTClassID == (int)UUTClassID.CheckExpansionEquipment)//检定仪
                        {
                            r.IsValid = featureDataViewModel.IsValidData(sb);
                            if (!r.IsValid) r.Message = sb.ToString();
                        }
                        else
                        {
                            r.IsValid = featureDataViewModel.IsValidData();
                            if (!r.IsValid) r.Message = sb.ToString();
                        }

                    }
                    catch (Exception ex)
                    {
                        r.IsValid = false;
                        r.Message = ex.Message + ex.StackTrace;
                    }
                    // Each UUT gets exactly one result, whether validation passed, failed or
                    // threw.
                    dutValidResults.Add(r);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each record's import result next to its data and saves the workbook as
        /// ImportResult with the data file's extension in the temp folder, replacing an earlier
        /// report; returns the saved path, or null when the data file is missing. It reads
        /// _DutConfigInfos and DutValidResults, so LoadConfig and ReadData must have run; the data
        /// file itself is not overwritten.
        /// </summary>
        public string CreateResultReport()
        {
            string reportFilePath = null;
            if (!File.Exists(this.DataFilePath)) return reportFilePath;

            ExcelBuilderAdapter dutExcel = new ExcelBuilderAdapter();
            dutExcel.InitializeWorkbook(this.DataFilePath);

            foreach (DutConfigInfo configInfo in _DutConfigInfos)
            {
                // Same per-type checks as ReadDutData, except that FIRSTADDRESS is not parsed here
                // and the column offset is only checked for being a number.
                string sheetName = configInfo.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_SHEETNAME).Value;
                if (!dutExcel.IsExistSheet(sheetName)) continue;

                string rowOffsetStr = configInfo.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_ROWOFFSET).Value;
                int rowOffset;
                if (!int.TryParse(rowOffsetStr, out rowOffset)) continue;

                string columnOffsetStr = configInfo.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_COLUMNOFFSET).Value;
                int columnOffset;
                if (!int.TryParse(columnOffsetStr, out columnOffset)) continue;

                // DutValidResults holds records of every type, so they are filtered by the sheet
                // their key field was read from; each Tag is the not-null key field config set in
                // ReadDutData.
                List<InstanceValidateResult> items = this.DutValidResults.Where(r => (r.Tag as DutFieldConfig).CellReference.SheetName == sheetName).ToList();
                if (items.Count == 0) continue;
                // The first record's key cell decides where the result row or column is inserted.
                NpoiCellReference firstCell = (items.FirstOrDefault().Tag as DutFieldConfig).CellReference;
                // A ROWOFFSET of 0 means records advance across columns, so one empty row is
                // inserted at the key cell's row; otherwise one empty column is inserted at the
                // key cell's column. Example: key cells C5, D5 and E5 with ROWOFFSET 0 give one
                // inserted row at the row of C5.
                if (rowOffset == 0)
                {
                    dutExcel.InsertEmptyRows(firstCell.SheetName, firstCell.Row, 1);
                    List<NPOIValue> resultNpoiValues = new List<NPOIValue>();
                    foreach (InstanceValidateResult item in items)
                    {
                        DutFieldConfig featureFieldConfig = item.Tag as DutFieldConfig;
                        NpoiCellReference featureFieldCell = featureFieldConfig.CellReference;
                        NPOIValue resultNpoiValue = new NPOIValue()
                        {
                            SheetName = featureFieldCell.SheetName,
                            Row = featureFieldCell.Row,
                            Column = featureFieldCell.Col,
                            Value = item.IsValid ? " " : item.Message
                        };
                        resultNpoiValues.Add(resultNpoiValue);
                    }
                    dutExcel.SetData(resultNpoiValues);
                }
                else
                {
                    // Same writing as the row case; only the inserted dimension differs.
                    dutExcel.InsertEmptyColumns(firstCell.SheetName, firstCell.Col, 1);
                    List<NPOIValue> resultNpoiValues = new List<NPOIValue>();
                    foreach (InstanceValidateResult item in items)
                    {
                        DutFieldConfig featureFieldConfig = item.Tag as DutFieldConfig;
                        NpoiCellReference featureFieldCell = featureFieldConfig.CellReference;
                        NPOIValue resultNpoiValue = new NPOIValue()
                        {
                            SheetName = featureFieldCell.SheetName,
                            Row = featureFieldCell.Row,
                            Column = featureFieldCell.Col,
                            Value = item.IsValid ? " " : item.Message
                        };
                        resultNpoiValues.Add(resultNpoiValue);
                    }
                    dutExcel.SetData(resultNpoiValues);
                }
            }

            string tempFolder = Path.GetTempPath();
            string fileName = "ImportResult";
            string extension = Path.GetExtension(this.DataFilePath);
            // Example: a data file ending in .xlsx gives ImportResult.xlsx in the temp folder.
            string actualFileName = Path.ChangeExtension(fileName, extension);
            reportFilePath = Path.Combine(tempFolder, actualFileName);
            // The file name is fixed, so each report deletes and replaces the previous one.
            if (File.Exists(reportFilePath)) File.Delete(reportFilePath);
            dutExcel.WriteToFile(reportFilePath);

            return reportFilePath;
        }

        /// <summary>
        /// Reads the Field sheet in stages: locate the three ranges, read the per-type setting
        /// columns, read the field IDs, then, for each type whose ID resolves, pair every field ID
        /// with the text in that type's DUTVALUE_RANGE block. Returns an empty list at the first
        /// missing or unparsable range.
        /// </summary>
        private List<DutConfigInfo> LoadDutConfig(ExcelBuilderAdapter configExcel)
        {
            List<DutConfigInfo> dutConfigInfos = new List<DutConfigInfo>();
            // All three range keys keep their range text in the cell just to the right of the key.
            DutFieldConfig dutTypeKeyRange = new DutFieldConfig(KEY_DUTTYPEKEY_RANGE)
            {
                ValueOffset = new Vector(1, 0)
            };
            DutFieldConfig dutTypeValueRange = new DutFieldConfig(KEY_DUTTYPEVALUE_RANGE)
            {
                ValueOffset = new Vector(1, 0)
            };
            DutFieldConfig dutKeyRange = new DutFieldConfig(KEY_DUTKEY_RANGE)
            {
                ValueOffset = new Vector(1, 0)
            };
            if (!this.TryLoadRangeConfig(configExcel, ref dutTypeKeyRange)) return dutConfigInfos;
            if (!this.TryLoadRangeConfig(configExcel, ref dutTypeValueRange)) return dutConfigInfos;
            if (!this.TryLoadRangeConfig(configExcel, ref dutKeyRange)) return dutConfigInfos;

            NPOIValue dutTypeKeyRangeStart = default(NPOIValue);
            NPOIValue dutTypeKeyRangeEnd = default(NPOIValue);
            if (!NPOIValue.TryParseCellRange(dutTypeKeyRange.Value, out dutTypeKeyRangeStart, out dutTypeKeyRangeEnd))
                return dutConfigInfos;
            NPOIValue dutTypeValueRangeStart = default(NPOIValue);
            NPOIValue dutTypeValueRangeEnd = default(NPOIValue);
            if (!NPOIValue.TryParseCellRange(dutTypeValueRange.Value, out dutTypeValueRangeStart, out dutTypeValueRangeEnd))
                return dutConfigInfos;
            NPOIValue dutKeyRangeStart = default(NPOIValue);
            NPOIValue dutKeyRangeEnd = default(NPOIValue);
            if (!NPOIValue.TryParseCellRange(dutKeyRange.Value, out dutKeyRangeStart, out dutKeyRangeEnd))
                return dutConfigInfos;

            // Each value column is one device type. id advances once per key column and is not
            // reset per value column, and the value column read is the value range start plus id;
            // with a single key column this walks the value columns left to right.
            List<DutFieldConfig> dutTypeConfigs = new List<DutFieldConfig>();
            int id = 0;
            for (int ci = dutTypeValueRangeStart.Column; ci <= dutTypeValueRangeEnd.Column; ci++)
            {
                // Reset per value column, so a type ID never carries over from one column to the
                // next.
                string dutTypeID = null;
                for (int kci = dutTypeKeyRangeStart.Column; kci <= dutTypeKeyRangeEnd.Column; kci++, id++)
                {
                    for (int kri = dutTypeKeyRangeStart.Row; kri <= dutTypeKeyRangeEnd.Row; kri++)
                    {
                        string key = configExcel.GetCellStrValue(SHEET_NAME_FIELD_MAPPING, kri, kci);
                        // Blank key cells are gaps and are skipped without reading a value.
                        if (String.IsNullOrEmpty(key)) continue;
                        // Offset that maps key row kri to the same relative row in the value
                        // column. Example: key range starting at (0, 2), value range starting at
                        // (1, 2) and id 2 give pv = (3, 2) - (0, 2) = (3, 0), so a key at (0, 5)
                        // reads its value from (3, 5).
                        Vector pv = new Point(dutTypeValueRangeStart.Column + id, dutTypeValueRangeStart.Row) - new Point(kci, dutTypeKeyRangeStart.Row);
                        DutFieldConfig c = new DutFieldConfig(key)
                        {
                            KeyAddress = new Point(kci, kri),
                            ValueOffset = pv
                        };
                        c.CalculateAndSetValueAddress();
                        string v = configExcel.GetCellStrValue(SHEET_NAME_FIELD_MAPPING, (int)c.ValueAddress.Y, (int)c.ValueAddress.X);
                        // An empty DUTTYPEID value ends this key column early, because break
                        // leaves only the row loop; keys read above it keep a null type ID, and
                        // the grouping below drops them.
                        if (key == KEY_DUTTYPEID)
                        {
                            if (String.IsNullOrEmpty(v))
                            {
                                break;
                            }
                            else
                            {
                                dutTypeID = v;
                            }
                        }
                        c.Value = v;
                        // Attaching the type ID found so far lets the grouping below split the
                        // settings by device type.
                        c.FieldKey = new DutFieldKey(c.FieldKey.DutKey, dutTypeID);
                        dutTypeConfigs.Add(c);

                    }
                }
            }

            // Field IDs are read column by column; their KeyAddress is later shifted per type to
            // find that type's cell-reference text.
            List<DutFieldConfig> fieldMappings = new List<DutFieldConfig>();
            for (int ci = dutKeyRangeStart.Column; ci <= dutKeyRangeEnd.Column; ci++)
            {
                for (int ri = dutKeyRangeStart.Row; ri <= dutKeyRangeEnd.Row; ri++)
                {
                    string fieldID = configExcel.GetCellStrValue(SHEET_NAME_FIELD_MAPPING, ri, ci);
                    if (String.IsNullOrEmpty(fieldID)) continue;
                    DutFieldConfig c = new DutFieldConfig(fieldID)
                    {
                        KeyAddress = new Point(ci, ri)
                    };
                    fieldMappings.Add(c);
                }
            }
            //对型式批量配置
            var dutTypeGrps = dutTypeConfigs.GroupBy(c => c.FieldKey.DutTypeID);
            // A type whose ID is not an integer, is unknown to UUTTypeHelper, or has no parsable
            // DUTVALUE_RANGE is dropped.
            foreach (IGrouping<string, DutFieldConfig> g in dutTypeGrps)
            {
                string dutTypeIDStr = g.Key;
                int dutTypeID;
                if (!int.TryParse(dutTypeIDStr, out dutTypeID)) continue;
                DutConfigInfo dutConfigInfo = new DutConfigInfo()
                {
                    DutType = UUTTypeHelper.GetUUTType(dutTypeID),
                    DutTypeConfigs = g.ToList(),
                    DutFieldMappings = new List<DutFieldConfig>()
                };
                if (dutConfigInfo.DutType == null) continue;
                DutFieldConfig dutValueRangeConfig = g.FirstOrDefault(c => c.FieldKey.DutKey == KEY_DUTVALUE_RANGE);
                if (dutValueRangeConfig == null) continue;
                NPOIValue dutValueRangeStart = default(NPOIValue);
                NPOIValue dutValueRangeEnd = default(NPOIValue);
                if (!NPOIValue.TryParseCellRange(dutValueRangeConfig.Value, out dutValueRangeStart, out dutValueRangeEnd))
                    continue;

                // Shift from DUTKEY_RANGE to this type's block; for instance keys starting at (0,
                // 10) and a block starting at (3, 10) give (3, 0), so each field ID reads the cell
                // three columns to its right.
                Vector dutOffset = new Point(dutValueRangeStart.Column, dutValueRangeStart.Row) - new Point(dutKeyRangeStart.Column, dutKeyRangeStart.Row);
                foreach (DutFieldConfig c in fieldMappings)
                {
                    // The shared mapping objects get this type's offset on every pass; only their
                    // clones are kept, so recomputing the address for the next type does not
                    // change stored mappings.
                    c.ValueOffset = dutOffset;
                    c.CalculateAndSetValueAddress();
                    string v = configExcel.GetCellStrValue(SHEET_NAME_FIELD_MAPPING, (int)c.ValueAddress.Y, (int)c.ValueAddress.X);
                    // An empty cell means the type does not use this field, and no mapping is
                    // stored for it.
                    if (String.IsNullOrEmpty(v)) continue;
                    DutFieldConfig c2 = DutFieldConfig.Clone(c);
                    // The key carries the type ID so GetDescriptionString can prefer a
                    // type-specific label; ReadDutData strips it again before the property lookup.
                    c2.FieldKey = new DutFieldKey(c2.FieldKey.DutKey, g.Key);
                    c2.Value = v;
                    string desc = GetDescriptionString(c2.FieldKey.DutKey, c2.FieldKey.DutTypeID);
                    c2.Description = desc;
                    dutConfigInfo.DutFieldMappings.Add(c2);
                }
                dutConfigInfos.Add(dutConfigInfo);
            }

            return dutConfigInfos;
        }

        /// <summary>
        /// Finds the first cell on the Field sheet whose text equals the key, then reads the cell
        /// at that position plus the config's ValueOffset. Returns false if the key is not found or
        /// the value cell is empty; on success KeyAddress, ValueAddress and Value are set on the
        /// passed object.
        /// </summary>
        private bool TryLoadRangeConfig(ExcelBuilderAdapter configExcel, ref DutFieldConfig configWithKey)
        {
            string configKey = configWithKey.FieldKey.DutKey;
            NPOIValue firstCell = configExcel.FirstOrDefault(c => c.Value as string == configKey, SHEET_NAME_FIELD_MAPPING);
            // A result equal to default(NPOIValue) is taken as not found.
            if (firstCell.Equals(default(NPOIValue))) return false;
            configWithKey.KeyAddress = new Point(firstCell.Column, firstCell.Row);
            configWithKey.CalculateAndSetValueAddress();
            string valueRangeStr = configExcel.GetCellStrValue(SHEET_NAME_FIELD_MAPPING, (int)configWithKey.ValueAddress.Y, (int)configWithKey.ValueAddress.X);
            if (String.IsNullOrEmpty(valueRangeStr)) return false;
            configWithKey.Value = valueRangeStr;
            return true;
        }

        /// <summary>
        /// For each type, reads records one after another by shifting each field's cell by index
        /// times ROWOFFSET or COLUMNOFFSET until the not-null field is empty, creating one UUT and
        /// one validation result per record. Records of every type go into one list, type after
        /// type.
        /// </summary>
        private List<UUT> ReadDutData(ExcelBuilderAdapter dutExcel, List<DutConfigInfo> dutConfigs)
        {
            List<UUT> duts = new List<UUT>();
            DutValidResults = new List<InstanceValidateResult>();
            // One timestamp for the whole import, so records differ only by the per-index seconds
            // added below.
            DateTime nowDt = DateTime.Now;
            foreach (DutConfigInfo conf in dutConfigs)
            {
                string sheetName = conf.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_SHEETNAME).Value;
                if (!dutExcel.IsExistSheet(sheetName)) continue;

                string firstValueAddress = conf.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_FIRSTADDRESS).Value;
                NPOIValue firstCellAddress = default(NPOIValue);
                if (!NPOIValue.TryParseCellReference(firstValueAddress, null, out firstCellAddress)) continue;

                string rowOffsetStr = conf.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_ROWOFFSET).Value;
                int rowOffset;
                if (!int.TryParse(rowOffsetStr, out rowOffset)) continue;

                string columnOffsetStr = conf.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_COLUMNOFFSET).Value;
                int columnOffset;
                if (!int.TryParse(columnOffsetStr, out columnOffset)) continue;

                // Step for CreateDate: -1 second per record when the flag is set, +1 otherwise.
                // Example: index 3 gives now minus 3 s or now plus 3 s, so the timestamps follow
                // the sheet order or run against it.
                int indexOffset = GlobalParam.Instance.IsSameAsAddedDutList ? DEFAULT_INDEX : 1;
                //循环取出所有参数
                for (int index = 0; ; index++)
                {
                    List<DutFieldConfig> configs = new List<DutFieldConfig>();
                    foreach (DutFieldConfig m in conf.DutFieldMappings)
                    {
                        //注意每个文件的单元格位置可能不一
                        NpoiCellReference featureFieldCellReference = new NpoiCellReference(m.Value);
                        string valueSheetName = featureFieldCellReference.SheetName;
                        int valueRow = featureFieldCellReference.Row;
                        bool isValueRowAbsolute = featureFieldCellReference.IsRowAbsolute;
                        int colValue = featureFieldCellReference.Col;
                        bool isValueColAbsolute = featureFieldCellReference.IsColAbsolute;
                        // A reference without a sheet uses the type's sheet, and a row or column
                        // equal to DEFAULT_INDEX takes the FIRSTADDRESS row or column.
                        if (String.IsNullOrEmpty(valueSheetName)) valueSheetName = sheetName;
                        if (valueRow == DEFAULT_INDEX) valueRow = firstCellAddress.Row;
                        // Relative parts move with the record index and absolute ones stay.
                        // Example: a relative row r with ROWOFFSET 1 reads rows r, r+1 and r+2 for
                        // records 0, 1 and 2, while an absolute row reads the same cell for every
                        // record.
                        if (!isValueRowAbsolute) valueRow += (rowOffset * index);
                        if (colValue == DEFAULT_INDEX) colValue = firstCellAddress.Column;
                        if (!isValueColAbsolute) colValue += (columnOffset * index);
                        featureFieldCellReference = new NpoiCellReference(valueSheetName, valueRow, colValue, isValueRowAbsolute, isValueColAbsolute);
                        string valueStr = dutExcel.GetCellStrValue(featureFieldCellReference.SheetName,
                                featureFieldCellReference.Row, featureFieldCellReference.Col);
                        // The clone keeps the type-specific key and description; Value becomes the
                        // record's cell text and CellReference records where that text came from.
                        DutFieldConfig c = DutFieldConfig.Clone(m);
                        c.Value = valueStr;
                        c.CellReference = featureFieldCellReference;
                        configs.Add(c);
                    }
                    // NOTNULLDUTKEY names the field that decides whether a record exists; if that
                    // field is not mapped for this type, no record is read.
                    string notNullFieldID = conf.DutTypeConfigs.FirstOrDefault(c => c.FieldKey.DutKey == KEY_NOTNULLDUTKEY).Value;
                    DutFieldConfig notNullConfig = configs.FirstOrDefault(c => c.FieldKey.DutKey == notNullFieldID);
                    if (notNullConfig is null || string.IsNullOrEmpty(notNullConfig.Value)) break;
                    // The UUT is created only after the key field proved non-empty, from the type
                    // resolved at load time.
                    UUT dut = CreateDutInstance(conf.DutType);
                    dut.CreateDate = dut.UpdateDate = nowDt.AddSeconds(index * indexOffset);
                    InstanceValidateResult validResult = new InstanceValidateResult { Instance = dut };
                    validResult.MemberValidateResults = new Dictionary<MemberInfo, InstanceValidateResult>();
                    // Its CellReference places this record's result when CreateResultReport runs.
                    validResult.Tag = notNullConfig;
                    foreach (DutFieldConfig c in configs)
                    {
                        InstanceValidateResult memberValidResult = new InstanceValidateResult
                        {
                            Instance = c.Value
                        };
                        memberValidResult.Tag = c;
                        // Drops the type ID so the key equals a table key, which all have a null
                        // type ID; fields missing from the table are skipped and leave no member
                        // result.
                        c.FieldKey = new DutFieldKey(c.FieldKey.DutKey);
                        DutPropertyInfo dutPropertyInfo;
                        if (_FieldID_DutProperty_Mapping.TryGetValue(c, out dutPropertyInfo))
                        {
                            // The converter parses c.Value into the property on dut and reports
                            // problems through args.ValidateResult; args is passed by ref, so the
                            // following lines see whatever SetValue left in it.
                            SetPropertyValueArgs args = new SetPropertyValueArgs(dut, dutPropertyInfo.PropertyInfo, c.Value);
                            args.ValidateResult = memberValidResult;
                            dutPropertyInfo.SetValue(ref args);
                            // A converter that rejects a value without a message gets the field's
                            // localized description, so the combined message still names the
                            // field.
                            if (!args.ValidateResult.IsValid)
                            {
                                if (args.ValidateResult.Message == null)//使用者没赋值说明格式错误临时属性没赋值
                                    args.ValidateResult.Message = c.Description;
                            }
                            // Keyed by PropertyInfo, so when two fields map to the same property in
                            // one type (for example CUSTOMERNAME and CUSTOMERADDRESS, or several
                            // subtype fields writing UUTSubTypeID) the later field's result is kept.
                            validResult.MemberValidateResults[dutPropertyInfo.PropertyInfo] = memberValidResult;
                        }
                    }
                    // A record is invalid if any applied field is; its message is the localized
                    // format-error label followed by the comma-joined field messages, such as
                    // "label: A,B".
                    List<InstanceValidateResult> invalidResults= validResult.MemberValidateResults.Values.Where(r => !r.IsValid).ToList();
                    if (invalidResults.Count > 0)
                    {
                        validResult.IsValid = false;
                        string msg = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_FORMATERROR");
                        List<string> errMsgs = invalidResults.Select(r => r.Message).ToList();
                        string errMsg = string.Join(",", errMsgs);
                        validResult.Message = $"{msg}: {errMsg}";
                    }
                    else
                    {
                        validResult.IsValid = true;
                    }
                    // Invalid records are still added to both lists, so callers get every record
                    // together with its result.
                    DutValidResults.Add(validResult);
                    duts.Add(dut);
                }
            }
            return duts;
        }

        /// <summary>
        /// Looks first for a type-specific entry in _ExtraDutFieldConfigs, then for the type-less
        /// entry in the default table, and returns an empty string when neither has the key.
        /// Example: RESOLUTION for the dry-well displayer type gets the resolution label, and for
        /// any other type the division label.
        /// </summary>
        private string GetDescriptionString(string dutFieldKey, string dutTypeID)
        {
            string desc = string.Empty;
            DutFieldKey extraFieldKey = new DutFieldKey(dutFieldKey, dutTypeID);
            DutFieldConfig config = _ExtraDutFieldConfigs.FirstOrDefault(c => c.FieldKey.Equals(extraFieldKey));
            if (config is null)
            {
                DutFieldKey defaultFieldKey = new DutFieldKey(dutFieldKey);
                config = _DefaultDutFieldConfigs.FirstOrDefault(c => c.FieldKey.Equals(defaultFieldKey));
            }
            if (config != null) desc = config.Description;

            return desc;
        }
    }
}
