/*
 * Supplies the ArticleList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleLogType
    {
        public static string ArticleList = "ArticleList";//信息管理
    }
}
