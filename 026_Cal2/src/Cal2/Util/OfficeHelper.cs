/*
 * Environment checks used before Office-dependent work: whether Excel is registered, whether any
 * printer exists, and whether the installed Excel version can preview certificates. It can also
 * launch the bundled SaveAsPDFandXPS installer.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Cal2.Util
{
    public class OfficeHelper
    {
        /// <summary>
        /// Excel是否已经安装
        /// </summary>
        /// <returns></returns>
        public static bool IsExcelInstalled()
        {
            var excelType = Type.GetTypeFromProgID("Excel.Application");
            return excelType != null;
        }

        public static bool IsPrinterInstalled()
        {
            // True when the installed printer list has at least one entry.
            return PrinterSettings.InstalledPrinters.Count > 0;
        }

        /// <summary>
        /// 支持A证书上传
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportACalPreviewCert()
        {
            //office2007 未安装特殊插件支持
            //office2010  支持
            //office2013  支持
            var ver = (int)OfficeVersionHelper.GetOfficeVerson(OfficeAppType.Excel);
            // Compares the numeric value of Excel's OfficeVersion with 12. Anything greater
            // passes; exactly 12 passes only when the PDF/XPS component is detected.
            if (ver > 12)
            {
                return true;
            }
            else if (ver == 12 && OfficeVersionHelper.IsInstallOffice2007PDFAndXPSComponent())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// office2007 无pdf plugin
        /// </summary>
        /// <returns></returns>
        public static bool IsOffice2007AndNoInstallPDFCompoents()
        {
            return (OfficeVersionHelper.GetOfficeVerson(OfficeAppType.Excel) == OfficeVersion.Office2007 &&
                !OfficeVersionHelper.IsInstallOffice2007PDFAndXPSComponent());
        }

        public static void InstallOffice2007PDFAndXPSComponent()
        {
            var path = Assembly.GetExecutingAssembly().Location;
            // The installer is expected in a Tools folder beside the executing assembly. If it is
            // absent, the method returns without doing anything.
            var toolPath = Path.GetDirectoryName(path) + "\\Tools" + "\\SaveAsPDFandXPS.exe";
            if (!File.Exists(toolPath))
            {
                return;
            }
            System.Diagnostics.Process pro = new System.Diagnostics.Process();
            pro.StartInfo = new System.Diagnostics.ProcessStartInfo(toolPath);
            pro.Start();
            // Blocks the calling thread until the installer process exits.
            pro.WaitForExit();
        }
    }
}
