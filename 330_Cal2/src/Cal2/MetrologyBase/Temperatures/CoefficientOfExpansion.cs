/*
 * Looks up a liquid's expansion coefficient from a static table indexed by working medium and
 * average temperature. The static constructor fills two tables. The main table has eight rows, one
 * per medium, by eleven temperature bands, and the endpoint table holds each row's lowest and
 * highest tabulated coefficient. GetCoefficientOfExpansion maps the localized medium name to a row
 * and the temperature to a column, then scales the cell by 0.0001. Its return value tells whether
 * the temperature fell inside that medium's tabulated range.
 */
using System;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 物理计量参数表
    /// </summary>
    [Serializable]
    public class CoefficientOfExpansion
    {
        #region 私有变量
        /// <summary>
        /// In every row, -1 marks bands below the medium's range and 0 marks bands above it; any
        /// other cell is the coefficient in units of 1e-4.
        /// </summary>
        private static double[,] CoefficientOfExpansionTable;
        /// <summary>
        /// Per row, column 0 holds the value used below the range and column 1 the value used above
        /// it.
        /// </summary>
        private static double[,] CoefficientOfExpansionEndpointTable;
        #endregion

        #region 构造函数
        static CoefficientOfExpansion()
        {
            CoefficientOfExpansionTable = new double[,]{
                                                            {-1, -1, -1, -1, 1.64, 1.64, 1.64, 1.67, 1.74, 1.82, 1.95},
                                                            {-1, -1, -1, -1, 1.58, 1.58, 1.58, 1.59, 1.64, 0, 0},
                                                            {-1, -1, -1, 1.35, 0, 0, 0, 0, 0, 0, 0},
                                                            {9, 10, 10, 12, 14, 15, 0, 0, 0, 0, 0},
                                                            {-1, -1, 9, 10, 10, 11, 0, 0, 0, 0, 0},
                                                            {-1, -1, 10.4, 10.4, 10.4, 10.4, 0, 0, 0, 0, 0},
                                                            {-1, -1, -1, -1, -1, 9.2, 0, 0, 0, 0, 0},
                                                            {-1, -1, -1, -1, -1, -1, 5.9, 6.8, 0, 0, 0},
                                                        };

            CoefficientOfExpansionEndpointTable = new double[,]{{1.64, 1.95}, {1.58, 1.64}, {1.35, 1.35}, {9 , 15}, {9, 11}, {10.4, 10.4}, {9.2, 9.2}, {5.9, 6.8}};
        }
        #endregion

        #region 属性
        public static bool GetCoefficientOfExpansion(double averageTemperature, string workMedium, out double n)
        {
            int row = 0;
            // Compares against strings localized for the current language; a name matching none of
            // them keeps row 0.
            if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_BOROSILICATEGLASSMERCURY"))
                row = 0;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURY"))
                row = 1;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURYALLOY"))
                row = 2;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_PENTANE"))
                row = 3;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_TOLUENE"))
                row = 4;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_ALCOHOL"))
                row = 5;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENE"))
                row = 6;
            else if (workMedium == LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENEMIXTURE"))
                row = 7;

            int column;
            // Bands are half-open: -20 falls in column 4, 10 in column 5, and 450 or more in
            // column 10.
            if (averageTemperature < -150)
                column = 0;
            else if (averageTemperature < -100)
                column = 1;
            else if (averageTemperature < -60)
                column = 2;
            else if (averageTemperature < -20)
                column = 3;
            else if (averageTemperature < 10)
                column = 4;
            else if (averageTemperature < 60)
                column = 5;
            else if (averageTemperature < 150)
                column = 6;
            else if (averageTemperature < 250)
                column = 7;
            else if (averageTemperature < 350)
                column = 8;
            else if (averageTemperature < 450)
                column = 9;
            else
                column = 10;

            // For an out-of-range cell, the cell value plus one becomes the endpoint column, so -1
            // selects column 0 (low end) and 0 selects column 1 (high end). Example: pentane (row
            // 3) at 200 hits a 0 cell, so n = 0.0001 * 15 = 0.0015 and the method returns false.
            if (CoefficientOfExpansionTable[row, column] == -1 || CoefficientOfExpansionTable[row, column] == 0)
            {
                n = 0.0001 * CoefficientOfExpansionEndpointTable[row, (int)CoefficientOfExpansionTable[row, column] + 1];
                return false;
            }
            else
            {
                // Example: alcohol (row 5) at 20 reads 10.4, giving n = 0.00104 and a return of
                // true.
                n = 0.0001 * CoefficientOfExpansionTable[row, column];
                return true;
            }
        }
        #endregion
    }
}
