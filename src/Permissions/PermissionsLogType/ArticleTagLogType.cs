/*
 * Supplies the ArticleTagList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleTagLogType
    {
        public static string ArticleTagList = "ArticleTagList";//标签管理
    }
}
