/*
 * Tests Excel import and export over HTTP with a signed-in SiteClient. For the financial report
 * channel type 10086, a workbook is built in memory with NPOI HSSF and uploaded through UploadApi.
 * The returned file path is then passed to the ArticleExcel import as the "title" field, and the
 * rows become articles of the chosen channel. Exports are requested with excel = true on list
 * endpoints, or from ExportWebUrl, and read back with ReadSheet as rows of strings. The tests also
 * check the import's error messages and codes, and the HTML tips page for a channel type with no
 * export service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// Excel 导入导出：财务报表栏目类型 10086 的导入/导出、标签和关键词导出、全站链接导出
    /// </summary>
    public class ExcelTests
    {
        /// <summary>
        /// The admin segment is written literally here, while the page GETs below also spell out
        /// "admin/".
        /// </summary>
        const string Api = "api/admin/Article_ApiManager/";
        /// <summary>
        /// Twenty-six column titles expected as the first row of an import and returned as the
        /// first row of an export. ReportRow supplies one value per column in the same order.
        /// </summary>
        static readonly string[] Headers = { "項目", "營業收入", "營業毛利", "營業利益", "本期淨利", "歸屬母公司淨利", "營業毛利率", "營業利益率", "淨利率", "總資產", "流動資產", "非流動資產", "負債", "流動負債", "非流動負債", "股東權益", "營業活動現金流", "投資活動現金流", "籌資活動現金流", "現金股利(元)", "每股淨值(元)", "EPS(元)", "資產負債比率", "權益報酬率", "資產周轉率(次)", "發行股數" };

        static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 8);

        static Task<JObject> PostJson(SiteClient site, string path, object body) => site.PostJson(path, body);

        /// <summary>
        /// Returns the raw response, not parsed JSON, because an export body is a binary workbook.
        /// </summary>
        static async Task<HttpResponseMessage> PostExcel(SiteClient site, string path, object body) =>
            await site.Http.PostAsync(path, new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));

        /// <summary>
        /// 工作簿（.xls），每行一个字符串数组；rows 为空时是一个空工作表
        /// </summary>
        static byte[] Workbook(params string[][] rows)
        {
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("Sheet1");
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // Every cell is written as a string, numbers and percentages included, so the
                    // import must parse text.
                    row.CreateCell(c).SetCellValue(rows[r][c]);
                }
            }
            using (var ms = new MemoryStream())
            {
                workbook.Write(ms);
                return ms.ToArray();
            }
        }

        static List<string[]> ReadSheet(byte[] xls)
        {
            var sheet = WorkbookFactory.Create(new MemoryStream(xls)).GetSheetAt(0);
            // LastRowNum is zero-based, hence the +1, and rows never created are skipped.
            // LastCellNum is one past the last cell index, and missing cells become "".
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)).Where(row => row != null)
                .Select(row => Enumerable.Range(0, row.LastCellNum).Select(c => row.GetCell(c)?.ToString() ?? "").ToArray()).ToList();
        }

        /// <summary>
        /// Index 6, under the header "營業毛利率", is "40%". The export test expects it back as
        /// "40.00%".
        /// </summary>
        static string[] ReportRow(string title) => new[] { title, "1000", "400", "300", "200", "190", "40%", "30%", "20%", "5000", "2000", "3000", "1500", "700", "800", "3500", "600", "-200", "-100", "1.5", "25.3", "2.1", "30%", "8%", "0.2", "100000" };

        /// <summary>
        /// 添加栏目，返回其ID（在栏目列表中按名称找）
        /// </summary>
        static async Task<long> AddChannel(SiteClient site, long typeId, string title, string url, string childUrl)
        {
            // The bool fields are sent as the strings "True", as the admin form posts them.
            var added = await PostJson(site, Api + "ChannelAdd", new { Title = title, WebInfoChannelTypeId = typeId.ToString(), Url = url, ChildUrl = childUrl, Status = "True", IsDisplay = "True" });
            Assert.True((bool)added["success"], (string)added["showMessage"]);
            var list = await PostJson(site, Api + "ChannelList", new { });
            // Lists all channels and takes the first whose name cell ends with the title. The
            // title must therefore be unique as a suffix.
            return (long)list["content"]["rows"].First(m => ((string)m["cell"][1]).EndsWith(title))["id"];
        }

        /// <summary>
        /// 上传文件（后台上传字段），返回文件地址
        /// </summary>
        static async Task<string> Upload(SiteClient site, byte[] file, string fileName = "report.xls")
        {
            // The workbook is sent as the multipart field "file" with an .xls name.
            var form = new MultipartFormDataContent { { new ByteArrayContent(file), "file", fileName } };
            var result = JObject.Parse(await (await site.Http.PostAsync("api/admin/UploadApi/Upload", form)).Content.ReadAsStringAsync());
            Assert.True((bool)result["success"], (string)result["showMessage"]);
            // content holds the stored file's path, which Import passes on.
            return (string)result["content"];
        }

        /// <summary>
        /// The channel ID is sent as a string, and the upload path goes in the "title" field.
        /// </summary>
        static async Task<JObject> Import(SiteClient site, long channelId, string path) =>
            await PostJson(site, Api + "ArticleExcel/10086?permissionId=36", new { channelId = channelId.ToString(), title = path });

        /// <summary>
        /// 新建财务报表栏目并导入一行，返回栏目ID
        /// </summary>
        static async Task<long> ChannelWithReport(SiteClient site, string name, string title)
        {
            // The URL patterns hold {channelId} and {articleId}. ExportWebUrl expands them, for
            // example to fin{name}-{channelId}.html.
            long channelId = await AddChannel(site, 10086, "财报" + name, "fin" + name + "-{channelId}.html", "fin" + name + "-{channelId}-{articleId}.html");
            var result = await Import(site, channelId, await Upload(site, Workbook(Headers, ReportRow(title))));
            Assert.True((bool)result["success"], (string)result["showMessage"]);
            return channelId;
        }

        /// <summary>
        /// 列表有“导入财务数据”按钮；上传的工作簿的行成为所选栏目的信息
        /// </summary>
        [Fact]
        public async Task ImportWorkbookAddsArticlesToChosenChannel()
        {
            using (var site = new SiteClient())
            {
                await site.SignIn();
                // The list page for type 10086 must link to the import action.
                Assert.Contains("ArticleExcel/10086?permissionId=36", await site.GetString("admin/Article_Manager/ArticleList/10086"));
                string name = Unique();
                long channelId = await AddChannel(site, 10086, "财报" + name, "fin" + name + "-{channelId}.html", "fin" + name + "-{channelId}-{articleId}.html");
                // Two data rows, "A"+name and "B"+name, below the header row.
                var path = await Upload(site, Workbook(Headers, ReportRow("A" + name), ReportRow("B" + name)));

                var result = await Import(site, channelId, path);

                Assert.True((bool)result["success"], (string)result["showMessage"]);
                // The success message reports how many rows were imported, here 2.
                Assert.Contains("2", (string)result["showMessage"]);
                // The title filter name matches both imported titles, so total is 2.
                var list = await PostJson(site, Api + "ArticleList/10086", new { channelId, title = name });
                Assert.Equal(2, (int)list["content"]["total"]);
            }
        }

        /// <summary>
        /// 信息列表 excel=true 经栏目类型的导出服务导出；标签、关键词列表导出
        /// </summary>
        [Fact]
        public async Task ListsExportToExcel()
        {
            using (var site = new SiteClient())
            {
                await site.SignIn();
                string name = Unique();
                await ChannelWithReport(site, name, "A" + name);
                var tag = await PostJson(site, Api + "ArticleTagAdd", new { Title = "标签" + name, TitleSub = "-", SeoTitle = "标签SEO" + name, SeoKeywords = "-", SeoDescription = "-", ReleaseTime = "2026-01-01", SortTime = "2026-01-01", IsTop = "False", IsShow = "True", Comment = "-" });
                Assert.True((bool)tag["success"], (string)tag["showMessage"]);
                var keyword = await PostJson(site, Api + "ArticleKeyWordAdd", new { Title = "关键词" + name, Url = "http://127.0.0.1/" + name, IsShow = "True", SortTime = "2026-01-01" });
                Assert.True((bool)keyword["success"], (string)keyword["showMessage"]);

                // Each list filter matches only this run's single article, tag and keyword, so
                // each sheet is expected to hold one header row and one data row.
                var articles = await PostExcel(site, Api + "ArticleList/10086", new { excel = true, title = name });
                var tags = await PostExcel(site, Api + "ArticleTagList", new { excel = true, Title = name });
                var keywords = await PostExcel(site, Api + "ArticleKeyWordList", new { excel = true, Title = name });

                Assert.Equal("application/vnd.ms-excel", articles.Content.Headers.ContentType.MediaType);
                var sheet = ReadSheet(await articles.Content.ReadAsByteArrayAsync());
                Assert.Equal(Headers, sheet[0]);
                Assert.Equal(new[] { "A" + name, "1000", "400" }, sheet[1].Take(3));
                // The "40%" imported at column 6 comes back formatted with two decimals.
                Assert.Equal("40.00%", sheet[1][6]);
                Assert.Equal(2, sheet.Count);
                sheet = ReadSheet(await tags.Content.ReadAsByteArrayAsync());
                // Only the first two tag columns are checked: title and SEO title.
                Assert.Equal(new[] { "标签名", "SEO标题" }, sheet[0].Take(2));
                Assert.Equal(new[] { "标签" + name, "标签SEO" + name }, sheet[1].Take(2));
                Assert.Equal(2, sheet.Count);
                sheet = ReadSheet(await keywords.Content.ReadAsByteArrayAsync());
                Assert.Equal(new[] { "关键词", "状态", "排序时间", "链接" }, sheet[0]);
                // IsShow True exports as "显示", and the sort time is written as date plus
                // "00:00:00".
                Assert.Equal(new[] { "关键词" + name, "显示", "2026-01-01 00:00:00", "http://127.0.0.1/" + name }, sheet[1]);
            }
        }

        /// <summary>
        /// 全站链接导出含栏目、信息和标签的地址与标题
        /// </summary>
        [Fact]
        public async Task ExportWebUrlListsChannelArticleAndTagUrls()
        {
            using (var site = new SiteClient())
            {
                await site.SignIn();
                string name = Unique();
                long channelId = await ChannelWithReport(site, name, "A" + name);
                // Adds a type 6 channel with list URL tags{name}.html. The export must list that
                // address.
                await AddChannel(site, 6, "标签页" + name, "tags" + name + ".html", "tag" + name + "-{articleId}.html");
                var tag = await PostJson(site, Api + "ArticleTagAdd", new { Title = "标签" + name, TitleSub = "-", SeoTitle = "标签SEO" + name, SeoKeywords = "-", SeoDescription = "-", ReleaseTime = "2026-01-01", SortTime = "2026-01-01", IsTop = "False", IsShow = "True", Comment = "-" });
                Assert.True((bool)tag["success"], (string)tag["showMessage"]);

                // Fetched with a GET on the admin page route, not the JSON API.
                var response = await site.Get("admin/Article_Manager/ExportWebUrl");

                Assert.Equal("application/vnd.ms-excel", response.Content.Headers.ContentType.MediaType);
                var sheet = ReadSheet(await response.Content.ReadAsByteArrayAsync());
                Assert.Equal(new[] { "网址", "标题" }, sheet[0]);
                // The channel row combines BaseUrl with the expanded list pattern, and its title
                // starts with the channel name.
                Assert.Contains(sheet, m => m[0] == SiteClient.BaseUrl + "/fin" + name + "-" + channelId + ".html" && m[1].StartsWith("财报" + name));
                // Only the part of the article URL before the article ID is known, so the row is
                // matched by prefix.
                Assert.Contains(sheet, m => m[0].StartsWith(SiteClient.BaseUrl + "/fin" + name + "-" + channelId + "-") && m[1].StartsWith("A" + name));
                Assert.Contains(sheet, m => m[0] == SiteClient.BaseUrl + "/tags" + name + ".html");
                // A tag's row shows its SEO title, not its plain title.
                Assert.Contains(sheet, m => m[0].StartsWith(SiteClient.BaseUrl + "/") && m[1] == "标签SEO" + name);
            }
        }

        /// <summary>
        /// 导入的错误：未选文件、文件不存在、空工作表、只有标题行、缺少列、数值不对
        /// </summary>
        [Fact]
        public async Task ImportRefusesMissingEmptyAndWrongWorkbooks()
        {
            using (var site = new SiteClient())
            {
                await site.SignIn();
                string name = Unique();
                long channelId = await AddChannel(site, 10086, "财报" + name, "fin" + name + "-{channelId}.html", "fin" + name + "-{channelId}-{articleId}.html");
                var bad = ReportRow("A" + name);
                // Column 1 ("營業收入") gets a non-number, while every other value stays valid.
                bad[1] = "abc";

                var noFile = await Import(site, channelId, "");
                var missing = await Import(site, channelId, "/upload/" + name + ".xls");
                var empty = await Import(site, channelId, await Upload(site, Workbook()));
                var titleOnly = await Import(site, channelId, await Upload(site, Workbook(Headers)));
                // Only the first three columns in both the header and the data row.
                var columns = await Import(site, channelId, await Upload(site, Workbook(Headers.Take(3).ToArray(), ReportRow("A" + name).Take(3).ToArray())));
                var number = await Import(site, channelId, await Upload(site, Workbook(Headers, bad)));

                Assert.Equal("请选择上传文件", (string)noFile["showMessage"]);
                Assert.Equal(5001, (int)missing["errorCode"]);
                Assert.Equal(5002, (int)empty["errorCode"]);
                Assert.Equal(5005, (int)titleOnly["errorCode"]);
                Assert.Equal(1000, (int)columns["errorCode"]);
                // The data row is sheet row index 1 but is reported as row 2. Row numbers in this
                // message count from 1, with the header as row 1.
                Assert.Equal("第2行[營業收入]不是有效的数字；", (string)number["showMessage"]);
                Assert.All(new[] { noFile, missing, empty, titleOnly, columns, number }, m => Assert.False((bool)m["success"]));
                var list = await PostJson(site, Api + "ArticleList/10086", new { channelId });
                // None of the six attempts added an article to the channel.
                Assert.Equal(0, (int)list["content"]["total"]);
            }
        }

        /// <summary>
        /// 没有导出服务的栏目类型：列表无导出按钮，excel=true 提示未找到导出方法
        /// </summary>
        [Fact]
        public async Task ExportOfTypeWithoutExportServiceShowsTips()
        {
            using (var site = new SiteClient())
            {
                await site.SignIn();
                // The type 3 list page marks the export as unavailable with data-excel="0".
                Assert.Contains("data-excel=\"0\"", await site.GetString("admin/Article_Manager/ArticleList/3"));

                var response = await PostExcel(site, Api + "ArticleList/3", new { excel = true });

                // With no export service for type 3, the request returns an HTML tips page instead
                // of a workbook.
                Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
                Assert.Contains("未找到对应的Excel导出方法", await response.Content.ReadAsStringAsync());
            }
        }
    }
}
