/*
 * Moves a fixed set of 26 financial-statement figures between Article records and an .xls sheet.
 * ExcelExportData filters articles, optionally down to posted IDs, flattens each one into a table
 * of string cells and hands the table to ExcelHelper for download. ConvertImportData does the
 * reverse: it resolves each column from a list of accepted header spellings, parses every row into
 * a new Article with fixed defaults, and returns either the parsed list or the collected per-row
 * errors in a ResultModel. Ratio fields are multiplied by 100 on import and written with a
 * trailing % on export, so a column change must be made in both methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data;
using Lanravia.Models;
using Lanravia.Enum;
namespace Lanravia.BLL
{
	public partial class ArticleExcelImportService36 : IArticleExcelExportService
	{
		/// <summary>
		/// Keys the channel-type lookup whose Name is used as the prefix of the exported file name.
		/// </summary>
		public override long WebChannelTypeId => 10086;
		public override void ExcelExportData(Expression<Func<Article, bool>> exp, long webInfoId, bool isHastitle)
		{
			// When the request posts a non-empty flexIDs list, the caller's filter is also
			// narrowed to those article IDs. A missing or empty list leaves the filter unchanged.
			List<long> idlist = PostHelper.GetLongList("flexIDs");
			if (idlist != null && idlist.Count > 0)
			{
				exp = exp.And(li => idlist.Contains(li.ID));
			}
			// Every column is typed string so that ratio cells can carry a % suffix. The header
			// order here is the order the import looks the columns up in.
			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("項目", typeof(string)));
			dt.Columns.Add(new DataColumn("營業收入", typeof(string)));
			dt.Columns.Add(new DataColumn("營業毛利", typeof(string)));
			dt.Columns.Add(new DataColumn("營業利益", typeof(string)));
			dt.Columns.Add(new DataColumn("本期淨利", typeof(string)));
			dt.Columns.Add(new DataColumn("歸屬母公司淨利", typeof(string)));
			dt.Columns.Add(new DataColumn("營業毛利率", typeof(string)));
			dt.Columns.Add(new DataColumn("營業利益率", typeof(string)));
			dt.Columns.Add(new DataColumn("淨利率", typeof(string)));
			dt.Columns.Add(new DataColumn("總資產", typeof(string)));
			dt.Columns.Add(new DataColumn("流動資產", typeof(string)));
			dt.Columns.Add(new DataColumn("非流動資產", typeof(string)));
			dt.Columns.Add(new DataColumn("負債", typeof(string)));
			dt.Columns.Add(new DataColumn("流動負債", typeof(string)));
			dt.Columns.Add(new DataColumn("非流動負債", typeof(string)));
			dt.Columns.Add(new DataColumn("股東權益", typeof(string)));
			dt.Columns.Add(new DataColumn("營業活動現金流", typeof(string)));
			dt.Columns.Add(new DataColumn("投資活動現金流", typeof(string)));
			dt.Columns.Add(new DataColumn("籌資活動現金流", typeof(string)));
			dt.Columns.Add(new DataColumn("現金股利(元)", typeof(string)));
			dt.Columns.Add(new DataColumn("每股淨值(元)", typeof(string)));
			dt.Columns.Add(new DataColumn("EPS(元)", typeof(string)));
			dt.Columns.Add(new DataColumn("資產負債比率", typeof(string)));
			dt.Columns.Add(new DataColumn("權益報酬率", typeof(string)));
			dt.Columns.Add(new DataColumn("資產周轉率(次)", typeof(string)));
			dt.Columns.Add(new DataColumn("發行股數", typeof(string)));

			// Articles are ordered by isTop, then sortTime, then ID, each with the same direction
			// flag.
			var sortDictionary = new Dictionary<Expression<Func<Article, object>>, bool>();
			sortDictionary.Add(m => m.isTop, true);
			sortDictionary.Add(m => m.sortTime, true);
			sortDictionary.Add(m => m.ID, true);
			IList<Article> articles = ArticleManager.GetAllList(0, exp, sortDictionary);
			// A null list still produces a sheet, with headers and no rows, rather than an error.
			if (articles != null)
			{
				foreach (var item in articles)
				{
					DataRow row = dt.NewRow();
					row["項目"] = item.title;
					row["營業收入"] = item.long1;
					row["營業毛利"] = item.long2;
					row["營業利益"] = item.long3;
					row["本期淨利"] = item.long4;
					row["歸屬母公司淨利"] = item.long5;
					// Percentages are stored already scaled by 100 on import, so a stored 25.3 is
					// written as 25.3%.
					row["營業毛利率"] = item.percentage1 + "%";
					row["營業利益率"] = item.percentage2 + "%";
					row["淨利率"] = item.percentage3 + "%";
					row["總資產"] = item.long6;
					row["流動資產"] = item.long7;
					row["非流動資產"] = item.long8;
					row["負債"] = item.long9;
					row["流動負債"] = item.long10;
					row["非流動負債"] = item.long11;
					row["股東權益"] = item.long12;
					row["營業活動現金流"] = item.long13;
					row["投資活動現金流"] = item.long14;
					row["籌資活動現金流"] = item.long15;
					row["現金股利(元)"] = item.decimal1;
					row["每股淨值(元)"] = item.decimal2;
					row["EPS(元)"] = item.decimal3;
					row["資產負債比率"] = item.percentage4 + "%";
					row["權益報酬率"] = item.percentage5 + "%";
					row["資產周轉率(次)"] = item.decimal4;
					row["發行股數"] = item.decimal5;
					dt.Rows.Add(row);
				}
			}
			// The name is the current date formatted yyyy-MM-dd followed by .xls. When the channel
			// type is found, its Name is prepended with no separator.
			string name = TimeHelper.Now.ToString("yyyy-MM-dd") + ".xls";
			WebInfoChannelType model = WebInfoChannelTypeManager.GetModelbyCacheId(WebChannelTypeId);
			if (model != null)
			{
				name = model.Name + name;
			}
			ExcelHelper.ExcelXLSOut(dt, name, isHastitle);
		}
		#region 数据转换数据表转换为 文案对象集合
		/// <summary>
		/// Builds one Article per sheet row under channelId. rtlist is always a new list, and only
		/// the returned ResultModel says whether the conversion succeeded.
		/// </summary>
		public ResultModel ConvertImportData(DataTable dt, bool isHastitle, long webInfoId, long channelId, PermissionsAdmin admin, out List<Article> rtlist)
		{
			rtlist = new List<Article>();
			ResultModel result = new ResultModel(nameof(ArticleExcelImportService36));
			// rowFlag is incremented before each row is parsed. With a header the first data row
			// is therefore reported as row 2, and without one as row 1, which matches the sheet's
			// own row numbers.
			int rowFlag = isHastitle ? 1 : 0;
			#region 定義需要判斷文案字段名
			// Adds an all-empty column named null to the caller's table. The check below treats a
			// resolved name of null as a missing column, and this column keeps indexing a row by
			// that name valid.
			dt.Columns.Add("null", typeof(string));
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				dt.Rows[i]["null"] = "";
			}
			// Each lookup accepts a traditional spelling, a simplified spelling or a
			// statement-prefixed spelling. The numbers 1 to 26 follow the same order as the export
			// columns.
			string TextName = ExcelHelper.GetColumnsName(new string[] { "項目", "项目", "标题" }, isHastitle, 1, dt);
			string TextName1 = ExcelHelper.GetColumnsName(new string[] { "營業收入", "营业收入", "綜合損益表營業收入" }, isHastitle, 2, dt);
			string TextName2 = ExcelHelper.GetColumnsName(new string[] { "營業毛利", "营业毛利", "綜合損益表營業毛利" }, isHastitle, 3, dt);
			string TextName3 = ExcelHelper.GetColumnsName(new string[] { "營業利益", "营业利益", "綜合損益表營業利益" }, isHastitle, 4, dt);
			string TextName4 = ExcelHelper.GetColumnsName(new string[] { "本期淨利", "本期净利", "綜合損益表本期淨利" }, isHastitle, 5, dt);
			string TextName5 = ExcelHelper.GetColumnsName(new string[] { "歸屬母公司淨利", "归属母公司净利", "綜合損益表歸屬母公司淨利" }, isHastitle, 6, dt);
			string TextName6 = ExcelHelper.GetColumnsName(new string[] { "營業毛利率", "营业毛利率", "綜合損益表營業毛利率" }, isHastitle, 7, dt);
			string TextName7 = ExcelHelper.GetColumnsName(new string[] { "營業利益率", "营业利益率", "綜合損益表營業利益率" }, isHastitle, 8, dt);
			string TextName8 = ExcelHelper.GetColumnsName(new string[] { "淨利率", "净利率", "綜合損益表淨利率" }, isHastitle, 9, dt);
			string TextName9 = ExcelHelper.GetColumnsName(new string[] { "總資產", "总资产", "資產負債表總資產" }, isHastitle, 10, dt);
			string TextName10 = ExcelHelper.GetColumnsName(new string[] { "流動資產", "流动资产", "資產負債表流動資產" }, isHastitle, 11, dt);
			string TextName11 = ExcelHelper.GetColumnsName(new string[] { "非流動資產", "非流动资产", "資產負債表非流動資產" }, isHastitle, 12, dt);
			string TextName12 = ExcelHelper.GetColumnsName(new string[] { "負債", "负债", "資產負債表負債" }, isHastitle, 13, dt);
			string TextName13 = ExcelHelper.GetColumnsName(new string[] { "流動負債", "流动负债", "資產負債表流動負債" }, isHastitle, 14, dt);
			string TextName14 = ExcelHelper.GetColumnsName(new string[] { "非流動負債", "非流动负债", "資產負債表非流動負債" }, isHastitle, 15, dt);
			string TextName15 = ExcelHelper.GetColumnsName(new string[] { "股東權益", "股东权益", "資產負債表股東權益" }, isHastitle, 16, dt);
			string TextName16 = ExcelHelper.GetColumnsName(new string[] { "營業活動現金流", "营业活动现金流", "現金流量表營業活動現金流" }, isHastitle, 17, dt);
			string TextName17 = ExcelHelper.GetColumnsName(new string[] { "投資活動現金流", "投资活动现金流", "現金流量表投資活動現金流" }, isHastitle, 18, dt);
			string TextName18 = ExcelHelper.GetColumnsName(new string[] { "籌資活動現金流", "筹资活动现金流", "現金流量表籌資活動現金流" }, isHastitle, 19, dt);
			string TextName19 = ExcelHelper.GetColumnsName(new string[] { "現金股利(元)", "現金股利", "现金股利(元)", "现金股利", "每股數據現金股利(元)" }, isHastitle, 20, dt);
			string TextName20 = ExcelHelper.GetColumnsName(new string[] { "每股淨值(元)", "每股淨值", "每股净值(元)", "每股净值", "每股數據每股淨值(元)" }, isHastitle, 21, dt);
			string TextName21 = ExcelHelper.GetColumnsName(new string[] { "EPS(元)", "EPS", "每股數據EPS(元)" }, isHastitle, 22, dt);
			string TextName22 = ExcelHelper.GetColumnsName(new string[] { "資產負債比率", "资产负债比率", "重要比率資產負債比率" }, isHastitle, 23, dt);
			string TextName23 = ExcelHelper.GetColumnsName(new string[] { "權益報酬率", "权益报酬率", "重要比率權益報酬率" }, isHastitle, 24, dt);
			string TextName24 = ExcelHelper.GetColumnsName(new string[] { "資產周轉率(次)", "資產周轉率", "资产周转率(次)", "资产周转率", "重要比率資產周轉率(次)" }, isHastitle, 25, dt);
			string TextName25 = ExcelHelper.GetColumnsName(new string[] { "發行股數", "发行股数", "發行股數發行股數" }, isHastitle, 26, dt);
			#endregion
			// Only the first twenty-five lookups are required here; the issued-share lookup is not
			// part of this check. Any missing column rejects the whole sheet with code 1000 before
			// any row is read.
			if (TextName == "null" || TextName1 == "null" || TextName2 == "null" || TextName3 == "null" || TextName4 == "null" || TextName5 == "null" || TextName6 == "null" || TextName7 == "null" || TextName8 == "null" || TextName9 == "null" || TextName10 == "null" || TextName11 == "null" || TextName12 == "null" || TextName13 == "null" || TextName14 == "null" || TextName15 == "null" || TextName16 == "null" || TextName17 == "null" || TextName18 == "null" || TextName19 == "null" || TextName20 == "null" || TextName21 == "null" || TextName22 == "null" || TextName23 == "null" || TextName24 == "null")
			{
				result.Set(false, 1000, "数据列必须包含有項目、營業收入、營業毛利、營業利益、本期淨利、歸屬母公司淨利、營業毛利率、營業利益率、淨利率、總資產、流動資產、非流動資產、負債、流動負債、非流動負債、股東權益、營業活動現金流、投資活動現金流、籌資活動現金流、現金股利(元)、每股淨值(元)、EPS(元)、資產負債比率、權益報酬率、資產周轉率(次)，请核对数据");
				return result;
			}
			// The author, IP and timestamp are captured once. Every article from a single import
			// therefore shares the same sortTime, addTime, lastTime and ReleaseTime, and Author is
			// empty when admin is null.
			string admininfo = admin?.Name ?? "";
			string errors = "";
			string sIp = IPUrlHelper.GetIP();
			var now = TimeHelper.Now;
			foreach (DataRow row in dt.Rows)
			{
				rowFlag++;
				string strerror = "";
				// Each helper call reports problems through the shared strerror. Money amounts
				// accept the full long range, ratios and per-share values accept ±10,000,000, and
				// issued shares accept ±10,000,000,000. Ratio cells are multiplied by 100, so a
				// sheet value of 0.253 is stored as 25.3.
				Article model = new Article()
				{
					channelId = channelId,
					sortTime = now,
					addTime = now,
					addIp = sIp,
					lastIp = sIp,
					lastTime = now,
					ReleaseTime = now,
					seoTitle = "",
					seoKeywords = "",
					seoDescription = "",
					isShow = true,
					isTop = false,
					titleSub = "",
					ArticleAuthorId = 0,
					authenticationAbout = "",
					Author = admininfo,
					clicks = 0,
					image = "",
					images = "",
					imagesTitle = "",
					img = "",
					likes = 0,
					price = 0,
					profile = "",
					url = "",
					comment = "",
					text1= "",
					text2 = "",
					text3 = "",
					text4 = "",
					text5 = "",
					title = ExcelHelper.GetString(row[TextName], 1, 50, rowFlag, TextName, ref strerror),//項目
					long1 = ExcelHelper.GetLong(row[TextName1], true, long.MinValue, long.MaxValue, rowFlag, TextName1, ref strerror),//營業收入
					long2 = ExcelHelper.GetLong(row[TextName2], true, long.MinValue, long.MaxValue, rowFlag, TextName2, ref strerror),//營業毛利 
					long3 = ExcelHelper.GetLong(row[TextName3], true, long.MinValue, long.MaxValue, rowFlag, TextName3, ref strerror),//營業利益
					long4 = ExcelHelper.GetLong(row[TextName4], true, long.MinValue, long.MaxValue, rowFlag, TextName4, ref strerror),//本期淨利
					long5 = ExcelHelper.GetLong(row[TextName5], true, long.MinValue, long.MaxValue, rowFlag, TextName5, ref strerror),//歸屬母公司淨利
					percentage1 = ExcelHelper.GetDecimal(row[TextName6], true, -10000000, 10000000, rowFlag, TextName6, ref strerror) * 100,//營業毛利率
					percentage2 = ExcelHelper.GetDecimal(row[TextName7], true, -10000000, 10000000, rowFlag, TextName7, ref strerror) * 100,//營業利益率
					percentage3 = ExcelHelper.GetDecimal(row[TextName8], true, -10000000, 10000000, rowFlag, TextName8, ref strerror) * 100,//淨利率
					long6 = ExcelHelper.GetLong(row[TextName9], true, long.MinValue, long.MaxValue, rowFlag, TextName9, ref strerror),//總資產 
					long7 = ExcelHelper.GetLong(row[TextName10], true, long.MinValue, long.MaxValue, rowFlag, TextName10, ref strerror),//流動資產
					long8 = ExcelHelper.GetLong(row[TextName11], true, long.MinValue, long.MaxValue, rowFlag, TextName11, ref strerror),//非流動資產
					long9 = ExcelHelper.GetLong(row[TextName12], true, long.MinValue, long.MaxValue, rowFlag, TextName12, ref strerror),//負債
					long10 = ExcelHelper.GetLong(row[TextName13], true, long.MinValue, long.MaxValue, rowFlag, TextName13, ref strerror),//流動負債
					long11 = ExcelHelper.GetLong(row[TextName14], true, long.MinValue, long.MaxValue, rowFlag, TextName14, ref strerror),//非流動負債
					long12 = ExcelHelper.GetLong(row[TextName15], true, long.MinValue, long.MaxValue, rowFlag, TextName15, ref strerror),//股東權益 
					long13 = ExcelHelper.GetLong(row[TextName16], true, long.MinValue, long.MaxValue, rowFlag, TextName16, ref strerror),//營業活動現金流
					long14 = ExcelHelper.GetLong(row[TextName17], true, long.MinValue, long.MaxValue, rowFlag, TextName17, ref strerror),//投資活動現金流
					long15 = ExcelHelper.GetLong(row[TextName18], true, long.MinValue, long.MaxValue, rowFlag, TextName18, ref strerror),//籌資活動現金流
					decimal1 = ExcelHelper.GetDecimal(row[TextName19], true, -10000000, 10000000, rowFlag, TextName19, ref strerror),//現金股利
					decimal2 = ExcelHelper.GetDecimal(row[TextName20], true, -10000000, 10000000, rowFlag, TextName20, ref strerror),//每股淨值
					decimal3 = ExcelHelper.GetDecimal(row[TextName21], true, -10000000, 10000000, rowFlag, TextName21, ref strerror),//EPS
					percentage4 = ExcelHelper.GetDecimal(row[TextName22], true, -10000000, 10000000, rowFlag, TextName22, ref strerror) * 100,//資產負債比率
					percentage5 = ExcelHelper.GetDecimal(row[TextName23], true, -10000000, 10000000, rowFlag, TextName23, ref strerror) * 100,//權益報酬率
					decimal4 = ExcelHelper.GetDecimal(row[TextName24], true, -10000000, 10000000, rowFlag, TextName24, ref strerror),//資產周轉率
					decimal5 = ExcelHelper.GetDecimal(row[TextName25], true, -10000000000, 10000000000, rowFlag, TextName25, ref strerror, true),//發行股數
					long16 = 0
				};

				// Once any row has failed, later rows are no longer added even when they are
				// valid, but their errors are still collected. For example, if row 3 of 5 fails,
				// rtlist holds rows 1 and 2, and errors lists every bad row from row 3 on.
				if (strerror == "" && errors == "")
				{
					rtlist.Add(model);
				}
				else
				{
					errors += strerror;
				}
			}
			// On failure the result carries code 0 and the concatenated messages. rtlist may still
			// hold the rows parsed before the first error, so the result, not the list, decides
			// whether anything should be saved.
			if (errors != "")
			{
				result.Set(false, 0, errors);
			}
			else
			{
				result.Set(true, 1001, "数据转换成功", null, false);
			}
			return result;
		}
		#endregion
	}
}
