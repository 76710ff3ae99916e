/*
 * Builds default calibration profiles, point lists and certificate set points for temperature
 * instruments from their type ID, subtype ID, thermocouple diameter, accuracy level and measure
 * range. Each static factory creates a `TemperatureDUTCalibrationProfile` holding one enabled
 * `TemperatureIndicatorCalibrationItem`. The two `GetDefaultCalibrationProfile` overloads dispatch
 * by instrument type to the specialised factories or to the point-table methods. Every point list
 * is numbered through `SequencingService.SetCollectionSequence` once it is filled. Certificate
 * data is built in two calls: `GetDefaultTemperatureCertificateSetPoint` creates the °C set
 * points, then `SetTemperatureCertificateNominalValue` fills each point's converted output value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.Core.Services;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

    /// <summary>
    /// Serializable calibration profile that adds a measure range, a list of test items and
    /// certificate data to `CalibrationProfileBase`. Its static methods act as factories that
    /// return a ready profile, or null when the instrument type or range gives no points.
    /// </summary>
    [Serializable]
    public class TemperatureDUTCalibrationProfile : CalibrationProfileBase
    {
        #region Properties

        /// <summary>
        /// Holds the range the profile was built for. The factories copy it from the instrument,
        /// and `ToString` takes its unit text from here.
        /// </summary>
        private TemperatureRange _TemperatureMeasureRange;
        /// <summary>
        ///     获取或设置 表头的测量范围
        /// </summary>
        public TemperatureRange TemperatureMeasureRange
        {
            get
            {
                return _TemperatureMeasureRange;
            }
            set
            {
                SetPropertyValue(ref _TemperatureMeasureRange, value, () => TemperatureMeasureRange);
            }
        }

        /// <summary>
        /// Starts as an empty list rather than null, so the factories can call `TestItems.Add`
        /// right after construction without creating the list first.
        /// </summary>
        private List<TemperatureCalibrationItem> _TestItems = new List<TemperatureCalibrationItem>();
        /// <summary>
        /// 测试项目
        /// </summary>
        public List<TemperatureCalibrationItem> TestItems
        {
            get { return _TestItems; }
            set { SetPropertyValue(ref _TestItems, value, () => TestItems); }
        }

        /// <summary>
        /// Certificate set-point data for the profile. No factory in this class assigns it; it is
        /// filled separately from `GetDefaultTemperatureCertificateSetPoint` output.
        /// </summary>
        private TemperatureDUTCertificateData _CertData;
        /// <summary>
        /// 证书数据
        /// </summary>
        public TemperatureDUTCertificateData CertData
        {
            get
            {
                return _CertData;
            }
            set
            {
                SetPropertyValue(ref _CertData, value, () => CertData);
            }
        } 

        #endregion Properties

        #region Methods

        /// <summary>
        /// 获取TC默认校准点
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <param name="subUUTTypeID"></param>
        /// <param name="tcDiameter"></param>
        /// <returns></returns>
        public static ObservableCollection<GeneralTemperatureTaskCalPointInfo> GetDefaultCalibrationPoints(int? uutTypeID, int? subUUTTypeID, double? tcDiameter, CheapMetalTCType metalTCType)
        {
            // The collection is returned even when no table entry matches, so callers receive an
            // empty collection, never null, for unknown type or subtype IDs.
            ObservableCollection<GeneralTemperatureTaskCalPointInfo> rets = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            // Temperatures in °C are gathered here first and wrapped into point objects only at
            // the end, so every branch only has to add plain numbers.
            List<double> values = new List<double>();
            //贱金属
            if (uutTypeID == 200100)
            {
                //非抗漂
                if (metalTCType == CheapMetalTCType.BaseMetal)
                {
                    // `tcDiameter` is nullable, and a lifted comparison with null is false. A
                    // missing diameter therefore falls through every `<=` test to the last else
                    // branch. For example, a null diameter with subtype 20010001 yields 400, 600,
                    // 800 and 1000.
                    if (subUUTTypeID == 20010001 || subUUTTypeID == 20010002)//B.E
                    {
                        // Bands are checked in ascending order with `<=`, so a boundary value
                        // belongs to the lower band. A diameter of exactly 0.3 gives 400, 600,
                        // 700, and 0.31 gives 400, 600, 800.
                        if (tcDiameter <= 0.3)
                        {
                            //T
                            values.AddRange(new double[] { 400, 600, 700 });
                        }
                        else if (tcDiameter <= 1)
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 600, 800 });
                        }
                        else//N
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 600, 800, 1000 });
                        }
                    }
                    // The subtype tests are separate ifs rather than an else-if chain. Because
                    // `subUUTTypeID` holds one value, at most one of them adds points.
                    if (subUUTTypeID == 20010003)//R
                    {
                        if (tcDiameter <= 1.2)
                        {
                            //T
                            values.AddRange(new double[] { 100, 200, 250 });
                        }
                        else if (tcDiameter <= 2.5)
                        {
                            //Y
                            values.AddRange(new double[] { 100, 400, 600 });
                        }
                        else//Y
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 600, 700 });
                        }
                    }
                    if (subUUTTypeID == 20010004)//S
                    {
                        if (tcDiameter <= 0.5)
                        {
                            //Y
                            values.AddRange(new double[] { 100, 200, 250 });
                        }
                        else if (tcDiameter <= 1.2)
                        {
                            //Y
                            values.AddRange(new double[] { 100, 200, 400 });
                        }
                        else if (tcDiameter <= 2)
                        {
                            //Y
                            values.AddRange(new double[] { 300, 400, 500 });
                        }
                        else//Y
                        {
                            //J.K
                            values.AddRange(new double[] { 300, 400, 600 });
                        }
                    }
                    //细丝
                    if (subUUTTypeID == 20011001 || subUUTTypeID == 20011002 || subUUTTypeID == 20011003)
                    {
                        // The subtypes in this group get the same six points whatever the
                        // diameter.
                        values.AddRange(new double[] { 600, 800, 1000, 1100, 1300, 1500 });
                    }
                }
                else if (metalTCType == CheapMetalTCType.Sheathed)
                {
                    // This table applies when `metalTCType` is Sheathed. It uses its own diameter
                    // bands and point sets, so the same subtype and diameter can give different
                    // points than the BaseMetal table above. Any other `metalTCType` value adds
                    // nothing for type 200100.
                    if (subUUTTypeID == 20010001 || subUUTTypeID == 20010002)//B.E
                    {
                        if (tcDiameter <= 1)
                        {
                            //T
                            values.AddRange(new double[] { 200, 300, 400 });
                        }
                        else if (tcDiameter <= 2)
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 500, 600 });
                        }
                        else//N
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 600, 800 });
                        }
                    }
                    if (subUUTTypeID == 20010003)//R
                    {
                        if (tcDiameter <= 1)
                        {
                            //T
                            values.AddRange(new double[] { 200, 300, 400 });
                        }
                        else if (tcDiameter <= 2)
                        {
                            //Y
                            values.AddRange(new double[] { 300, 400, 500 });
                        }
                        else if (tcDiameter <= 5)//Y
                        {
                            values.AddRange(new double[] { 400, 500, 600 });
                        }
                        else//Y
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 600, 800 });
                        }
                    }
                    if (subUUTTypeID == 20010004)//S
                    {
                        if (tcDiameter <= 1)
                        {
                            //Y
                            values.AddRange(new double[] { 100, 200, 300 });
                        }
                        else if (tcDiameter <= 2)
                        {
                            //Y
                            values.AddRange(new double[] { 200, 300, 400 });
                        }
                        else if (tcDiameter <= 5)
                        {
                            //Y
                            values.AddRange(new double[] { 300, 400, 500 });
                        }
                        else//Y
                        {
                            //J.K
                            values.AddRange(new double[] { 400, 600, 750 });
                        }
                    }
                    // Subtype 20010005 is handled only in the Sheathed table. Under BaseMetal it
                    // matches no branch and the result stays empty. A diameter of 1 gives just two
                    // points, 100 and 200.
                    if (subUUTTypeID == 20010005)//铠装丝工作校准测定
                    {
                        if (tcDiameter <= 1)
                        {
                            values.AddRange(new double[] { 100, 200 });
                        }
                        else if (tcDiameter <= 5)
                        {
                            values.AddRange(new double[] { 100, 200, 300 });
                        }
                        else
                        {
                            values.AddRange(new double[] { 200, 300, 350 });
                        }
                    }
                }
            }
            //贵金属
            else if (uutTypeID == 200000)
            {
                if (subUUTTypeID == 20000001 || subUUTTypeID == 20000002)//S.R
                {
                    // For type 200000, the points depend only on the subtype and not on the
                    // diameter or metal type.
                    values.AddRange(new double[] { 419.527, 660.323, 1084.62 });
                }
                else if (subUUTTypeID == 20000003)//B
                {
                    values.AddRange(new double[] { 1100, 1300, 1500 });
                }
            }
            //廉金属S
            else if (uutTypeID == 200300)
            {
                // Type 200300 gets the same three points as subtypes 20000001 and 20000002 of type
                // 200000, whatever its subtype.
                values.AddRange(new double[] { 419.527, 660.323, 1084.62 });
            }
            //测量的铂热电阻
            else if (uutTypeID == 200200)
            {
                // Type 200200 always gets 0 and 100, regardless of subtype, diameter or metal
                // type.
                values.AddRange(new double[] { 0, 100 });
            }
            // Every value becomes a `GeneralTemperatureTaskCalPointInfo` in °C, in table order.
            // Sequencing runs only when at least one point was added.
            if (values.Count > 0)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    rets.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(values[i], Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                SequencingService.SetCollectionSequence(rets);
            }
            return rets;
        }

        /// <summary>
        /// 获取规程的校准点
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <param name="subUUTTypeID"></param>
        /// <param name="levelName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ObservableCollection<GeneralTemperatureTaskCalPointInfo> GetDefaultGBCalibrationPoints(int? uutTypeID, int? subUUTTypeID, string levelName, TemperatureAccuracyType type, TemperatureRange range, TemperatureCalibrationSettings calibrationSettings)
        {
            // Like the other point tables, this returns an empty collection, never null, when the
            // type, subtype, accuracy type or level name matches no rule.
            ObservableCollection<GeneralTemperatureTaskCalPointInfo> rets = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            List<double> values = new List<double>();
            //贱金属
            if (uutTypeID == 200100)
            {
                // Every rule below also requires `type` to be `ACalLevel`. For any other accuracy
                // type, type 200100 produces no points.
                if (subUUTTypeID == 20010003 || subUUTTypeID == 20010002 || subUUTTypeID == 20010001)//B级
                {
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "1")//2000度
                    {
                        // Level "1" uses evenly spaced points 200 apart, anchored at the upper end
                        // of `range`. See `GetRange` for how the count is derived.
                        values.AddRange(GetRange(200, range));
                    }
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "2")//3000度
                    {
                        values.AddRange(GetRange(300, range));
                    }
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "3")//-195.8,-78.5
                    {
                        // These two fixed negative values are used as they are and do not depend
                        // on `range`.
                        values.AddRange(new double[] { -195.799, -78.464 });
                    }
                }
                if (subUUTTypeID == 20010004)//S级
                {
                    // Subtype 20010004 accepts level "1" or "2" and spaces points 200 apart. Level
                    // "3" adds nothing here.
                    if (type == TemperatureAccuracyType.ACalLevel && (levelName == "1" || levelName == "2"))//2000度
                    {
                        values.AddRange(GetRange(200, range));
                    }
                }
                if (subUUTTypeID == 20010005)//铠装丝
                {
                    if (type == TemperatureAccuracyType.ACalLevel && (levelName == "1" || levelName == "2"))//1000度
                    {
                        // Subtype 20010005 spaces points 100 apart for levels "1" and "2". Over a
                        // range of 0 to 500 this gives 0, 100, 200, 300, 400 and 500.
                        values.AddRange(GetRange(100, range));
                    }
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "3")//-195.8,-78.5
                    {
                        values.AddRange(new double[] { -195.799, -78.464 });
                    }
                }
            }
            //贵金属
            else if (uutTypeID == 200000)
            {
                // Level names here are compared with the Roman numeral characters "Ⅰ", "Ⅱ" and
                // "Ⅲ", not ASCII letters. A level named with plain "I" or "II" matches nothing.
                if (subUUTTypeID == 20000001 || subUUTTypeID == 20000002)//S&R级
                {
                    //I等
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "Ⅰ")
                    {
                        values.AddRange(new double[] { 419.527, 660.323, 1084.62 });
                    }
                    //II等
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "Ⅱ")
                    {
                        values.AddRange(new double[] { 660.323, 1084.62 });
                    }
                }
                else if (subUUTTypeID == 20000003)//B级
                {
                    //II等
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "Ⅱ")
                    {
                        // Subtype 20000003 at level "Ⅱ" gets four points, and level "Ⅲ" gets two.
                        values.AddRange(new double[] { 660.323, 1084.62, 1400, 1600 });
                    }
                    //III
                    if (type == TemperatureAccuracyType.ACalLevel && levelName == "Ⅲ")
                    {
                        values.AddRange(new double[] { 1100, 1400 });
                    }
                }

            }
            else if (uutTypeID == 200200)//测量的铂热电阻
            {
                values.AddRange(new double[] { 0, 100 });
            }
            // Same conversion step as the other tables: each value is wrapped as a °C point in
            // table order, then the collection is sequenced.
            if (values.Count > 0)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    rets.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(values[i], Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                SequencingService.SetCollectionSequence(rets);
            }
            return rets;
        }

        /// <summary>
        /// Returns evenly spaced temperatures that end exactly at `range.Upper` and step downward
        /// by `interval`, in ascending order. Only the numeric `Value`s of the bounds are used, so
        /// the range's unit is ignored.
        /// </summary>
        private static double[] GetRange(double interval, TemperatureRange range)
        {
            // The cast truncates, so any span that is not a multiple of `interval` is cut short at
            // the low end. For Lower 50, Upper 1000 and interval 300: 950 / 300 + 1 ≈ 4.17, so
            // count is 4. If the span is smaller than the interval, for example 0 to 150 at 200,
            // count is 1.
            int count = (int)((range.Upper.Value - range.Lower.Value) / interval + 1);
            double[] values = new double[count];
            for (int i = 0; i < count; i++)
            {
                // Counting back from the upper bound means index `count - 1` equals Upper. For 50
                // to 1000 at 300 the values are 100, 400, 700 and 1000, so the lower bound 50
                // itself is not included. For 0 to 150 at 200 the single value is 150.
                values[i] = range.Upper.Value - (count - i - 1) * interval;
            }
            return values;
        }

        /// <summary>
        /// 获取重复性校准点
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <param name="subUUTTypeID"></param>
        /// <param name="tcDiameter"></param>
        /// <returns></returns>
        public static ObservableCollection<GeneralTemperatureTaskCalPointInfo> GetDefaultRepeatabilityCalibrationPoints(int? uutTypeID, int? subUUTTypeID, double? tcDiameter)
        {
            // Builds one point per diameter band, used when the configuration is a repeatability
            // configuration. Type 200200 is the exception and gets two points. Unmatched input
            // gives an empty collection.
            ObservableCollection<GeneralTemperatureTaskCalPointInfo> rets = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            List<double> values = new List<double>();
            //贱金属
            if (uutTypeID == 200100)
            {
                // As in the default table, a null diameter fails every `<=` test and takes the
                // last branch. A null diameter with subtype 20010001 gives the single point 1000.
                if (subUUTTypeID == 20010001 || subUUTTypeID == 20010002)//B.E
                {
                    if (tcDiameter <= 0.3)
                    {
                        values.AddRange(new double[] { 700 });
                    }
                    else if (tcDiameter <= 1)
                    {
                        values.AddRange(new double[] { 800 });
                    }
                    else//N
                    {
                        values.AddRange(new double[] { 1000 });
                    }
                }
                // The band limits for subtype 20010003 match the BaseMetal default table (1.2 and
                // 2.5). The chosen point is not always one of that table's points: diameter 1
                // gives 400 here but 100, 200, 250 there.
                if (subUUTTypeID == 20010003)//R
                {
                    if (tcDiameter <= 1.2)
                    {
                        values.AddRange(new double[] { 400 });
                    }
                    else if (tcDiameter <= 2.5)
                    {
                        values.AddRange(new double[] { 600 });
                    }
                    else//Y
                    {
                        values.AddRange(new double[] { 700 });
                    }
                }
                if (subUUTTypeID == 20010004)//S
                {
                    if (tcDiameter <= 0.5)
                    {
                        values.AddRange(new double[] { 300 });
                    }
                    else if (tcDiameter <= 1.2)
                    {
                        values.AddRange(new double[] { 400 });
                    }
                    else if (tcDiameter <= 2)
                    {
                        values.AddRange(new double[] { 500 });
                    }
                    else//Y
                    {
                        values.AddRange(new double[] { 600 });
                    }
                }
            }
            //贵金属
            else if (uutTypeID == 200000)
            {
                // For type 200000, subtypes 20000001 and 20000002 share one point, 20000003 uses
                // another, and any other subtype adds nothing.
                if (subUUTTypeID == 20000001 || subUUTTypeID == 20000002)//S.R
                {
                    values.AddRange(new double[] { 1084.62 });
                }
                else if (subUUTTypeID == 20000003)//B
                {
                    values.AddRange(new double[] { 1100 });
                }
            }
            //廉金属S
            else if (uutTypeID == 200300)
            {
                values.AddRange(new double[] { 1084.62 });
            }
            //测量的铂热电阻
            else if (uutTypeID == 200200)
            {
                // Type 200200 keeps both 0 and 100 even in repeatability mode, unlike the
                // single-point results above.
                values.AddRange(new double[] { 0, 100 });
            }
            if (values.Count > 0)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    rets.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(values[i], Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                SequencingService.SetCollectionSequence(rets);
            }
            return rets;
        }

        /// <summary>
        /// 根据uut类型获取默认校准方案
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static TemperatureDUTCalibrationProfile GetDefaultCalibrationProfile(UUT uut)
        {
            //快速模式
            if (uut.IsTC)
            {
                // This changes the caller's `UUT` object. A thermocouple without a diameter is
                // given 0.3 permanently, which selects the smallest diameter band in
                // `GetDefaultCalibrationPoints`.
                if (!uut.TCDiameter.HasValue)
                {
                    uut.TCDiameter = 0.3;
                }
            }
            //红外耳温枪
            if (uut.UUTTypeID == UUTTypeConstant.T_INFRARED_THERMOMETER)
            {
                // The three dedicated instrument types are checked before the thermocouple and RTD
                // test, so their own factories win even if the type also counts as TC or RTD.
                // These factories can themselves return null for an empty range.
                return GetDefaultInfraredEarThermometerProfile(uut.TemperatureMeasureRange, uut.ServiceCondition);
            }
            //医疗用（数字式温度计）
            else if (uut.UUTTypeID == UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER)
            {
                return GetDefaultMedicalElectronicThermometerProfile(uut.TemperatureMeasureRange, uut.ServiceCondition);
            }
            //压力式温度计
            else if (uut.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER)
            {
                return GetDefaultPressureThermometerProfile(uut.TemperatureMeasureRange, uut.ServiceCondition);
            }
            //热电偶、热电阻
            else if (uut.IsTC || uut.CurrentUUTType.IsRTD() || uut.IsSPRT)
            {
                //酒类堆温
                if (uut.UUTTypeID == UUTTypeConstant.T_THERMISTOR && uut.Shotpin2.HasValue && uut.Shotpin2.Value)
                {
                    //酒类堆温
                    return GetDefaultCallaTixThermistorProfile(uut.TemperatureMeasureRange, uut.ServiceCondition);
                }
                // Shared path for thermocouples, RTDs and SPRTs. It builds one enabled indicator
                // item and copies the instrument's range into the profile.
                TemperatureDUTCalibrationProfile ret = new TemperatureDUTCalibrationProfile();
                TemperatureCalibrationItem item = new TemperatureIndicatorCalibrationItem();
                item.IsEnable = true;
                ret.TemperatureMeasureRange = uut.TemperatureMeasureRange;
                //SPRT固定按校准等级设置
                if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.T_SPRT)
                {
                    // SPRT points come from `SPRTFixedCalPointInfo` using the LR and HR types, the
                    // level ID, and the range unit's display text. A missing calibration level is
                    // passed as an empty level ID. The returned sequence is copied into a new
                    // observable collection.
                    var cps = SPRTFixedCalPointInfo.GetSPRTFixedCalPoints(uut.LRType, uut.HRType, uut.TemperatureCalibrationLevel == null ? "" : uut.TemperatureCalibrationLevel.LevelID, uut.TemperatureMeasureRange.Unit.Display);
                    item.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(cps);
                }
                else
                {
                    //默认点位
                    item.Points = GetDefaultCalibrationPoints(uut.UUTTypeID, uut.UUTSubTypeID, uut.TCDiameter, uut.CheapMetalTCType);
                }
                // The item is added only after `Points` is assigned, so the profile never holds an
                // item without points.
                ret.TestItems.Add(item);
                //固定单向
                ret.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                // Points in this profile are always divided one way. This overload does not set
                // `SetPointNumber`, unlike the `UUTBaseInfo` overload.
                return ret;
            }
            // Returns null for any instrument that is not one of the three dedicated types and is
            // not a TC, RTD or SPRT.
            return null;
        }

        /// <summary>
        /// 根据uut类型获取默认校准方案
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static TemperatureDUTCalibrationProfile GetDefaultCalibrationProfile(UUTBaseInfo uutInfo, UUTConfiguration config, TemperatureCalibrationSettings calibrationSettings)
        {
            // The diameter is read only from `TCInfo` and, unlike the `UUT` overload, is never
            // defaulted. A TC without a diameter therefore gets the largest-diameter points.
            double? tcDiameter = null;
            if (uutInfo is TCInfo)
            {
                tcDiameter = (uutInfo as TCInfo).TCDiameter;
            }

            int? subUUTTypeID = null;
            if (uutInfo.SubUUTType != null)
            {
                // With no subtype, `subUUTTypeID` stays null. Null never equals any subtype
                // constant, so the point tables add nothing for such a type.
                subUUTTypeID = uutInfo.SubUUTType.UUTTypeID;
            }
            //红外耳温枪
            if (uutInfo.UUTType.UUTTypeID == UUTTypeConstant.T_INFRARED_THERMOMETER)
            {
                // The dedicated factories need a measure range, which only `TemperatureUUTInfo`
                // provides. Any other info type returns null instead of a profile.
                var info = uutInfo as TemperatureUUTInfo;
                if (info == null)
                {
                    return null;
                }
                return GetDefaultInfraredEarThermometerProfile(info.MeasureRange, info.ServiceCondition);
            }
            //医疗用（数字式温度计）
            else if (uutInfo.UUTType.UUTTypeID == UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER)
            {
                var info = uutInfo as TemperatureUUTInfo;
                if (info == null)
                {
                    return null;
                }
                return GetDefaultMedicalElectronicThermometerProfile(info.MeasureRange, info.ServiceCondition);
            }
            //压力式温度计
            else if (uutInfo.UUTType.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER)
            {
                var info = uutInfo as TemperatureUUTInfo;
                if (info == null)
                {
                    return null;
                }
                return GetDefaultPressureThermometerProfile(info.MeasureRange, info.ServiceCondition);
            }
            //热电偶、热电阻
            else if (uutInfo.UUTType.IsTC() || uutInfo.UUTType.IsRTD())
            {
                TemperatureDUTCalibrationProfile ret = new TemperatureDUTCalibrationProfile();
                TemperatureCalibrationItem item = new TemperatureIndicatorCalibrationItem();
                item.IsEnable = true;
                // The configuration ID decides which point table is used. A repeatability
                // configuration is checked first, then a GB configuration, and anything else uses
                // the default table.
                if (UUTConfigurationIDManager.IsRepeatabilityConfiguration(config.ID))
                {
                    item.Points = GetDefaultRepeatabilityCalibrationPoints(uutInfo.UUTType.UUTTypeID, subUUTTypeID, tcDiameter);
                }
                else if (UUTConfigurationIDManager.IsGBConfiguration(config.ID))//规程
                {
                    // This branch casts `uutInfo` to `TemperatureUUTInfo` and reads
                    // `Accuracy.Level.LevelName`, `Accuracy.Type` and `MeasureRange` directly. The
                    // info object must be that type, with accuracy and level set, or a
                    // `NullReferenceException` is thrown.
                    item.Points = GetDefaultGBCalibrationPoints(uutInfo.UUTType.UUTTypeID, subUUTTypeID, (uutInfo as TemperatureUUTInfo).Accuracy.Level.LevelName, (uutInfo as TemperatureUUTInfo).Accuracy.Type, (uutInfo as TemperatureUUTInfo).MeasureRange, calibrationSettings);
                }
                else
                {
                    // The metal type for the default table comes from the linked `UUT` object, so
                    // `uutInfo.UUT` must be set on this path.
                    item.Points = GetDefaultCalibrationPoints(uutInfo.UUTType.UUTTypeID, subUUTTypeID, tcDiameter, uutInfo.UUT.CheapMetalTCType);
                }                
                ret.TestItems.Add(item);
                // `SetPointNumber` mirrors the number of points actually generated. It is 0 when
                // no table entry matched.
                ret.SetPointNumber = item.Points.Count;
                //固定单向
                ret.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                return ret;
            }
            return null;
        }

        /// <summary>
        /// 根据uut类型获取默认校准方案  医疗用（数字式温度计）
        /// </summary>
        /// <returns></returns>
        public static TemperatureDUTCalibrationProfile GetDefaultMedicalElectronicThermometerProfile(TemperatureRange range, ServiceConditionType type)
        {
            // An empty range yields null, so callers must handle a missing profile, not just a
            // profile without points.
            if (range.IsEmpty())
            {
                return null;
            }
            TemperatureDUTCalibrationProfile ret = new TemperatureDUTCalibrationProfile();
            ret.TemperatureMeasureRange = range;
            ret.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
            // Both the profile and its item run a single cycle.
            ret.Cycles = 1;
            TemperatureCalibrationItem item = new TemperatureIndicatorCalibrationItem();
            item.IsEnable = true;
            item.Cycles = 1;
            // A follow-up calibration uses two points, 37 and 41 °C. Every other service condition
            // gets the six-point set. Each value is converted from °C into the range's unit, so a
            // Fahrenheit range stores 37 °C as its Fahrenheit equivalent.
            if (type == ServiceConditionType.FollowUpCalibration)
            {
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(37, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(41, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
            }
            else
            {
                // The six values are added in ascending order, which is the order
                // `SetCollectionSequence` then numbers them.
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(35, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(36, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(37, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(38, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(40, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(41.5, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
            }
            ret.TestItems.Add(item);
            ret.SetPointNumber = item.Points.Count;
            SequencingService.SetCollectionSequence(item.Points);
            return ret;
        }

        /// <summary>
        /// 根据uut类型获取默认校准方案  红外耳温枪
        /// </summary>
        /// <returns></returns>
        public static TemperatureDUTCalibrationProfile GetDefaultInfraredEarThermometerProfile(TemperatureRange range, ServiceConditionType type)
        {
            // As with the medical thermometer, an empty range returns null, not an empty profile.
            if (range.IsEmpty())
            {
                return null;
            }
            TemperatureDUTCalibrationProfile ret = new TemperatureDUTCalibrationProfile();
            ret.TemperatureMeasureRange = range;
            ret.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
            ret.Cycles = 1;
            TemperatureCalibrationItem item = new TemperatureIndicatorCalibrationItem();
            item.IsEnable = true;
            // The item repeats its points three times, while the profile itself keeps one cycle.
            item.Cycles = 3;
            // In-service calibration checks only 37 °C. Any other service condition gets 35, 37
            // and 41.5 °C. All values are converted to the range's unit.
            if (type == ServiceConditionType.InServiceCalibration)
            {
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(37, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
            }
            else
            {
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(35, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(37, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(41.5, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
            }
            ret.TestItems.Add(item);
            ret.SetPointNumber = item.Points.Count;
            SequencingService.SetCollectionSequence(item.Points);
            return ret;
        }

        /// <summary>
        /// 根据uut类型获取默认校准方案  酒类堆温机
        /// </summary>
        /// <param name="range"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TemperatureDUTCalibrationProfile GetDefaultCallaTixThermistorProfile(TemperatureRange range, ServiceConditionType type)
        {
            if (range.IsEmpty())
            {
                return null;
            }
            TemperatureDUTCalibrationProfile ret = new TemperatureDUTCalibrationProfile();
            ret.TemperatureMeasureRange = range;
            ret.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
            ret.Cycles = 1;
            TemperatureCalibrationItem item = new TemperatureIndicatorCalibrationItem();
            item.IsEnable = true;
            // Six cycles over two points: 25 and 85 °C, converted to the range's unit. The points
            // are the same for every service condition.
            item.Cycles = 6;
            item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(25, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
            item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(85, Selbera.Domain.Thermology.TemperatureUnit.C).ToUnit(range.Unit)));
            ret.TestItems.Add(item);
            ret.SetPointNumber = item.Points.Count;
            SequencingService.SetCollectionSequence(item.Points);
            return ret;
        }

        /// <summary>
        /// 根据uut类型获取压力式温度计默认校准方案
        /// </summary>
        /// <returns></returns>
        public static TemperatureDUTCalibrationProfile GetDefaultPressureThermometerProfile(TemperatureRange range, ServiceConditionType type)
        {
            // Unlike the other dedicated factories, this one does not return null for an empty
            // range. It returns a profile whose single item has no points and whose
            // `SetPointNumber` is 0.
            TemperatureDUTCalibrationProfile ret = new TemperatureDUTCalibrationProfile();
            ret.TemperatureMeasureRange = range;
            //固定2个校准点
            ret.SetPointNumber = 2;
            //压力式温度计固定对称
            ret.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            ret.Cycles = 1;
            TemperatureCalibrationItem item = new TemperatureIndicatorCalibrationItem();
            item.IsEnable = true;
            item.Cycles = 1;
            ret.TestItems.Add(item);
            // The item is added to the profile before its points are filled. The same item object
            // then receives the points added below.
            ret.SetPointNumber = item.Points.Count;
            if (!range.IsEmpty())
            {
                // Points are added in order: lower bound, an optional 0 °C, one or two inner
                // points, then the upper bound.
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(range.Lower));
                // 0 °C is added only for a Celsius range whose `IsDoubleRange` returns true. A
                // Fahrenheit range never gets this point.
                if (range.Unit == Selbera.Domain.Thermology.TemperatureUnit.C && range.IsDoubleRange())
                {
                    item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                if (type == ServiceConditionType.FirstCalibration)
                {
                    //1/3和2/3
                    item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(range.GetSpan() * 0.3 + range.Lower.Value, range.Unit)));
                    // Inner points are Lower plus a fraction of `GetSpan()`, kept in the range's
                    // unit. For Lower 20 with a span of 100, first calibration adds 50 and 90.
                    // Other service conditions add the single point 70.
                    item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(range.GetSpan() * 0.7 + range.Lower.Value, range.Unit)));
                }
                else
                {
                    //中点
                    item.Points.Add(new GeneralTemperatureTaskCalPointInfo(new Temperature(range.GetSpan() * 0.5 + range.Lower.Value, range.Unit)));
                }
                // After the upper bound is added, `SetPointNumber` becomes the final count. A
                // Celsius range with a first calibration and a double range ends with five points.
                item.Points.Add(new GeneralTemperatureTaskCalPointInfo(range.Upper));
                ret.SetPointNumber = item.Points.Count;
                SequencingService.SetCollectionSequence(item.Points);
            }
            return ret;
        }

        /// <summary>
        /// 根据uut类型获取证书数据
        /// </summary>
        /// <returns></returns>
        public static TemperatureDUTCertificateData GetDefaultTemperatureCertificateSetPoint(UUTBaseInfo uutInfo)
        {
            // Builds certificate set points in °C from a table keyed like
            // `GetDefaultCalibrationPoints`. Some values differ from that table, and
            // `CheapMetalTCType` is not considered here.
            int? uutTypeID = uutInfo.UUTType.UUTTypeID;
            int? subuutTypeID = null;
            if (uutInfo.SubUUTType != null)
            {
                subuutTypeID = uutInfo.SubUUTType.UUTTypeID;
            }
            double? tcDiameter = null;
            // The output unit records what the certificate values are expressed in: millivolts for
            // `TCInfo`, ohms for `RTDInfo`, and `Unit.unknown` otherwise.
            Unit outputUnit = Unit.unknown;
            if (uutInfo is TCInfo)
            {
                tcDiameter = (uutInfo as TCInfo).TCDiameter;
                outputUnit = VoltageUnit.mV;
            }
            else if (uutInfo is RTDInfo)
            {
                outputUnit = ResistanceUnit.Ohm;
            }
            // This table uses else-if between subtypes and covers only the BaseMetal-style bands.
            // Subtypes 20010005 and the fine-wire group of the calibration-point table produce no
            // certificate data here.
            List<double> values = new List<double>();
            //贱金属
            if (uutTypeID == 200100)
            {
                if (subuutTypeID == 20010001 || subuutTypeID == 20010002)//B.E
                {
                    if (tcDiameter <= 0.3)
                    {
                        //T
                        values.AddRange(new double[] { 400, 600, 700 });
                    }
                    else if (tcDiameter <= 1)
                    {
                        //J.K
                        values.AddRange(new double[] { 400, 600, 800 });
                    }
                    else//N
                    {
                        //J.K
                        values.AddRange(new double[] { 400, 600, 800, 1000 });
                    }
                }
                else if (subuutTypeID == 20010003)//R
                {
                    // Two bands differ from the calibration-point table: diameter ≤ 1.2 gives 100,
                    // 300, 400 here but 100, 200, 250 there, and the middle band starts at 200
                    // instead of 100.
                    if (tcDiameter <= 1.2)
                    {
                        //T
                        values.AddRange(new double[] { 100, 300, 400 });
                    }
                    else if (tcDiameter <= 2.5)
                    {
                        //Y
                        values.AddRange(new double[] { 200, 400, 600 });
                    }
                    else//Y
                    {
                        //J.K
                        values.AddRange(new double[] { 400, 600, 700 });
                    }
                }
                else if (subuutTypeID == 20010004)//S
                {
                    if (tcDiameter <= 0.5)
                    {
                        //Y
                        values.AddRange(new double[] { 100, 200, 300 });
                    }
                    else if (tcDiameter <= 1.2)
                    {
                        //Y
                        values.AddRange(new double[] { 100, 200, 400 });
                    }
                    else if (tcDiameter <= 2)
                    {
                        //Y
                        values.AddRange(new double[] { 200, 400, 500 });
                    }
                    else//Y
                    {
                        //J.K
                        values.AddRange(new double[] { 200, 400, 600 });
                    }
                }
            }
            //贵金属
            else if (uutTypeID == 200000)
            {
                if (subuutTypeID == 20000001 || subuutTypeID == 20000002)//S.R
                {
                    values.AddRange(new double[] { 419.527, 660.323, 1084.62 });
                }
                else if (subuutTypeID == 20000003)//B
                {
                    values.AddRange(new double[] { 1100, 1300, 1500 });
                }
            }
            //廉金属S
            else if (uutTypeID == 200300)
            {
                values.AddRange(new double[] { 419.527, 660.323, 1084.62 });
            }
            //测量的铂热电阻
            else if (uutTypeID == 200200)
            {
                values.AddRange(new double[] { 0, 100 });
            }
            // Certificate data is created only when there is at least one value, with °C as the
            // set-point unit and the output unit chosen above.
            if (values.Count > 0)
            {
                var certData = new TemperatureDUTCertificateData(Selbera.Domain.Thermology.TemperatureUnit.C, outputUnit);
                for (int i = 0; i < values.Count; i++)
                {
                    // Each point stores its set point and a null nominal value.
                    // `SetTemperatureCertificateNominalValue` fills the value later.
                    certData.Points.Add(new TemperatureCertificateSetPointData(values[i], null));
                }
                SequencingService.SetCollectionSequence(certData.Points);
                return certData;
            }
            // Unlike the calibration-point tables, no match returns null rather than an empty
            // result.
            return null;
        }

        /// <summary>
        /// Fills each certificate point's value by converting its set point from temperature to the
        /// sensor's output (`TtoE`), rounded to four decimals. It expects `certData` already
        /// filled, typically by `GetDefaultTemperatureCertificateSetPoint`.
        /// </summary>
        public static void SetTemperatureCertificateNominalValue(UUTBaseInfo uutInfo, TemperatureDUTCertificateData certData)
        {
            int? uutTypeID = uutInfo.UUTType.UUTTypeID;
            int? subuutTypeID = null;
            if (uutInfo.SubUUTType != null)
            {
                subuutTypeID = uutInfo.SubUUTType.UUTTypeID;
            }
            TSensorConverterBase converter = null;
            Unit outputUnit = Unit.unknown;
            if (uutInfo is TCInfo)
            {
                //因为热电偶有“B”级型，B卡式是没有的，所以需要按照S型的任务处理
                if (uutTypeID == 200300)//廉金属S,但是子任务实际是贵金属S
                {
                    // Type 200300 is converted with the converter for subtype 20000001, whatever
                    // its actual subtype. A null `SubUUTType` is therefore allowed only for this
                    // type.
                    converter = TSensorConverterHelper.GetTCConversion(20000001);
                }
                else
                {
                    // For other thermocouples, `subuutTypeID.Value` is read directly. A missing
                    // subtype throws `InvalidOperationException` before any conversion.
                    converter = TSensorConverterHelper.GetTCConversion(subuutTypeID.Value);
                }
            }
            else if (uutInfo is RTDInfo)
            {
                // RTD info likewise needs a subtype. Info objects that are neither `TCInfo` nor
                // `RTDInfo` get no converter.
                converter = TSensorConverterHelper.GetRTDConversion(subuutTypeID.Value);
            }
            // Without a converter the certificate values are left untouched, so they stay null if
            // they came from `GetDefaultTemperatureCertificateSetPoint`.
            if (converter != null)
            {
                for (int i = 0; i < certData.Points.Count; i++)
                {
                    // Each set point is read in `certData.SetPointUnit`. `Math.Round` with four
                    // digits uses banker's rounding by default, so a midpoint at the fifth decimal
                    // rounds to the even digit.
                    certData.Points[i].Value = Math.Round(converter.TtoE(new Temperature(certData.Points[i].SetPoint, certData.SetPointUnit)), 4);
                }
            }
        }

        #endregion

        /// <summary>
        /// 重写方案描述
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds one line per enabled test item. A null `TestItems` or a list with no enabled
            // item gives an empty string.
            StringBuilder sb = new StringBuilder();
            if (TestItems != null)
            {
                foreach (var item in TestItems)
                {
                    if (item.IsEnable)
                    {
                        List<string> values = new List<string>();
                        foreach (var point in item.Points)
                        {
                            // An SPRT fixed point with a non-empty `ItemName` is listed by that
                            // name. Every other point is listed by its `BindingSetPoint` text.
                            if (point is SPRTFixedCalPointInfo && (point as SPRTFixedCalPointInfo).ItemName != "")
                            {
                                values.Add((point as SPRTFixedCalPointInfo).ItemName);
                            }
                            else
                            {
                                values.Add(point.BindingSetPoint);
                            }
                        }
                        // The unit text comes from the profile's measure range and stays empty
                        // when the range is null or empty. Items themselves carry no unit here.
                        string unit = "";
                        if (TemperatureMeasureRange != null && !TemperatureMeasureRange.IsEmpty())
                        {
                            unit = TemperatureMeasureRange.Unit.ToString();
                        }
                        // Each line reads name, colon, comma-separated values, then the unit with
                        // no space before it. An item named X with points 100 and 200 produces
                        // "X:100, 200" followed directly by the unit text.
                        string value = string.Format("{0}:{1}{2}", item.Name, string.Join(", ", values), unit);
                        sb.AppendLine(value);
                    }
                }
            }
            return sb.ToString();
        }
    }
}
