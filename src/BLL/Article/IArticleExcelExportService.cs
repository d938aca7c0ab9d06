/*
 * Abstract Excel export contract: subclasses inherit the shared article Excel service members and
 * implement ExcelExportData themselves.
 */
using Lanravia.Models;
using System;
using System.Linq.Expressions;

namespace Lanravia.BLL
{
    /// <summary>
    /// 直接导出服务
    /// </summary>
    public abstract class IArticleExcelExportService : IArticleExcelService
    {
        public abstract void ExcelExportData(System.Linq.Expressions.Expression<System.Func<Article, bool>> exp, long webInfoId, bool isHastitle);
    }
}
