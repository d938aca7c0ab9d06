/*
 * Registers the ArticleAboutConfig permission log key with its label for channel copy settings;
 * each RegistTo call builds a new one-entry dictionary.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
	public class ArticleAboutConfigLog:IPermissionsLogType
    {
        /// <summary>
        /// 自定义权限日志值;提示，本文档为自动生成
        /// </summary>
        public MyDictionary<string,string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(ArticleAboutConfigLogType.ArticleAboutConfig, "栏目文案设置信息");

            return dic;
        }
    }
}
