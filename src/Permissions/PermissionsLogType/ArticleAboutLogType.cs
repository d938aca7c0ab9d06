/*
 * Supplies the ArticleAboutList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleAboutLogType
    {
        public static string ArticleAboutList = "ArticleAboutList";//附加信息管理
    }
}
