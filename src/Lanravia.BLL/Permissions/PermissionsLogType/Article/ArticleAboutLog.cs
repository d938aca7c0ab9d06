/*
 * Registers the ArticleAboutList permission log key with its label for additional-information
 * management, building a new dictionary on every RegistTo call.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 自定义权限日志值;提示，本文档为自动生成
    /// </summary>
    [System.Serializable]
    public class ArticleAboutLog : IPermissionsLogType
    {
        public MyDictionary<string,string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(ArticleAboutLogType.ArticleAboutList, "附加信息管理");
            return dic;
        }
    }
}
