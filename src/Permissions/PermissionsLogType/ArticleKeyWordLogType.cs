/*
 * Supplies the ArticleKeyWordList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleKeyWordLogType
    {
        public static string ArticleKeyWordList = "ArticleKeyWordList";//关键词管理
    }
}
