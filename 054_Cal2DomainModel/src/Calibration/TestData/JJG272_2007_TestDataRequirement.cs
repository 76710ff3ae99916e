/*
 * Defines, for four kinds of aneroid barometer and barograph, the pass/fail limits applied to
 * calibration results. Each requirement set holds several items, and each item pairs a tolerance
 * function with a check rule that takes one set-point result and the whole test data. A check rule
 * computes the measured value and stores it in the item's CheckingValue. It then asks the same
 * item's tolerance function for the limit and passes when the absolute value is at or below it.
 * JJG272_2007_TestDataRequirementItem.Check runs the rule and then reads CheckingValue back, so
 * the measured value travels through that shared property rather than through the rule's return
 * value.
 */
using System;

using Cal2.DomainModel.Calibration.SetPointData;


namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 根据JJG272-2007空盒气压表和空盒气压计检定规程实现
    /// </summary>
    [Serializable]
    public class JJG272_2007_TestDataRequirement
    {
        /// <summary>
        /// The four static instances are the only fully populated sets; each one gets its own item
        /// objects in the static constructor, and their tolerances differ by instrument kind.
        /// </summary>
        public static readonly JJG272_2007_TestDataRequirement GeneralAneroidBarometer;
        public static readonly JJG272_2007_TestDataRequirement PreciseAneroidBarometer;
        public static readonly JJG272_2007_TestDataRequirement HighlandAneroidBarometer;
        public static readonly JJG272_2007_TestDataRequirement AneroidBarograph;

        /// <summary>
        /// Each set is built by the public constructor, which adds the high/low temperature item,
        /// and then has its per-kind items assigned here; the lambdas refer back to the static
        /// field, so they only run correctly after this constructor has finished.
        /// </summary>
        static JJG272_2007_TestDataRequirement()
        {
            #region GeneralAneroidBarometer
            GeneralAneroidBarometer = new JJG272_2007_TestDataRequirement();
            // 往复行程内同一次序校准点的示值平均值与该校准点压力标准值之差
            GeneralAneroidBarometer.AverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
            {
                GetSetPointTolerance = (sp, td) =>
                    {
                        // A flat limit of 2.5 at every set point; for example, an average error of
                        // -2.5 passes because the comparison below is |p| <= limit.
                        return 2.5;
                    },
                CheckRule = (sp, td) =>
                        {
                            // The `as` cast yields null for any other set-point type, and reading
                            // SetPoint then throws, so this rule must only be given round-trip
                            // set-point data.
                            var rto = sp as RoundTripAneroidBarometerSetPointData;
                            var ctd = td;
                            var sv = rto.SetPoint;
                            var p = rto.AverageBarometricError;
                            // The value is stored before the skip test below, so a skipped point
                            // still reports its error through Check.
                            GeneralAneroidBarometer.AverageBarometricError10hPa.CheckingValue = p;
                            // Only multiples of 10 are judged: 1000 % 10 == 0 is checked, while
                            // 1005 % 10 == 5 returns true without any comparison.
                            if (sv % 10 != 0) return true; // 砝码点，跳过
                            // The limit is fetched through the item rather than written inline, so
                            // changing GetSetPointTolerance alone changes what this rule enforces.
                            var mpe = GeneralAneroidBarometer.AverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                            if (Math.Abs(p) <= mpe) return true;
                            return false;
                        }
            };

            // 相邻同一次序校准点的示值平均值之差
            GeneralAneroidBarometer.AdjoiningAverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                        {
                            var rto = sp as RoundTripAneroidBarometerSetPointData;

                            // The bounds are inclusive: set points 830 and 1030 get 0.5, while 820
                            // or 1040 get the looser 1.0.
                            if (830 <= rto.SetPoint && rto.SetPoint <= 1030) return 0.5;
                            return 1d;
                        },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var sv = rto.SetPoint;
                        // This is the difference from the previous point's average, which is NaN
                        // for the first point; NaN would fail the <= comparison, which is why it
                        // is tested for explicitly.
                        var ad = rto.AverageBarometricErrorPreviousDifference;
                        GeneralAneroidBarometer.AdjoiningAverageBarometricError10hPa.CheckingValue = ad;
                        if (double.IsNaN(ad)) return true; // 第一个校准点，跳过
                        var mpe = GeneralAneroidBarometer.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(ad) <= mpe) return true;
                        return false;
                    }
                };

            // This item ignores the set-point argument and reads a single coefficient from the
            // test data, so the same result comes back whichever set point is passed.
            GeneralAneroidBarometer.TemperatureCoefficient =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                        {
                            return 0.13;
                        },
                    CheckRule = (sp, td) =>
                        {
                            var otd = td;
                            var p = otd.TemperatureCoefficient;
                            GeneralAneroidBarometer.TemperatureCoefficient.CheckingValue = p;
                            var mpe = GeneralAneroidBarometer.TemperatureCoefficient.GetSetPointTolerance(sp, td);
                            if (Math.Abs(p) <= mpe) return true;
                            return false;
                        }
                };

            // The set point given to this item must be a supplementary-correction final result,
            // not round-trip data, or the cast below gives null and the property read throws.
            GeneralAneroidBarometer.SupplementaryCorrectionValue =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 2.5;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult;
                        var p = rto.AverageSupplementaryCorrectionBarometricError;
                        GeneralAneroidBarometer.SupplementaryCorrectionValue.CheckingValue = p;

                        var mpe = GeneralAneroidBarometer.SupplementaryCorrectionValue.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };
            #endregion

            #region PreciseAneroidBarometer
            // The precise kind uses the same rule shapes as the general kind but has tighter
            // limits, and its average-error limit depends on the device's range.
            PreciseAneroidBarometer = new JJG272_2007_TestDataRequirement();
            // 往复行程内同一次序校准点的示值平均值与该校准点压力标准值之差
            PreciseAneroidBarometer.AverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var ctd = td;
                        // The range endpoints get 1.4 and every interior point gets 1.2; with a
                        // range of 800 to 1060, set point 800 gets 1.4 and set point 900 gets 1.2.
                        // Equality is exact, so an endpoint that is not a set point never gets the
                        // wider limit.
                        return rto.SetPoint == td.FullDUTInfo.Range.Down.P ||
                                rto.SetPoint == td.FullDUTInfo.Range.Up.P ? 1.4 : 1.2;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var ctd = td;
                        var sv = rto.SetPoint;
                        var p = rto.AverageBarometricError;
                        PreciseAneroidBarometer.AverageBarometricError10hPa.CheckingValue = p;

                        if (sv % 10 != 0) return true; // 砝码点，跳过
                        var mpe = PreciseAneroidBarometer.AverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };

            // 相邻同一次序校准点的示值平均值之差
            PreciseAneroidBarometer.AdjoiningAverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;

                        // Same inclusive 830–1030 band as the general kind: inside it the limit is
                        // 0.5, outside it the limit is 1.0.
                        return 830 <= rto.SetPoint && rto.SetPoint <= 1030 ? 0.5 : 1d;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var sv = rto.SetPoint;
                        var ad = rto.AverageBarometricErrorPreviousDifference;
                        PreciseAneroidBarometer.AdjoiningAverageBarometricError10hPa.CheckingValue = ad;
                        if (double.IsNaN(ad)) return true; // 第一个校准点，跳过
                        var mpe = PreciseAneroidBarometer.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(ad) <= mpe) return true;
                        return false;
                    }
                };

            PreciseAneroidBarometer.TemperatureCoefficient =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 0.1;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var otd = td;
                        var p = otd.TemperatureCoefficient;
                        PreciseAneroidBarometer.TemperatureCoefficient.CheckingValue = p;
                        var mpe = PreciseAneroidBarometer.TemperatureCoefficient.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };

            PreciseAneroidBarometer.SupplementaryCorrectionValue =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 1.2;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult;
                        var p = rto.AverageSupplementaryCorrectionBarometricError;
                        PreciseAneroidBarometer.SupplementaryCorrectionValue.CheckingValue = p;

                        var mpe = PreciseAneroidBarometer.SupplementaryCorrectionValue.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };
            #endregion

            #region HighlandAneroidBarometer
            // The highland kind has the widest limits: 4 hPa for the average error, and a 550–1030
            // band for adjacent differences.
            HighlandAneroidBarometer = new JJG272_2007_TestDataRequirement();
            // 往复行程内同一次序校准点的示值平均值与该校准点压力标准值之差
            HighlandAneroidBarometer.AverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 4d;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var ctd = td;
                        var sv = rto.SetPoint;
                        var p = rto.AverageBarometricError;
                        HighlandAneroidBarometer.AverageBarometricError10hPa.CheckingValue = p;
                        if (sv % 10 != 0) return true; // 砝码点，跳过
                        var mpe = HighlandAneroidBarometer.AverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };

            // 相邻同一次序校准点的示值平均值之差
            HighlandAneroidBarometer.AdjoiningAverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;

                        // Inclusive band: set point 550 gets 1.3, while 540 gets 2.6, twice the
                        // in-band limit.
                        return 550 <= rto.SetPoint && rto.SetPoint <= 1030 ? 1.3 : 2.6;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var sv = rto.SetPoint;
                        var ad = rto.AverageBarometricErrorPreviousDifference;
                        HighlandAneroidBarometer.AdjoiningAverageBarometricError10hPa.CheckingValue = ad;
                        if (double.IsNaN(ad)) return true; // 第一个校准点，跳过
                        var mpe = HighlandAneroidBarometer.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(ad) <= mpe) return true;
                        return false;
                    }
                };

            HighlandAneroidBarometer.TemperatureCoefficient =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 0.26;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var otd = td;
                        var p = otd.TemperatureCoefficient;
                        HighlandAneroidBarometer.TemperatureCoefficient.CheckingValue = p;
                        var mpe = HighlandAneroidBarometer.TemperatureCoefficient.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };

            HighlandAneroidBarometer.SupplementaryCorrectionValue =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 4d;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult;
                        var p = rto.AverageSupplementaryCorrectionBarometricError;
                        HighlandAneroidBarometer.SupplementaryCorrectionValue.CheckingValue = p;

                        var mpe = HighlandAneroidBarometer.SupplementaryCorrectionValue.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };
            #endregion

            #region AneroidBarograph
            // The barograph kind judges a zero-based error rather than the plain average error,
            // uses a single adjacent-difference limit, and has no supplementary-correction item.
            AneroidBarograph = new JJG272_2007_TestDataRequirement();
            // 往复行程内同一次序校准点的示值平均值与该校准点压力标准值之差
            AneroidBarograph.AverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 1.5;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var ctd = td;
                        var sv = rto.SetPoint;
                        // Unlike the other three kinds, the barograph reads MiddleZeroBasedError,
                        // although it stores the result under the same item name.
                        var p = rto.MiddleZeroBasedError;
                        AneroidBarograph.AverageBarometricError10hPa.CheckingValue = p;
                        if (sv % 10 != 0) return true; // 砝码点，跳过
                        var mpe = AneroidBarograph.AverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };

            // 相邻同一次序校准点的示值平均值之差
            AneroidBarograph.AdjoiningAverageBarometricError10hPa =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        // A single 0.7 limit for every set point, with no pressure band.
                        return 0.7;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var rto = sp as RoundTripAneroidBarometerSetPointData;
                        var sv = rto.SetPoint;
                        var ad = rto.AverageBarometricErrorPreviousDifference;
                        AneroidBarograph.AdjoiningAverageBarometricError10hPa.CheckingValue = ad;
                        if (double.IsNaN(ad)) return true; // 第一个校准点，跳过
                        var mpe = AneroidBarograph.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance(sp, td);
                        if (Math.Abs(ad) <= mpe) return true;
                        return false;
                    }
                };

            AneroidBarograph.TemperatureCoefficient =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 0.13;
                    },
                    CheckRule = (sp, td) =>
                    {
                        var otd = td;
                        var p = otd.TemperatureCoefficient;
                        AneroidBarograph.TemperatureCoefficient.CheckingValue = p;
                        var mpe = AneroidBarograph.TemperatureCoefficient.GetSetPointTolerance(sp, td);
                        if (Math.Abs(p) <= mpe) return true;
                        return false;
                    }
                };

            // Callers must test this property for null before calling Check on it, because the
            // barograph has no supplementary-correction requirement.
            AneroidBarograph.SupplementaryCorrectionValue = null;
            #endregion
        }

        /// <summary>
        /// A set created outside the static constructor has only this item; its other four
        /// properties stay null, because their setters are private and are assigned only in the
        /// static constructor.
        /// </summary>
        public JJG272_2007_TestDataRequirement()
        {
            HighLowTemperatureAtmosphereChange =
                new JJG272_2007_TestDataRequirementItem()
                {
                    GetSetPointTolerance = (sp, td) =>
                    {
                        return 3d;
                    },
                    CheckRule = (sp, td) =>
                    {
                        // Reads the reference values of the high and low temperature set points
                        // from the temperature-coefficient result in the test data; the set-point
                        // argument is only passed on to the tolerance function.
                        var gt = td.TemperatureCoefficientResult;
                        // The sign follows high minus low; for example, 1012.0 - 1010.5 = 1.5,
                        // which is within the 3 limit, and so is -1.5, because the comparison uses
                        // the absolute value.
                        var r = gt.HighSetPointData.RefValue - gt.LowSetPointData.RefValue;
                        HighLowTemperatureAtmosphereChange.CheckingValue = r;
                        var mpe = HighLowTemperatureAtmosphereChange.GetSetPointTolerance(sp, td);
                        if (Math.Abs(r) <= mpe) return true;
                        return false;
                    }
                };
        }

        /// <summary>
        /// 往复行程内同一次序校准点的示值平均值与该校准点压力标准值之差
        /// </summary>
        public JJG272_2007_TestDataRequirementItem AverageBarometricError10hPa { get; private set; }

        /// <summary>
        /// 相邻同一次序校准点的示值平均值之差
        /// </summary>
        public JJG272_2007_TestDataRequirementItem AdjoiningAverageBarometricError10hPa { get; private set; }

        /// <summary>
        /// 上下界温度变化
        /// </summary>
        public JJG272_2007_TestDataRequirementItem HighLowTemperatureAtmosphereChange { get; private set; }
        /// <summary>
        /// Limit on the temperature coefficient taken from the test data; the static instances use
        /// 0.13, 0.1, 0.26 and 0.13.
        /// </summary>
        public JJG272_2007_TestDataRequirementItem TemperatureCoefficient { get; private set; }
        /// <summary>
        /// Limit on the averaged supplementary-correction error; null for the barograph set, so
        /// check for it before use.
        /// </summary>
        public JJG272_2007_TestDataRequirementItem SupplementaryCorrectionValue { get; private set; }
    }

    /// <summary>
    /// One check within a requirement set: a rule, its tolerance, and the last value the rule
    /// measured.
    /// </summary>
    [Serializable]
    public class JJG272_2007_TestDataRequirementItem
    {
        /// <summary>
        /// The rule must write CheckingValue itself before returning, because Check copies that
        /// property out and never computes the value.
        /// </summary>
        public Func<SetPointDataBase, JJG272_2007_TestData, bool> CheckRule { get; set; }
        /// <summary>
        /// The limit for a given set point and test data; the rules compare absolute values against
        /// it, so it is expected to be non-negative.
        /// </summary>
        public Func<SetPointDataBase, JJG272_2007_TestData, double> GetSetPointTolerance { get; set; }

        /// <summary>
        /// Holds the last value written by CheckRule and is overwritten on each run, so it only
        /// describes the most recent check of this item.
        /// </summary>
        public double CheckingValue { get; set; }

        /// <summary>
        /// Returns the rule's verdict and hands back, through the out parameter, the value the rule
        /// stored during that same call.
        /// </summary>
        public bool Check(SetPointDataBase setPointData, JJG272_2007_TestData testData, out double checkingValue)
        {
            // With no rule set, the method returns false and a checking value of 0, so an item
            // without a rule counts as failing.
            checkingValue = 0d;
            var _r_b = false;
            if (null != CheckRule)
            {
                _r_b = CheckRule(setPointData, testData);
                // This read must come after the rule runs, because the rule is what writes this
                // item's CheckingValue; reading it earlier would return the previous call's value.
                checkingValue = CheckingValue;
            }
            return _r_b;
        }
    }
}
