/*
 * Abstract import contract that takes both an NPOI workbook and a DataTable; implementations
 * report through ResultModel and return the parsed articles via rtlist.
 */
using Lanravia.Models;
using NPOI.SS.UserModel;
using System.Collections.Generic;
using System.Data;

namespace Lanravia.BLL
{
    /// <summary>
    /// 转换导入服务
    /// </summary>
    public abstract class IArticleExcelImportService : IArticleExcelService
    {
        public abstract ResultModel ConvertImportData(string filePath, IWorkbook workbook, DataTable dt, bool isHastitle, long webInfoId, long channelId, PermissionsAdmin admin, out List<Article> rtlist);
    }
}
