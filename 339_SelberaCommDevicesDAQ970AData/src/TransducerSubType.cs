/*
 * Transducer subtypes in three groups marked by comments: letter-named thermocouple types, then
 * RTD and thermistor types, numbered on from 1.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum TransducerSubType
    {
        //TCouple
        [Description("Unknown")]
        Unknown = 0,
        [Description("J")]
        J = 1,
        [Description("K")]
        K = 2,
        [Description("E")]
        E = 3,
        [Description("T")]
        T = 4,
        [Description("N")]
        N = 5,
        [Description("R")]
        R = 6,
        [Description("B")]
        B = 7,
        [Description("S")]
        S = 8,
        //RTD
        [Description("100")]
        PT100_385 = 9,
        /// <summary>
        /// For RTD members the Description holds a number, 1000 here, not the member name.
        /// </summary>
        [Description("1000")]
        PT1000_385 = 10,
        //Thermistor
        [Description("2252")]
        THERM_2252 = 11,
        /// <summary>
        /// Thermistor Descriptions are numbers too, such as 5000 for THERM_5000.
        /// </summary>
        [Description("5000")]
        THERM_5000 = 12,
        [Description("10000")]
        THERM_10000 = 13
    }
}
