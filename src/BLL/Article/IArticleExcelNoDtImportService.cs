/*
 * Import contract like the DataTable variant but without the DataTable parameter; results come
 * back as a ResultModel plus articles in rtlist.
 */
using Lanravia.Models;
using NPOI.SS.UserModel;
using System.Collections.Generic;

namespace Lanravia.BLL
{
    /// <summary>
    /// 转换导入服务
    /// </summary>
    public abstract class IArticleExcelNoDtImportService : IArticleExcelService
    {
        public abstract ResultModel ConvertImportData(string filePath, IWorkbook workbook, bool isHastitle, long webInfoId, long channelId, PermissionsAdmin admin, out List<Article> rtlist);
    }
}
