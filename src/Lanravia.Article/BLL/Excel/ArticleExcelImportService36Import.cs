/*
 * Defines an export service and an import service for financial data, both under permission 36.
 * The partial class supplies the export title. The import class, bound to channel type 10086,
 * creates a new export-service instance on each call and converts the rows from the DataTable
 * through it.
 */
using System.Collections.Generic;
using System.Data;
using Lanravia.Models;
using NPOI.SS.UserModel;
namespace Lanravia.BLL
{
	/// <summary>
	/// 财务数据 excel导出（10086）
	/// </summary>
	public partial class ArticleExcelImportService36
	{
		public override long PermissionId => 36;
		public override string GetTitle() => "导出财务数据";
	}
	/// <summary>
	/// 财务数据 excel导入（10086），转换沿用 ArticleExcelImportService36.ConvertImportData
	/// </summary>
	public class ArticleExcelImportService36Import : IArticleExcelImportService
	{
		public override long WebChannelTypeId => 10086;
		public override long PermissionId => 36;
		public override string GetTitle() => "导入财务数据";
		public override ResultModel ConvertImportData(string filePath, IWorkbook workbook, DataTable dt, bool isHastitle, long webInfoId, long channelId, PermissionsAdmin admin, out List<Article> rtlist)
		{
			// The imported articles come back through rtlist, and the ResultModel reports whether
			// the conversion succeeded.
			return new ArticleExcelImportService36().ConvertImportData(dt, isHastitle, webInfoId, channelId, admin, out rtlist);
		}
	}
}
