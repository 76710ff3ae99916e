/*
 * Copies a workbench measurement standard item field by field onto a measurement standard info
 * record. It covers both the standard's own certificate and the second set held in CertNoP,
 * IssueDateP and DueDateP.
 */
using Cal2.DomainModel;
using MimeZo.Copilot.Messages;
using MimeZo.Services;
using System;

namespace MimeZo.Copilot.Adapters
{
	/// <summary>
	/// 计量工作台计算标准器-本地测量系统测量标准器信息(测量系统管理库)适配器
	/// </summary>
	/// <remarks>
	/// 创建时间：2025-4-21<br />
	/// </remarks>    
	public class CopilotMeteringStandardItemToACalMeasurementStandardInfoAdapter
						 : IEntityConvertAdapter<CopilotMeteringStandardItem, MeasurementStandardInfo>
	{
		/// <summary>
		/// 转换计量工作台计算标准器到本地测量系统测量标准器信息(测量系统管理库)
		/// </summary>
		/// <param name="source">计量工作台计算标准器</param>
		/// <param name="target">本地测量系统测量标准器信息</param>
		public void Convert(CopilotMeteringStandardItem source, ref MeasurementStandardInfo target)
		{
			// A null source or target returns with nothing written.
			if (source == null || target == null) { return; }

			target.ID = source.Id?.ToString();
			target.Name = source.StandardName;
			target.CertNo = source.StandardCerNo;
			target.CertNoP = source.SocCerNo;
			target.SN = source.Code;
			target.Range = source.MeasuringRange;
			target.Accuracy = source.ClassAccuracy;
			target.ProfessionalField = source.ProFessionnalField;
			DateTime tdo;
			// Each of the four dates is set only when its text parses in the current culture;
			// otherwise the target keeps its previous value.
			if (DateTime.TryParse(source.StandardReleaseDate, out tdo))
			{
				target.IssueDate = tdo;
			}
			if (DateTime.TryParse(source.StandardValidDate, out tdo))
			{
				target.DueDate = tdo;
			}
			if (DateTime.TryParse(source.SocReleaseDate, out tdo))
			{
				target.IssueDateP = tdo;
			}
			if (DateTime.TryParse(source.SocValidDate, out tdo))
			{
				target.DueDateP = tdo;
			}
		}

	}
}
