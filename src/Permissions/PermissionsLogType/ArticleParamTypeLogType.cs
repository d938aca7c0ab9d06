/*
 * Supplies the ArticleParamTypeList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleParamTypeLogType
    {
        public static string ArticleParamTypeList = "ArticleParamTypeList";//信息参数类型管理
    }
}
