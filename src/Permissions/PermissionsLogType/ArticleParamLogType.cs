/*
 * Supplies the ArticleParamList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleParamLogType
    {
        public static string ArticleParamList = "ArticleParamList";//信息参数管理
    }
}
