/*
 * Builds ACalServer paths under the common application data folder, grouped by the product's
 * company name.
 */
using System;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    using Environment = System.Environment;
    public class ACalServerConfig
    {
        /// <summary>
        /// Computed once when the type initializes, from AppPathBase, which rebuilds its string on
        /// every get.
        /// </summary>
        public static readonly string ActivationFile = AppPathBase + @"\MicroX86\microsrf.dll";

        public static string AppPathBase
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                + @"\" + ACalProductInfo.Company.ToString() + @"\ACalServer";
            }
        }     
    }
}
