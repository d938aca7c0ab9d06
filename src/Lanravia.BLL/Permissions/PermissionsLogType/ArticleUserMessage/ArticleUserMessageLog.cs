/*
 * Registers the ArticleUserMessageList log-type key with its Chinese display label; each RegistTo
 * call builds and returns a new dictionary.
 */
using System;

namespace Lanravia.ArticleUserMessageType
{
    [Serializable]
    public class ArticleUserMessageLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> Dic = new MyDictionary<string, string>();
            Dic.Add(ArticleUserMessageLogType.ArticleUserMessageList, "用户留言管理");

            return Dic;
        }
    }
}
