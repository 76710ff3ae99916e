/*
 * Launches the external temperature sensor conversion tool minimized and passes it a single
 * space-separated argument string. The first token is always ACAL_TOOL_LANGUAGE=<culture>, where
 * only en-US, zh-CHS and zh-CHT pass through and any other culture becomes en-US. The set-point
 * overloads then append the calibration point and unit, a sensor type ID, and, when a reference
 * standard exists, a tag followed by that standard's coefficients. The tool reads these tokens by
 * position, unquoted. The DUT and thermostatic-bath variants differ only in how the sensor type ID
 * is chosen.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Diagnostics;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// 温度转换工具帮助类
    /// </summary>
    public class TemperatureSensorConversionToolHelper
    {
        /// <summary>
        /// 打开温度转换工具——不依赖校准项
        /// </summary>
        public static void OpenConversion()
        {
            // Passes only the language token, so the tool opens with no point or reference data.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            // EmbedToolsPath is joined by plain concatenation, so it must end with a path
            // separator for the result to be a valid path.
            processStartInfo.FileName = Cal2FileSystem.Instance.EmbedToolsPath + @"TemperatureSensorConversion\Program\TemperatureSensorConversion.exe";
            string lan = "en-US";
            // Any culture outside the three listed ones, such as "de-DE", falls back to en-US.
            switch (LanguageHelper.Instance.CurrentCulture)
            {
                case "en-US":
                    lan = "en-US";
                    break;
                case "zh-CHS":
                    lan = "zh-CHS";
                    break;
                case "zh-CHT":
                    lan = "zh-CHT";
                    break;
                default:
                    lan = "en-US";
                    break;
            }

            // For example, a zh-CHS interface gives the single argument
            // "ACAL_TOOL_LANGUAGE=zh-CHS".
            processStartInfo.Arguments = "ACAL_TOOL_LANGUAGE=" + lan;
            processStartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            System.Diagnostics.Process.Start(processStartInfo);
        }
        /// <summary>
        /// 打开温度转换工具——依赖校准项，但不依赖编辑好的数据spData
        /// </summary>
        public static void OpenConversion(TemperatureDUTSetPointDataBase spData)
        {
            // Builds its arguments from the set point and the reference standard and launches the
            // same executable.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = Cal2FileSystem.Instance.EmbedToolsPath + @"TemperatureSensorConversion\Program\TemperatureSensorConversion.exe";
            processStartInfo.Arguments = CreateArgumentsByReference(spData);
            processStartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            System.Diagnostics.Process.Start(processStartInfo);
        }

        /// <summary>
        /// 这里调用标准温度设备，设备根据自己的Reference，传入自己的点和标准器溯源数据
        /// </summary>
        public static string CreateArgumentsByReference(TemperatureDUTSetPointDataBase spData)
        {
            // Layout: language, set point, unit, sensor ID, then optionally the indicator tag and
            // coefficients. Example: ACAL_TOOL_LANGUAGE=en-US 100 <unit> 20000001 S <zinc>
            // <aluminum> <antimony> <copper>.
            string lan = "en-US";
            switch (LanguageHelper.Instance.CurrentCulture)
            {
                case "en-US":
                    lan = "en-US";
                    break;
                case "zh-CHS":
                    lan = "zh-CHS";
                    break;
                case "zh-CHT":
                    lan = "zh-CHT";
                    break;
                default:
                    lan = "en-US";
                    break;
            }

            string argTool = "ACAL_TOOL_LANGUAGE=" + lan;
            // A null spData yields only the language token.
            if (spData != null)
            {
                argTool += " ";

                var cpInfo = spData.CalibrationPoint;
                if (cpInfo != null)
                {
                    // Without a calibration point, 0 and the name of TemperatureUnit.C are sent so
                    // the positional layout stays intact.
                    argTool += cpInfo.SetPoint.ToString() + " " + cpInfo.Unit;
                }
                else
                {
                    argTool += "0 " + Selbera.Domain.Thermology.TemperatureUnit.C.ToString();
                }

                argTool += " ";
                //V1:本位质：20000001;V2:场位质：20010001
                //DUT的温度计ID，传UUTTypeID, 工具使用默认ID 20000001,，这样在计算阻值的函数中可以根据ID判断
                //下面实在判断是不是.如果不是，默认为本位质传感器的ID
                if (spData.TestData != null && spData.TestData.UUTInfo != null && spData.TestData.UUTInfo.SubUUTType != null)
                {
                    argTool += spData.TestData.UUTInfo.SubUUTType.UUTTypeID.ToString();
                }
                else
                {
                    argTool += 20000001.ToString();
                }
                


                MetrologyBase.TechnicalIndicatorBase info = null;
                // Without a reference, the string ends at the sensor ID and no coefficients
                // follow.
                if (spData.Reference != null)
                {
                    argTool += " ";
                    //获取校准项STC参考值
                    info = spData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    // The tag that opens each block (S, B, CVD or SPRT) tells the tool how many
                    // coefficients follow: four, five, four and ten respectively. An indicator of
                    // any other type leaves only the trailing space after the ID.
                    if (info is MetrologyBase.Temperatures.STCTechnicalIndicator)
                    {
                        MetrologyBase.Temperatures.STCTechnicalIndicator sTCTechnicalIndicator = info as MetrologyBase.Temperatures.STCTechnicalIndicator;
                        argTool += "S" + " " + sTCTechnicalIndicator.Zinc.ToString() + " " + sTCTechnicalIndicator.Aluminum.ToString() + " " + sTCTechnicalIndicator.Antimony.ToString() + " " + sTCTechnicalIndicator.Copper.ToString();
                    }
                    //获取校准项BTC参考值
                    else if (info is MetrologyBase.Temperatures.BTCTechnicalIndicator)
                    {
                        MetrologyBase.Temperatures.BTCTechnicalIndicator bTCTechnicalIndicator = info as MetrologyBase.Temperatures.BTCTechnicalIndicator;
                        argTool += "B" + " " + bTCTechnicalIndicator.C1100.ToString() + " " + bTCTechnicalIndicator.C1200.ToString() + " " + bTCTechnicalIndicator.C1300.ToString() + " " + bTCTechnicalIndicator.C1400.ToString() + " " + bTCTechnicalIndicator.C1500.ToString();
                    }
                    //获取校准项CVD参考值
                    else if (info is MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator)
                    {
                        MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator rtdTechnicalIndicator = info as MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator;
                        argTool += "CVD" + " " + rtdTechnicalIndicator.R0.ToString() + " " + rtdTechnicalIndicator.a.ToString() + " " + rtdTechnicalIndicator.b.ToString() + " " + rtdTechnicalIndicator.c.ToString() + " ";
                    }
                    //获取校准项SPRT参考值
                    else if (info is MetrologyBase.Temperatures.SPRTTechnicalIndicator)
                    {
                        MetrologyBase.Temperatures.SPRTTechnicalIndicator sPRTTechnicalIndicator = info as MetrologyBase.Temperatures.SPRTTechnicalIndicator;
                        // The two range types are sent as their integer enum values, followed by
                        // Rtp and the deviation coefficients in fixed order.
                        argTool += "SPRT" + " " + ((int)sPRTTechnicalIndicator.HRType).ToString() + " " + ((int)sPRTTechnicalIndicator.LRType).ToString() + " " + sPRTTechnicalIndicator.Rtp.ToString() + " " + sPRTTechnicalIndicator.a.ToString() + " " + sPRTTechnicalIndicator.b.ToString() + " " + sPRTTechnicalIndicator.c.ToString() + " " + sPRTTechnicalIndicator.d.ToString() + " " + sPRTTechnicalIndicator.a4.ToString() + " " + sPRTTechnicalIndicator.b4.ToString() + " " + sPRTTechnicalIndicator.W660_323.ToString();
                    }
                }

            }
            // Returned unquoted, so Process.Start splits it on spaces.
            return argTool;
        }
        /// <summary>
        /// 打开温度转换工具——依赖校准项，但不依赖编辑好的数据spData——温度稳定槽专用
        /// </summary>
        public static void OpenConversion(ThermostaicBathSetPointData spData)
        {
            // Same launch as the DUT overload, but the arguments come from the bath-specific
            // builder.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = Cal2FileSystem.Instance.EmbedToolsPath + @"TemperatureSensorConversion\Program\TemperatureSensorConversion.exe";
            processStartInfo.Arguments = CreateArgumentsByReference(spData);
            processStartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            System.Diagnostics.Process.Start(processStartInfo);
        }
        /// <summary>
        /// 这里调用标准温度设备，设备根据自己的Reference，传入自己的点和标准器溯源数据
        /// </summary>
        public static string CreateArgumentsByReference(ThermostaicBathSetPointData spData)
        {
            // Identical to the DUT builder except that the sensor ID is always the fixed bath
            // value and is never read from the unit.
            string lan = "en-US";
            switch (LanguageHelper.Instance.CurrentCulture)
            {
                case "en-US":
                    lan = "en-US";
                    break;
                case "zh-CHS":
                    lan = "zh-CHS";
                    break;
                case "zh-CHT":
                    lan = "zh-CHT";
                    break;
                default:
                    lan = "en-US";
                    break;
            }

            string argTool = "ACAL_TOOL_LANGUAGE=" + lan;
            if (spData != null)
            {
                argTool += " ";

                var cpInfo = spData.CalibrationPoint;
                if (cpInfo != null)
                {
                    argTool += cpInfo.SetPoint.ToString() + " " + cpInfo.Unit;
                }
                else
                {
                    argTool += "0 " + Selbera.Domain.Thermology.TemperatureUnit.C.ToString();
                }

                argTool += " ";
                //温度稳定槽使用场位质传感器的ID
                argTool += 20010001.ToString();



                MetrologyBase.TechnicalIndicatorBase info = null;
                // As in the DUT builder, a missing reference ends the string after the sensor ID.
                if (spData.Reference != null)
                {
                    argTool += " ";
                    //获取校准项STC参考值
                    info = spData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    // The tag and coefficient order match the DUT builder exactly, so the tool
                    // parses both the same way.
                    if (info is MetrologyBase.Temperatures.STCTechnicalIndicator)
                    {
                        MetrologyBase.Temperatures.STCTechnicalIndicator sTCTechnicalIndicator = info as MetrologyBase.Temperatures.STCTechnicalIndicator;
                        argTool += "S" + " " + sTCTechnicalIndicator.Zinc.ToString() + " " + sTCTechnicalIndicator.Aluminum.ToString() + " " + sTCTechnicalIndicator.Antimony.ToString() + " " + sTCTechnicalIndicator.Copper.ToString();
                    }
                    //获取校准项BTC参考值
                    else if (info is MetrologyBase.Temperatures.BTCTechnicalIndicator)
                    {
                        MetrologyBase.Temperatures.BTCTechnicalIndicator bTCTechnicalIndicator = info as MetrologyBase.Temperatures.BTCTechnicalIndicator;
                        argTool += "B" + " " + bTCTechnicalIndicator.C1100.ToString() + " " + bTCTechnicalIndicator.C1200.ToString() + " " + bTCTechnicalIndicator.C1300.ToString() + " " + bTCTechnicalIndicator.C1400.ToString() + " " + bTCTechnicalIndicator.C1500.ToString();
                    }
                    //获取校准项CVD参考值
                    else if (info is MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator)
                    {
                        MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator rtdTechnicalIndicator = info as MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator;
                        argTool += "CVD" + " " + rtdTechnicalIndicator.R0.ToString() + " " + rtdTechnicalIndicator.a.ToString() + " " + rtdTechnicalIndicator.b.ToString() + " " + rtdTechnicalIndicator.c.ToString() + " ";
                    }
                    //获取校准项SPRT参考值
                    else if (info is MetrologyBase.Temperatures.SPRTTechnicalIndicator)
                    {
                        MetrologyBase.Temperatures.SPRTTechnicalIndicator sPRTTechnicalIndicator = info as MetrologyBase.Temperatures.SPRTTechnicalIndicator;
                        argTool += "SPRT" + " " + ((int)sPRTTechnicalIndicator.HRType).ToString() + " " + ((int)sPRTTechnicalIndicator.LRType).ToString() + " " + sPRTTechnicalIndicator.Rtp.ToString() + " " + sPRTTechnicalIndicator.a.ToString() + " " + sPRTTechnicalIndicator.b.ToString() + " " + sPRTTechnicalIndicator.c.ToString() + " " + sPRTTechnicalIndicator.d.ToString() + " " + sPRTTechnicalIndicator.a4.ToString() + " " + sPRTTechnicalIndicator.b4.ToString() + " " + sPRTTechnicalIndicator.W660_323.ToString();
                    }
                }

            }
            // Example without a reference: ACAL_TOOL_LANGUAGE=en-US 0 <unit name> 20010001.
            return argTool;
        }
    }
}
