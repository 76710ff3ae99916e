/*
 * Reads brief report settings from BriefReportConfig.xml in the export configuration folder,
 * keeping only the block whose Language attribute equals the current culture. The static
 * constructor loads and filters the file once, and every getter then searches that cached block.
 * TemplateConfig children map a template type to a file name and description. SheetConfig children
 * map an industry standard type plus a UUT type ID to a data sheet name and a config sheet name.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cal2.Wpf.Business.Helper
{
	/// <summary>
	/// 按当前语言读取简易报告的模板和Sheet配置
	/// </summary>
	public  class BriefReportConfigHelper
	{
		/// <summary>
		/// Cached block for the culture current when the class is first used, so later culture
		/// changes are not seen. It stays null when no block matches, and every getter then throws
		/// NullReferenceException.
		/// </summary>
		private static XElement _LangElement;

		static BriefReportConfigHelper()
		{
			XElement element = XElement.Load(Cal2FileSystem.Instance.ExportConfigPath+ "BriefReportConfig.xml");
			_LangElement = element.Elements()
				.Where((element2) => element2.Attribute("Language").Value == LanguageHelper.Instance.CurrentCulture)
				.FirstOrDefault();
		}

		public static string GetFileName(string briefReportType)
		{
			XElement templateConfigElement = _LangElement.Element("TemplateConfig");
			// An unknown briefReportType leaves targetElement null, so the next line throws
			// instead of returning null.
			XElement targetElement = templateConfigElement.Elements().Where(
				element => element.Attribute("TemplateType").Value == briefReportType
				).FirstOrDefault();
			return targetElement.Attribute("FileName").Value;
		}

		public static List<string> GetFileNames()
		{
			XElement templateConfigElement = _LangElement.Element("TemplateConfig");
			// File names come back in document order, one per TemplateConfig child.
			return new List<string>(templateConfigElement.Elements().Select(element => element.Attribute("FileName").Value));
		}

		public static string GetDescription(string fileName)
		{
			XElement templateConfigElement = _LangElement.Element("TemplateConfig");
			XElement targetElement = templateConfigElement.Elements().Where(
				element => element.Attribute("FileName").Value == fileName
				).FirstOrDefault();
			return targetElement.Attribute("Description").Value;
		}

		public static string GetDataSheetName(string IndustryStandardType, int UUTTypeID)
		{
			XElement sheetConfigElement = _LangElement.Element("SheetConfig");
			// Both keys are compared as text, so UUTTypeID 5 matches the attribute "5" but not
			// "05"; a pair with no entry throws on the return line.
			var targetElement = sheetConfigElement.Elements().Where(
				element => element.Attribute("IndustryStandardType").Value == IndustryStandardType
				&& element.Attribute("UUTTypeID").Value == UUTTypeID.ToString()
				).FirstOrDefault();

			return targetElement.Attribute("DataSheetName").Value;
		}

		public static string GetConfigSheetName(string IndustryStandardType, int UUTTypeID)
		{
			XElement sheetConfigElement = _LangElement.Element("SheetConfig");
			var targetElement = sheetConfigElement.Elements().Where(
				element => element.Attribute("IndustryStandardType").Value == IndustryStandardType
				&& element.Attribute("UUTTypeID").Value == UUTTypeID.ToString()
				).FirstOrDefault();

			return targetElement.Attribute("ConfigSheetName").Value;
		}
	}
}
