/*
 * Supplies the ArticleAboutConfig log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ArticleAboutConfigLogType
    {
        public static string ArticleAboutConfig = "ArticleAboutConfig";//栏目文案设置信息
    }
}
