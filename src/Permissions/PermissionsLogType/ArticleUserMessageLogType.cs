/*
 * Supplies the ArticleUserMessageList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.ArticleUserMessageType
{
    public class ArticleUserMessageLogType
    {
        public static string ArticleUserMessageList = "ArticleUserMessageList";//用户留言管理
    }
}
